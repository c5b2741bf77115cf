/*
 * Declares one asynchronous write of an OcorrenciaTag that reports a bool, and one read of an
 * OcorrenciaTag by empresaId and a layout string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IOcorrenciaTagAppService
    {
        Task<bool> IncluirOuAlterar(OcorrenciaTag ocorrenciaTag, UserAuthDTO userAuth);
        Task<OcorrenciaTag> BuscarPorLayout(int empresaId, string layout);
    }
}
