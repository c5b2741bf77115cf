/*
 * Two read-only queries, BuscarPorLoja and BuscarPorMercadologico, with identical parameters
 * (empresaId, usuarioId, RealTimeFilter) and the same return type.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IRealTimeAppService
    {
        Task<ICollection<RealTimeOutputDTO>> BuscarPorLoja(int empresaId, int usuarioId, RealTimeFilter filter);
        Task<ICollection<RealTimeOutputDTO>> BuscarPorMercadologico(int empresaId, int usuarioId, RealTimeFilter filter);
    }
}
