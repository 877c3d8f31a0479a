/*
 * Extension methods that parse text into int, float, double or long and return a success flag
 * instead of throwing. Each accepts the widest number format and reads it with the invariant
 * culture, so the result does not depend on the device's regional settings. The last method does
 * the same with the US English culture.
 */
namespace Assets.Scripts.Util
{
    using System.Globalization;

    public static class ParseExtensions
    {
        /// <summary>
        /// NumberStyles.Any allows surrounding whitespace, signs, parentheses, thousands
        /// separators, a decimal point, an exponent and a currency symbol; for int and long a
        /// decimal part parses only if its digits are all zero, so "1.0" gives 1 but "1.5" fails.
        /// </summary>
        private static NumberStyles defaultNumberStyles = NumberStyles.Any;
        private static CultureInfo defaultCulture = CultureInfo.InvariantCulture;
        /// <summary>
        /// Looked up once, when the class is first used.
        /// </summary>
        private static CultureInfo usCulture = CultureInfo.GetCultureInfo("en-US");

        public static bool TryParseInt(this string text, out int value)
        {
            // On failure value is set to 0; with these settings "1,234" parses as 1234.
            return int.TryParse(text, defaultNumberStyles, defaultCulture, out value);
        }

        public static bool TryParseFloat(this string text, out float value)
        {
            return float.TryParse(text, defaultNumberStyles, defaultCulture, out value);
        }

        public static bool TryParseDouble(this string text, out double value)
        {
            return double.TryParse(text, defaultNumberStyles, defaultCulture, out value);
        }

        public static bool TryParseLong(this string text, out long value)
        {
            return long.TryParse(text, defaultNumberStyles, defaultCulture, out value);
        }

        public static bool TryParseFloatUSCulture(this string text, out float value)
        {
            return float.TryParse(text, defaultNumberStyles, usCulture, out value);
        }
    }
}
