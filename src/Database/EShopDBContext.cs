/*
 * Entity Framework context whose Orders set holds order rows in an in-memory store named "e-shop",
 * the same name Startup registers, so its contents exist only while the process runs.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using e_shop.backend.Database.Models;

namespace e_shop.backend.Database
{
    public class EShopDBContext : DbContext
    {
        private IConfiguration myConfig { get; set; }
        public EShopDBContext(IConfiguration config) : base()
        {
            myConfig = config;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder theOptionsBuilder)
        {
            theOptionsBuilder.UseInMemoryDatabase("e-shop");
        }

        public DbSet<Order> Orders { get; set; }
    }
}
