/*
 * Describes one validation error as a key, an error message and an optional header.
 */
namespace SyveRio.Shared
{
    public class ErrorModel : BaseModel
    {
        /// <summary>
        /// Leaves all three properties null; the two-argument form below leaves only Header null.
        /// </summary>
        public ErrorModel()
        {
        }

        public ErrorModel(string key, string error)
        {
            Key = key;
            Error = error;
        }

        public ErrorModel(string key, string error, string header)
        {
            Key = key;
            Error = error;
            Header = header;
        }

        public string Key { get; set; }
        public string Error { get; set; }
        public string Header { get; set; }
    }
}
