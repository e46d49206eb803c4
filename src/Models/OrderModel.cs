/*
 * Customer contact and delivery address fields shared by the add-order request, the stored Order
 * row and each listed order; the System.Text.Json names set the camel-case keys used when JSON is
 * read and written.
 */
using System.Text.Json.Serialization;

namespace e_shop.backend.Models
{
    public class OrderModel
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("email")]
        public string Email { get; set; }

        [JsonPropertyName("phone")]
        public string Phone { get; set; }

        [JsonPropertyName("addressCity")]
        public string AddressCity { get; set; }

        [JsonPropertyName("addressStreet")]
        public string AddressStreet { get; set; }

        [JsonPropertyName("addressHome")]
        public string AddressHome { get; set; }

        [JsonPropertyName("addressFlat")]
        public string AddressFlat { get; set; }
    }
}
