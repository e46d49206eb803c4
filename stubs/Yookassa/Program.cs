// Stand-in for the YooKassa payments API, a billing service that can't be reached here; not the real service.
// It keeps payments in memory and answers only the calls that YookassaPaymentService makes. A payment's
// confirmation_url is its own address here; it stays "pending" until a POST to that address marks it "succeeded".
// A payment of no positive amount is refused with 400, as the real API refuses it.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

var app = WebApplication.CreateBuilder(args).Build();
var payments = new ConcurrentDictionary<string, JsonObject>();

app.MapPost("/v3/payments", async (HttpRequest request) =>
{
    var payment = (JsonObject)await JsonNode.ParseAsync(request.Body);
    if (payment["amount"]["value"].GetValue<decimal>() <= 0)
    {
        return Results.BadRequest(new { type = "error", code = "invalid_request", parameter = "amount.value" });
    }
    var id = Guid.NewGuid().ToString();
    payment["id"] = id;
    payment["status"] = "pending";
    payment["confirmation"]["confirmation_url"] = $"{request.Scheme}://{request.Host}/v3/payments/{id}";
    payments[id] = payment;
    return Results.Json(payment);
});

app.MapGet("/v3/payments/{id}", (string id) =>
    payments.TryGetValue(id, out var payment) ? Results.Json(payment) : Results.NotFound());

app.MapPost("/v3/payments/{id}", (string id) =>
{
    if (!payments.TryGetValue(id, out var payment))
    {
        return Results.NotFound();
    }
    payment["status"] = "succeeded";
    return Results.Json(payment);
});

app.Run();
