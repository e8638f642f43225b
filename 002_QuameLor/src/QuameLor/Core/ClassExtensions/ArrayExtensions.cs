using System;

namespace QuameLor.Core.ClassExtensions
{
	public static class ArrayExtensions
	{
		/// <summary>
		/// Gets a random item of the array.
		/// </summary>
		/// <param name="array">Array.</param>
		/// <param name="random">Random generator.</param>
		/// <typeparam name="T">any type in the array</typeparam>
		public static T GetRandomItem<T>(this T[] array, Random random = null)
		{
			// Seeding from a fresh Guid hash gives calls made in quick succession different
			// sequences.
			Random defaultRandom = random ?? new Random(Guid.NewGuid().GetHashCode());
			var rndlen = defaultRandom.Next(5000);
			// An empty array throws DivideByZeroException here.
			return array[rndlen % array.Length];
		}
	}
}
