/*
 * Contract for reading a version string and testing a given version with MaiorQue.
 */
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IVersaoAppService
{
    Task<string?> Buscar();
    Task<bool> MaiorQue(string? versao);
}
