/*
 * Extends IRepositoryBase for Mercadologico with insertion, alteration, deletion, status and KPI
 * updates, and lookups. Lookups return ids, hierarchy DTOs, output DTOs or KPI DTOs, filtered by
 * status, nivel and usuarioId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IMercadologicoRepository : IRepositoryBase<Mercadologico>
    {
        Task Incluir(Mercadologico mercadologico);
        Task Incluir(ICollection<Mercadologico> mercadologicos);
        Task Alterar(Mercadologico mercadologico);
        Task Excluir(Mercadologico mercadologico);
        Task Atualizar(int empresaId, int id, string status);
        /// <summary>
        /// Writes three decimal KPI values for one id in a single call.
        /// </summary>
        Task Atualizar(int empresaId, int id, decimal perdakpi, decimal quebrakpi, decimal consumokpi);

        Task<bool> Existe(int empresaId);
        Task<bool> Existe(int empresaId, int id);

        Task<Mercadologico> BuscarPorId(int empresaId, int id);
        /// <summary>
        /// Returns only int ids, filtered additionally by usuarioId.
        /// </summary>
        Task<List<int>> BuscarListaPor(int empresaId, string status, int nivel, int usuarioId);
        Task<ICollection<MercadologicoHierarquiaDTO>> BuscarPor(int empresaId, string status);
        Task<ICollection<MercadologicoHierarquiaKpiDTO>> BuscarKpiPor(int empresaId);
        Task<ICollection<MercadologicoOutputDTO>> BuscarPor(int empresaId, string status, int nivel);
        /// <summary>
        /// The nivel overload returns flat MercadologicoKpiDTO items instead of the hierarchy DTOs
        /// from the overload above.
        /// </summary>
        Task<ICollection<MercadologicoKpiDTO>> BuscarKpiPor(int empresaId, int nivel);
    }
}
