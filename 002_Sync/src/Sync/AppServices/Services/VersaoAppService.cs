/*
 * Reads the version rows from the repository and uses the first one, either returning its text or
 * comparing it with a given version.
 */
using Sync.AppServices.Interfaces;
using Sync.Master.Infra.Data.Interfaces;

namespace Sync.AppServices.Services
{
    public class VersaoAppService : AppServiceBase, IVersaoAppService
    {
        private readonly IVersaoRepository _versaoRepository;

        public VersaoAppService(IVersaoRepository versaoRepository)
        {
            _versaoRepository = versaoRepository;
        }

        public async Task<string> Buscar()
        {
            var versaoDtos = await _versaoRepository.Buscar();
            var versao = versaoDtos.Select(x => x.versao).FirstOrDefault();
            return versao;
        }

        public async Task<bool> MaiorQue(string versao)
        {
            try
            {
                var versaoDtos = await _versaoRepository.Buscar();
                var v1 = versaoDtos.Select(x => x.versao).FirstOrDefault();
                // Hyphens become dots so System.Version can parse the text: "2-1-5" becomes 2.1.5,
                // which compares greater than 2.1.4. An empty result leaves v1 null, and the
                // resulting exception is rethrown with only its message.
                var version1 = new Version(v1.Replace("-","."));
                var version2 = new Version(versao.Replace("-", "."));
                return version1 > version2;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
