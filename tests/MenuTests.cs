/*
 * Works through the menus by clicking the centre points listed in the comment below, then reads
 * back the labels and textures. It covers the main menu sliding in, the options controls, the
 * pause menu's resume, reload and exit, exit from the main menu, and the camera's keys and zoom.
 * Printed label positions are rect top-left corners, so PLAY, a 200x50 rect centred at 640,280,
 * prints as 540,255.
 */
using UnityEngine;
using Xunit;

// Main menu (PLAY 640,280 OPTIONS 640,360 EXIT 640,440), options (slider 490-790 at y 280, toggle 640,360,
// RETURN 640,440), HUD PAUSE 1170,35, pause menu (PLAY 640,240 RELOAD 640,320 OPTIONS 640,400 EXIT 640,480)
public class MenuTests
{
    [Fact]
    public void StartsAtTheMainMenuThatSlidesInAndAnswersTheMouse()
    {
        // After 10 frames the menu is still sliding: EXIT is drawn, but not yet at its resting
        // 540,415.
        string sliding = Play.Start("wait 10", "screen");
        Assert.Contains("label \"EXIT\"", sliding);
        Assert.DoesNotContain("label \"EXIT\" 540,415", sliding);

        string menu = Play.Run("wait 60", "screen");
        Assert.Contains("label \"PLAY\" 540,255 200x50", menu);
        Assert.Contains("label \"OPTIONS\" 540,335 200x50", menu);
        Assert.Contains("label \"EXIT\" 540,415 200x50", menu);

        // OPTIONS replaces the menu; RETURN, centred at 640,440, takes the place where EXIT was.
        Assert.Contains("label \"RETURN\" 540,415", Play.Run("click 640 360", "wait 70", "screen"));
    }

    [Fact]
    public void OptionsTakeClicksAndReturnToTheMenuTheyCameFrom()
    {
        string options = Play.Start("wait 70", "click 640 360", "wait 70", "screen");
        // The slider's grabber starts at 504, and the toggle shows a cross while it is off.
        Assert.Contains("texture grabber 504,260", options);
        Assert.Contains("texture cross", options);

        // The toggle that had the cursor goes back to idle once the slider takes it
        options = Play.Run("click 640 360", "click 700 280", "wait 1", "screen");
        // Each click is two frames, so no wait is needed between them; a click at x 700 puts the
        // grabber's left edge at 690.
        Assert.Contains("texture grabber 690,260", options);
        Assert.Contains("texture tick", options);
        Assert.Contains("texture toggle 610,330 60x60 #C0C0C0", options);

        Assert.Contains("label \"PLAY\" 540,255", Play.Run("click 640 440", "wait 70", "screen"));

        // Options opened from the pause menu still show the tick, so the toggle's setting outlasts
        // the menu it was set in.
        string paused = Play.Run("click 640 280", "wait 100", "click 1170 35", "wait 70", "click 640 400", "wait 70", "screen");
        Assert.Contains("texture tick", paused);
        // RETURN leads back to the pause menu, where RELOAD is centred at 640,320.
        Assert.Contains("label \"RELOAD\" 540,295", Play.Run("click 640 440", "wait 70", "screen"));
    }

    [Fact]
    public void PauseMenuResumesReloadsAndExits()
    {
        string paused = Play.Start("wait 70", "click 640 280", "wait 150", "click 1170 35", "wait 70", "screen");
        Assert.Contains("label \"RELOAD\"", paused);
        Assert.DoesNotContain("label \"READY\"", paused);

        string resumed = Play.Run("click 640 240", "wait 70", "screen");
        Assert.Contains("label \"READY\"", resumed);
        Assert.DoesNotContain("label \"RELOAD\"", resumed);

        GameHandler first = Object.FindObjectOfType<GameHandler>();
        first.rockInv = 0;
        // Reloaded mid-wave, the old game's mobs stop where they are
        string reloaded = Play.Run("click 1170 685", "wait 52", "click 1170 35", "wait 70", "click 640 320", "wait 1", "screen");
        string[] mobs = Play.Lines(reloaded, "Mob(Clone)");
        // The two mobs' lines are identical 60 frames later, so neither has moved.
        Assert.Equal(2, mobs.Length);
        Assert.Equal(mobs, Play.Lines(Play.Run("wait 60", "screen"), "Mob(Clone)"));
        Play.Run("wait 190");
        GameHandler second = Object.FindObjectOfType<GameHandler>();
        // After 190 frames the old handler is destroyed, and the new one starts with full
        // resources and all 96 tiles.
        Assert.True(first == null);
        Assert.Equal(10, second.rockInv);
        Assert.Equal(96, second.map.tiles.Count);

        // EXIT in the pause menu returns to the main menu and removes the game, but does not quit.
        string menu = Play.Run("click 1170 35", "wait 70", "click 640 480", "wait 250", "screen");
        Assert.Contains("label \"PLAY\" 540,255", menu);
        Assert.True(Object.FindObjectOfType<GameHandler>() == null);
    }

    [Fact]
    public void ExitFromTheMainMenuQuits()
    {
        // Application.quitting is also what ends Player.Main's command loop.
        Play.Start("wait 70", "click 640 440", "wait 1");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void KeysMoveTheCameraAndTheWheelZoomsIntoTheThreeQuarterView()
    {
        Play.Start("wait 1");
        Transform camera = Camera.main.transform;
        Vector3 start = camera.position;

        // w moves the camera towards +z and d towards +x, each key held for 100 frames.
        Play.Run("key w 100", "key d 100");
        Assert.True(camera.position.z > start.z + 1 && camera.position.x > start.x + 1);

        // A key without a frame count that fits is refused and not left held
        Play.Run("wait 300");
        Vector3 moved = camera.position;
        // "key w" has no count, so indexing it throws; 3000000000 overflows int. Player.Run parses
        // the count before adding the key, so the key is never held.
        Assert.Equal("bad command: key w\nbad command: key w 3000000000\n", Play.Run("key w", "key w 3000000000", "wait 50"));
        Assert.True(Vector3.Distance(moved, camera.position) < 0.01f);

        // One frame of scroll 20, then 200 frames, gives a camera looking more forward (z above
        // 0.3) and more than 2 lower.
        Play.Run("scroll 20", "wait 200");
        Vector3 forward = camera.rotation * new Vector3(0, 0, 1);
        Assert.True(forward.z > 0.3f && camera.position.y < start.y - 2);
    }
}
