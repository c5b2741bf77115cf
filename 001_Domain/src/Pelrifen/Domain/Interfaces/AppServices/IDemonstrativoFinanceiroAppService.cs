/*
 * Declares DemonstrativoFinanceiro operations. Gerar takes an EntradaDado and Consolidar takes a
 * list of demonstrativos. Excluir and BuscarPor are keyed by empresaId and id, or by empresaId and
 * a filter. Every write takes a UserAuthDTO and returns bool.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IDemonstrativoFinanceiroAppService
    {
        Task<bool> Gerar(EntradaDado entradaDado, UserAuthDTO userAuth);

        Task<bool> Consolidar(List<DemonstrativoFinanceiro> demonstrativosFinanceiros, UserAuthDTO userAuth);

        Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);

        /// <summary>
        /// Adds a nullable entradaDadoId to the three-argument Excluir; null leaves that key
        /// unspecified.
        /// </summary>
        Task<bool> Excluir(int empresaId, int id, int? entradaDadoId, UserAuthDTO userAuth);

        Task<ICollection<DemonstrativoFinanceiroItemOutputDTO>> BuscarPor(int empresaId, int id, int? entradaDadoId);

        Task<ICollection<DemonstrativoFinanceiroOutputDTO>> BuscarPor(int empresaId, DemonstrativoFinanceiroFilter filter);

        /// <summary>
        /// The two filter overloads differ by filter type: DemonstrativoFinanceiroFilter yields
        /// output DTOs, and DemonstrativoHorizontalFilter yields horizontal DTOs.
        /// </summary>
        Task<ICollection<DemonstrativoFinanceiroHorizontalDTO>> BuscarPor(int empresaId, DemonstrativoHorizontalFilter filter);
    }
}
