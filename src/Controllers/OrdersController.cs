/*
 * Handles checkout, order listing, deletion and payment checks. AddOrder gets a payment from the
 * payment service first, because every stored row keeps that payment's id as OrderKey. IsOrderPaid
 * works as an endpoint and as the helper GetOrders calls for each unpaid row; when the payment has
 * succeeded it sets Paid on every row of that order. Order ids come from a static clock-based
 * counter shared by all requests.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using e_shop.backend.Database;
using e_shop.backend.Database.Models;
using e_shop.backend.Models;
using e_shop.backend.Models.Request;
using e_shop.backend.Models.Response;
using e_shop.backend.Services;

namespace e_shop.backend.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class OrdersController : ControllerBase
    {
        /// <summary>
        /// Static so that all requests, each with its own controller instance, share one counter;
        /// the lock guards myLastOrderId.
        /// </summary>
        private static readonly object myOrderIdLock = new object();
        private static long myLastOrderId;

        private readonly EShopDBContext myDbContext;
        private readonly YookassaPaymentService myPaymentService;

        public OrdersController(EShopDBContext dbContext, YookassaPaymentService paymentService)
        {
            myDbContext = dbContext;
            myPaymentService = paymentService;
        }

        [HttpPost("add-order")]
        public async Task<IActionResult> AddOrder([FromBody] AddOrderRequest request)
        {
            var orderCost = request.Products.Sum(x => x.Cost);
            // Milliseconds since 1970 from the local clock. Inside the lock the id is raised to at
            // least one past the last id handed out, so two orders placed in the same millisecond
            // T get T and T+1.
            var orderId = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;
            lock (myOrderIdLock)
            {
                orderId = myLastOrderId = Math.Max(orderId, myLastOrderId + 1);
            }
            // Must run before the rows are built because OrderKey takes response.Id; if this call
            // throws, nothing is saved.
            var response = await myPaymentService.CreatePaymentRequest(orderCost, $"Оплата заказа от {request.Phone}", orderId);

            foreach (var productModel in request.Products)
            {
                await myDbContext.Orders.AddAsync(new Order
                {
                    Name = request.Name,
                    Email = request.Email,
                    Phone = request.Phone,
                    ProductImg = productModel.Img,
                    ProductTitle = productModel.Title,
                    ProductCost = productModel.Cost,
                    ProductCount = productModel.Count,
                    AddressCity = request.AddressCity,
                    AddressStreet = request.AddressStreet,
                    AddressHome = request.AddressHome,
                    AddressFlat = request.AddressFlat,
                    OrderId = orderId,
                    OrderKey = response.Id,
                    Paid = false
                });
            }

            await myDbContext.SaveChangesAsync();

            var result = new AddOrderResponse
            {
                PaymentUrl = response.Confirmation.ConfirmationUrl
            };

            return Ok(result);
        }

        [HttpGet("get-orders")]
        public async Task<IActionResult> GetOrders()
        {
            var paidOrders = await myDbContext.Orders.Where(x => x.Paid).ToListAsync();

            var notPaidOrders = await myDbContext.Orders.Where(x => !x.Paid).ToListAsync();
            // Each unpaid row makes its own payment-service call, so an order with several
            // products triggers several calls.
            foreach (var order in notPaidOrders)
            {
                if (await IsOrderPaid(order.OrderId))
                {
                    paidOrders.Add(order);
                }
            }

            // Produces one entry per stored row, so an order with several products appears as
            // several entries that share the customer data.
            var result = new GetOrdersResponse
            {
                Orders = paidOrders.Select(x => new GetOrderResponseModel
                {
                    Id = x.Id,
                    Name = x.Name,
                    Email = x.Email,
                    Phone = x.Phone,
                    AddressCity = x.AddressCity,
                    AddressStreet = x.AddressStreet,
                    AddressHome = x.AddressHome,
                    AddressFlat = x.AddressFlat,
                    Product = new OrderProductModel
                    {
                        Title = x.ProductTitle,
                        Img = x.ProductImg,
                        Cost = x.ProductCost,
                        Count = x.ProductCount
                    }
                })
            };

            return Ok(result);
        }

        [HttpPost("delete-order")]
        public async Task<IActionResult> DeleteOrder([FromQuery] long orderId)
        {
            // Deletes the single row whose primary key Id equals the query value, not the rows
            // that share an OrderId.
            myDbContext.Orders.Remove(new Order { Id = orderId });
            await myDbContext.SaveChangesAsync();
            return Ok();
        }

        [HttpGet("is-order-paid")]
        public async Task<bool> IsOrderPaid([FromQuery] long orderId)
        {
            // The first row with this OrderId is enough, since all rows of one order share
            // OrderKey; with no row, false is returned without calling the service.
            var order = await myDbContext.Orders.FirstOrDefaultAsync(x => x.OrderId == orderId);

            if (order == null)
            {
                return false;
            }

            var paid = await myPaymentService.isOrderPaid(order.OrderKey);
            if (!order.Paid & paid)
            {
                await myDbContext.Orders.Where(x => x.OrderId == orderId).ForEachAsync(x => x.Paid = true);
                await myDbContext.SaveChangesAsync();
            }

            // The result comes from the service, not from the stored flag.
            return paid;
        }
    }
}
