using System;
using System.Collections.Generic;

namespace ValdaRix.Utilities
{
    /// <summary>
    /// Turns stored text into text for display or use.
    /// </summary>
    public class Formatter
    {
        /// <summary>
        /// Hands the stored text back as it is: options such as the connection string are stored
        /// plain, and the key is not used.
        /// </summary>
        public static string TransformToDisplay(string text, string key)
        {
            return text;
        }

        /// <summary>
        /// A DICOM person name Family^Given^Middle^Prefix^Suffix as display text: "Family, Given
        /// Middle ..." or, given name first, "Given Middle ... Family". Empty parts are dropped;
        /// null or empty gives "".
        /// </summary>
        public static string PersonNameForDisplay(string name, bool givenNameFirst)
        {
            if (String.IsNullOrEmpty(name))
            {
                return "";
            }
            string[] parts = name.Split('^');
            string family = parts[0].Trim();
            List<string> others = new List<string>();
            for (int i = 1; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.Length > 0)
                {
                    others.Add(part);
                }
            }
            string rest = String.Join(" ", others);
            if (family.Length == 0 || rest.Length == 0)
            {
                return family + rest;
            }
            if (givenNameFirst)
            {
                return String.Format("{0} {1}", rest, family);
            }
            return String.Format("{0}, {1}", family, rest);
        }
    }
}
