/*
 * Scales a float down by a thousand or a million and rounds it to a whole number with banker's
 * rounding, so 2500 gives 2 and 1500 gives 2.
 */
using System;

namespace SyveRio.Helpers
{
    public static class NumbersTools
    {
        static public string GetNember(float number)
        {
            if (number >= 1000000)
            {
                return $"{Math.Round(number / 1000000, MidpointRounding.ToEven)}";
            }
            else if (number >= 1000)
            {
                return $"{Math.Round(number / 1000, MidpointRounding.ToEven)}";
            }

            return $"{Math.Round(number, MidpointRounding.ToEven)}";
        }


    }
    
}
