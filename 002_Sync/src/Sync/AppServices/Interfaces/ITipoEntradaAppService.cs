/*
 * Contract for entry-type records: upsert a list, delete by id, query by id or all, and sync with
 * one hub client.
 */
using Pelrifen.Domain.Entities;

namespace Sync.AppServices.Interfaces;

public interface ITipoEntradaAppService
{
    Task<bool> IncluirAlterar(List<TipoEntrada> tipoEntradas);
    Task<bool> Excluir(int id);
    Task<List<TipoEntrada>> BuscarPor(int id);
    Task<List<TipoEntrada>> BuscarTodos();
    Task Sincronizar(Microsoft.AspNetCore.SignalR.Client.HubConnection hubConnection, string forConnectionId);
}
