// Part of the Unity engine stand-in (UnityEngine): number formatting for the ToString of vectors, colours and rects, without "-0.0" (the engine never prints a negative zero).
using System.Globalization;

namespace UnityEngine {
    internal static class Format {
        internal static string F(float value, string format) {
            string s = value.ToString(format, CultureInfo.InvariantCulture);
            if (s.StartsWith("-") && s.TrimStart('-').Trim('0', '.') == "") {
                s = s.Substring(1);
            }
            return s;
        }
    }
}
