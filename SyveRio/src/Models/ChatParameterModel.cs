/*
 * Carries a token count, the user's input text and a model name.
 */
namespace SyveRio.Models
{
    public class ChatParameterModel
    {
        public int tokens { get; set; }
        public string userInput { get; set; }
        public string model { get; set; } 
    }
}
