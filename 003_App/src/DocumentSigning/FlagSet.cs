/*
 * Unpacks an integer bit field into one boolean per named mask, so callers read flags by name
 * instead of masking.
 */
namespace DocumentSigning
{
    public class FlagSet
    {
        /// <summary>
        /// Each mask is a single bit; 0x40 has no constant.
        /// </summary>
        public const int FlagOneMask = 0x1;
        public const int FlagTwoMask = 0x2;
        public const int FlagFourMask = 0x4;
        public const int FlagEightMask = 0x8;
        public const int FlagSixteenMask = 0x10;
        public const int FlagThirtyTwoMask = 0x20;
        public const int FlagOneHundredTwentyEightMask = 0x80;

        /// <summary>
        /// Set once by the constructor but public and writable, so they can later differ from the
        /// original integer.
        /// </summary>
        public bool IsFlagOneSet;
        public bool IsFlagTwoSet;
        public bool IsFlagFourSet;
        public bool IsFlagEightSet;
        public bool IsFlagSixteenSet;
        public bool IsFlagThirtyTwoSet;
        public bool IsFlagOneHundredTwentyEightSet;

        public FlagSet(int flags)
        {
            // For example, 0x85 sets IsFlagOneSet, IsFlagFourSet and
            // IsFlagOneHundredTwentyEightSet; 0x40 and bits above 0x80 are ignored.
            IsFlagOneSet = (flags & FlagOneMask) != 0;
            IsFlagTwoSet = (flags & FlagTwoMask) != 0;
            IsFlagFourSet = (flags & FlagFourMask) != 0;
            IsFlagEightSet = (flags & FlagEightMask) != 0;
            IsFlagSixteenSet = (flags & FlagSixteenMask) != 0;
            IsFlagThirtyTwoSet = (flags & FlagThirtyTwoMask) != 0;
            IsFlagOneHundredTwentyEightSet = (flags & FlagOneHundredTwentyEightMask) != 0;
        }
    }
}
