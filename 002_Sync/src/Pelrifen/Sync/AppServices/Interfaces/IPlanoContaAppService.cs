/*
 * Contract for inserting a list of PlanoConta records and reading all of them back synchronously.
 */
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IPlanoContaAppService
{
    Task<bool> Incluir(List<PlanoConta> planoContas);
    List<PlanoConta> BuscarTodos();
}
