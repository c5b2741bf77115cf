/*
 * Persistence contract for OcorrenciaTag records, looked up per company by a layout string; it
 * does not extend IRepositoryBase, so it has no Dispose.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IOcorrenciaTagRepository
{
    Task Incluir(OcorrenciaTag ocorrenciaTag);
    Task Alterar(OcorrenciaTag ocorrenciaTag);
    Task<bool> Existe(int empresaId, string layout);
    /// <summary>
    /// Returns null when no tag matches, so callers check for null or call Existe first.
    /// </summary>
    Task<OcorrenciaTag?> BuscarPorLayout(int empresaId, string layout);
}
