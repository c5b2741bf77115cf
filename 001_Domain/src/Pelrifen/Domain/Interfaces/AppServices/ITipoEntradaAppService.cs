/*
 * Extends IAppServiceBase<TipoEntrada> with writes that take a UserAuthDTO and return a
 * Task<bool>, an Existe check, and reads by empresaId with either an id or a status string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ITipoEntradaAppService : IAppServiceBase<TipoEntrada>
    {
        /// <summary>
        /// IncluirAlterar takes only a collection, so a single TipoEntrada must be wrapped in one.
        /// </summary>
        Task<bool> IncluirAlterar(ICollection<TipoEntrada> tipoEntradas, UserAuthDTO userAuth);
        Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
        Task<bool> Existe(int empresaId, int id);
        Task<TipoEntrada> BuscarPor(int empresaId, int id);
        Task<ICollection<TipoEntradaOutputDTO>> BuscarPor(int empresaId, string status);
    }
}
