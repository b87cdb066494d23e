// AldeVex.Framework.Video.Net, part of this assembly missing from the repo: the header parsing 017 uses.
using System.Collections.Specialized;

namespace AldeVex.Framework.Video.Net
{
    public class MixedReplaceHttpStreamParser
    {
        /// <summary>
        /// Splits each line at its first separator into a name and a value, both trimmed; lines
        /// without the separator are skipped.
        /// </summary>
        public static NameValueCollection ParseHeaders(char separator, string[] lines)
        {
            NameValueCollection headers = new NameValueCollection();
            foreach (string line in lines)
            {
                int i = line.IndexOf(separator);
                if (i > 0)
                {
                    headers.Add(line.Substring(0, i).Trim(), line.Substring(i + 1).Trim());
                }
            }
            return headers;
        }
    }
}
