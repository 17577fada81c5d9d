/*
 * Standalone helpers for converting and showing times, unpacking gzip text, shortening numbers,
 * checking emails, building UI colour blocks and appending arrays. The compiled email pattern is
 * the only state, and it is shared and read-only.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace drataVio.core
{
    public static class Utilities
    {
        private static readonly Regex EMAIL = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static DateTime FromUnixMillis(long millis)
        {
            // millis counts from the Unix epoch, and the result is marked as UTC.
            return DateTime.SpecifyKind(DateTime.UnixEpoch.AddMilliseconds(millis), DateTimeKind.Utc);
        }

        public static string Unzip(byte[] bytes)
        {
            using (var source = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
            using (var target = new MemoryStream())
            {
                CopyTo(source, target);
                // The data is decoded as UTF-8 after decompression, so the gzip payload must hold
                // UTF-8 text.
                return Encoding.UTF8.GetString(target.ToArray());
            }
        }

        public static void CopyTo(Stream from, Stream to)
        {
            from.CopyTo(to);
        }

        public static string FormatTime(this TimeSpan time)
        {
            return FormatTime(time.TotalSeconds);
        }

        public static string FormatTime(this double seconds)
        {
            // Rounds up and clamps negatives to 0, e.g. 59.2 seconds becomes 60 and shows as "1m
            // 00s".
            var total = (long) Math.Ceiling(Math.Max(0, seconds));
            long d = total / 86400, h = total / 3600 % 24, m = total / 60 % 60, s = total % 60;
            // Only the two largest units show, e.g. 90061 s gives "1d 1h" and 3725 s gives "1h
            // 02m".
            if (d > 0) { return d + "d " + h + "h"; }
            if (h > 0) { return h + "h " + m.ToString("00") + "m"; }
            if (m > 0) { return m + "m " + s.ToString("00") + "s"; }
            return s + "s";
        }

        // relative: today's times show the time only, the coming and past week's the weekday and time.
        public static string GetNaturalTime(this DateTime dt, bool relative = true)
        {
            // Compares calendar dates with the local current date, ignoring the time of day, in
            // both directions.
            var days = Math.Abs((dt.Date - DateTime.Now.Date).TotalDays);
            if (relative && days < 1) { return dt.ToString("t"); }
            if (relative && days < 7) { return FormatShortDayTime(dt); }
            // Non-relative calls and dates a week or more away use the general short date and
            // time.
            return dt.ToString("g");
        }

        public static string FormatShortDayTime(DateTime dt)
        {
            return dt.ToString("ddd") + " " + dt.ToString("t");
        }

        public static string ShortNum(int value, bool signed = false)
        {
            // Adds a minus for negatives and a plus only when signed and positive; zero gets no
            // sign.
            var sign = value < 0 ? "-" : signed && value > 0 ? "+" : "";
            // The value is cast to long first, so int.MinValue can be made positive without
            // overflow.
            double abs = Math.Abs((long) value);
            string num;
            // Values are cut off, never rounded, e.g. 1,990,000 gives "1.9M" and 12,345 gives
            // "12.3k"; below 10,000 the full number shows with group separators.
            if (abs >= 1000000) { num = (Math.Floor(abs / 100000) / 10).ToString("0.#", CultureInfo.CurrentCulture) + "M"; }
            else if (abs >= 10000) { num = (Math.Floor(abs / 100) / 10).ToString("0.#", CultureInfo.CurrentCulture) + "k"; }
            else { num = abs.ToString("N0"); }
            return sign + num;
        }

        public static bool ShouldValidateEmail(string email)
        {
            // True when the text holds any non-whitespace character; null, empty and blank input
            // give false.
            return !string.IsNullOrEmpty(email) && email.Trim().Length > 0;
        }

        public static bool IsValidEmail(string email)
        {
            return email != null && EMAIL.IsMatch(email.Trim());
        }

        public static ColorBlock SimpleColorBlock(Color normal, Color? highlighted = null, Color? pressed = null)
        {
            var block = new ColorBlock();
            block.normalColor = normal;
            block.highlightedColor = highlighted ?? normal;
            block.pressedColor = pressed ?? normal;
            // The disabled state uses the normal colour too; a multiplier of 1 leaves colours
            // unscaled.
            block.disabledColor = normal;
            block.colorMultiplier = 1f;
            block.fadeDuration = 0.1f;
            return block;
        }

        public static void AddAll<T>(ref T[] target, T[] more)
        {
            if (target == null)
            {
                // A null target becomes a shallow copy of more, so the two arrays are not shared.
                target = (T[]) more.Clone();
                return;
            }
            var start = target.Length;
            // Array.Resize allocates a new array, so anyone holding the old reference keeps seeing
            // the shorter array.
            Array.Resize(ref target, start + more.Length);
            Array.Copy(more, 0, target, start, more.Length);
        }
    }
}
