/*
 * Wraps RestClient.Execute, typed and untyped, so every call logs its resource and status code,
 * and a failed call also logs the exception and error message. The response is always returned as
 * it came, so callers must still check IsSuccessful themselves.
 */
using RestSharp;
using Serilog;

namespace Clients.General.Extensions;

public static class RestClientExtensions
{
    public static RestResponse<T> Execute<T>(this RestClient client, RestRequest request, ILogger logger) =>
        Logged(client.Execute<T>(request), logger);

    public static RestResponse Execute(this RestClient client, RestRequest request, ILogger logger) =>
        Logged(client.Execute(request), logger);

    private static TResponse Logged<TResponse>(TResponse response, ILogger logger) where TResponse : RestResponse
    {
        // Request is read with ?. because a response may carry no request.
        logger.Information("{Resource} -> {StatusCode}", response.Request?.Resource, response.StatusCode);
        if (!response.IsSuccessful)
        {
            logger.Error(response.ErrorException, "{Resource} failed: {ErrorMessage}", response.Request?.Resource, response.ErrorMessage);
        }

        return response;
    }
}
