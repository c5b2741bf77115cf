/*
 * Single bulk insert of OrcamentoItem rows, carrying the caller's UserAuthDTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IOrcamentoItemAppService
{
    Task<bool> Incluir(ICollection<OrcamentoItem> orcamentoItens, UserAuthDTO userAuth);
}
