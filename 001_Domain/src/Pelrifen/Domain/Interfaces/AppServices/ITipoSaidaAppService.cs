/*
 * Extends IAppServiceBase<TipoSaida> with the same member shapes as ITipoEntradaAppService:
 * collection writes, Excluir, Existe, and reads by id or status.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ITipoSaidaAppService : IAppServiceBase<TipoSaida>
    {
        /// <summary>
        /// Takes only a collection, so a single TipoSaida must be wrapped in one.
        /// </summary>
        Task<bool> IncluirAlterar(ICollection<TipoSaida> tipoSaidas, UserAuthDTO userAuth);
        Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
        Task<bool> Existe(int empresaId, int id);
        Task<TipoSaida> BuscarPor(int empresaId, int id);
        Task<ICollection<TipoSaidaOutputDTO>> BuscarPor(int empresaId, string status);
    }
}
