/*
 * Contract for exit-type records: upsert a list, delete by id, query by id or all, and sync with
 * one hub client.
 */
using Pelrifen.Domain.Entities;

namespace Sync.AppServices.Interfaces;

public interface ITipoSaidaAppService
{
    Task<bool> IncluirAlterar(List<TipoSaida> tipoSaidas);
    Task<bool> Excluir(int id);
    Task<List<TipoSaida>> BuscarPor(int id);
    Task<List<TipoSaida>> BuscarTodos();
    Task Sincronizar(Microsoft.AspNetCore.SignalR.Client.HubConnection hubConnection, string forConnectionId);
}
