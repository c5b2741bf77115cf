/*
 * Declares one asynchronous write that takes a collection of OrcamentoItem with the caller's
 * UserAuthDTO and returns a Task<bool>.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IOrcamentoItemAppService
    {
        Task<bool> Incluir(ICollection<OrcamentoItem> orcamentoItens, UserAuthDTO userAuth);
    }
}
