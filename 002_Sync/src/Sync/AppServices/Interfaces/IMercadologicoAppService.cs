/*
 * Contract for Mercadologico records: upsert a list, change one record's status by id, query by id
 * or all, and run a sync that reports to one client through a hub connection.
 */
using Pelrifen.Domain.Entities;
using Microsoft.AspNetCore.SignalR.Client;

namespace Sync.AppServices.Interfaces;

public interface IMercadologicoAppService
{
    Task<bool> IncluirAlterar(List<Mercadologico> mercadologicos);
    Task<bool> Atualizar(int id, string status);
    Task<List<Mercadologico>> BuscarPor(int id);
    Task<List<Mercadologico>> BuscarTodos();
    Task Sincronizar(HubConnection hubConnection, string forConnectionId);
}
