/*
 * Gathers static helpers for parsing comma-separated numbers, booleans and colon-separated
 * key/value lines from text files. It also joins collections into strings, edits filenames and
 * substrings, compares doubles and their arrays within a tolerance, and counts days. The parsers
 * share SplitAndTrim, and ReadInts, ReadDoubles and ReadLineFromFile throw on malformed input
 * rather than returning partial results. The double and double-array comparisons all reduce to
 * IsEqual(double, double) and its EPSILON tolerance. No state is kept between calls.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Collections.Specialized;

namespace AldeVex.AnalyticsService.Common {
    public class Helper {
        /// <summary>
        /// Absolute tolerance for IsEqual(double, double): 1.00000005 and 1.0 differ by 5e-8 and so
        /// compare equal, while 1.0000002 and 1.0 do not.
        /// </summary>
        public const double EPSILON = .0000001;

        public static readonly byte[] Tag = new byte[] { 232, 30, 231, 22 };

        /// <summary>
        /// Only null and the empty string count as trivial; a string of spaces such as " " returns
        /// false.
        /// </summary>
        public static bool IsTrivial(string str) {
            bool retval = false;

            if (str == null || String.Empty.Equals(str)) {
                retval = true;
            }

            return retval;
        }

        /// <summary>
        /// Splits on any of the given characters and trims each token, keeping empty tokens, so "a,
        /// ,b" split on ',' gives "a", "" and "b". A null input string throws.
        /// </summary>
        public static string[] SplitAndTrim(string stringToSplit, params char[] separator) {
            string[] parameterTokens = stringToSplit.Split(separator);

            for (int i = 0; i < parameterTokens.Length; i++) {
                parameterTokens[i] = parameterTokens[i].Trim();
            }

            return parameterTokens;
        }

        /// <summary>
        /// Expects exactly n comma-separated tokens, so "1, 2,3" with n of 3 gives 1, 2 and 3,
        /// while n of 2 throws. A token that is not an integer makes Convert.ToInt32 throw.
        /// </summary>
        public static int[] ReadInts(String str, int n) {
            string[] strs = SplitAndTrim(str, ',');

            if (strs == null || n != strs.Length) {
                throw new Exception(String.Format("Reading ints from {0}", str));
            }

            int[] ints = new int[n];

            for (int i = 0; i < n; i++) {
                ints[i] = Convert.ToInt32(strs[i]);
            }

            return ints;
        }

        public static double[] ReadDoubles(String str, int n) {
            string[] strs = SplitAndTrim(str, ',');

            if (strs == null || n != strs.Length) {
                throw new Exception(String.Format("Reading doubles from {0}", str));
            }

            double[] doubles = new double[n];

            for (int i = 0; i < n; i++) {
                doubles[i] = Convert.ToDouble(strs[i]);
            }

            return doubles;
        }

        /// <summary>
        /// Case-insensitive, so "TRUE" and "False" are accepted; anything else, including the empty
        /// string, throws.
        /// </summary>
        public static bool ReadBool(string val) {
            switch (val.ToLower()) { 
                case "true":
                    return true;
                case "false":
                    return false;
                default:
                    break;
            }

            throw new Exception("Illegal boolean value: " + val);
        }

        /// <summary>
        /// Reads forward past blank lines and lines starting with '#', then returns the next line
        /// as two trimmed tokens split on ':', so "port : 80" gives "port" and "80". A line with no
        /// colon or with more than one throws, and the end of the stream returns null.
        /// </summary>
        public static string[] ReadLineFromFile(StreamReader file) {
            string line;

            while ((line = file.ReadLine()) != null) {
                line = line.Trim();
                if (line.Length != 0 && '#' != line[0]) {
                    string[] tokens = SplitAndTrim(line, ':');

                    if (tokens != null) {
                        if (2 != tokens.Length) {
                            throw new Exception("Not column separated line: " + line);
                        }
                        return tokens;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// FileInfo.Extension includes the dot, so extension should too: "report" with ".csv" gives
        /// "report.csv", while "report.txt" is returned unchanged.
        /// </summary>
        public static string AddExtension(string filename, string extension) {
            FileInfo fi = new FileInfo(filename);

            if (fi.Extension.Length != 0) {
                return filename;
            }

            return filename + extension;
        }

        /// <summary>
        /// Cuts at the last dot only when it is not the first character, so "a.b.c" gives "a.b" and
        /// ".profile" stays as it is.
        /// </summary>
        public static string RemoveExtension(string filename) {
            int index = filename.LastIndexOf('.');

            if (index > 0) {
                return filename.Substring(0, index);
            }

            return filename;
        }

        /// <summary>
        /// Joins the items with ", " and adds no trailing separator; an empty collection gives the
        /// empty string.
        /// </summary>
        public static string ConvertStringCollectionToString(StringCollection collection) {
            string retVal = "";
            bool first = true;

            foreach (String str in collection) {
                if (first) {
                    first = false;
                } else {
                    retVal += ", ";
                }
                retVal += str;
            }

            return retVal;
        }

        /// <summary>
        /// Renders each entry as key=value in the dictionary's enumeration order and writes
        /// "&lt;null&gt;" for null keys or values, so {a:1, b:null} with ";" gives
        /// "a=1;b=&lt;null&gt;". Null or empty dictionaries give the empty string.
        /// </summary>
        public static string Join(string separator, IDictionary dict) {
            if (dict == null) {
                return string.Empty;
            }

            if (dict.Count == 0) {
                return String.Empty;
            }

            string[] bindings = new string[dict.Keys.Count];
            int i = 0;
            foreach (object key in dict.Keys) {
                string k = key == null ? "<null>" : key.ToString();
                string v = dict[key] == null ? "<null>" : dict[key].ToString();

                bindings[i++] = k + "=" + v;
            }

            return String.Join(separator, bindings);
        }

        /// <summary>
        /// Works like the dictionary overload, but joins the items' ToString values in index order.
        /// </summary>
        public static string Join(string separator, IList list) {
            if (list == null) {
                return string.Empty;
            }

            if (list.Count == 0) {
                return String.Empty;
            }
           
            string[] values = new string[list.Count];
            for (int i = 0; i < list.Count; i++) {
                values[i] = list[i] == null ? "<null>" : list[i].ToString();
            }
           
            return String.Join(separator, values);
        }

        /// <summary>
        /// Appends ", " after every item, then strips all trailing commas and spaces, so a last
        /// item that itself ends in those characters loses them too.
        /// </summary>
        public static string ConvertArrayToString(ICollection list) {
            StringBuilder sb = new StringBuilder();
            foreach (object o in list) {
                sb.Append(o.ToString());
                sb.Append(", ");
            }
            return sb.ToString().TrimEnd(", ".ToCharArray());
        }

        /// <summary>
        /// Lower-cases first so that words in all capitals are also converted, and uses the
        /// invariant culture from new CultureInfo(""): "hELLO WORLD" gives "Hello World".
        /// </summary>
        public static String ToTitleCase(String s) {
            CultureInfo cultureInfo = new CultureInfo("");
            return cultureInfo.TextInfo.ToTitleCase(s.ToLower());
        }

        /// <summary>
        /// Drops everything up to and including the first underscore, so "ab_cd_ef" gives "cd_ef";
        /// a string without '_' comes back unchanged.
        /// </summary>
        public static String CutBeforeUnderscore(String s) {
            int index = s.IndexOf('_');
            if (index < 0) {
                return s;
            }
            return s.Substring(index + 1, s.Length - index - 1);
        }

        /// <summary>
        /// Shifts each character code, moving even positions down by 2 and odd positions up by 1,
        /// so "AB" (65, 66) gives "?C" (63, 67). Null and empty input are returned as given, and
        /// nothing is trimmed or re-cased.
        /// </summary>
        public static String TrimUpper(String s) {
            if (s == null || s == String.Empty) {
                return s;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++) {
                char c;
                if (i % 2 == 0) {
                    c = (char)(s[i] - 2);
                } else {
                    c = (char)(s[i] + 1);
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Both null counts as equal; otherwise the counts must match and each element of either
        /// list must be contained in the other. Order and repeat counts are ignored, so [1,1,2]
        /// equals [1,2,2].
        /// </summary>
        public static bool IsEqual(ArrayList v1, ArrayList v2) {
            if (v1 == null && v2 == null) {
                return true;
            }
            if (v1 == null || v2 == null || v1.Count != v2.Count) {
                return false;
            }
            for (int i = 0; i < v1.Count; i++) {
                if (!v1.Contains(v2[i]) || !v2.Contains(v1[i])) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares element by element with Equals, in order, so boxed values must also match in
        /// type: an int 1 and a long 1 differ.
        /// </summary>
        public static bool IsEqual(Array a1, Array a2) {
            if (a1 == null && a2 == null) {
                return true;
            }
            if (a1 == null || a2 == null) {
                return false;
            }
            if (a1.Length != a2.Length) {
                return false;
            }
            for (int i = 0; i < a1.Length; i++) {
                if (!a1.GetValue(i).Equals(a2.GetValue(i))) {
                    return false;
                }
            }

            return true;
        }

        public static bool IsEqual(double v1, double v2) {
            return Math.Abs(v1 - v2) < EPSILON;
        }

        /// <summary>
        /// Compares element by element within EPSILON, after checking that the lengths match.
        /// </summary>
        public static bool IsEqual(double[] a1, double[] a2) {
            if (a1 == null && a2 == null) {
                return true;
            }
            if (a1 == null || a2 == null) {
                return false;
            }
            if (a1.Length != a2.Length) {
                return false;
            }
            for (int i = 0; i < a1.Length; i++) {
                if (!IsEqual(a1[i], a2[i])) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares row by row through the double[] overload, so jagged rows may differ in length
        /// as long as the matching rows in both arrays agree.
        /// </summary>
        public static bool IsEqual(double[][] a1, double[][] a2) {
            if (a1 == null && a2 == null) {
                return true;
            }
            if (a1 == null || a2 == null) {
                return false;
            }
            if (a1.Length != a2.Length) {
                return false;
            }

            for (int i = 0; i < a1.Length; i++) {
                if (!IsEqual(a1[i], a2[i])) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Both dimensions must match before any values are read; the loops walk column by column,
        /// which only affects which mismatch is found first.
        /// </summary>
        public static bool IsEqual(double[,] a1, double[,] a2) {
            if (a1 == null && a2 == null) {
                return true;
            }
            if (a1 == null || a2 == null) {
                return false;
            }
            if (a1.GetLength(0) != a2.GetLength(0)) {
                return false;
            }
            if (a1.GetLength(1) != a2.GetLength(1)) {
                return false;
            }
            for (int i = 0; i < a1.GetLength(1); i++) {
                for (int j = 0; j < a1.GetLength(0); j++) {
                    if (!IsEqual(a1[j, i], a2[j, i])) {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Takes s to start with prefix and returns the text between successive occurrences, so
        /// "#a#bc" with "#" gives "a" and "bc", or "#a" and "#bc" when prependPrefix is set. The
        /// first prefix.Length characters are always skipped, whatever they are.
        /// </summary>
        public static StringCollection SplitByPrefix(String s, string prefix, bool prependPrefix) {
            StringCollection subStrings = new StringCollection();

            int index = 0;
            int idx2  = 0;
            while (index != -1) {
                idx2 = s.IndexOf(prefix, index + prefix.Length);

                string subString;

                if (-1 == idx2) {
                    subString = s.Substring(index + prefix.Length);
                } else {
                    subString = s.Substring(index + prefix.Length, idx2 - index - prefix.Length);
                }

                if (prependPrefix) {
                    subString = prefix + subString;
                }

                subStrings.Add(subString);

                // Once IndexOf returns -1 the last piece has already been added, and this
                // assignment ends the loop.
                index = idx2;
            }

            return subStrings;
        }

        /// <summary>
        /// Removes runs of equal adjacent items, compared with object.Equals, so [1,1,2,2,1] gives
        /// [1,2,1]. Because the previous element starts as null, null items at the head are not
        /// kept.
        /// </summary>
        public static IList CollapseLinearDuplicates(IList list) {
            // This would be more efficient if done in place.
            object previousElement = null;
            IList newList = new ArrayList();

            foreach (object element in list) {
                if (!object.Equals(previousElement, element)) {
                    newList.Add(element);
                    previousElement = element;
                }
            }
            return newList;
        }

        /// <summary>
        /// Two nulls are equal and a single null is not; otherwise a's Equals decides.
        /// </summary>
        public static bool ObjectEquals(object a, object b) {
            if (a == null && b == null) {
                return true;
            }
            if (a == null || b == null) {
                return false;
            }
            return a.Equals(b);
        }

        /// <summary>
        /// Moves start back to hour 0 and end forward to hour 23, keeping minutes and seconds, then
        /// truncates the total days. From day 1 at 08:00 to day 3 at 15:00 gives 2 days 23 hours,
        /// hence 2; two times on the same day give 0.
        /// </summary>
        public static int GetNumberOfDays(DateTime start, DateTime end) {
            DateTime startTime = start.Add(TimeSpan.FromHours((-1) * start.Hour));
            DateTime endTime = end.Add(TimeSpan.FromHours(23 - end.Hour));

            return (int)(endTime.Subtract(startTime).TotalDays);
        }
    }
}
