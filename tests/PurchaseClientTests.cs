/*
 * Runs the gateway stub in-process on a free local port, started once per test class by
 * GatewayFixture, and drives PurchaseClient against it over HTTP. Each test builds a fresh client
 * from the fixture's first URL with sector 1 and key "secret", matching the stub's settings, so
 * signatures verify; a different key or server produces the failure cases. Orders persist in the
 * stub's memory for the whole class, so each test registers its own orders and checks only ids it
 * got back.
 */
using Clients.Method.Base;
using Clients.Method.Clients;
using Clients.Method.Enums;
using Clients.Method.Handlers;
using Clients.Method.Models;
using LazyCache;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Serilog;
using Xunit;

namespace Clients.Method.Tests;

public sealed class GatewayFixture : IAsyncLifetime
{
    /// <summary>
    /// Port 0 lets the OS choose a free port; App.Urls holds the bound address only after
    /// StartAsync, which is why Client reads it inside tests.
    /// </summary>
    public WebApplication App { get; } = Gateway.Build(["--urls", "http://127.0.0.1:0", "--Sector", "1", "--Key", "secret"]);

    public Task InitializeAsync() => App.StartAsync();

    public Task DisposeAsync() => App.StopAsync();
}

public class PurchaseClientTests(GatewayFixture gateway) : IClassFixture<GatewayFixture>
{
    private static readonly ILogger Logger = new LoggerConfiguration().CreateLogger();

    /// <summary>
    /// The defaults reach the fixture's gateway with the key it expects; overriding key or server
    /// builds a client whose calls fail.
    /// </summary>
    private PurchaseClient Client(string? server = null, string key = "secret")
    {
        var configuration = new MethodConfig { Server = server ?? gateway.App.Urls.First(), Sector = 1, Currency = 643, Key = key };
        return new PurchaseClient(new MethodAuthenticator(configuration, Logger), configuration, Logger, new CachingService());
    }

    [Fact]
    public void SignatureSkipsEmptyValues()
    {
        // MD5("abc") = 900150983cd24fb0d6963f7d28e17f72, then Base64 of that hex text
        Assert.Equal("OTAwMTUwOTgzY2QyNGZiMGQ2OTYzZjdkMjhlMTdmNzI=", SignatureHandler.GetSignature(Logger, "a", "", "bc"));
    }

    [Fact]
    public void RegisterStoresNewOrders()
    {
        // Two separate clients share the stub's single order store, so their ids still differ.
        var first = Client().Register(10000, "Order 1").Data!;
        var second = Client().Register(2500, "Order 2").Data!;

        Assert.NotEqual(first.Id, second.Id);
        Assert.Equal((OrderState.REGISTERED, 10000), (first.State, first.Amount));
        Assert.Equal((OrderState.REGISTERED, 2500), (second.State, second.Amount));
    }

    [Fact]
    public void GetOrderReadsRegisteredOrder()
    {
        var client = Client();
        var order = client.GetOrder(client.Register(700, "Order").Data!.Id).Data!;

        Assert.Equal((OrderState.REGISTERED, 700), (order.State, order.Amount));
    }

    [Fact]
    public void PurchaseAnswersPaymentLink()
    {
        var client = Client();
        var response = client.Purchase(client.Register(700, "Order").Data!.Id);

        Assert.True(response.IsSuccessful);
        var data = JsonConvert.DeserializeObject<Data>(response.Content!)!;
        Assert.True(data.Success);
        Assert.False(string.IsNullOrEmpty(data.LinkData?.Link));
    }

    [Fact]
    public void ReverseCancelsOrder()
    {
        var client = Client();
        var id = client.Register(700, "Order").Data!.Id;
        // Reversing the whole 700; the stub refuses only amounts above the order's.
        var operation = client.Reverse(id, 700).Data!;

        Assert.Equal((id, OrderState.CANCELED), (operation.OrderId, operation.OrderState));
        // Reading back through GetOrder confirms the cancellation was stored, not just reported.
        Assert.Equal(OrderState.CANCELED, client.GetOrder(id).Data!.State);
    }

    [Fact]
    public void FailedCallsAreNotSuccessful()
    {
        // A wrong key makes the gateway reject the signature.
        Assert.False(Client(key: "other").Register(700, "Order").IsSuccessful);
        // int.MaxValue is an id that was never registered.
        Assert.False(Client().GetOrder(int.MaxValue).IsSuccessful);
        // Nothing listens on port 1, so the call fails in transport and the response carries the
        // exception.
        Assert.NotNull(Client("http://127.0.0.1:1").GetOrder(1).ErrorException);
    }
}
