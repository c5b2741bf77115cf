/*
 * Passes straight through to the token repository: Buscar returns its stored token and Incluir
 * returns its result for saving one, with no checks of its own.
 */
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Interfaces.Repositories;

namespace Pelrifen.Sync.AppServices.Services;

public class TokenAppService(ITokenRepository tokenRepository) : AppServiceBase, ITokenAppService
{
    private readonly ITokenRepository _tokenRepository = tokenRepository;

    public async Task<Token> Buscar()
    {
        return await _tokenRepository.Buscar();
    }

    public async Task<bool> Incluir(Token token)
    {
        return await _tokenRepository.Incluir(token);
    }
}
