/*
 * Plays whole matches through the real scenes and checks the end screens and their buttons. When
 * not passive, PlayToTheEnd takes the AI's play choices for the player's side and turns them into
 * drags on screen. It also tries each lane's feat, then ends the turn. When passive, it only ends
 * turns, so the enemy can win. The tests then press an end-screen button and check which scene and
 * feat counts follow.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndOfMatchTests : HostRun
{
    /// <summary>
    /// End screens are instantiated copies, so they are looked up by the "(Clone)" suffix Unity
    /// gives such objects.
    /// </summary>
    static bool Shown(string screen) => GameObject.Find(screen + "(Clone)") != null;

    /// <summary>Plays the player's side with the game's own AI, by touches, until an end screen shows.</summary>
    static void PlayToTheEnd(bool passive)
    {
        // Sixty turns caps the loop, which stops as soon as either end screen shows.
        for (int turn = 0; turn < 60 && !Shown("VictoryScreen") && !Shown("DefeatScreen"); turn++)
        {
            for (int n = 0; n < 3 && !passive; n++)
            {
                // The AI's play method is run for the player's side, taking up to three plays a
                // turn and stopping early on no play or STOP_PLAYING.
                var play = Core.myAI.EnemyProcessPlay();
                if (play == null || play.playType == PlayType.STOP_PLAYING) break;
                var card = MyHand.cardsInHand.First(c => c.Card == play.card);
                // Field-slot cards go onto a slot of the enemy field when harmful, otherwise onto
                // the player's own field. Other cards go to a lane, with a negative target clamped
                // to lane 0.
                var target = play.card.PlayMode != PlayMode.TARGET_FIELD_SLOT ? Lane(System.Math.Max(play.target, 0))
                    : OnScreen((play.card.AI.IsHarmful ? Core.enemyField : Core.myField).slots[play.target].transform);
                Drag(OnScreen(card.transform), target);
                Run("wait 3");
            }
            for (int lane = 0; lane < 3 && !passive; lane++)
            {
                var feat = Core.featSlots[lane].prFeat;
                // A feat is dragged only when the field reports enough feat resources for that
                // lane.
                if (!Core.myField.HasFeatResources(feat.feat.Cost, lane, feat.feat.RequiredResourceTypes, feat.feat)) continue;
                Drag(OnScreen(feat.transform), Lane(lane));
                // Buying a feat can end the match, so the wait also stops on the victory screen.
                Until(() => Core.phase == GamePhase.MY_TURN || Shown("VictoryScreen"), 20);
            }
            if (Shown("VictoryScreen")) break;
            Tap(OnScreen(Core.EndTurn.transform));
            // The enemy's turn can end in defeat, so this wait also stops on the defeat screen.
            Until(() => Core.phase == GamePhase.MY_TURN || Shown("DefeatScreen"), 120);
            Run("wait 1.5");
        }
    }

    [Fact]
    public void WinningThreeFeatsShowsVictoryAndRematchStartsANewMatch()
    {
        StartMatch(1);
        PlayToTheEnd(false);
        Assert.True(Shown("VictoryScreen"));
        Assert.Equal(3, Core.mePlayerPres.player.FeatsBought);
        // The rematch reloads the Game scene with no end screen and the feat count back at zero.
        Run("click rematchButton", "wait 0.1");
        Assert.Equal("Game", PlayerLoop.ActiveScene);
        Assert.False(Shown("VictoryScreen"));
        Assert.Equal(0, Core.mePlayerPres.player.FeatsBought);
    }

    [Fact]
    public void LosingShowsDefeatAndTheMainMenuButtonGoesHome()
    {
        StartMatch(1);
        PlayToTheEnd(true);
        Assert.True(Shown("DefeatScreen"));
        Assert.Equal(3, Core.enemyPlayer.player.FeatsBought);
        Run("click mainMenuButton", "wait 0.1");
        Assert.Equal("Home", PlayerLoop.ActiveScene);
    }
}
