/*
 * Contract for inserting a possibly null list of GrupoConta records and reading all of them
 * synchronously.
 */
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IGrupoContaAppService
{
    Task<bool> Incluir(List<GrupoConta>? grupoContas);
    List<GrupoConta> BuscarTodos();
}
