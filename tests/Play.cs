using System.Linq;
using Xunit;

// The engine's state is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as a player does: the host's scene, loaded afresh, and the host's commands
static class Play
{
    public static string Start(params string[] commands)
    {
        Scene.Load();
        return Run(commands);
    }

    public static string Run(params string[] commands) => string.Concat(commands.Select(Player.Run));

    // How many lines of a printed screen hold the part
    public static int Count(string screen, string part) => screen.Split('\n').Count(line => line.Contains(part));
}
