/*
 * Returns GrupoConta records built by GrupoContaData and posts batches of them through the
 * injected API service, which only Incluir uses.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;

namespace Pelrifen.Sync.AppServices.Services
{
	public class GrupoContaAppService : AppServiceBase, IGrupoContaAppService
	{
		private readonly IGrupoContaApiService _grupoContaApiService;

		public GrupoContaAppService(IGrupoContaApiService grupoContaApiService)
		{
			_grupoContaApiService = grupoContaApiService;
		}

		public List<GrupoConta> BuscarTodos()
		{
			return new GrupoContaData().GerarLista();
		}

		public async Task<bool> Incluir(List<GrupoConta> grupoContas)
		{
			try
			{
				// An empty list skips the API call and returns false, as does a call whose result
				// is not successful.
				if (grupoContas.Count > 0)
				{
					var result = await _grupoContaApiService.PostAsync(grupoContas);
					if (result.IsSuccess)
						return true;
				}
				
				return false;

			}
			catch (Exception e)
			{
				// Any failure surfaces as a new Exception carrying only the original message.
				throw new Exception(e.Message);
			}
		}
	}
}
