/*
 * Declares managerial statement operations scoped by empresaId, in the same shape as the financial
 * interface. Gerar takes an EntradaDado, and Consolidar takes a list of DemonstrativoGerencial.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IDemonstrativoGerencialAppService
{
    Task<bool> Gerar(EntradaDado entradaDado, UserAuthDTO userAuth);
    Task<bool> Consolidar(List<DemonstrativoGerencial> demonstrativosGerenciais, UserAuthDTO userAuth);
    Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
    /// <summary>
    /// Like its financial counterpart, this overload adds a nullable entradaDadoId.
    /// </summary>
    Task<bool> Excluir(int empresaId, int id, int? entradaDadoId, UserAuthDTO userAuth);
    Task<ICollection<DemonstrativoGerencialItemOutputDTO>> BuscarPor(int empresaId, int id, int? entradaDadoId);
    Task<ICollection<DemonstrativoGerencialOutputDTO>> BuscarPor(int empresaId, DemonstrativoGerencialFilter filter);
    /// <summary>
    /// This shares DemonstrativoHorizontalFilter with the financial interface; the filter type
    /// alone separates it from the DemonstrativoGerencialFilter overload.
    /// </summary>
    Task<ICollection<DemonstrativoGerencialHorizontalDTO>> BuscarPor(int empresaId, DemonstrativoHorizontalFilter filter);
}
