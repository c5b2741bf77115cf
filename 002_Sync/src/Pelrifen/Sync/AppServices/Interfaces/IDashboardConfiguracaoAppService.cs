/*
 * Contract for storing a possibly null list of dashboard configurations, reporting success as a
 * bool, and reading all of them back synchronously.
 */
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IDashboardConfiguracaoAppService
{
    Task<bool> Incluir(List<DashboardConfiguracao>? dashboardConfiguracoes);
    List<DashboardConfiguracao> BuscarTodos();
}
