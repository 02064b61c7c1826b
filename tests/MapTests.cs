/*
 * Drives map 1 through the host's commands: each test reloads the scene, presses PLAY at 640,280,
 * waits some frames, then checks the printed screen lines and the live GameHandler's map. The
 * tests cover the tiles being built, tile selection and its buttons, clearing trees and rocks,
 * building with its costs, and the turret's range indicator. Screen lines are matched by their
 * fixed formats: "world parent/name" for scene objects, and quoted label text at GUI top-left
 * coordinates.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Map 1: spawn 0,4, base 11,4, a wall at x 5 from y 2 to 5, the map's turret at 7,2, trees and rocks in the
// corners. Buttons for a selected tile: CLEAR 640,685, TURRET 480,685, WALL 800,685
public class MapTests
{
    /// <summary>
    /// Looked up again on each use, because a reload or the game's end replaces or destroys the
    /// GameHandler.
    /// </summary>
    static GameHandler Game => Object.FindObjectOfType<GameHandler>();
    /// <summary>
    /// The dictionary is keyed by map x and y, so a coordinate the map has not built throws.
    /// </summary>
    static Transform TileAt(float x, float y) => Game.map.tiles[new Vector2(x, y)].tile.transform;

    /// <summary>
    /// 70 frames let the menu settle, the click takes two frames, and 150 more cover the map's
    /// build, which the first test shows is unfinished after 60 frames and done by 150.
    /// </summary>
    static string StartGame() => Play.Start("wait 70", "click 640 280", "wait 150");

    [Fact]
    public void PlayBuildsMap1TileByTileWithTheHudAndTheCosts()
    {
        Play.Start("wait 70", "click 640 280", "wait 60");
        // Part way through the build, the map holds at least one tile but not yet all 96, so
        // building is spread over frames.
        Assert.InRange(Game.map.tiles.Count, 1, 95);

        string screen = Play.Run("wait 90", "screen");
        // 96 tiles is 12 x 8, matching the x 0 to 11 and y 0 to 7 bounds in
        // ContainsCoordHoldsTheTextureSizeAndNothingPast.
        Assert.Equal(96, Game.map.tiles.Count);
        // A plain ground tile has four children; a turret built on a tile is found at child index
        // 4.
        Assert.Equal(4, TileAt(3, 3).childCount);
        // Counts every drawn object under a tile in column 5, so a change to the wall pieces or
        // ground pieces changes this number.
        Assert.Equal(24, screen.Split('\n').Count(line => line.StartsWith("world 5_")));
        Assert.Contains("world 0_4/Spawn(Clone)", screen);
        Assert.Contains("world 11_4/Base(Clone)", screen);
        Assert.Contains("world 7_2/Turret(Clone)", screen);
        Assert.Equal(5, Play.Count(screen, "/Tree(Clone)"));
        Assert.Equal(6, Play.Count(screen, "/Rock(Clone)"));
        // Rock shows at 10,10 and wood at 140,10, each starting at 10; the wave counter is centred
        // at 580,10.
        Assert.Contains("label \"10\" 10,10", screen);
        Assert.Contains("label \"10\" 140,10", screen);
        Assert.Contains("label \"1 / 3\" 580,10", screen);

        // Selecting ground shows the build costs: 6 and 6 under TURRET, and 2 and 0 under WALL,
        // matching the spending in PlaceSpendsTheCost.
        screen = Play.Run("tile 3 3", "wait 70", "screen");
        Assert.Contains("label \"6\" 355,610", screen);
        Assert.Contains("label \"6\" 485,610", screen);
        Assert.Contains("label \"2\" 675,610", screen);
        Assert.Contains("label \"0\" 805,610", screen);

        // A tree's clear yields are 0 and 4, the 4 wood that ClearHarvests sees added.
        screen = Play.Run("tile 1 0", "wait 70", "screen");
        Assert.Contains("label \"0\" 410,665", screen);
        Assert.Contains("label \"4\" 750,665", screen);
    }

    [Fact]
    public void AClickSelectsATileAndTheButtonsFollowItsType()
    {
        StartGame();
        string screen = Play.Run("tile 3 3", "wait 70", "screen");
        Assert.True(TileAt(3, 3).position.y > 0.2f);
        Assert.Contains("label \"TURRET\" 380,660", screen);
        Assert.Contains("label \"WALL\" 700,660", screen);
        Assert.DoesNotContain("label \"CLEAR\"", screen);

        screen = Play.Run("tile 1 0", "wait 70", "screen");
        Assert.Contains("label \"CLEAR\" 540,660", screen);
        Assert.DoesNotContain("label \"TURRET\"", screen);
        Assert.Equal(0, TileAt(3, 3).position.y, 3);

        // Clicking the selected tile again deselects it, and its buttons go.
        Assert.DoesNotContain("label \"CLEAR\"", Play.Run("tile 1 0", "wait 70", "screen"));
    }

    [Fact]
    public void ClearHarvestsATreeOrRockIntoGroundAndRebuildsItsNeighbours()
    {
        StartGame();
        Transform neighbour = TileAt(0, 0);

        string screen = Play.Run("tile 1 0", "wait 70", "click 640 685", "wait 120", "screen");
        Assert.Contains("label \"14\" 140,10", screen);
        Assert.DoesNotContain("1_0/Tree", screen);
        // Both the tile's own terrain and the map's lookup must turn to ground.
        Assert.Equal("000000", Game.map.tiles[new Vector2(1, 0)].terrain);
        Assert.Equal("000000", Game.map.GetTypeAtCoord(new Vector2(1, 0)));
        Assert.True(neighbour == null);
        Assert.Contains("world 0_0/Tree(Clone)", screen);

        screen = Play.Run("tile 10 0", "wait 70", "click 640 685", "wait 120", "screen");
        Assert.Contains("label \"14\" 10,10", screen);
        Assert.DoesNotContain("10_0/Rock", screen);
    }

    [Fact]
    public void PlaceSpendsTheCostOrChangesNothingWithoutEnough()
    {
        StartGame();
        // A turret takes 6 rock and 6 wood, so 10 and 10 fall to 4 and 4.
        string screen = Play.Run("tile 3 3", "wait 70", "click 480 685", "wait 120", "screen");
        Assert.Contains("world 3_3/Turret(Clone)", screen);
        Assert.Contains("label \"4\" 10,10", screen);
        Assert.Contains("label \"4\" 140,10", screen);

        // With only 4 of each left, a second turret is refused: nothing is spent and the tile
        // stays ground.
        screen = Play.Run("tile 4 3", "wait 70", "click 480 685", "wait 120", "screen");
        Assert.DoesNotContain("4_3/Turret", screen);
        Assert.Contains("label \"4\" 10,10", screen);
        Assert.Equal("000000", Game.map.GetTypeAtCoord(new Vector2(4, 3)));

        // Tile 4,3 is still selected, so WALL builds there for 2 rock: 4 falls to 2.
        screen = Play.Run("click 800 685", "wait 120", "screen");
        Assert.Equal(4, screen.Split('\n').Count(line => line.StartsWith("world 4_3/")));
        Assert.Contains("label \"2\" 10,10", screen);
    }

    [Fact]
    public void SelectingATurretShowsItsRangeIndicator()
    {
        StartGame();
        string screen = Play.Run("tile 7 2", "wait 1", "screen");
        // The indicator is parented to the game object, not the tile, and is drawn at scale 4.
        Assert.Contains("world Game(Clone)/RangeIndicator(Clone) at 725,445", screen);
        Assert.Contains("scale 4.0", screen);

        Assert.DoesNotContain("RangeIndicator", Play.Run("tile 3 3", "wait 1", "screen"));
    }
}

public class MapRuleTests
{
    [Fact]
    public void ContainsCoordHoldsTheTextureSizeAndNothingPast()
    {
        // Only the scene is loaded, with no game started; the Map is built straight from the first
        // map asset.
        Scene.Load();
        Map map = new Map(Object.FindObjectOfType<EventHandler>().maps[0]);

        Assert.True(map.ContainsCoord(new Vector2(0, 0)));
        Assert.True(map.ContainsCoord(new Vector2(11, 7)));
        Assert.False(map.ContainsCoord(new Vector2(-1, 3)));
        Assert.False(map.ContainsCoord(new Vector2(12, 3)));
        Assert.False(map.ContainsCoord(new Vector2(3, -1)));
        Assert.False(map.ContainsCoord(new Vector2(3, 8)));
    }

    [Fact]
    public void BuildIsRefusedShortOfWoodAloneOrForAnUnknownType()
    {
        // With 10 rock and 5 wood, a turret lacks only wood (it needs 6), and "123456" is not a
        // buildable type; neither call may spend anything or queue work.
        Play.Start("wait 70", "click 640 280", "wait 150", "tile 3 3", "wait 1");
        GameHandler game = Object.FindObjectOfType<GameHandler>();
        game.rockInv = 10;
        game.woodInv = 5;

        game.Build(Scene.Turret);
        game.Build("123456");
        Assert.Equal(10, game.rockInv);
        Assert.Equal(5, game.woodInv);
        Assert.Empty(game.mapHandler.queue);
    }
}
