/*
 * Declares insert, update, an existence check and a lookup for OcorrenciaTag, the last two keyed
 * by empresaId and a layout string.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IOcorrenciaTagRepository
    {
        Task Incluir(OcorrenciaTag ocorrenciaTag);
        Task Alterar(OcorrenciaTag ocorrenciaTag);
        Task<bool> Existe(int empresaId, string layout);
        Task<OcorrenciaTag> BuscarPorLayout(int empresaId, string layout);
    }
}
