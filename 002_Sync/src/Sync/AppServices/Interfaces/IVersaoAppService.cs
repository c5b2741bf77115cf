/*
 * Contract for reading a version string and checking a given version string, with the answer
 * returned as a boolean.
 */
namespace Sync.AppServices.Interfaces;

public interface IVersaoAppService
{
    Task<string> Buscar();
    Task<bool> MaiorQue(string versao);
}
