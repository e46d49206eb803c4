/*
 * Add-order result carrying the payment page address the customer is sent to.
 */
using System.Text.Json.Serialization;

namespace e_shop.backend.Models.Response
{
    public class AddOrderResponse
    {
        public string PaymentUrl { get; set; }
    }
}
