/*
 * Holds one ordered product as an order's JSON carries it: title, image, unit cost and count,
 * under lowercase property names.
 */
using System.Text.Json.Serialization;

namespace e_shop.backend.Models
{
    public class OrderProductModel
    {
        [JsonPropertyName("title")]
        public string Title { get; set; }

        [JsonPropertyName("img")]
        public string Img { get; set; }

        [JsonPropertyName("cost")]
        public long Cost { get; set; }

        [JsonPropertyName("count")]
        public long Count { get; set; }
    }
}
