// Stand-in for Plugin.ValidationRules (IValidationRule<T>): the members the app's rules implement.
namespace Plugin.ValidationRules.Interfaces;

public interface IValidationRule<T>
{
    string ValidationMessage { get; set; }

    bool Check(T value);
}
