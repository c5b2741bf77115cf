/*
 * Persistence contract for users, keyed by numeric id or login string. It covers id generation,
 * insert, change, delete, status changes per user or per company, password updates, login through
 * a DTO, and token refresh.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IUsuarioRepository : IRepositoryBase<Usuario>
{
    Task<int> GerarId();
    Task Incluir(Usuario usuario);
    Task Alterar(Usuario usuario);
    Task Excluir(int id);
    /// <summary>
    /// A nullable inactivation date lets callers pass null alongside the status.
    /// </summary>
    Task Atualizar(int id, string status, DateTime? dataInativo);
    Task AtualizarPorEmpresa(int empresaId, string status, DateTime? dataInativo);
    Task AtualizarSenha(int id, string senha);
    Task<bool> Existe(int id);
    Task<bool> Existe(string login);
    Task<Usuario?> Logar(LoginDTO login);
    Task<Usuario?> RefreshToken(int id);
    Task<Usuario?> BuscarPor(int id);
    Task<Usuario?> BuscarPor(string login);
    /// <summary>
    /// A null company id is accepted by the signature, so implementations must handle it.
    /// </summary>
    Task<ICollection<UsuarioOutputDTO>> BuscarPor(int? empresaId, string status);
}
