/*
 * Picks a random entry from each of two fixed name lists and joins them; both picks share one
 * Random that is only used under a lock.
 */
using System;

namespace QuameLor.Core.Generators
{
    /// <summary>
    /// Random person names for the visual tests: a given name and a surname joined by a space.
    /// </summary>
    public static class PersonName
    {
        private static readonly string[] GivenNames =
        {
            "Jan", "Petr", "Pavel", "Martin", "Tomas", "Jiri", "Josef", "Lukas", "Jakub", "David",
            "Jana", "Marie", "Eva", "Hana", "Anna", "Lenka", "Katerina", "Lucie", "Petra", "Martina"
        };

        private static readonly string[] Surnames =
        {
            "Novak", "Svoboda", "Novotny", "Dvorak", "Cerny", "Prochazka", "Kucera", "Vesely",
            "Horak", "Nemec", "Marek", "Pospisil", "Hajek", "Jelinek", "Kral", "Ruzicka"
        };

        private static readonly Random random = new Random();

        public static string Generate()
        {
            // System.Random is not thread-safe, so concurrent callers would otherwise corrupt its
            // state.
            lock (random)
            {
                // The two picks are independent, so 20 given names and 16 surnames give 320
                // possible results.
                return GivenNames[random.Next(GivenNames.Length)] + " " + Surnames[random.Next(Surnames.Length)];
            }
        }
    }
}
