/*
 * One notification with content, date, a type code, a URL, a text field named Random and a branch.
 */
using System;

namespace SyveRio.Shared
{
    public class NotificationModel : BaseModel
    {
        public string Content { get; set; }
        public DateTime Date { get; set; }
        public int NotificationTypes { get; set; }
        public string URL { get; set; }
        public string Random { get; set; }
        /// <summary>
        /// Branch is a byte, so only values 0 to 255 fit.
        /// </summary>
        public byte Branch { get; set; }
    }
}
