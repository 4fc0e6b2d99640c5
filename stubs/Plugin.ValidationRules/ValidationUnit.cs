// Stand-in for Plugin.ValidationRules (ValidationUnit): the app only declares a field of this type.
namespace Plugin.ValidationRules;

public class ValidationUnit
{
}
