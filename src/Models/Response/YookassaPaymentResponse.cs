/*
 * Fields read back from the payment service with Newtonsoft.Json: Id becomes each row's OrderKey,
 * Status is compared with "succeeded" to decide payment, and ConfirmationUrl is handed to the
 * customer.
 */
using System;
using Newtonsoft.Json;

namespace e_shop.backend.Models.Response
{
    public class YookassaPaymentResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("confirmation")]
        public YookassaPaymentResponseConfirmation Confirmation { get; set; }
    }

    public class YookassaPaymentResponseConfirmation
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("confirmation_url")]
        public string ConfirmationUrl { get; set; }
    }
}
