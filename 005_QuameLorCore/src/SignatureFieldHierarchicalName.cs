using System;
using System.Collections.Generic;
using System.Linq;

namespace QuameLor.Core
{
    /// <summary>
    /// A string representation of a hierarchical PDF signature field in both original and split parts.
    /// </summary>
    public class SignatureFieldHierarchicalName
    {
        private string origName;
        public List<string> Parts;

        public SignatureFieldHierarchicalName(string name)
        {
            Original = name;
            Parts = new List<string>();
            if (name != null)
            {
                // A name with no dots yields one part, e.g. "Sig1" gives ["Sig1"], and "a.b.c"
                // gives ["a","b","c"]. Empty segments from consecutive dots are kept.
                string[] ar = name.Split('.');
                Parts.AddRange(ar);
            }
        }

        /// <summary>
        /// Returns the original string of a hierarchical signature field.
        /// </summary>
        public string Original
        {
            get { return origName; }
            private set { origName = value; }
        }

        /// <summary>
        /// Returns the number of parts that exist on split of the original string.
        /// </summary>
        public int PartCount
        {
            get { return Parts == null ? 0 : Parts.Count; }
        }

        /// <summary>
        /// Performs a comparison of hierarchical names, returning true if same and false if not.
        /// Note: This comparison method can leverage the shortest hierarchical name of a set
        /// to make an effort to fully compare the set.
        /// </summary>
        public static bool Compare(SignatureFieldHierarchicalName name1, SignatureFieldHierarchicalName name2, bool caseSensitive = false)
        {
            SignatureFieldHierarchicalName? longName = null;
            SignatureFieldHierarchicalName? shortName = null;

            // A null name, an empty name or a name without parts never matches, not even itself.
            if (name1 == null || string.IsNullOrEmpty(name1.Original) || name1.PartCount == 0)
            {
                return false;
            }
            if (name2 == null || string.IsNullOrEmpty(name2.Original) || name2.PartCount == 0)
            {
                return false;
            }

            if (name1.Original.Equals(name2.Original, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
            {
                // Straight-forward string comparison good enough, we're done here...
                return true;
            }
            else
            {
                // Cannot compare straight-forward, compare the parts instead...
                var name1Parts = name1.PartCount;
                var name2Parts = name2.PartCount;

                // On equal part counts name1 is treated as the longer name, which does not change
                // the result.
                if (name1Parts >= name2Parts)
                {
                    longName = name1;
                    shortName = name2;
                }
                else
                {
                    longName = name2;
                    shortName = name1;
                }

                // Go through each hierarchical field from the bottom of the longer hierarchical name...

                var partCount = Math.Min(name1Parts, name2Parts);

                // Parts are matched from the end, so the shorter name must be a trailing suffix of
                // the longer one. Example: "form.page1.Sig" matches "page1.Sig" and "Sig", but not
                // "form.page1".
                for (int cnt = 0; cnt < partCount; ++cnt)
                {
                    // Indexing from the end lines up the leaf names first, e.g. for cnt=0 both
                    // sides use their last part.
                    var part1 = longName.Parts[longName.PartCount - 1 - cnt];
                    var part2 = shortName.Parts[shortName.PartCount - 1 - cnt];

                    if (!part1.Equals(part2, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
