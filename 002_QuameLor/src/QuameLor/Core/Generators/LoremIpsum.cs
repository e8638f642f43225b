using System;
using System.Text;

namespace QuameLor.Core.Generators
{
    /// <summary>
    /// Random filler text for the visual tests: words drawn from the lorem ipsum vocabulary,
    /// separated by single spaces.
    /// </summary>
    public static class LoremIpsum
    {
        private static readonly string[] Words =
        {
            "lorem", "ipsum", "dolor", "sit", "amet", "consectetur", "adipiscing", "elit", "sed", "do",
            "eiusmod", "tempor", "incididunt", "ut", "labore", "et", "dolore", "magna", "aliqua", "enim",
            "ad", "minim", "veniam", "quis", "nostrud", "exercitation", "ullamco", "laboris", "nisi",
            "aliquip", "ex", "ea", "commodo", "consequat", "duis", "aute", "irure", "in", "reprehenderit",
            "voluptate", "velit", "esse", "cillum", "fugiat", "nulla", "pariatur", "excepteur", "sint",
            "occaecat", "cupidatat", "non", "proident", "sunt", "culpa", "qui", "officia", "deserunt",
            "mollit", "anim", "id", "est", "laborum"
        };

        private static readonly Random random = new Random();

        /// <summary>
        /// Returns wordCount random words; zero or less gives an empty string.
        /// </summary>
        public static string Generate(int wordCount)
        {
            var text = new StringBuilder();
            lock (random)
            {
                for (int i = 0; i < wordCount; i++)
                {
                    if (i > 0)
                        text.Append(' ');
                    text.Append(Words[random.Next(Words.Length)]);
                }
            }
            return text.ToString();
        }
    }
}
