/*
 * An abstract base that gives derived clients one configured RestClient, plus the settings, logger
 * and cache passed in. The RestClient is built once in the constructor, with the configured server
 * as its base URL and the given authenticator on every request.
 */
using System;
using LazyCache;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;
using Serilog;

namespace Clients.Method.Base;

public abstract class BaseMethodClient
{
    public RestClient RestClient { get; private set; }
    public Models.MethodConfig Configuration { get; private set; }
    public ILogger Logger { get; private set; }
    public IAppCache AppCache { get; private set; }
    

    /// <summary>
    /// The Nagle setting below is on the process-wide ServicePointManager, so it applies beyond
    /// this client.
    /// </summary>
    protected BaseMethodClient(MethodAuthenticator authenticator, Models.MethodConfig configuration, ILogger logger, IAppCache appCache)
    {
        Configuration = configuration;
        Logger = logger;
        AppCache = appCache;

        // для повышения скорости выполнения запросов в режиме нагрузки - отключаем Алгоритм Нэгла
        System.Net.ServicePointManager.UseNagleAlgorithm = false;

        // With ThrowOnDeserializationError false, a body that fails to parse does not throw, so
        // callers must check the response themselves.
        var restClientOptions = new RestClientOptions
        {
            BaseUrl = new Uri(Configuration.Server),
            MaxTimeout = (int)TimeSpan.FromSeconds(30).TotalMilliseconds, // time in ms
            FollowRedirects = true,
            MaxRedirects = 2,
            ThrowOnDeserializationError = false,
            Expect100Continue = true
        };

        RestClient = new RestClient(restClientOptions)
        {
            Authenticator = authenticator
        };

        // JSON now goes through Newtonsoft, so the models' JsonProperty names take effect.
        RestClient.UseNewtonsoftJson();
    }
}
