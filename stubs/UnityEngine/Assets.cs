// Stand-in for the Unity engine: colours, textures, text assets, curves and the immediate-mode GUI.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class ColorUtility
    {
        // Reads "#RRGGBB" or "#RRGGBBAA"
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0, 0, 0);
            string hex = htmlString.StartsWith("#") ? htmlString.Substring(1) : htmlString;
            // Only six or eight hex digits pass here, with or without '#'. Unity also takes #RGB,
            // #RGBA and colour names such as red, and reads text without '#' only as a colour
            // name.
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, null, out uint value))
                return false;

            if (hex.Length == 6) value = (value << 8) | 0xFF;
            color = new Color((value >> 24) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
            return true;
        }

        public static string ToHtmlStringRGB(Color color) => $"{Byte(color.r):X2}{Byte(color.g):X2}{Byte(color.b):X2}";

        static int Byte(float channel) => Mathf.RoundToInt(Mathf.Clamp(channel, 0f, 1f) * 255);
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    // y = 0 is the bottom row
    public class Texture2D : Object
    {
        internal Color[] pixels;

        public int width { get; }
        public int height { get; }
        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Here, out-of-range coordinates throw or read another row, whereas Unity clamps or
        /// repeats them by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
    }

    public static class Graphics
    {
        public static void CopyTexture(Texture2D src, Texture2D dst) => Array.Copy(src.pixels, dst.pixels, src.pixels.Length);
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) { this.text = text; }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // Linear between keys, held at the ends
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public int length => keys.Length;
        public Keyframe this[int index] => keys[index];

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;

            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe from = keys[i - 1], to = keys[i];
                    // A straight-line blend. Unity fits a Hermite spline, and with the zero
                    // tangents that Keyframe(time, value) gives, a 1-to-0 curve at time 0.25 is
                    // 0.84375 in Unity against 0.75 here.
                    return from.value + (to.value - from.value) * (time - from.time) / (to.time - from.time);
                }
            }

            return keys[keys.Length - 1].value;
        }
    }

    [Serializable]
    public class GUIStyle
    {
        public int fontSize;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; }
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop,
        ScaleToFit
    }

    // What the frame drew: a texture or a label on the GUI, or an object with an enabled Renderer in the world
    public class Drawing
    {
        public string kind, text;
        public Rect rect;
        public Color color;
        public GameObject source;
        public Vector3 point, scale;
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture2D image) => DrawTexture(position, image, ScaleMode.StretchToFill, true, 0, new Color(1, 1, 1), 0, 0);

        public static void DrawTexture(Rect position, Texture2D image, ScaleMode scaleMode, bool alphaBlend, float imageAspect, Color color, float borderWidth, float borderRadius)
        {
            PlayerLoop.drawn.Add(new Drawing { kind = "texture", text = image.name, rect = position, color = color });
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            PlayerLoop.drawn.Add(new Drawing { kind = "label", text = text, rect = position });
        }
    }
}
