/*
 * Contract for saving a list of account groups and reading all of them synchronously.
 */
using Pelrifen.Domain.Entities;

namespace Sync.AppServices.Interfaces;

public interface IGrupoContaAppService
{
    Task<bool> Incluir(List<GrupoConta> grupoContas);
    List<GrupoConta> BuscarTodos();
}
