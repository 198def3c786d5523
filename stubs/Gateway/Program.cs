// Stand-in for the payment gateway's web API: serves webapi/Register, Order, Purchase and Reverse as
// PurchaseClient calls them, keeps orders in memory and refuses requests whose sector or signature is wrong.
// It takes no payment: Purchase answers a payment link and the order stays unpaid.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

Gateway.Build(args).Run();

public static class Gateway
{
    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var sector = app.Configuration["Sector"];
        var key = app.Configuration["Key"];
        var orders = new ConcurrentDictionary<int, Order>();
        var lastId = 0;

        // MD5 of the values joined (empty ones add nothing), as lower-case hex, then Base64 of that text.
        string Sign(IEnumerable<string?> values) =>
            Convert.ToBase64String(Encoding.ASCII.GetBytes(Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(string.Concat(values))))));

        IResult Xml(XElement element, int statusCode = 200) => Results.Content(element.ToString(SaveOptions.DisableFormatting), "application/xml", statusCode: statusCode);
        IResult Error(string why) => Xml(new XElement("error", new XElement("description", why)), 400);

        // The refusal of a request whose sector is not ours or whose signature over the named values and the key differs.
        IResult? Refused(HttpRequest request, params string[] signed) =>
            request.Query["sector"] == sector && request.Query["signature"] == Sign([.. signed.Select(name => (string?)request.Query[name]), key])
                ? null
                : Error("wrong sector or signature");

        Order? Find(HttpRequest request) => int.TryParse(request.Query["id"], out var id) ? orders.GetValueOrDefault(id) : null;

        app.MapGet("/webapi/Register", (HttpRequest request) =>
        {
            if (Refused(request, "sector", "amount", "currency") is { } refused) return refused;
            var order = new Order(Interlocked.Increment(ref lastId), int.Parse(request.Query["amount"]!), request.Query["currency"], request.Query["description"]);
            orders[order.Id] = order;
            return Xml(order.ToXml());
        });

        app.MapGet("/webapi/Order", (HttpRequest request) =>
            Refused(request, "sector", "id") ?? (Find(request) is { } order ? Xml(order.ToXml()) : Error("unknown order")));

        app.MapGet("/webapi/Purchase", (HttpRequest request) =>
            Refused(request, "sector", "id") ?? (Find(request) is { } order
                ? Results.Json(new
                {
                    success = true,
                    data = new
                    {
                        sbpOperationId = $"SBP{order.Id}",
                        link = $"{request.Scheme}://{request.Host}/pay/{order.Id}",
                        nspkLink = $"{request.Scheme}://{request.Host}/nspk/SBP{order.Id}"
                    }
                })
                : Error("unknown order")));

        app.MapGet("/webapi/Reverse", (HttpRequest request) =>
        {
            if (Refused(request, "sector", "id", "amount", "currency") is { } refused) return refused;
            if (Find(request) is not { } order) return Error("unknown order");
            if (int.Parse(request.Query["amount"]!) > order.Amount) return Error("amount exceeds the order's");
            order.State = "CANCELED";
            return Xml(new XElement("operation",
                new XElement("order_id", order.Id),
                new XElement("order_state", order.State),
                new XElement("id", Interlocked.Increment(ref lastId)),
                new XElement("date", DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss")),
                new XElement("state", order.State)));
        });

        return app;
    }
}

record Order(int Id, int Amount, string? Currency, string? Description)
{
    public string State { get; set; } = "REGISTERED";

    public XElement ToXml() => new("order",
        new XElement("id", Id), new XElement("state", State), new XElement("amount", Amount),
        new XElement("currency", Currency), new XElement("description", Description));
}
