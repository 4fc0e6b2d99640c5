/*
 * Accepts a string only if every character has a code from 48 to 57, the ASCII digits '0' to '9'.
 */
using Plugin.ValidationRules.Interfaces;
using SyveRio.Resources;

namespace SyveRio.Validations;

public class IsEnglishNumber<T> : IValidationRule<string>
{
    public string ValidationMessage { get; set; }

    public bool Check(string input)
    {
        // Make sure it is a digit and it is ENGLISH DIGIT.
        if (input != null)
        {
            foreach (char c in input.ToCharArray())
            {
                int value = (int)c;
                // Digits from other scripts have codes outside this range and fail. A null input
                // fails, but the empty string passes because the loop never runs.
                if (value < 48 || value > 57)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }
}
