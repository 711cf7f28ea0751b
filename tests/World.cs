using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine stand-in for each test, with its own persistent data folder.</summary>
public abstract class World : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "cardgame-tests-" + Guid.NewGuid().ToString("N"));

    protected World()
    {
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        PlayerLoop.Reset();
        Feats.FeatOrder = new System.Collections.Generic.List<int> { 0, 2, 3, 4, 7, 6, 5 };
        UnityEngine.Random.InitState(7);
    }

    public virtual void Dispose() => Directory.Delete(dataPath, true);

    protected static void Frames(int count) { for (int i = 0; i < count; i++) PlayerLoop.RunFrame(); }

    /// <summary>Both players' event hubs, linked as PR_Core links them, with an empty board each.</summary>
    protected static (FieldEvents me, FieldEvents enemy) Hubs()
    {
        var go = new GameObject("Hubs");
        var me = go.AddComponent<FieldEvents>();
        var enemy = go.AddComponent<FieldEvents>();
        me.Initialize(true, new GameMatch(new Deck(), true));
        enemy.Initialize(false, new GameMatch(new Deck(), false));
        me.enemyEvents = enemy;
        enemy.enemyEvents = me;
        me.match.myPlayer.hand = new Hand();
        enemy.match.myPlayer.hand = new Hand();
        var center = new Center();
        me.match.center = enemy.match.center = center;
        return (me, enemy);
    }

    /// <summary>A PR_Core that is not awake, as the global settings that Character and Structure read.</summary>
    protected static PR_Core CoreSettings()
    {
        PR_Core.instance = PlayerLoop.Prefab(() => new GameObject("PR_Core")).AddComponent<PR_Core>();
        return PR_Core.instance;
    }
}
