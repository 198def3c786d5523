/*
 * Holds the configuration and logger handed to PurchaseClient's base class, and meets RestSharp's
 * IAuthenticator by returning an already completed task without changing the request. Each
 * request's signature is added by PurchaseClient itself as a query parameter.
 */
using System;
using System.Threading.Tasks;
using Clients.General.Extensions;
using Clients.Method.Handlers;
using Clients.Method.Models;
using RestSharp.Authenticators;
using Serilog;

namespace Clients.Method.Base;

public class MethodAuthenticator(MethodConfig configuration, ILogger logger) : IAuthenticator
{
    public ILogger Logger { get; } = logger;
    public MethodConfig Configuration { get; } = configuration;

    public ValueTask Authenticate(RestSharp.RestClient client, RestSharp.RestRequest request)
    {
        try
        {
            return default;
        }
        catch (Exception exception)
        {
            Logger.Error(exception, "Authentication failed: {ErrorMessage}", exception.Message);
            return new ValueTask(Task.FromException(exception));
        }
    }
}
