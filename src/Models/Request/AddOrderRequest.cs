/*
 * Checkout body: the customer fields plus the products, whose Cost values are summed for payment.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace e_shop.backend.Models.Request
{
    public class AddOrderRequest : OrderModel
    {
        [JsonPropertyName("products")]
        public IEnumerable<OrderProductModel> Products { get; set; }
    }
}
