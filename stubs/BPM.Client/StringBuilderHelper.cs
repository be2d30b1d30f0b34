// Stand-in for the product's helper library: writes a map as one string, the reverse of StringParser.ParseMapString.
using System.Collections.Generic;
using System.Text;

namespace BPM
{
    public static class StringBuilderHelper
    {
        public static string GenString(Dictionary<string, string> map, string itemSeparator, string keyValueSeparator)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> item in map)
            {
                if (sb.Length > 0)
                {
                    sb.Append(itemSeparator);
                }
                sb.Append(item.Key).Append(keyValueSeparator).Append(item.Value);
            }
            return sb.ToString();
        }
    }
}
