/*
 * Exercises the shop's order endpoints over HTTP against the shop's test server, with a second
 * client on the payments app held by the same factory. PlaceOrder posts an order and hands back
 * the paymentUrl, which is also the payment's address in that app: reading it shows what the shop
 * asked for, and POSTing to it marks the payment succeeded. All tests share one factory and so one
 * database, which is why each test uses its own phone number and filters listings by it.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using e_shop.backend.Database;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace e_shop.backend.Tests
{
    public class OrdersTests : IClassFixture<ShopFactory>
    {
        private readonly ShopFactory myFactory;
        private readonly HttpClient myShop;
        private readonly HttpClient myYookassa;

        public OrdersTests(ShopFactory factory)
        {
            myFactory = factory;
            myShop = factory.CreateClient();
            // Requests from this client reach the payments app in process, so the absolute
            // paymentUrl can be fetched with it directly.
            myYookassa = factory.Yookassa.CreateClient();
        }

        private async Task<string> PlaceOrder(string phone)
        {
            // Two products, 300 × 2 plus 500 × 1, so the payment should ask for 800.
            var response = await myShop.PostAsJsonAsync("/api/orders/add-order", new
            {
                name = "Anna", email = "anna@example.com", phone, addressCity = "Moscow", addressStreet = "Tverskaya",
                addressHome = "1", addressFlat = "2",
                products = new[]
                {
                    new { title = "Cup", img = "cup.png", cost = 300, count = 2 },
                    new { title = "Plate", img = "plate.png", cost = 500, count = 1 }
                }
            });
            response.EnsureSuccessStatusCode();
            return (await response.Content.ReadFromJsonAsync<JsonObject>())["paymentUrl"].GetValue<string>();
        }

        private async Task<JsonObject[]> ListedOrders(string phone)
        {
            // The listing holds every order in the shared database, one entry per product, so only
            // entries with this phone are kept.
            var orders = (await myShop.GetFromJsonAsync<JsonObject>("/api/orders/get-orders"))["orders"].AsArray();
            return orders.Select(x => x.AsObject()).Where(x => x["phone"].GetValue<string>() == phone).ToArray();
        }

        [Fact]
        public async Task AddOrderAsksYookassaForThePaymentOfTheOrder()
        {
            var paymentUrl = await PlaceOrder("+79990000001");

            var payment = await myYookassa.GetFromJsonAsync<JsonObject>(paymentUrl);
            Assert.Equal(paymentUrl, payment["confirmation"]["confirmation_url"].GetValue<string>());
            Assert.Equal(800, payment["amount"]["value"].GetValue<decimal>());
            // The description is built from the order's phone number.
            Assert.Equal("Оплата заказа от +79990000001", payment["description"].GetValue<string>());
            // The return URL leads back to the front end and carries the new order's id, which the
            // is-paid test reuses.
            Assert.Matches(@"^http://localhost:5000/order\?orderId=\d+$", payment["confirmation"]["return_url"].GetValue<string>());
        }

        [Fact]
        public async Task AddOrderStoresNoRowsWhenYookassaRefusesThePayment()
        {
            // A zero cost makes the amount zero, which the payments app refuses with 400; the shop
            // must fail the request and keep none of the order.
            var response = await myShop.PostAsJsonAsync("/api/orders/add-order", new
            {
                name = "Anna", phone = "+79990000005", products = new[] { new { title = "Gift", img = "gift.png", cost = 0, count = 1 } }
            });

            Assert.False(response.IsSuccessStatusCode);
            // The database context is read through a fresh scope, as it is resolved per scope.
            using var scope = myFactory.Services.CreateScope();
            Assert.Empty(scope.ServiceProvider.GetRequiredService<EShopDBContext>().Orders.Where(x => x.Phone == "+79990000005"));
        }

        [Fact]
        public async Task GetOrdersListsAnOrderOnceItsPaymentSucceeded()
        {
            var paymentUrl = await PlaceOrder("+79990000002");
            // An order is not listed while its payment is still pending.
            Assert.Empty(await ListedOrders("+79990000002"));

            (await myYookassa.PostAsync(paymentUrl, null)).EnsureSuccessStatusCode();

            var orders = await ListedOrders("+79990000002");
            // Sorting makes the check independent of the order of the rows.
            Assert.Equal(new[] { "Cup", "Plate" }, orders.Select(x => x["product"]["title"].GetValue<string>()).Order());
            var cup = orders.Single(x => x["product"]["title"].GetValue<string>() == "Cup")["product"];
            Assert.Equal(300, cup["cost"].GetValue<long>());
            Assert.Equal(2, cup["count"].GetValue<long>());
        }

        [Fact]
        public async Task IsOrderPaidFollowsThePaymentsStatus()
        {
            var paymentUrl = await PlaceOrder("+79990000003");
            var returnUrl = (await myYookassa.GetFromJsonAsync<JsonObject>(paymentUrl))["confirmation"]["return_url"].GetValue<string>();
            // Reuses the ?orderId=N query from the return URL.
            var isPaidUrl = "/api/orders/is-order-paid" + new Uri(returnUrl).Query;
            Assert.Equal("false", await myShop.GetStringAsync(isPaidUrl));

            (await myYookassa.PostAsync(paymentUrl, null)).EnsureSuccessStatusCode();

            Assert.Equal("true", await myShop.GetStringAsync(isPaidUrl));
        }

        [Fact]
        public async Task IsOrderPaidIsFalseForAnUnknownOrder()
        {
            Assert.Equal("false", await myShop.GetStringAsync("/api/orders/is-order-paid?orderId=1"));
        }

        [Fact]
        public async Task DeleteOrderRemovesTheRowItNames()
        {
            (await myYookassa.PostAsync(await PlaceOrder("+79990000004"), null)).EnsureSuccessStatusCode();
            var orders = await ListedOrders("+79990000004");

            // Deletes the first of the order's two product rows; the other must stay.
            var deleted = orders[0]["id"].GetValue<long>();
            (await myShop.PostAsync($"/api/orders/delete-order?orderId={deleted}", null)).EnsureSuccessStatusCode();

            Assert.Equal(new[] { orders[1]["id"].GetValue<long>() }, (await ListedOrders("+79990000004")).Select(x => x["id"].GetValue<long>()));
        }

        [Fact]
        public async Task FrontEndPathsAnswerTheIndexPage()
        {
            // A client-side route like /catalog/42 must get the index page just as the root does.
            foreach (var path in new[] { "/", "/catalog/42" })
            {
                var response = await myShop.GetAsync(path);
                response.EnsureSuccessStatusCode();
                Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
                Assert.Contains("<title>e-shop</title>", await response.Content.ReadAsStringAsync());
            }
        }
    }
}
