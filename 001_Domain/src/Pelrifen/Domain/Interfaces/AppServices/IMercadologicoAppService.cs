/*
 * Declares Mercadologico operations scoped by empresaId. There are batch IncluirAlterar and
 * AtualizarKpi calls, a status Atualizar, and Excluir and Existe. Reads return the entity,
 * hierarchy DTOs, output DTOs by nivel, or KPI DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IMercadologicoAppService : IAppServiceBase<Mercadologico>
    {
        Task<bool> IncluirAlterar(ICollection<Mercadologico> mercadologicos, UserAuthDTO userAuth);

        /// <summary>
        /// Atualizar takes a status string for one id instead of a whole entity.
        /// </summary>
        Task<bool> Atualizar(int empresaId, int id, string status, UserAuthDTO userAuth);

        Task<bool> AtualizarKpi(ICollection<Mercadologico> mercadologicos, UserAuthDTO userAuth);

        Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);

        Task<bool> Existe(int empresaId, int id);

        Task<Mercadologico> BuscarPor(int empresaId, int id);

        /// <summary>
        /// Without nivel, the status read returns MercadologicoHierarquiaDTO; with nivel, it
        /// returns MercadologicoOutputDTO.
        /// </summary>
        Task<ICollection<MercadologicoHierarquiaDTO>> BuscarPor(int empresaId, string status);

        Task<ICollection<MercadologicoOutputDTO>> BuscarPor(int empresaId, string status, int nivel);

        /// <summary>
        /// Without nivel, BuscarKpiPor returns hierarchy KPI DTOs; with nivel, it returns
        /// MercadologicoKpiDTO.
        /// </summary>
        Task<ICollection<MercadologicoHierarquiaKpiDTO>> BuscarKpiPor(int empresaId);

        Task<ICollection<MercadologicoKpiDTO>> BuscarKpiPor(int empresaId, int nivel);
    }
}
