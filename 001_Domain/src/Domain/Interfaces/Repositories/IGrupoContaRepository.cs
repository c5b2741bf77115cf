/*
 * Extends IRepositoryBase<GrupoConta> with async members that generate ids per empresaId and write
 * single or collected GrupoConta entities. Reads return entities or DTOs filtered by status,
 * layout and tipo.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IGrupoContaRepository : IRepositoryBase<GrupoConta>
    {
        Task<int> GerarId(int empresaId);
        Task Incluir(ICollection<GrupoConta> grupoContas);
        Task Incluir(GrupoConta grupoConta);
        Task Alterar(GrupoConta grupoConta);
        Task Excluir(GrupoConta grupoConta);
        /// <summary>
        /// Passes a whole collection of GrupoContaOrdemDTO plus a layout string for one empresaId
        /// in a single call.
        /// </summary>
        Task Atualizar(int empresaId, ICollection<GrupoContaOrdemDTO> grupoContasOrdem, string layout);
        Task<bool> Existe(int empresaId);
        /// <summary>
        /// Existe has two overloads: one takes empresaId only, the other empresaId plus id.
        /// </summary>
        Task<bool> Existe(int empresaId, int id);
        Task<GrupoConta> BuscarPor(int empresaId, int id);
        Task<ICollection<GrupoContaOutputDTO>> BuscarPor(int empresaId);
        Task<ICollection<GrupoContaOutputDTO>> BuscarPor(int empresaId, string status, string layout);
        Task<ICollection<GrupoContaListaOutputDTO>> BuscarListaPor(int empresaId, string status, string layout, string tipo);
        /// <summary>
        /// Returns List&lt;GrupoConta&gt; rather than ICollection, so callers can index results. It
        /// takes the same status and layout arguments as BuscarPor.
        /// </summary>
        Task<List<GrupoConta>> BuscarParametrosPorOrdem(int empresaId, string status, string layout);
    }
}
