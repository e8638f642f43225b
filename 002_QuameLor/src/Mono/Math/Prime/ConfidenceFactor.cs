/*
 * Confidence levels for prime testing, ordered from ExtraLow (0) up to Provable (5).
 */
namespace Mono.Math.Prime {
	internal enum ConfidenceFactor {
		ExtraLow = 0,
		Low = 1,
		Medium = 2,
		High = 3,
		ExtraHigh = 4,
		Provable = 5,
	}
}
