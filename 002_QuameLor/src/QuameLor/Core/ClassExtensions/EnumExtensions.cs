/*
 * Tests an enum value with HasFlag against each value that its type declares, to say whether all
 * of them are set or how many are set or unset. Every declared member counts, including composite
 * ones beside their parts. HasFlag is true for zero, so a declared zero member always counts as
 * set and never as unset.
 */
using System;

namespace QuameLor.Core.ClassExtensions
{
    public static class EnumExtensions
    {
        public static bool HasAllFlagsSet(this Enum inst)
        {
            foreach (Enum val in Enum.GetValues(inst.GetType()))
            {
                if (!inst.HasFlag(val))
                {
                    return false;
                }
            }
            return true;
        }

        public static int ActiveFlagsCount(this Enum inst)
        {
            int count = 0;
            foreach (Enum val in Enum.GetValues(inst.GetType()))
            {
                if (inst.HasFlag(val))
                {
                    count++;
                }
            }

            return count;
        }

        public static int InactiveFlagsCount(this Enum inst)
        {
            int count = 0;
            foreach (Enum val in Enum.GetValues(inst.GetType()))
            {
                if (!inst.HasFlag(val))
                {
                    count++;
                }
            }

            return count;
        }
    }
}
