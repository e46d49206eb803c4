/*
 * Stored row for one product of an order: OrderId groups the rows of one checkout, OrderKey holds
 * the payment id, and Paid marks a confirmed payment.
 */
using e_shop.backend.Models;

namespace e_shop.backend.Database.Models
{
    public class Order : OrderModel
    {
        public long Id { get; set; }
        public string OrderKey { get; set; }
        public long OrderId { get; set; }

        public string ProductImg { get; set; }

        public string ProductTitle { get; set; }

        public long ProductCost { get; set; }

        public long ProductCount { get; set; }

        public bool Paid { get; set; }
    }
}
