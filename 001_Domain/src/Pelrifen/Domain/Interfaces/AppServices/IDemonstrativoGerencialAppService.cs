/*
 * Declares DemonstrativoGerencial operations. Gerar takes an EntradaDado and Consolidar takes a
 * list of demonstrativos. Excluir and BuscarPor are keyed by empresaId and id, or by empresaId and
 * a filter. Every write takes a UserAuthDTO and returns bool.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IDemonstrativoGerencialAppService
    {
        Task<bool> Gerar(EntradaDado entradaDado, UserAuthDTO userAuth);

        Task<bool> Consolidar(List<DemonstrativoGerencial> demonstrativosGerenciais, UserAuthDTO userAuth);

        Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);

        /// <summary>
        /// Adds a nullable entradaDadoId to the three-argument Excluir; null leaves that key
        /// unspecified.
        /// </summary>
        Task<bool> Excluir(int empresaId, int id, int? entradaDadoId, UserAuthDTO userAuth);

        Task<ICollection<DemonstrativoGerencialItemOutputDTO>> BuscarPor(int empresaId, int id, int? entradaDadoId);

        Task<ICollection<DemonstrativoGerencialOutputDTO>> BuscarPor(int empresaId, DemonstrativoGerencialFilter filter);

        /// <summary>
        /// Shares DemonstrativoHorizontalFilter with the financeiro service but returns
        /// DemonstrativoGerencialHorizontalDTO rows.
        /// </summary>
        Task<ICollection<DemonstrativoGerencialHorizontalDTO>> BuscarPor(int empresaId, DemonstrativoHorizontalFilter filter);
    }
}
