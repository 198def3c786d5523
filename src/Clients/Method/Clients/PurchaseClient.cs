/*
 * Calls four gateway endpoints, each as a GET with query parameters. Register creates an order,
 * Purchase asks for its payment, GetOrder reads it and Reverse cancels it, all keyed by the Id
 * that Register returns. Every method reads sector, key and, where needed, currency from the
 * shared Configuration. It signs a fixed subset of the query values, followed by the key, with
 * SignatureHandler, and sends the request through the logging Execute extension on the inherited
 * RestClient. An exception thrown while building or sending becomes a failed response that carries
 * the exception, so callers only inspect IsSuccessful.
 */
using System;
using Clients.General.Extensions;
using Clients.Method.Base;
using Clients.Method.Handlers;
using Clients.Method.Models;
using LazyCache;
using RestSharp;
using Serilog;

namespace Clients.Method.Clients;

public class PurchaseClient : BaseMethodClient, Interfaces.IPurchaseClient
{
    public PurchaseClient(MethodAuthenticator authenticator, MethodConfig configuration, ILogger logger, IAppCache appCache) : base(authenticator, configuration, logger, appCache) { }

    public RestResponse<Order?> GetOrder(int registerId)
    {
        try
        {
            var sector = Configuration.Sector;
            var secretKey = Configuration.Key;
            const int mode = 1;
            // Only sector and id are signed, in that order, then the key; mode is sent unsigned,
            // so the signature does not depend on it.
            var signature = SignatureHandler.GetSignature(Logger, sector.ToString(), registerId.ToString(), secretKey);
            var request = new RestRequest
            {
                Resource = "webapi/Order",
                Method = RestSharp.Method.Get,
                Timeout = (int)TimeSpan.FromSeconds(20).TotalMilliseconds // time in ms
            }.AddQueryParameter("signature", signature)
                .AddQueryParameter("sector", sector)
                .AddQueryParameter("id", registerId)
                .AddQueryParameter("mode", mode);

            // An id the gateway does not know comes back as an unsuccessful response, not an
            // exception; the tests rely on this for int.MaxValue.
            return RestClient.Execute<Order>(request, Logger);
        }
        catch (Exception exception)
        {
            // The replacement response keeps StatusCode 0 and ResponseStatus None, so IsSuccessful
            // is false and Data is null, the same shape a failed call has.
            Logger.Error(exception, "{ErrorMessage}", exception.Message);
            return new RestResponse<Order?>
            {
                ErrorException = exception,
                ErrorMessage = exception.Message
            };
        }
    }

    public RestResponse Purchase(int registerId)
    {
        try
        {
            var sector = Configuration.Sector;
            var secretKey = Configuration.Key;
            // Same signed values as GetOrder: sector, then id, then the key.
            var signature = SignatureHandler.GetSignature(Logger, sector.ToString(), registerId.ToString(), secretKey);
            var request = new RestRequest
            {
                Resource = "webapi/Purchase",
                Method = RestSharp.Method.Get,
                Timeout = (int)TimeSpan.FromSeconds(20).TotalMilliseconds // time in ms
            }.AddQueryParameter("signature", signature)
                .AddQueryParameter("sector", sector)
                .AddQueryParameter("id", registerId);

            // Untyped call: the body stays in Content, and the caller parses it as JSON into Data.
            return RestClient.Execute(request, Logger);
        }
        catch (Exception exception)
        {
            Logger.Error(exception, "{ErrorMessage}", exception.Message);
            return new RestResponse
            {
                ErrorException = exception,
                ErrorMessage = exception.Message
            };
        }
    }

    public RestResponse<Order?> Register(int amount, string description)
    {
        try
        {
            var sector = Configuration.Sector;
            var currency = Configuration.Currency;
            // LifePeriod comes only from configuration; callers cannot set it per order.
            var lifePeriod = Configuration.LifePeriod;
            var secretKey = Configuration.Key;
            const int ps = 11;
            // The url points at this server's P2PTransfer path for the sector; AddQueryParameter
            // encodes it, so its own '?' and '=' don't split the outer query.
            var url = $"{Configuration.Server}/webapi/P2PTransfer?sector={sector}";
            // Only sector, amount and currency are signed, in that order, then the key. For
            // example, sector 1, amount 700 and currency 643 sign "1700643" with the key appended;
            // description, life_period, url and ps travel unsigned.
            var signature = SignatureHandler.GetSignature(Logger, sector.ToString(), amount.ToString(), currency.ToString(), secretKey);
            var request = new RestRequest
            {
                Resource = "webapi/Register",
                Method = RestSharp.Method.Get,
                Timeout = (int)TimeSpan.FromSeconds(20).TotalMilliseconds // time in ms
            }.AddQueryParameter("signature", signature)
                .AddQueryParameter("sector", sector)
                .AddQueryParameter("amount", amount)
                .AddQueryParameter("currency", currency)
                .AddQueryParameter("description", description)
                .AddQueryParameter("life_period", lifePeriod)
                .AddQueryParameter("url", url)
                .AddQueryParameter("ps", ps);

            return RestClient.Execute<Order>(request, Logger);
        }
        catch (Exception exception)
        {
            Logger.Error(exception, "{ErrorMessage}", exception.Message);
            return new RestResponse<Order?>
            {
                ErrorException = exception,
                ErrorMessage = exception.Message
            };
        }
    }

    public RestResponse<Operation?> Reverse(int registerId, int amount)
    {
        try
        {
            var sector = Configuration.Sector;
            var currency = Configuration.Currency;
            var secretKey = Configuration.Key;
            // Signs sector, id, amount and currency in that order, then the key; this order must
            // match the order in which the gateway recomputes the signature.
            var signature = SignatureHandler.GetSignature(Logger, sector.ToString(), registerId.ToString(), amount.ToString(), currency.ToString(), secretKey);
            var request = new RestRequest
            {
                Resource = "webapi/Reverse",
                Method = RestSharp.Method.Get,
                Timeout = (int)TimeSpan.FromSeconds(20).TotalMilliseconds // time in ms
            }.AddQueryParameter("signature", signature)
                .AddQueryParameter("sector", sector)
                .AddQueryParameter("id", registerId)
                .AddQueryParameter("amount", amount)
                .AddQueryParameter("currency", currency);

            return RestClient.Execute<Operation>(request, Logger);
        }
        catch (Exception exception)
        {
            Logger.Error(exception, "{ErrorMessage}", exception.Message);
            return new RestResponse<Operation?>
            {
                ErrorException = exception,
                ErrorMessage = exception.Message
            };
        }
    }
}
