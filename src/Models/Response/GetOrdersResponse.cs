/*
 * Shape of get-orders: a list in which each item is one stored row, with its key Id and a single
 * product.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace e_shop.backend.Models.Response
{
    public class GetOrdersResponse
    {
        public IEnumerable<GetOrderResponseModel> Orders { get; set; }
    }

    public class GetOrderResponseModel : OrderModel
    {
        public long Id { get; set; }
        public OrderProductModel Product { get; set; }
    }
}
