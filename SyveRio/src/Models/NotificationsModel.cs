/*
 * Extends the shared notification model with an IsShow flag for display.
 */
using SyveRio.Shared;

namespace SyveRio.Models
{
    public class NotificationsModel:NotificationModel
    {
        public bool IsShow { get; set; }
    }
}
