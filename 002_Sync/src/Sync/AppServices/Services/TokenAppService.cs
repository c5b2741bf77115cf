/*
 * Thin pass-through to the token repository. Buscar returns what the repository yields and Incluir
 * returns its boolean, with no checks or exception handling here.
 */
using Sync.AppServices.Interfaces;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.AppServices.Services
{
    public class TokenAppService : AppServiceBase, ITokenAppService
    {
        private readonly ITokenRepository _tokenRepository;

        public TokenAppService(ITokenRepository tokenRepository)
        {
            _tokenRepository = tokenRepository;
        }

        public async Task<Token> Buscar()
        {
            return await _tokenRepository.Buscar();
        }

        public async Task<bool> Incluir(Token token)
        {
            return await _tokenRepository.Incluir(token);
        }
    }
}
