/*
 * Contract for TipoSaida records: insert or update a list, delete one by id, and look up by id or
 * all. Sincronizar takes an optional hub connection and target connection id.
 */
using System.Collections.Generic;
using Pelrifen.Domain.Entities;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface ITipoSaidaAppService
{
    Task<bool> IncluirAlterar(List<TipoSaida>? tipoSaidas);
    Task<bool> Excluir(int id);
    Task<List<TipoSaida>?> BuscarPor(int id);
    Task<List<TipoSaida>?> BuscarTodos();
    Task Sincronizar(HubConnection? hubConnection, string? forConnectionId);
}
