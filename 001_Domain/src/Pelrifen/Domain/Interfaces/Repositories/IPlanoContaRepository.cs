/*
 * Persistence contract for chart-of-accounts entries, keyed per company and often filtered by
 * status, type and layout strings. Besides insert, change and delete, it supports bulk updates
 * driven by link, KPI and order DTOs. It also offers queries returning entities or list DTOs
 * shaped for parameters, KPIs, links and data entry.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IPlanoContaRepository : IRepositoryBase<PlanoConta>
{
    Task<int> GerarId(int empresaId);
    Task Incluir(ICollection<PlanoConta> planoContas);
    Task Incluir(PlanoConta planoConta);
    Task Alterar(PlanoConta planoConta);
    Task Excluir(PlanoConta planoConta);
    /// <summary>
    /// These Atualizar overloads are selected by DTO type: a single link, a link collection, a KPI
    /// collection, or an order collection that also takes a layout.
    /// </summary>
    Task Atualizar(int empresaId, PlanoContaVinculoDTO planoContasVinculo);
    Task Atualizar(int empresaId, ICollection<PlanoContaVinculoDTO> planoContasVinculos);
    Task Atualizar(int empresaId, ICollection<PlanoContaKpiDTO> planoContasKpi);
    Task Atualizar(int empresaId, ICollection<PlanoContaOrdemDTO> planoContasOrdem, string layout);
    Task<bool> Existe(int empresaId);
    Task<bool> Existe(int empresaId, int id);
    Task<PlanoConta?> BuscarPor(int empresaId, int id);
    Task<ICollection<PlanoContaOutputDTO>> BuscarPor(int empresaId);
    Task<ICollection<PlanoContaOutputDTO>> BuscarPor(int empresaId, string status, string layout);
    /// <summary>
    /// Returns a plain int rather than a nullable, so the result carries no built-in not-found
    /// marker.
    /// </summary>
    Task<int> BuscarIdContaBaseCalculoPor(int empresaId, string layout);
    Task<ICollection<PlanoConta>> BuscarPor(int empresaId, string layout);
    /// <summary>
    /// These list queries take status, type and layout as three consecutive strings, so misordered
    /// arguments compile silently.
    /// </summary>
    Task<List<PlanoConta>> BuscarParametrosPorAnalitico(int empresaId, string status, string tipo, string layout);
    Task<List<PlanoConta>> BuscarParametrosPorSintetico(int empresaId, string status, string tipo, string layout);
    Task<List<PlanoContaListaOutputDTO>> BuscarListaPor(int empresaId, string status, string tipo, string layout);
    Task<List<PlanoContaListaKpiOutputDTO>> BuscarListaKpiPor(int empresaId, string status, string tipo, string layout);
    Task<List<PlanoContaListaVinculoOutputDTO>> BuscarListaVinculoPor(int empresaId, string status, string tipo, string layout);
    Task<List<PlanoContaEntradaDadoOutputDTO>> BuscarListaEntradaDadoPor(int empresaId, string status, string tipo, string layout);
    /// <summary>
    /// May return null instead of an empty collection.
    /// </summary>
    Task<ICollection<PlanoConta>?> BuscarTagsPor(int empresaId, int id, string layout);
}
