using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace e_shop.backend.Tests
{
    public class OrdersTests : IClassFixture<WebApplicationFactory<Weldetia.Program>>
    {
        private readonly HttpClient myShop;

        public OrdersTests(WebApplicationFactory<Weldetia.Program> factory)
        {
            myShop = factory.CreateClient();
        }

        [Fact]
        public async Task FrontEndPathsAnswerTheIndexPage()
        {
            foreach (var path in new[] { "/", "/catalog/42" })
            {
                var response = await myShop.GetAsync(path);
                response.EnsureSuccessStatusCode();
                Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
                Assert.Contains("<title>e-shop</title>", await response.Content.ReadAsStringAsync());
            }
        }

        [Fact]
        public async Task IsOrderPaidIsFalseForAnUnknownOrder()
        {
            Assert.Equal("false", await myShop.GetStringAsync("/api/orders/is-order-paid?orderId=1"));
        }
    }
}
