/*
 * Declares the PlanoConta contract: an id generator per empresa, single and bulk insert, update
 * and delete, DTO-driven bulk updates, existence checks, and entity or DTO reads filtered by id,
 * status, tipo and layout.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IPlanoContaRepository : IRepositoryBase<PlanoConta>
    {
        Task<int> GerarId(int empresaId);
        Task Incluir(ICollection<PlanoConta> planoContas);
        Task Incluir(PlanoConta planoConta);
        Task Alterar(PlanoConta planoConta);
        Task Excluir(PlanoConta planoConta);
        /// <summary>
        /// The Atualizar overloads are told apart by DTO type. A List&lt;PlanoContaVinculoDTO&gt;
        /// binds to the collection overload below, not to this one.
        /// </summary>
        Task Atualizar(int empresaId, PlanoContaVinculoDTO planoContasVinculo);
        Task Atualizar(int empresaId, ICollection<PlanoContaVinculoDTO> planoContasVinculos);
        Task Atualizar(int empresaId, ICollection<PlanoContaKpiDTO> planoContasKpi);
        /// <summary>
        /// Only the ordem update also takes a layout string.
        /// </summary>
        Task Atualizar(int empresaId, ICollection<PlanoContaOrdemDTO> planoContasOrdem, string layout);
        Task<bool> Existe(int empresaId);
        Task<bool> Existe(int empresaId, int id);
        /// <summary>
        /// An int second argument returns one entity and a string returns a collection of entities.
        /// The one-argument and three-argument forms return DTOs instead.
        /// </summary>
        Task<PlanoConta> BuscarPor(int empresaId, int id);
        Task<ICollection<PlanoContaOutputDTO>> BuscarPor(int empresaId);
        Task<ICollection<PlanoContaOutputDTO>> BuscarPor(int empresaId, string status, string layout);
        /// <summary>
        /// Returns a single int id for the given layout.
        /// </summary>
        Task<int> BuscarIdContaBaseCalculoPor(int empresaId, string layout);
        Task<ICollection<PlanoConta>> BuscarPor(int empresaId, string layout);
        /// <summary>
        /// This method and the five below take three strings in the order status, tipo, layout, so
        /// a swapped pair still compiles.
        /// </summary>
        Task<List<PlanoConta>> BuscarParametrosPorAnalitico(int empresaId, string status, string tipo, string layout);
        Task<List<PlanoConta>> BuscarParametrosPorSintetico(int empresaId, string status, string tipo, string layout);
        Task<List<PlanoContaListaOutputDTO>> BuscarListaPor(int empresaId, string status, string tipo, string layout);
        Task<List<PlanoContaListaKpiOutputDTO>> BuscarListaKpiPor(int empresaId, string status, string tipo, string layout);
        Task<List<PlanoContaListaVinculoOutputDTO>> BuscarListaVinculoPor(int empresaId, string status, string tipo, string layout);
        Task<List<PlanoContaEntradaDadoOutputDTO>> BuscarListaEntradaDadoPor(int empresaId, string status, string tipo, string layout);
        Task<ICollection<PlanoConta>> BuscarTagsPor(int empresaId, int id, string layout);
    }
}
