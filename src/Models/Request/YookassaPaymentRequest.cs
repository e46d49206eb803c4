/*
 * Body sent to create a payment, serialized with Newtonsoft.Json under the JsonProperty names. The
 * service fills it with the amount and currency, automatic capture, a redirect confirmation
 * carrying the return address, and a description.
 */
using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace e_shop.backend.Models.Request
{
    public class YookassaPaymentRequest
    {
        [JsonProperty("amount")]
        public YookassaPaymentRequestAmount Amount { get; set; }

        [JsonProperty("capture")]
        public bool Capture { get; set; }

        [JsonProperty("confirmation")]
        public YookassaPaymentRequestConfirmation Confirmation { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }

    public class YookassaPaymentRequestAmount
    {
        [JsonProperty("value")]
        public float Value { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }
    }

    public class YookassaPaymentRequestConfirmation
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("return_url")]
        public string ReturnUrl { get; set; }
    }
}
