/*
 * Hosts the shop with YooKassa's payments address set in configuration and its outgoing HTTP sent
 * in process to the payments app.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace e_shop.backend.Tests
{
    // The shop as Startup joins it, with its HttpClient sent to the YooKassa stand-in of stubs/Yookassa.
    public class ShopFactory : WebApplicationFactory<Weldetia.Program>
    {
        public readonly WebApplicationFactory<Program> Yookassa = new();

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.ConfigureAppConfiguration(config => config.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["YookassaCredentials:PaymentsUri"] = "http://localhost/v3/payments"
            }));
            builder.ConfigureTestServices(services => services.ConfigureHttpClientDefaults(client =>
                client.ConfigurePrimaryHttpMessageHandler(() => Yookassa.Server.CreateHandler())));
        }
    }
}
