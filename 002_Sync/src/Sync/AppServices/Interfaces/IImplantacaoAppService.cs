/*
 * Contract with two parameterless asynchronous operations, each reporting success as a boolean.
 */
namespace Sync.AppServices.Interfaces;

public interface IImplantacaoAppService
{
    Task<bool> Iniciar();
    Task<bool> Atualizar();
}
