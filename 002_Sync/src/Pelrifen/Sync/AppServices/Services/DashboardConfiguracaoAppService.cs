/*
 * Provides dashboard configurations and posts them to the API. BuscarTodos reads a list generated
 * locally by DashboardConfiguracaoData, with no API call. Incluir sends a given list to the API
 * service and reports whether the response was successful.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;

namespace Pelrifen.Sync.AppServices.Services;

public class DashboardConfiguracaoAppService(IDashboardConfiguracaoApiService dashboardConfiguracaoApiService) : AppServiceBase, IDashboardConfiguracaoAppService
{
    private readonly IDashboardConfiguracaoApiService _dashboardConfiguracaoApiService = dashboardConfiguracaoApiService;

    public List<DashboardConfiguracao> BuscarTodos()
    {
        try
        {
            var data = new DashboardConfiguracaoData();

            return data.GerarLista();
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    public async Task<bool> Incluir(List<DashboardConfiguracao> dashboardConfiguracoes)
    {
        try
        {
            // An empty list returns false without calling the API. A null list throws, and the
            // exception is rethrown with only its message.
            if (dashboardConfiguracoes.Count > 0)
            {
                var response = await _dashboardConfiguracaoApiService.PostAsync(dashboardConfiguracoes);

                // A response that is not successful also falls through to false.
                if (response.IsSuccess) return true;
            }

            return false;
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
}
