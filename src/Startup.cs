/*
 * Wires up the web app: controllers, static files for the single-page front end, the in-memory
 * order database, and the payment service with its settings. Configure builds the request pipeline
 * in order and creates the database before the app serves requests.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SpaServices.AngularCli;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using e_shop.backend.Database;
using e_shop.backend.Options;
using e_shop.backend.Services;

namespace e_shop.backend
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            services.AddControllers();

            services.AddSpaStaticFiles(configuration =>
            {
                configuration.RootPath = "wwwroot";
            });

            // Scoped context; the store name matches the one in EShopDBContext.OnConfiguring.
            services.AddDbContext<EShopDBContext>((options) =>
            {
                options.UseInMemoryDatabase("e-shop");
            });

            AddServices(services);
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, EShopDBContext dbContext)
        {
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
                // Only in Development, lets the front-end dev server on another local port call
                // the API with credentials.
                app.UseCors(b => b.WithOrigins("http://localhost:4200").AllowAnyMethod().AllowAnyHeader().AllowCredentials());
            }
            else
            {
                app.UseExceptionHandler("/Error");
                app.UseHsts();
            }

            app.UseHttpsRedirection();
            app.UseStaticFiles();
            app.UseSpaStaticFiles();

            app.UseRouting();
            app.UseAuthentication();
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapDefaultControllerRoute();
            });
            // Placed after the endpoints so that requests no controller handles fall through to
            // the single-page app.
            app.UseSpa(x => { });

            dbContext.Database.EnsureCreated();
        }

        private void AddServices(IServiceCollection services)
        {
            services.AddHttpClient();
            // One instance for the app's lifetime, so it keeps the single HttpClient it was given
            // when first resolved.
            services.AddSingleton<YookassaPaymentService, YookassaPaymentService>();
            // Binds the options that the service reads through IOptions.
            services.Configure<YookassaCredentialsOption>(Configuration.GetSection("YookassaCredentials"));
        }
    }
}
