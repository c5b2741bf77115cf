/*
 * Extends IRepositoryBase<Mercadologico> with async writes and two Atualizar variants. Reads
 * return entities, id lists, hierarchy DTOs or KPI DTOs, depending on whether nivel and status are
 * passed.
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
        /// Sets the perdakpi, quebrakpi and consumokpi decimals for one empresaId and id, whereas
        /// the overload above takes a status string instead.
        /// </summary>
        Task Atualizar(int empresaId, int id, decimal perdakpi, decimal quebrakpi, decimal consumokpi);
        Task<bool> Existe(int empresaId);
        Task<bool> Existe(int empresaId, int id);
        Task<Mercadologico> BuscarPorId(int empresaId, int id);
        /// <summary>
        /// Returns only int values, filtered by status, nivel and usuarioId.
        /// </summary>
        Task<List<int>> BuscarListaPor(int empresaId, string status, int nivel, int usuarioId);
        Task<ICollection<MercadologicoHierarquiaDTO>> BuscarPor(int empresaId, string status);
        /// <summary>
        /// Without nivel the KPI read returns MercadologicoHierarquiaKpiDTO items, and with nivel
        /// it returns MercadologicoKpiDTO items. BuscarPor splits the same way between hierarchy
        /// DTOs and output DTOs.
        /// </summary>
        Task<ICollection<MercadologicoHierarquiaKpiDTO>> BuscarKpiPor(int empresaId);
        Task<ICollection<MercadologicoOutputDTO>> BuscarPor(int empresaId, string status, int nivel);
        Task<ICollection<MercadologicoKpiDTO>> BuscarKpiPor(int empresaId, int nivel);
    }
}
