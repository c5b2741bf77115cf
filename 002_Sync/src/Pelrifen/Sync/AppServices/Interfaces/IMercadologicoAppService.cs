/*
 * Contract for Mercadologico records: insert or update a list, set one record's status by id, and
 * look up records by id or all of them. Sincronizar takes an optional hub connection and target
 * connection id.
 */
using Pelrifen.Domain.Models;
using Pelrifen.Domain.Entities;
using Microsoft.AspNetCore.SignalR.Client;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IMercadologicoAppService
{
    Task<bool> IncluirAlterar(List<Mercadologico>? mercadologicos);
    Task<bool> Atualizar(int id, string? status);
    Task<List<Mercadologico>?> BuscarPor(int id);
    Task<List<Mercadologico>?> BuscarTodos();
    Task Sincronizar(HubConnection? hubConnection, string? forConnectionId);
}
