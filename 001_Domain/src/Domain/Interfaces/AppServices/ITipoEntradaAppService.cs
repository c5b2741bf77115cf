/*
 * Contract over IAppServiceBase<TipoEntrada>. One IncluirAlterar call handles a whole collection,
 * and Excluir and Existe key by empresaId and id. BuscarPor(int, int) returns an entity, while
 * BuscarPor(int, string) returns output DTOs by status.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ITipoEntradaAppService : IAppServiceBase<TipoEntrada>
    {
        Task<bool> IncluirAlterar(ICollection<TipoEntrada> tipoEntradas, UserAuthDTO userAuth);
        Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
        Task<bool> Existe(int empresaId, int id);

        Task<TipoEntrada> BuscarPor(int empresaId, int id);
        Task<ICollection<TipoEntradaOutputDTO>> BuscarPor(int empresaId, string status);
    }
}
