/*
 * Supplies the full account-group list from a local GrupoContaData source and sends a list of
 * account groups to the API through the injected IGrupoContaApiService, reporting success as a
 * bool.
 */
using Infrastructure.Services.ApiClient.Interface;
using Sync.AppServices.Interfaces;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Data;

namespace Sync.AppServices.Services;

public class GrupoContaAppService : AppServiceBase, IGrupoContaAppService
{
    private readonly IGrupoContaApiService _grupoContaApiService;

    public GrupoContaAppService(IGrupoContaApiService grupoContaApiService)
    {
        _grupoContaApiService = grupoContaApiService;
    }

    public List<GrupoConta> BuscarTodos()
    {
        var dataList = new GrupoContaData();

        return dataList.GerarLista();
    }

    public async Task<bool> Incluir(List<GrupoConta> grupoContas)
    {
        try
        {
            // An empty list skips the API call and returns false, and a response whose IsSuccess
            // is false also returns false.
            if (grupoContas.Count > 0)
            {
                var sucessoApi = await _grupoContaApiService.PostAsync(grupoContas);
                if (sucessoApi.IsSuccess)
                {
                    return true;
                }
            }

            return false;
        }
        catch (Exception e)
        {
            // Any failure, including one from PostAsync, is rethrown as a plain Exception that
            // carries only the original message.
            throw new Exception(e.Message);
        }
    }
}
