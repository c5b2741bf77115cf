/*
 * Supplies the plano de contas list from a locally built data set and pushes lists of those
 * records to the remote API client, reporting the result as a boolean.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using Sync.AppServices.Interfaces;

namespace Sync.AppServices.Services
{
    public class PlanoContaAppService : AppServiceBase, IPlanoContaAppService
    {
        private readonly IPlanoContaApiService _planoContaApiService;

        public PlanoContaAppService(IPlanoContaApiService planoContaApiService)
        {
            _planoContaApiService = planoContaApiService;
        }

        /// <summary>
        /// Builds a fresh list from PlanoContaData on each call; neither the API client nor any
        /// repository is involved.
        /// </summary>
        public List<PlanoConta> BuscarTodos()
        {
            return new PlanoContaData().GerarLista();
        }

        public async Task<bool> Incluir(List<PlanoConta> planoContas)
        {
            try
            {
                // An empty list returns false without a request, as does a response whose
                // IsSuccess is false; exceptions are rethrown as a new Exception carrying only the
                // message.
                if (planoContas.Count > 0)
                {
                    var response = await _planoContaApiService.PostAsync(planoContas);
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
}
