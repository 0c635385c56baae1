/*
 * Parses four-part dotted version strings into ushort fields. Versions are ordered by comparing
 * Major, Minor, Build, then Revision, and the first field that differs decides.
 */
using System;
using System.Linq;

namespace KeepPass.Android.Interfaces
{
    internal struct Version
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;

        /// <summary>
        /// Equal versions return false from both &gt; and &lt;.
        /// </summary>
        public static bool operator >(Version pv1, Version pv2)
        {
            if (pv1.Major > pv2.Major) return true;
            if (pv1.Major < pv2.Major) return false;
            if (pv1.Minor > pv2.Minor) return true;
            if (pv1.Minor < pv2.Minor) return false;
            if (pv1.Build > pv2.Build) return true;
            if (pv1.Build < pv2.Build) return false;
            return pv1.Revision > pv2.Revision;
        }

        public static bool operator <(Version pv1, Version pv2)
        {
            if (pv1.Major < pv2.Major) return true;
            if (pv1.Major > pv2.Major) return false;
            if (pv1.Minor < pv2.Minor) return true;
            if (pv1.Minor > pv2.Minor) return false;
            if (pv1.Build < pv2.Build) return true;
            if (pv1.Build > pv2.Build) return false;
            return pv1.Revision < pv2.Revision;
        }

        public override string ToString()
        {
            return $"{Major}.{Minor}.{Build}.{Revision}";
        }

        public static Version FromString(string v)
        {
            // Created up front so that every format failure throws this same instance, with the
            // input in its message.
            var exception = new ArgumentException("invalid version: " + v);
            if (string.IsNullOrEmpty(v))
            {
                throw new ArgumentNullException(nameof(v));
            }

            var numbers = v.Split('.').ToList();
            if (numbers.Count != 4)
            {
                throw exception;
            }

            var values = numbers.Select(s =>
            {
                ushort result;
                // A part that is non-numeric or outside 0 to 65535, such as "70000", throws the
                // shared exception.
                if (ushort.TryParse(s, out result))
                {
                    return result;
                }

                throw exception;
            }).ToArray();

            return new Version
            {
                Major = values[0],
                Minor = values[1],
                Build = values[2],
                Revision = values[3],
            };
        }
    }
}
