/*
 * Supplies dashboard configuration records and sends them on to a remote API. BuscarTodos builds
 * the list locally through DashboardConfiguracaoData rather than through the injected API service.
 * Incluir then posts such a list through that service in a single call. Any exception from either
 * method reaches callers as a plain Exception carrying only the original message.
 */
using Infrastructure.Services.ApiClient.Interface;
using Sync.AppServices.Interfaces;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Data;

namespace Sync.AppServices.Services;

public class DashboardConfiguracaoAppService : AppServiceBase, IDashboardConfiguracaoAppService
{
    private readonly IDashboardConfiguracaoApiService _dashboardConfiguracaoApiService;

    public DashboardConfiguracaoAppService(IDashboardConfiguracaoApiService dashboardConfiguracaoApiService)
    {
        _dashboardConfiguracaoApiService = dashboardConfiguracaoApiService;
    }

    public List<DashboardConfiguracao> BuscarTodos()
    {
        try
        {
            return new DashboardConfiguracaoData().GerarLista();
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public async Task<bool> Incluir(List<DashboardConfiguracao> dashboardConfiguracoes)
    {
        try
        {
            // An empty list skips the HTTP call and reports false, the same result as a failed
            // post.
            if (dashboardConfiguracoes.Count == 0)
                return false;

            var result = await _dashboardConfiguracaoApiService.PostAsync(dashboardConfiguracoes);

            if (result.IsSuccess)
                return true;

            return false;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}
