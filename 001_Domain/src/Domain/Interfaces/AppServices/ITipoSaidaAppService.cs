/*
 * Same shape as the TipoEntrada contract, for TipoSaida. IncluirAlterar takes a collection, and
 * Excluir and Existe key by empresaId and id. BuscarPor returns an entity for an int id or output
 * DTOs for a status string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ITipoSaidaAppService : IAppServiceBase<TipoSaida>
    {
        Task<bool> IncluirAlterar(ICollection<TipoSaida> tipoSaidas, UserAuthDTO userAuth);
        Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
        Task<bool> Existe(int empresaId, int id);

        Task<TipoSaida> BuscarPor(int empresaId, int id);
        Task<ICollection<TipoSaidaOutputDTO>> BuscarPor(int empresaId, string status);
    }
}
