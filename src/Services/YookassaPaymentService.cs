/*
 * Talks to the payment service over HTTP with Basic authentication built from ShopId and ApiKey.
 * CreatePaymentRequest posts a new payment and returns the service's reply, whose id the
 * controller stores; isOrderPaid later fetches that payment by id and checks its status. Both read
 * addresses and credentials from the options captured at construction.
 */
using System.Text;
using e_shop.backend.Models.Request;
using e_shop.backend.Models.Response;
using e_shop.backend.Options;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.Metrics;

namespace e_shop.backend.Services
{
    public class YookassaPaymentService
    {
        private readonly HttpClient myHttpClient;
        private readonly YookassaCredentialsOption myYookassaCredentialsOption;

        public YookassaPaymentService(HttpClient http, IOptions<YookassaCredentialsOption> options)
        {
            myHttpClient = http;
            myYookassaCredentialsOption = options.Value;
        }

        /// <summary>
        /// amount is sent as given with currency RUB; orderId is both the idempotence key and a
        /// query value on the return address, so the page the customer returns to can ask about
        /// that order.
        /// </summary>
        public async Task<YookassaPaymentResponse> CreatePaymentRequest(float amount, string description, long orderId)
        {
            var paymentRequest = new YookassaPaymentRequest
            {
                Amount = new YookassaPaymentRequestAmount
                {
                    Value = amount,
                    Currency = "RUB"
                },
                Capture = true,
                Confirmation = new YookassaPaymentRequestConfirmation
                {
                    Type = "redirect",
                    ReturnUrl = $"{myYookassaCredentialsOption.RedirectUri}?orderId={orderId}"
                },
                Description = description
            };
            // Basic scheme: base64 of the UTF-8 text ShopId:ApiKey.
            var authValue = myYookassaCredentialsOption.ShopId + ":" + myYookassaCredentialsOption.ApiKey;
            var authHeader = $"Basic {Convert.ToBase64String(Encoding.UTF8.GetBytes(authValue))}";

            var request = new HttpRequestMessage(HttpMethod.Post, myYookassaCredentialsOption.PaymentsUri);
            request.Headers.TryAddWithoutValidation("Authorization", authHeader);
            // Keyed by orderId, so a retry of the same order reuses the key.
            request.Headers.Add("Idempotence-Key", orderId.ToString());
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            request.Content = new StringContent(JsonConvert.SerializeObject(paymentRequest), Encoding.UTF8, "application/json");

            var response = await myHttpClient.SendAsync(request);
            // A non-success status throws here, so the controller saves no rows.
            response.EnsureSuccessStatusCode();

            var responseBody = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<YookassaPaymentResponse>(responseBody);
        }

        public async Task<bool> isOrderPaid(string orderKey)
        {
            var authValue = myYookassaCredentialsOption.ShopId + ":" + myYookassaCredentialsOption.ApiKey;
            var authHeader = $"Basic {Convert.ToBase64String(Encoding.UTF8.GetBytes(authValue))}";

            // The payment is fetched at PaymentsUri/{orderKey}, the id returned when it was
            // created.
            var request = new HttpRequestMessage(HttpMethod.Get, myYookassaCredentialsOption.PaymentsUri + "/" + orderKey);
            request.Headers.TryAddWithoutValidation("Authorization", authHeader);

            // No status check here: an error reply is still parsed, and any reply whose status is
            // not "succeeded", or that parses to null, yields false.
            var response = await myHttpClient.SendAsync(request);

            var responseBody = await response.Content.ReadAsStringAsync();
            var yookassaPaymentResponse = JsonConvert.DeserializeObject<YookassaPaymentResponse>(responseBody);

            return yookassaPaymentResponse?.Status == "succeeded";
        }
    }
}
