/*
 * Declares internal enums for lookup state, option bits, runtime mode, level, variant, confidence
 * and an on/off switch, plus a delegate that tests a BigInteger for primality at a requested
 * confidence.
 */
using System;
using System.CodeDom.Compiler;
using System.Security.Principal;
// the obfuscated big-integer type of the primality check is not in the tree; System.Numerics.BigInteger takes its place
using System.Numerics;

using QuameLor.Core.ASN1;
using QuameLor.Core.ASN1.Model;
using QuameLor.Core.ASN1.Classes;

namespace A
{
    internal enum LookupState : uint
	{
		Unknown,
		Pending,
		Found,
		NotFound,
		Error
	}

    [Flags]
    internal enum OptionFlags : uint
	{
		/// <summary>
		/// Each member is a single bit, so values can be combined with |; no member is named for 8,
		/// so the next one, Bit4, is 16.
		/// </summary>
		Bit0 = 1U,
		Bit1 = 2U,
		Bit2 = 4U,
		Bit4 = 16U,
		Bit5 = 32U,
		Bit6 = 64U,
		Bit7 = 128U,
		Bit8 = 256U,
		Bit9 = 512U,
		Bit10 = 1024U,
		Bit11 = 2048U,
		Bit12 = 4096U,
		Bit13 = 8192U
	}

    internal enum RuntimeMode : uint
	{
		/// <summary>
		/// Counting starts at 1, so Default is 2, Full is 4 and zero has no name.
		/// </summary>
		Basic = 1U,
		Default,
		Extended,
		Full
	}

    internal enum Level : uint
	{
		Lowest = 1U,
		Low,
		Medium,
		High,
		Highest
	}

    internal enum RuntimeVariant : uint
	{
		Default,
		Alternate
	}

    internal enum Confidence
	{
		VeryLow,
		Low,
		Medium,
		High,
		VeryHigh,
		Proven
	}

    [CLSCompliant(false)]
    internal delegate bool PrimalityCheck(BigInteger bi, Confidence confidence);

    internal enum SwitchState : uint
	{
		Disabled,
		Enabled
	}
}
