/*
 * Extends IAppServiceBase<Usuario> with asynchronous operations. The first group of writes carries
 * the caller's UserAuthDTO, and the group after the blank line takes none.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IUsuarioAppService : IAppServiceBase<Usuario>
    {
        Task<bool> Incluir(Usuario usuario, UserAuthDTO userAuth);
        Task<bool> Alterar(Usuario usuario, UserAuthDTO userAuth);
        Task<bool> Excluir(int id, UserAuthDTO userAuth);
        Task<bool> Bloquear(int id, UserAuthDTO userAuth);
        Task<bool> Desbloquear(int id, UserAuthDTO userAuth);
        Task<bool> RedefinirSenha(int id, string senha, UserAuthDTO userAuth);
        /// <summary>
        /// This method and every member below it take no UserAuthDTO.
        /// </summary>
        Task<bool> EsqueciMinhaSenha(string login, EDeviceType deviceType);

        Task<bool> Existe(string login);
        Task<bool> Criar(UsuarioCreateDTO usuarioCreateDto);
        Task<Usuario> Logar(LoginDTO login);
        Task<Usuario> RefreshToken(int id);
        Task<Usuario> BuscarPor(int id);
        /// <summary>
        /// empresaId is int? here, so a caller may pass null.
        /// </summary>
        Task<ICollection<UsuarioOutputDTO>> BuscarPor(int? empresaId, string status);
    }
}
