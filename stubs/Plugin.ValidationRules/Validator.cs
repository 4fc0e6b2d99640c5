// Stand-in for Plugin.ValidationRules (Validator): builds a Validatable<T> and chains its rules.
using Plugin.ValidationRules.Interfaces;

namespace Plugin.ValidationRules.Extensions;

public static class Validator
{
    public static Validatable<T> Build<T>() => new();

    /// <summary>
    /// Null fails, and for text an empty string too.
    /// </summary>
    public static Validatable<T> IsRequired<T>(this Validatable<T> validatable, string message) =>
        validatable.Must(value => value != null && !(value is string text && text.Length == 0), message);

    public static Validatable<T> Must<T>(this Validatable<T> validatable, Func<T, bool> predicate, string message) =>
        validatable.WithRule(new PredicateRule<T>(predicate, message), message);

    /// <summary>
    /// The rules added after this one run only when the predicate holds; otherwise the value counts as valid.
    /// </summary>
    public static Validatable<T> When<T>(this Validatable<T> validatable, Func<T, bool> predicate)
    {
        validatable.Validations.Add(new Condition<T>(predicate));
        return validatable;
    }

    /// <summary>
    /// An empty message keeps the rule's own.
    /// </summary>
    public static Validatable<T> WithRule<T>(this Validatable<T> validatable, IValidationRule<T> rule, string message)
    {
        if (!string.IsNullOrEmpty(message))
            rule.ValidationMessage = message;
        validatable.Validations.Add(rule);
        return validatable;
    }
}
