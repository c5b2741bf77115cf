/*
 * Declares asynchronous retrieval of one Token and inclusion of a Token, with success reported as
 * a Boolean.
 */
using Sync.Master.Entities;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface ITokenRepository
    {
        Task<Token> Buscar();
        Task<Boolean> Incluir(Token token);
    }
}
