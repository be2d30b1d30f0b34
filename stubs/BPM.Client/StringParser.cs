// Stand-in for the product's helper library: parses a map written as one string.
using System.Collections.Generic;

namespace BPM
{
    public static class StringParser
    {
        /// <summary>
        /// "a=1;b=2" gives a=1 and b=2; an item with no key/value separator has an empty value.
        /// </summary>
        public static Dictionary<string, string> ParseMapString(string text, char[] itemSeparators, char[] keyValueSeparators)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            foreach (string item in text.Split(itemSeparators, System.StringSplitOptions.RemoveEmptyEntries))
            {
                string[] keyValue = item.Split(keyValueSeparators, 2);
                map[keyValue[0]] = keyValue.Length > 1 ? keyValue[1] : string.Empty;
            }
            return map;
        }
    }
}
