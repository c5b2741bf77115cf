/*
 * Extends IRepositoryBase for GrupoConta with per-empresaId id generation, insertion, alteration,
 * deletion, a bulk ordering update, existence checks and lookups. Several lookups filter by status
 * and layout, and one also by tipo.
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
        /// Applies a collection of GrupoContaOrdemDTO within one layout of an empresaId in a single
        /// call.
        /// </summary>
        Task Atualizar(int empresaId, ICollection<GrupoContaOrdemDTO> grupoContasOrdem, string layout);

        Task<bool> Existe(int empresaId);
        Task<bool> Existe(int empresaId, int id);

        Task<GrupoConta> BuscarPor(int empresaId, int id);
        Task<ICollection<GrupoContaOutputDTO>> BuscarPor(int empresaId);
        Task<ICollection<GrupoContaOutputDTO>> BuscarPor(int empresaId, string status, string layout);
        Task<ICollection<GrupoContaListaOutputDTO>> BuscarListaPor(int empresaId, string status, string layout, string tipo);
        /// <summary>
        /// Returns a List of entities rather than DTOs, filtered by status and layout.
        /// </summary>
        Task<List<GrupoConta>> BuscarParametrosPorOrdem(int empresaId, string status, string layout);
    }
}
