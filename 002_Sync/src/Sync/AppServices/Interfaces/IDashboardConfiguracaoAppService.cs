/*
 * Contract for saving a list of dashboard configurations and reading all of them back
 * synchronously.
 */
using Pelrifen.Domain.Entities;

namespace Sync.AppServices.Interfaces;

public interface IDashboardConfiguracaoAppService
{
    Task<bool> Incluir(List<DashboardConfiguracao> dashboardConfiguracoes);
    List<DashboardConfiguracao> BuscarTodos();
}
