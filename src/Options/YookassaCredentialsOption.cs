/*
 * Payment service settings, bound from the "YookassaCredentials" configuration section in Startup.
 */
namespace e_shop.backend.Options
{
    public class YookassaCredentialsOption
    {
        public string ShopId { get; set; }

        public string ApiKey { get; set; }

        public string RedirectUri { get; set; }

        public string PaymentsUri { get; set; }
    }
}
