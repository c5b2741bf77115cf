/*
 * Reads the stored version string and compares it with a given one as System.Version values.
 */
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.Interfaces.Repositories;

namespace Pelrifen.Sync.AppServices.Services;

public class VersaoAppService(IVersaoRepository versaoRepository) : AppServiceBase, IVersaoAppService
{
    private readonly IVersaoRepository _versaoRepository = versaoRepository;

    public async Task<string> Buscar()
    {
        var versoes = await _versaoRepository.Buscar();
        return versoes.Select(x => x.versao).FirstOrDefault();
    }

    /// <summary>
    /// Dashes become dots before parsing, so a stored "2-1-0" against "2-0-9" compares 2.1.0 with
    /// 2.0.9 and returns true. A missing or unparseable value throws, and that error is rethrown
    /// with only its message.
    /// </summary>
    public async Task<bool> MaiorQue(string versao)
    {
        try
        {
            var verNew = new Version(((await _versaoRepository.Buscar()).Select(x => x.versao).FirstOrDefault()).Replace("-", "."));
            var verOld = new Version(versao.Replace("-", "."));
            return verNew > verOld;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}
