/*
 * Gender and language enums numbered from 1, so 0 names neither.
 */
namespace SyveRio.Shared
{
    public enum Gender
    {
        Male = 1,
        Female = 2
    }

    public enum LanguageType
    {
        English = 1,
        Arabic = 2
    }
}
