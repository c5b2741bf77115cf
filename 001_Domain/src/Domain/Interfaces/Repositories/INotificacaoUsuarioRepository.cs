/*
 * Declares an Alterar and a counter read, both keyed only by usuarioId.
 */
namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface INotificacaoUsuarioRepository
    {
        Task Alterar(int usuarioId);
        Task<int> BuscarContadorPor(int usuarioId);
    }
}
