/*
 * Contract with two asynchronous steps, Iniciar and Atualizar, each reporting success as a bool.
 */
using Pelrifen.Domain.Dtos.Analytics;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface IImplantacaoAppService
{
    Task<bool> Iniciar();
    Task<bool> Atualizar();
}
