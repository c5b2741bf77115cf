/*
 * Minimal contract exposing only Dispose, registered as scoped in ServiceCollectionExtensions.
 */
namespace Infrastructure.Services.ApiClient.Interface;

public interface IApiServiceBase
{
	void Dispose();
}
