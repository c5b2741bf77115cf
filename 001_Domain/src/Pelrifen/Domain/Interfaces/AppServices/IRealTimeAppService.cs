/*
 * Declares two asynchronous reads that take the same empresaId, usuarioId and RealTimeFilter and
 * return the same RealTimeOutputDTO collection type. They differ only in name.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IRealTimeAppService
    {
        Task<ICollection<RealTimeOutputDTO>> BuscarPorLoja(int empresaId, int usuarioId, RealTimeFilter filter);
        Task<ICollection<RealTimeOutputDTO>> BuscarPorMercadologico(int empresaId, int usuarioId, RealTimeFilter filter);
    }
}
