/*
 * Buscar's nullable return lets it report that no Token exists. Incluir stores a Token and reports
 * the outcome as a bool.
 */
using Pelrifen.Sync.Master.Entities;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface ITokenRepository
{
    public Task<Token?> Buscar();
    public Task<bool> Incluir(Token token);
}
