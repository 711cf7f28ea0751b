using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Starts the real scenes through the host and drives them only by its commands.</summary>
public abstract class HostRun : World
{
    protected static PR_Core Core => PR_Core.instance;
    protected static PR_Hand MyHand => Core.mePlayerPres.hand;

    protected static string Run(params string[] commands) => string.Concat(commands.Select(Runner.Execute));

    protected void SkipTutorial() => File.WriteAllText(Path.Combine(dataPath, "tutorial.txt"), "");

    /// <summary>Runs the game in steps of a tenth of a second until the condition holds.</summary>
    protected static void Until(Func<bool> condition, float seconds = 60)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f) Run("wait 0.1");
        Assert.True(condition(), "timed out");
    }

    /// <summary>A match without the tutorial, run up to the player's first turn.</summary>
    protected void StartMatch(int seed)
    {
        SkipTutorial();
        Runner.Start("Game", seed);
        Until(() => Core.phase == GamePhase.MY_TURN);
        Run("wait 1");
    }

    protected static Vector3 OnScreen(Transform t) => Core.gameInput.camera.WorldToScreenPoint(t.position);
    protected static string At(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "{0:0} {1:0}", p.x, p.y);

    protected static void Tap(Vector3 p) => Run("down " + At(p), "up " + At(p));

    protected static void Drag(Vector3 from, Vector3 to) => Run("down " + At(from), "move " + At(to), "up " + At(to));

    protected static PR_Card InHand(Func<Card, bool> which) => MyHand.cardsInHand.FirstOrDefault(c => which(c.Card));

    protected static Vector3 Lane(int lane) => OnScreen(Core.myField.slots[lane * 3 + 1].transform);

    protected static void EndTurn()
    {
        Tap(OnScreen(Core.EndTurn.transform));
        Until(() => Core.phase == GamePhase.MY_TURN, 120);
        Run("wait 1");
    }
}
