// Registers an order, asks for its payment, reads it back and reverses it.
// Usage: dotnet run --project example -- SERVER SECTOR KEY AMOUNT DESCRIPTION
using System;
using Clients.Method.Base;
using Clients.Method.Clients;
using Clients.Method.Models;
using LazyCache;
using Newtonsoft.Json;
using RestSharp;
using Serilog;

// Currency is fixed at 643 and LifePeriod is not set, so Register sends whatever MethodConfig
// defaults it to.
var configuration = new MethodConfig { Server = args[0], Sector = int.Parse(args[1]), Key = args[2], Currency = 643 };
var logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
// The authenticator and the client receive the same configuration instance.
var client = new PurchaseClient(new MethodAuthenticator(configuration, logger), configuration, logger, new CachingService());

var amount = int.Parse(args[3]);
// Succeeded exits on any failure, so Data! only assumes a successful reply actually had a parsable
// body.
var order = Succeeded(client.Register(amount, args[4])).Data!;
Console.WriteLine($"Registered order {order.Id}: {order.State}");

// Purchase is untyped, so its JSON body is parsed here; payment can be null, hence the ?. chain
// below.
var payment = JsonConvert.DeserializeObject<Data>(Succeeded(client.Purchase(order.Id)).Content!);
Console.WriteLine($"Payment link: {payment?.LinkData?.Link}");

Console.WriteLine($"Order {order.Id}: {Succeeded(client.GetOrder(order.Id)).Data!.State}");

// Reverses the full amount that was registered.
var operation = Succeeded(client.Reverse(order.Id, amount)).Data!;
Console.WriteLine($"Reversed order {operation.OrderId}: {operation.OrderState}");

static T Succeeded<T>(T response) where T : RestResponse
{
    if (response.IsSuccessful) return response;
    // Prints the body when there is one, otherwise RestSharp's error message; for example, a
    // refused connection has status 0 and an empty body.
    Console.WriteLine($"Failed: {response.StatusCode} {(string.IsNullOrEmpty(response.Content) ? response.ErrorMessage : response.Content)}");
    Environment.Exit(1);
    // Environment.Exit does not return, so this line is never reached; it only completes the
    // generic method's return path.
    return response;
}
