/*
 * Holds a single name value for an HTML result.
 */
namespace SyveRio.Models
{
    public class HtmlResultModel
    { 
        public string Name { get; set; }
    }
}
