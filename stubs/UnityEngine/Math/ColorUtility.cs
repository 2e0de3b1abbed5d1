// Stand-in for Unity's ColorUtility: colors to and from HTML hex strings ("#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA").
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            // Only strings that start with '#' can parse here; Unity also accepts color names such
            // as "red" or "blue", which return false in this stub.
            if (htmlString == null || htmlString.Length < 2 || htmlString[0] != '#') return false;
            string h = htmlString.Substring(1);
            if (!uint.TryParse(h, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v)) return false;
            byte r, g, b, a = 255;
            switch (h.Length)
            {
                case 3: r = (byte)((v >> 8 & 0xF) * 17); g = (byte)((v >> 4 & 0xF) * 17); b = (byte)((v & 0xF) * 17); break;
                case 4: r = (byte)((v >> 12 & 0xF) * 17); g = (byte)((v >> 8 & 0xF) * 17); b = (byte)((v >> 4 & 0xF) * 17); a = (byte)((v & 0xF) * 17); break;
                case 6: r = (byte)(v >> 16); g = (byte)(v >> 8); b = (byte)v; break;
                case 8: r = (byte)(v >> 24); g = (byte)(v >> 16); b = (byte)(v >> 8); a = (byte)v; break;
                default: return false;
            }
            color = new Color32(r, g, b, a);
            return true;
        }

        public static string ToHtmlStringRGB(Color color) { Color32 c = color; return $"{c.r:X2}{c.g:X2}{c.b:X2}"; }
        public static string ToHtmlStringRGBA(Color color) { Color32 c = color; return $"{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}"; }
    }
}
