/*
 * Passes only for a string value that contains at least one non-whitespace character.
 */
using Plugin.ValidationRules.Interfaces;
using SyveRio.Resources;

namespace SyveRio.Validations
{
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }
            else
            {
                // For any T other than string, the `as` cast yields null and the check fails. A
                // whitespace-only string such as "  " also fails.
                var str = value as string;
                return string.IsNullOrWhiteSpace(str) == false;
            }
        }
    }
}
