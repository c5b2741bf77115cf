/*
 * Declares insertion and deletion of Notificacao entities, with deletion also accepting a
 * collection. It adds reads by id or origemId, and a DTO read taking usuarioId and an int dias.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface INotificacaoRepository
    {
        Task Incluir(Notificacao notificacao);
        Task Excluir(Notificacao notificacao);
        Task Excluir(ICollection<Notificacao> notificacao);
        Task<Notificacao> BuscarPorId(int empresaId, long id);
        Task<ICollection<Notificacao>> BuscarPorOrigemId(int empresaId, long origemId);
        Task<ICollection<NotificacaoDTO>> BuscarPor(int empresaId, int usuarioId, int dias);
    }
}
