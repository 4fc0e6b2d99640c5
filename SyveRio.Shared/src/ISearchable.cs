/*
 * Contract requiring an implementing type to expose a readable, writable, nullable Name.
 */
namespace SyveRio.Shared
{
    public interface ISearchable
    {
        string? Name { get; set; }
    }
}
