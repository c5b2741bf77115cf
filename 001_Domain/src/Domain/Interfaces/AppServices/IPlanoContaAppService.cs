/*
 * Declares the chart-of-accounts contract on top of IAppServiceBase<PlanoConta>. Writes carry the
 * caller's UserAuthDTO, and Incluir and Vincular come in both single and collection overloads.
 * Reads are scoped by empresaId, and most also filter by status, tipo and layout strings, with
 * each list query returning its own output DTO shape.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IPlanoContaAppService : IAppServiceBase<PlanoConta>
    {
        Task<bool> Incluir(ICollection<PlanoConta> planoContas, UserAuthDTO userAuth);
        Task<bool> Incluir(PlanoConta planoConta, UserAuthDTO userAuth);
        Task<bool> Alterar(PlanoConta planoConta, UserAuthDTO userAuth);
        Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
        /// <summary>
        /// Takes PlanoContaOrdemDTO items together with one layout string, so a single call applies
        /// to one layout.
        /// </summary>
        Task<bool> Classificar(int empresaId, ICollection<PlanoContaOrdemDTO> planoContasOrdem, string layout, UserAuthDTO userAuth);
        Task<bool> Vincular(int empresaId, PlanoContaVinculoDTO planoContasVinculo, UserAuthDTO userAuth);
        /// <summary>
        /// A collection argument binds to this overload at compile time; a single
        /// PlanoContaVinculoDTO binds to the one above.
        /// </summary>
        Task<bool> Vincular(int empresaId, ICollection<PlanoContaVinculoDTO> planoContasVinculos, UserAuthDTO userAuth);
        Task<bool> Kpi(int empresaId, ICollection<PlanoContaKpiDTO> planoContasKpi, UserAuthDTO userAuth);

        Task<PlanoConta> BuscarPor(int empresaId, int id);
        /// <summary>
        /// Returns entities, while BuscarPor(int, string, string) returns PlanoContaOutputDTO; a
        /// call with two strings binds to the latter.
        /// </summary>
        Task<ICollection<PlanoConta>> BuscarPor(int empresaId, string layout);
        Task<ICollection<PlanoContaOutputDTO>> BuscarPor(int empresaId, string status, string layout);
        Task<ICollection<PlanoContaListaOutputDTO>> BuscarListaPor(int empresaId, string status, string tipo, string layout);
        Task<ICollection<PlanoContaListaKpiOutputDTO>> BuscarListaKpiPor(int empresaId, string status, string tipo, string layout);
        Task<ICollection<PlanoContaListaVinculoOutputDTO>> BuscarListaVinculoPor(int empresaId, string status, string tipo, string layout);
        Task<ICollection<PlanoContaEntradaDadoOutputDTO>> BuscarListaEntradaDadoPor(int empresaId, string status, string tipo, string layout);
        Task<PlanoContaTagsOutputDTO> BuscarTagsPor(int empresaId, int id, string layout);
    }
}
