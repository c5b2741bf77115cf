/*
 * Builds the chart-of-accounts list locally from PlanoContaData and posts such lists to the remote
 * API through the injected api service.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;

namespace Pelrifen.Sync.AppServices.Services;

public class PlanoContaAppService(IPlanoContaApiService planoContaApiService) : AppServiceBase, IPlanoContaAppService
{
    private readonly IPlanoContaApiService _planoContaApiService = planoContaApiService;

    public List<PlanoConta> BuscarTodos()
    {
        var data = new PlanoContaData();
        return data.GerarLista();
    }

    /// <summary>
    /// Returns true only for a non-empty list that the API accepts. An empty list returns false
    /// without sending a request, and any error is rethrown carrying only its message.
    /// </summary>
    public async Task<bool> Incluir(List<PlanoConta> planoContas)
    {
        try
        {
            if (planoContas.Count > 0)
            {
                var response = await _planoContaApiService.PostAsync(planoContas);
                if (response.IsSuccess) return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}
