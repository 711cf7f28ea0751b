/*
 * Plays the tutorial on a first run of Game, waiting with Until for each prompt. The player
 * presses and releases a feat to dismiss message0, then waits through the enemy turn and drags a
 * general to a lane to dismiss message1.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TutorialTests : HostRun
{
    [Fact]
    public void TheFirstRunPresentsTheFeatsThenTeachesPlayingACard()
    {
        Runner.Start("Game", 1);
        var tutorial = Core.tutorial;
        Until(() => tutorial.message0.gameObject.activeInHierarchy);
        // The first run writes tutorial.txt into this test's data folder, and the hand stays empty
        // while message0 shows.
        Assert.True(File.Exists(Path.Combine(dataPath, "tutorial.txt")));
        Assert.Empty(MyHand.cardsInHand);

        var feat = OnScreen(Core.featSlots[1].prFeat.transform);
        // Pressing a feat opens its details, and releasing it dismisses message0.
        Run("down " + At(feat));
        Assert.True(Core.featDetails != null);
        Run("up " + At(feat));
        Until(() => !tutorial.message0.gameObject.activeInHierarchy, 5);
        Until(() => Core.phase == GamePhase.ENEMY_TURN);
        Assert.Equal(3, MyHand.cardsInHand.Count);

        Until(() => tutorial.message1.gameObject.activeInHierarchy);
        Assert.Equal(GamePhase.MY_TURN, Core.phase);
        var fuHao = InHand(c => c.Id == "fu-hao-general");
        Drag(OnScreen(fuHao.transform), Lane(1));
        Until(() => !tutorial.message1.gameObject.activeInHierarchy, 5);
        // Dropping on Lane(1) puts the card into field slot 3.
        Assert.Same(fuHao, Core.myField.slots[3].character);
    }
}
