// Stand-in for Plugin.ValidationRules (Validatable<T>): a value with its rules, its first error and its validity.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Plugin.ValidationRules.Interfaces;

namespace Plugin.ValidationRules;

public class Validatable<T> : INotifyPropertyChanged
{
    T _value;
    bool _isValid = true;
    string _error;

    public event PropertyChangedEventHandler PropertyChanged;

    public List<IValidationRule<T>> Validations { get; } = new();

    public T Value
    {
        get => _value;
        set => SetProperty(ref _value, value);
    }

    public bool IsValid
    {
        get => _isValid;
        private set => SetProperty(ref _isValid, value);
    }

    public string Error
    {
        get => _error;
        set => SetProperty(ref _error, value);
    }

    /// <summary>
    /// Runs the rules in order and reads each message after its check, since a rule may set it there.
    /// A failed When condition leaves the rules after it out.
    /// </summary>
    public bool Validate()
    {
        var errors = new List<string>();
        foreach (var rule in Validations)
        {
            if (rule is Condition<T> condition)
            {
                if (!condition.Check(Value))
                    break;
            }
            else if (!rule.Check(Value))
            {
                errors.Add(rule.ValidationMessage);
            }
        }
        Error = errors.FirstOrDefault();
        IsValid = errors.Count == 0;
        return IsValid;
    }

    protected bool SetProperty<TField>(ref TField field, TField value, [CallerMemberName] string propertyName = "")
    {
        if (EqualityComparer<TField>.Default.Equals(field, value))
            return false;
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        return true;
    }
}

/// <summary>
/// A rule built from a predicate (Validator.Must, Validator.IsRequired).
/// </summary>
class PredicateRule<T>(Func<T, bool> predicate, string message) : IValidationRule<T>
{
    public string ValidationMessage { get; set; } = message;

    public bool Check(T value) => predicate(value);
}

/// <summary>
/// A When condition: the rules after it run only while it holds.
/// </summary>
class Condition<T>(Func<T, bool> predicate) : PredicateRule<T>(predicate, null);
