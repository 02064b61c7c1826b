/*
 * Checks the wave and map rules directly: the parsing of wave text, range searches over a wave's
 * mobs, path finding on a small hand-made map, and NEXT after the last map.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class WaveRuleTests
{
    static GameHandler StartGame()
    {
        // Only two frames after PLAY: these tests need the GameHandler to exist, not the built
        // tiles.
        Play.Start("wait 70", "click 640 280", "wait 2");
        return Object.FindObjectOfType<GameHandler>();
    }

    [Fact]
    public void LoadWavesSplitsAtTheBlankLineAndReadsTimerAndMobs()
    {
        GameHandler game = StartGame();
        // Lines end in CRLF, and a blank line separates the waves; "[timer]" sets timerMax, and
        // each "[mob]" adds a name in order.
        game.map.waves = new TextAsset("[timer] 50\r\n[mob] Mob\r\n[mob] Big\r\n\r\n[timer] 20\r\n[mob] Mob\r\n");
        game.waveHandler.LoadWaves();

        Wave[] waves = game.waveHandler.waves.ToArray();
        Assert.Equal(2, waves.Length);
        Assert.Equal(50, waves[0].timerMax);
        Assert.Equal(new[] { "Mob", "Big" }, waves[0].mobs);
        Assert.Equal(1, waves[1].index);
        Assert.Equal(20, waves[1].timerMax);
        Assert.Equal(new[] { "Mob" }, waves[1].mobs);
    }

    [Fact]
    public void NearestMobAndMobsInRadiusKeepToTheirRange()
    {
        Scene.Load();
        // Mobs are placed at x 1, 3 and 6 on one line.
        Wave wave = new Wave(0, new List<string>(), 10);
        MobAgent[] mobs = new[] { 1, 3, 6 }.Select(x =>
        {
            MobAgent mob = new GameObject("Mob").AddComponent<MobAgent>();
            mob.transform.position = new Vector3(x, 0, 0);
            wave.AddMob(mob);
            return mob;
        }).ToArray();

        // From 0 within 2, only the mob at 1 qualifies; without a range, from 5 the mob at 6
        // (distance 1) beats the one at 3 (distance 2).
        Assert.Same(mobs[0], wave.FindNearestMob(new Vector2(0, 0), 2));
        Assert.Same(mobs[2], wave.FindNearestMob(new Vector2(5, 0)));
        // From 10 the nearest mob is 4 away, beyond the range of 3, so the result is null.
        Assert.Null(wave.FindNearestMob(new Vector2(10, 0), 3));
        // From 2 with radius 1, the mobs at 1 and 3 are both exactly 1 away and are included, so
        // the radius is inclusive; from 4.5, the mobs at 3 and 6 are 1.5 away and are left out.
        Assert.Equal(new[] { mobs[0], mobs[1] }, wave.FindAgentsInRadius(new Vector2(2, 0), 1));
        Assert.Empty(wave.FindAgentsInRadius(new Vector2(4.5f, 0), 1));
    }

    [Fact]
    public void PathFinderRoutesAroundWhatIsNotGround()
    {
        // Ground 5 x 3 with a wall and a tree across the middle column but for its top
        Map map = (Map)RuntimeHelpers.GetUninitializedObject(typeof(Map));
        map.tex = new Texture2D(5, 3);
        map = new Map(map);
        for (int x = 0; x < 5; x++)
            for (int y = 0; y < 3; y++) map.SetTypeAtCoord(new Vector2(x, y), "000000");
        map.SetTypeAtCoord(new Vector2(2, 0), "FFFFFF");
        map.SetTypeAtCoord(new Vector2(2, 1), Scene.Tree);

        List<Vector2> route = PathFinder.FindPath(map, new Vector2(0, 0), new Vector2(4, 0)).ToList();
        Assert.Equal(new Vector2(0, 0), route.First());
        Assert.Equal(new Vector2(4, 0), route.Last());
        Assert.Contains(new Vector2(2, 2), route);
        // Zip pairs each step with the step before it; a distance of exactly 1 rules out diagonal
        // moves.
        Assert.All(route.Skip(1).Zip(route), step => Assert.Equal(1, Vector2.Distance(step.First, step.Second)));

        // Walled off, there is no route
        map.SetTypeAtCoord(new Vector2(2, 2), "FFFFFF");
        // An unreachable goal gives null, not an empty route.
        Assert.Null(PathFinder.FindPath(map, new Vector2(0, 0), new Vector2(4, 0)));
    }

    [Fact]
    public void NextPastTheLastMapEndsTheGameAsExitDoes()
    {
        StartGame();
        EventHandler ui = Object.FindObjectOfType<EventHandler>();
        ui.Command(new[] { "NEXT" });
        Assert.Equal(1, ui.mapNum);

        // There are two maps, so a second NEXT goes back to the main menu with mapNum reset to 0.
        ui.Command(new[] { "NEXT" });
        Assert.Equal(UIState.MENU, ui.currentCond.state);
        Assert.Equal(0, ui.mapNum);
        Play.Run("wait 250");
        Assert.True(Object.FindObjectOfType<GameHandler>() == null);
    }
}
