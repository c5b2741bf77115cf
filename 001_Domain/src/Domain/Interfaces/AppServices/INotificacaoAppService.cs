/*
 * Notification contract keyed by usuarioId; only the list query adds empresaId and a dias count.
 */
using Pelrifen.Domain.Dtos;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface INotificacaoAppService
{
    Task<bool> Atualizar(int usuarioId);

    Task<int> BuscarContadorPor(int usuarioId);
    Task<ICollection<NotificacaoDTO>> BuscarPor(int empresaId, int usuarioId, int dias);
}
