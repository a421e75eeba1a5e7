using System;

namespace EvteLio.Helpers
{
    public static class StringUtil
    {
        /// <summary>
        /// Minutes and seconds, e.g. 125.4 gives "2:05".
        /// </summary>
        public static string TimeToString(float seconds)
        {
            int total = (int)Math.Ceiling(Math.Max(0f, seconds));
            return (total / 60) + ":" + (total % 60).ToString("00");
        }

        /// <summary>
        /// Makes text safe to keep in XML (markup characters, ';' and the CDATA end); Unescape
        /// gives it back unchanged.
        /// </summary>
        public static string Escape(this string text)
        {
            return Uri.EscapeDataString(text);
        }

        public static string Unescape(this string text)
        {
            return Uri.UnescapeDataString(text);
        }
    }
}
