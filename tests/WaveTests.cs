/*
 * Plays whole waves on map 1 through the host's commands, with the READY button starting each
 * wave, and watches the mobs, the turrets and the base. It checks the spawn timing, the mobs'
 * routes and how they change, the turret's fire, the base's damage, the game ending when the base
 * reaches zero, and the move to the next map. Mobs are tracked both by counting their screen lines
 * and by holding a MobAgent until Unity's null check shows it destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Map 1's mobs leave the spawn 0,4, go round the foot of the wall at x 5 (y 0 and 1), past the map's turret
// at 7,2, to the base at 11,4 (its bar at 932,319). READY is at 1170,685, WALL at 800,685
public class WaveTests
{
    static GameHandler Game => Object.FindObjectOfType<GameHandler>();

    static void StartGame() => Play.Start("wait 70", "click 640 280", "wait 150");

    [Fact]
    public void ReadyStartsTheNextWaveWhoseMobsSpawnOnItsTimer()
    {
        StartGame();
        // A wall beside the spawn rebuilds it, and it still spawns once
        Play.Run("tile 1 5", "wait 70", "click 800 685", "wait 30");

        // While a wave runs, the READY button's texture is dimmed to #404040, and the counter
        // still reads 1 / 3.
        string screen = Play.Run("click 1170 685", "wait 1", "screen");
        Assert.Contains("texture button 1070,660 200x50 #404040", screen);
        Assert.Contains("label \"1 / 3\"", screen);
        // Counting the READY click's two frames: none by frame 48, one by 58, and two by 108.
        Assert.Equal(0, Play.Count(Play.Run("wait 45", "screen"), "Mob(Clone)"));
        Assert.Equal(1, Play.Count(Play.Run("wait 10", "screen"), "Mob(Clone)"));
        Assert.Equal(2, Play.Count(Play.Run("wait 50", "screen"), "Mob(Clone)"));

        screen = Play.Run("wait 800", "screen");
        Assert.Equal(0, Play.Count(screen, "Mob(Clone)"));
        // After the wave the button is white again, and READY moves the counter to 2 / 3.
        Assert.Contains("texture button 1070,660 200x50 #FFFFFF", screen);
        Assert.Contains("label \"2 / 3\"", Play.Run("click 1170 685", "wait 1", "screen"));
    }

    [Fact]
    public void MobsPathAroundWallsTakeNewPathsAndDamageTheBaseOnArrival()
    {
        StartGame();
        Turret(7, 2).enabled = false; // held, so that the mobs arrive
        Play.Run("click 1170 685", "wait 52");
        MobAgent mob = Game.waveHandler.currentWave.agents[0];

        // The wall's foot narrowed to y 0 while the mob is on its way
        Play.Run("tile 5 1", "wait 70", "click 800 685");
        HashSet<Vector2> visited = new HashSet<Vector2>();
        // Records each tile the mob stands on, for up to 600 frames or until it is destroyed at
        // the base.
        for (int i = 0; i < 600 && mob; i++)
        {
            visited.Add(mob.GetCoord());
            Play.Run("wait 1");
        }

        Assert.Equal("FFFFFF", Game.map.GetTypeAtCoord(new Vector2(5, 1)));
        // Every tile visited must be ground, except the spawn and the base.
        Assert.DoesNotContain(visited, coord => Game.map.GetTypeAtCoord(coord) != "000000" && coord != new Vector2(0, 4) && coord != new Vector2(11, 4));
        // With 5,1 walled, the mob has to pass through 5,0, the only gap left at the wall's foot.
        Assert.Contains(new Vector2(5, 0), visited);
        Assert.Contains(new Vector2(11, 4), visited);
        Assert.True(mob == null);
        string screen = Play.Run("screen");
        // The base's 40-wide bar shows only its dark background, with no full green fill, so it
        // has taken damage.
        Assert.Contains("texture bar 932,319 40x6 #402020", screen);
        Assert.DoesNotContain("texture bar 932,319 40x6 #40C040", screen);
    }

    [Fact]
    public void TurretsFireAtTheirRateUntilTheMobDies()
    {
        StartGame();
        Play.Run("click 1170 685", "wait 52");
        MobAgent mob = Game.waveHandler.currentWave.agents[0];

        string screen = "";
        // Waits frame by frame until a red bar appears, the hit mob's health bar.
        for (int i = 0; i < 400 && !screen.Contains("#C04040"); i++) screen = Play.Run("wait 1", "screen");
        // The turret's yellow bar at 705,432 is empty just after a shot, and 10 frames later it is
        // 16 wide.
        Assert.Contains("texture bar 705,432 0x6 #E0C040", screen);
        Assert.Contains("20x6 #C04040", screen);

        Assert.Contains("texture bar 705,432 16x6 #E0C040", Play.Run("wait 10", "screen"));
        Assert.True(mob);
        for (int i = 0; i < 600 && mob; i++) Play.Run("wait 1");
        Assert.True(mob == null);
        // The turret killed the mob, so the base's bar is still full.
        Assert.Contains("texture bar 932,319 40x6 #40C040", Play.Run("screen"));
    }

    [Fact]
    public void TheBaseAtZeroEndsTheGameBackToTheMainMenu()
    {
        StartGame();
        Turret(7, 2).enabled = false;
        Play.Run("click 1170 685", "wait 900");
        // With the turret off, one wave brings the base's bar down from 40 to 13.
        Assert.Contains("texture bar 932,319 13x6 #40C040", Play.Run("screen"));

        string screen = Play.Run("click 1170 685", "wait 900", "screen");
        Assert.False(Application.quitting);
        Assert.Contains("label \"PLAY\" 540,255", screen);
        // The game ends without quitting: the main menu returns and the GameHandler is gone.
        Assert.True(Game == null);
    }

    [Fact]
    public void ReadyAfterTheLastWaveMovesOnToTheNextMap()
    {
        StartGame();
        // Runs all three waves of map 1; the fourth READY moves on to the next map.
        Play.Run("click 1170 685", "wait 700", "click 1170 685", "wait 800", "click 1170 685", "wait 800");

        string screen = Play.Run("click 1170 685", "wait 250", "screen");
        Assert.Contains("label \"1 / 2\"", screen);
        Assert.Contains("world 0_6/Spawn(Clone)", screen);
        Assert.Contains("world 0_1/Spawn(Clone)", screen);
        // Map 2 has two spawns, and each has a mob by 51 frames after READY.
        Assert.Equal(2, Play.Count(Play.Run("click 1170 685", "wait 51", "screen"), "Mob(Clone)"));
    }

    /// <summary>
    /// The turret is the tile's fifth child, after the four pieces that every plain tile has.
    /// </summary>
    static TurretAgent Turret(float x, float y) => Game.map.tiles[new Vector2(x, y)].tile.transform.GetChild(4).GetComponent<TurretAgent>();
}
