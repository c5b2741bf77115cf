/*
 * Declares the Usuario contract: id generation with no empresa parameter, insert, a DTO-based
 * update, deletion, status and password updates, login and token refresh returning
 * UsuarioTokenDTO, and several reads.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IUsuarioRepository : IRepositoryBase<Usuario>
    {
        Task<int> GerarId();
        Task Incluir(Usuario usuario);
        /// <summary>
        /// Alterar takes a UsuarioDTO, whereas Incluir takes a Usuario entity.
        /// </summary>
        Task Alterar(UsuarioDTO usuarioDto);
        Task Excluir(int id, int empresaId);
        Task Atualizar(int id, int empresaId, string status, DateTime? dataInativo);
        Task AtualizarPorEmpresa(int empresaId, string status, DateTime? dataInativo);
        Task AtualizarSenha(int id, int empresaId, string novaSenha);
        Task<bool> Existe(int id);
        Task<bool> Existe(string login);
        Task<UsuarioTokenDTO> Logar(LoginDTO login);
        Task<UsuarioTokenDTO> RefreshToken(int id);
        Task<UsuarioBaseDTO> BuscarUsuarioBasePor(int id);
        Task<UsuarioDTO> BuscarPor(string login);
        Task<UsuarioDTO> BuscarPor(int id, int empresaId);
        Task<ICollection<UsuarioGrupoConexaoDTO>> BuscarPor(int empresaId);
        /// <summary>
        /// An int argument binds to this overload, while a literal null or an int? value binds to
        /// the one below.
        /// </summary>
        Task<ICollection<UsuarioOutputDTO>> BuscarPor(int empresaId, string status);
        Task<ICollection<UsuarioOutputDTO>> BuscarPor(int? empresaId, string status);
    }
}
