/*
 * Supplies arrow strings and a back-button image name that depend on the language, swapping the
 * forward and back values when Settings.IsArabic is true.
 */
using SyveRio.Helpers;

namespace SyveRio.ViewModels
{
    public class ArrowViewModel
    {
        public string ForwardMessageText
        {
            get
            {
                if (Settings.IsArabic)
                {
                    return "\ue5e0";                    
                }
                else
                    return "\ue5e1";
            }
        }
        /// <summary>
        /// Returns the two strings of ForwardMessageText in reverse order, so forward and back
        /// always differ for either language.
        /// </summary>
        public string BackMessageText
        {
            get
            {
                if (Settings.IsArabic)
                {
                    return "\ue5e1";
                }
                else
                    return "\ue5e0";
            }
        }

        /// <summary>
        /// Each read checks Settings again, so a language change shows at the next get without any
        /// change notification.
        /// </summary>
        public string BackButton
        {
            get
            {
                if (Settings.IsArabic)
                {
                    return "SyveRio.Images.Next.png";
                }
                else
                    return "SyveRio.Images.Pervious.png";
            }
        }

    }
}
