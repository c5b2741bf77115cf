/*
 * Declares financial statement operations scoped by empresaId. Gerar takes an EntradaDado, and
 * Consolidar takes a list of DemonstrativoFinanceiro. Reads return item rows, filtered summaries
 * or a horizontal view.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IDemonstrativoFinanceiroAppService
{
    Task<bool> Gerar(EntradaDado entradaDado, UserAuthDTO userAuth);
    Task<bool> Consolidar(List<DemonstrativoFinanceiro> demonstrativosFinanceiros, UserAuthDTO userAuth);
    Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
    /// <summary>
    /// This overload adds entradaDadoId, which is a nullable int and so may be omitted with null.
    /// </summary>
    Task<bool> Excluir(int empresaId, int id, int? entradaDadoId, UserAuthDTO userAuth);
    Task<ICollection<DemonstrativoFinanceiroItemOutputDTO>> BuscarPor(int empresaId, int id, int? entradaDadoId);
    Task<ICollection<DemonstrativoFinanceiroOutputDTO>> BuscarPor(int empresaId, DemonstrativoFinanceiroFilter filter);
    /// <summary>
    /// The filter type picks the overload: DemonstrativoHorizontalFilter gives horizontal DTOs,
    /// while DemonstrativoFinanceiroFilter gives summaries.
    /// </summary>
    Task<ICollection<DemonstrativoFinanceiroHorizontalDTO>> BuscarPor(int empresaId, DemonstrativoHorizontalFilter filter);
}
