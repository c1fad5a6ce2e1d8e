/*
 * Declares random integers with no bound, with an upper bound, or with both bounds, and random
 * character strings.
 */
namespace sytazo.tools.random
{
    internal interface IRandomTools
    {
        int GenerateRandomNumber();
        int GenerateRandomNumber(int max);
        int GenerateRandomNumber(int min, int max);
        string GenerateRandomChar(bool lowerCase);
        string GenerateRandomChar(int charNum, bool lowerCase);
    }
}
