/*
 * Writes an OcorrenciaTag through one insert-or-update call and reads one back by empresaId and a
 * layout string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IOcorrenciaTagAppService
{
    Task<bool> IncluirOuAlterar(OcorrenciaTag ocorrenciaTag, UserAuthDTO userAuth);

    Task<OcorrenciaTag> BuscarPorLayout(int empresaId, string layout);
}
