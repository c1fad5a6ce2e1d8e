using System;
using System.Text;

namespace sytazo.tools.random
{
    /// <summary>
    /// Singleton pattern: random numbers and letters (e.g. the DUID of an image asset boundary)
    /// </summary>
    internal sealed class RandomTools : IRandomTools
    {
        private static readonly RandomTools instance = new RandomTools();
        private readonly Random _random = new Random();

        private RandomTools()
        {
        }

        public static RandomTools Instance
        {
            get
            {
                return instance;
            }
        }

        public int GenerateRandomNumber()
        {
            return _random.Next();
        }

        /// <summary>
        /// The bound is inclusive, so max 5 yields 0 to 5. max must be at least 0 and below
        /// int.MaxValue, because max + 1 overflows to a negative value and Random.Next then throws.
        /// </summary>
        public int GenerateRandomNumber(int max)
        {
            return _random.Next(max + 1);
        }

        public int GenerateRandomNumber(int min, int max)
        {
            return _random.Next(min, max + 1);
        }

        public string GenerateRandomChar(bool lowerCase)
        {
            // 'A' plus a value from 0 to 25 covers exactly A to Z.
            char letter = (char)('A' + _random.Next(26));
            return lowerCase ? char.ToLower(letter).ToString() : letter.ToString();
        }

        /// <summary>
        /// A charNum of zero or less skips the loop and returns an empty string.
        /// </summary>
        public string GenerateRandomChar(int charNum, bool lowerCase)
        {
            StringBuilder letters = new StringBuilder();
            for (int i = 0; i < charNum; i++)
            {
                letters.Append(GenerateRandomChar(lowerCase));
            }
            return letters.ToString();
        }
    }
}
