/*
 * One message in a contact-us chat thread, with its id, creation time, message type, text and an
 * integer status.
 */
using System;
using SyveRio.Shared.Enums;
namespace SyveRio.Shared
{
    public class ChatDetailModel
    {
        public int MessageId { get; set; }
        public int ContactUsId { get; set; }
        public DateTime CreatedOn { get; set; }
        public MessageType MessageType { get; set; }
        public string Message { get; set; }
        public int MessageStatus { get; set; }
    }
}
