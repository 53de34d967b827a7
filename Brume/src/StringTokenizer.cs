using System;

namespace Brume
{
    /// <summary>
    /// BrumeEngine string tokenizer class
    /// </summary>
    public class StringTokenizer
    {
        private string line;
        private string sep = ",";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="line">String</param>
        /// <param name="separator">Separator</param>
        public StringTokenizer(string line, string separator) {
            sep = separator;
            this.line = line;
        }

        /// <summary>
        /// returns next token as a string
        /// </summary>
        /// <returns></returns>
        public string nextString() {
            // Returns the trimmed text before the first separator and keeps the rest. An empty
            // field, as in ",a", returns an empty string.
            if (line.IndexOf(sep) != -1) {
                string s = line.Substring(0, line.IndexOf(sep));
                line = line.Substring(line.IndexOf(sep)+sep.Length);
                return s.Trim();
            } else if ((line != null) && (line.Trim() != "")) {
                // The last token is returned but not consumed, so further calls return it again. A
                // blank remainder throws instead.
                return line.Trim();
            } else {
                throw new Exception("StringTokenizer error : null token found in string : " + line);
            }
        }

        /// <summary>
        /// Returns the next token as an integer
        /// </summary>
        /// <returns></returns>
        public int nextInt() {
            string s = nextString();
            return int.Parse(s);
        }

        /// <summary>
        /// Returns the next token as a float
        /// </summary>
        /// <returns></returns>
        public float nextFloat() {
            string s = nextString();
            // Decimal points become commas, which the French culture reads as the decimal
            // separator whatever the machine's culture, so "1.5" becomes "1,5" and reads 1.5.
            if (s.Contains(".")) {
                s = s.Replace('.', ',');
            }
            return float.Parse(s, new System.Globalization.CultureInfo("fr-FR"));
        }

    }
}
