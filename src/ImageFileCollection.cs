/*
 * Provides a list of ImageFileName entries that can be turned into path strings, and a string
 * comparer that orders tags with culture-sensitive String.CompareTo.
 */
using System;
using System.Collections.Generic;

namespace ValdaRix.Viewer.Database
{
    /// <summary>
    /// Summary description for TagSortClass.
    /// </summary>
    public class TagSortClass : IComparer<string>
    {

        #region IComparer<string> Members

        /// <summary>
        /// Delegates to a.CompareTo(b), so a must not be null; a null b sorts before any non-null
        /// a.
        /// </summary>
        int IComparer<string>.Compare(string a, string b)
        {
            return a.CompareTo(b);
        }

        #endregion
    }

    /// <summary>
    /// Summary description for ImageFileCollection.
    /// </summary>
    public class ImageFileCollection : List<ImageFileName>
    {


        /// <summary>
        /// Calls ToString on each entry in list order; an empty collection yields null rather than
        /// an empty array, so callers must check for null.
        /// </summary>
        public string[] ToStringArray()
        {
            if (this.Count > 0)
            {

                string[] returnarray = new string[this.Count];

                for (int i = 0; i < this.Count; i++)
                    returnarray[i] = this[i].ToString();

                return returnarray;
            }
            return null;
        }					
    }
}
