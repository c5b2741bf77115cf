/*
 * Declares the PlanoConta contract on top of IAppServiceBase<PlanoConta>. Writes take a
 * UserAuthDTO and return a Task<bool>, and reads are scoped by empresaId. Seven of the eight reads
 * also narrow by a layout string, and the list reads add status and tipo strings. Each list read
 * returns its own output DTO shape.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IPlanoContaAppService : IAppServiceBase<PlanoConta>
    {
        /// <summary>
        /// Incluir and Vincular each come in a single-item overload and a collection overload.
        /// </summary>
        Task<bool> Incluir(ICollection<PlanoConta> planoContas, UserAuthDTO userAuth);
        Task<bool> Incluir(PlanoConta planoConta, UserAuthDTO userAuth);
        Task<bool> Alterar(PlanoConta planoConta, UserAuthDTO userAuth);
        /// <summary>
        /// Excluir takes empresaId and id, whereas Alterar takes the whole PlanoConta.
        /// </summary>
        Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
        /// <summary>
        /// Classificar is the only write that also takes a layout string.
        /// </summary>
        Task<bool> Classificar(int empresaId, ICollection<PlanoContaOrdemDTO> planoContasOrdem, string layout, UserAuthDTO userAuth);
        Task<bool> Vincular(int empresaId, PlanoContaVinculoDTO planoContasVinculo, UserAuthDTO userAuth);
        Task<bool> Vincular(int empresaId, ICollection<PlanoContaVinculoDTO> planoContasVinculos, UserAuthDTO userAuth);
        Task<bool> Kpi(int empresaId, ICollection<PlanoContaKpiDTO> planoContasKpi, UserAuthDTO userAuth);
        Task<PlanoConta> BuscarPor(int empresaId, int id);
        Task<ICollection<PlanoConta>> BuscarPor(int empresaId, string layout);
        Task<ICollection<PlanoContaOutputDTO>> BuscarPor(int empresaId, string status, string layout);
        Task<ICollection<PlanoContaListaOutputDTO>> BuscarListaPor(int empresaId, string status, string tipo, string layout);
        Task<ICollection<PlanoContaListaKpiOutputDTO>> BuscarListaKpiPor(int empresaId, string status, string tipo, string layout);
        Task<ICollection<PlanoContaListaVinculoOutputDTO>> BuscarListaVinculoPor(int empresaId, string status, string tipo, string layout);
        Task<ICollection<PlanoContaEntradaDadoOutputDTO>> BuscarListaEntradaDadoPor(int empresaId, string status, string tipo, string layout);
        Task<PlanoContaTagsOutputDTO> BuscarTagsPor(int empresaId, int id, string layout);
    }
}
