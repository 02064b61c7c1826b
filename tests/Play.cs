using System.Linq;
using Xunit;

// The engine's state is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as a player does: the host's scene, loaded afresh, and the host's commands
static class Play
{
    /// <summary>
    /// Each test reloads the scene, because the engine's state would otherwise carry over from the
    /// last test.
    /// </summary>
    public static string Start(params string[] commands)
    {
        Scene.Load();
        return Run(commands);
    }

    /// <summary>
    /// Commands run one after another, and their printed output is joined in order.
    /// </summary>
    public static string Run(params string[] commands) => string.Concat(commands.Select(Player.Run));

    // The lines of a printed screen that hold the part, and how many
    public static string[] Lines(string screen, string part) => screen.Split('\n').Where(line => line.Contains(part)).ToArray();

    public static int Count(string screen, string part) => Lines(screen, part).Length;
}
