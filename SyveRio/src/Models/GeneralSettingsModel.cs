namespace SyveRio.Models
{
    /// <summary>
    /// The hospital's general settings: the payment page to use (1 Hesabe, 2 HyperPay) and the
    /// addresses of the payment gateway, the images and the web site.
    /// </summary>
    public class GeneralSettingsModel
    {
        public int PaymentSource { get; set; }
        public string HyperPayURL { get; set; }
        public string ImagesBaseUrl { get; set; }
        public string URL { get; set; }
    }
}
