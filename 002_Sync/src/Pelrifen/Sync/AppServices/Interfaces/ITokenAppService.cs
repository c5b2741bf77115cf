/*
 * Contract for storing a possibly null token and reading the stored one back.
 */
using Pelrifen.Sync.Master.Entities;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface ITokenAppService
{
    Task<bool> Incluir(Token? token);
    Task<Token?> Buscar();
}
