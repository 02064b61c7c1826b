// The start: plays the part of Unity's player for this game. It loads the scene, then runs frames as standard
// input commands them, one command a line, until the input ends or the game quits.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Player
{
    public static void Main()
    {
        Scene.Load();

        string line;
        // The quit flag is checked before each read, so no further line is read once the game has
        // quit.
        while (!Application.quitting && (line = Console.ReadLine()) != null)
            Console.Write(Run(line));

        // Only a quit is reported; input simply running out ends silently.
        if (Application.quitting) Console.WriteLine("quit");
    }

    // wait N | click X Y | tile X Y | key K N | scroll D | screen; returns what it prints
    public static string Run(string line)
    {
        // Repeated spaces make no empty words, and a blank line prints nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return string.Empty;

        try
        {
            switch (words[0])
            {
                case "wait":
                    // A missing count throws IndexOutOfRangeException and a non-number throws
                    // FormatException. Both become "bad command" below.
                    Frames(int.Parse(words[1]));
                    break;
                case "click":
                    Click(Number(words[1]), Number(words[2]));
                    break;
                case "tile":
                    // WorldToScreenPoint measures y from the bottom, so it is flipped to top-left
                    // here. Click flips it back, so the mouse gets point.y unchanged.
                    Vector3 point = Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), 0, Number(words[2])));
                    Click(point.x, UnityEngine.Screen.height - point.y);
                    break;
                case "key":
                    // The count is parsed before the key is added. "key w" or "key w 3000000000"
                    // throws here, so the key is never left held.
                    int frames = int.Parse(words[2]);
                    Input.keysHeld.Add(words[1]);
                    Frames(frames);
                    Input.keysHeld.Remove(words[1]);
                    break;
                case "scroll":
                    Input.mouseScrollDelta = new Vector2(0, Number(words[1]));
                    Frames(1);
                    break;
                case "screen":
                    return Screen();
                default:
                    return "unknown command: " + line + "\n";
            }
        }
        catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
        {
            return "bad command: " + line + "\n";
        }

        return string.Empty;
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Frames(int count)
    {
        // A wait stops early if the game quits partway through.
        for (int i = 0; i < count && !Application.quitting; i++)
            PlayerLoop.Frame();
    }

    // Top left is 0,0, as GUI's; Unity's mouse has its origin bottom left
    static void Click(float x, float y)
    {
        // With a 720-high screen, "click 640 280" puts the mouse at 640,440.
        Input.mousePosition = new Vector3(x, UnityEngine.Screen.height - y, 0);
        Input.mouseHeld = true;
        // The press is held for one frame and released on the next, so the game sees a down and
        // then an up.
        Frames(1);
        Input.mouseHeld = false;
        Frames(1);
    }

    // What the last frame drew: the world's objects first, then the GUI over them; points and rects as GUI's
    static string Screen()
    {
        StringBuilder text = new StringBuilder();
        foreach (Drawing drawing in PlayerLoop.drawn)
        {
            Rect r = drawing.rect;
            if (drawing.kind == "world")
            {
                Transform parent = drawing.source.transform.parent;
                // The parent's name gives lines such as "world 0_4/Spawn(Clone)". Depth is the
                // screen point's z.
                text.AppendFormat(CultureInfo.InvariantCulture, "world {0}{1} at {2:F0},{3:F0} depth {4:F1}", parent ? parent.name + "/" : "", drawing.source.name,
                                  drawing.point.x, UnityEngine.Screen.height - drawing.point.y, drawing.point.z);
                // Scale is printed only when it is not 1, and only its x.
                if (drawing.scale.x != 1) text.AppendFormat(CultureInfo.InvariantCulture, " scale {0:F1}", drawing.scale.x);
            }
            else if (drawing.kind == "texture")
            {
                text.AppendFormat(CultureInfo.InvariantCulture, "texture {0} {1:F0},{2:F0} {3:F0}x{4:F0} #{5}", drawing.text, r.x, r.y, r.width, r.height, ColorUtility.ToHtmlStringRGB(drawing.color));
                // Alpha is printed only below 1.
                if (drawing.color.a < 1) text.AppendFormat(CultureInfo.InvariantCulture, " alpha {0:F2}", drawing.color.a);
            }
            else
                text.AppendFormat(CultureInfo.InvariantCulture, "label \"{0}\" {1:F0},{2:F0} {3:F0}x{4:F0}", drawing.text, r.x, r.y, r.width, r.height);
            text.Append('\n');
        }
        return text.ToString();
    }
}
