/*
 * Contract for storing a token and reading one token back.
 */
using Sync.Master.Entities;

namespace Sync.AppServices.Interfaces;

public interface ITokenAppService
{
    Task<bool> Incluir(Token token);
    Task<Token> Buscar();
}
