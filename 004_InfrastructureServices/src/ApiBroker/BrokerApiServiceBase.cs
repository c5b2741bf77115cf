/*
 * Holds the base URL, version path segment and key that derived broker services read to build and
 * authenticate each request.
 */
namespace Infrastructure.Services.ApiBroker;

public abstract class BrokerApiServiceBase
{
    protected readonly string _apiUrl;
    protected readonly string _apiVersion;
    protected readonly string _securityKey;

    protected BrokerApiServiceBase(string apiUrl, string apiVersion, string securityKey)
    {
        _apiUrl = apiUrl;
        _apiVersion = apiVersion;
        _securityKey = securityKey;
    }
}
