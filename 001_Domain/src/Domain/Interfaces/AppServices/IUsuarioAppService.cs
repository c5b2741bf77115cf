/*
 * User account contract over IAppServiceBase<Usuario>. Criar, EsqueciMinhaSenha, Existe, Logar and
 * RefreshToken take no UserAuthDTO, while Incluir, Alterar, Excluir, Bloquear, Desbloquear and
 * RedefinirSenha carry one. The ones that take a user id key by an int id.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IUsuarioAppService : IAppServiceBase<Usuario>
{
    Task<bool> Criar(UsuarioCreateDTO usuarioCreateDto);
    Task<bool> Incluir(UsuarioInsertDTO usuarioDto, UserAuthDTO userAuth);
    Task<bool> Alterar(UsuarioDTO usuarioDto, UserAuthDTO userAuth);
    Task<bool> Excluir(int id, UserAuthDTO userAuth);
    Task<bool> Bloquear(int id, UserAuthDTO userAuth);
    Task<bool> Desbloquear(int id, UserAuthDTO userAuth);
    Task<bool> RedefinirSenha(int id, string senha, UserAuthDTO userAuth);
    Task<bool> EsqueciMinhaSenha(string login, EDeviceType deviceType);
    Task<bool> Existe(string login);

    Task<UsuarioTokenDTO> Logar(LoginDTO login);
    Task<UsuarioTokenDTO> RefreshToken(int id);
    Task<UsuarioDTO> BuscarPor(int id, UserAuthDTO userAuth);
    /// <summary>
    /// Returns connection-group DTOs for one empresa. BuscarPor(int?, string) takes a nullable
    /// empresaId and a status instead, and a null first argument can only bind to that overload.
    /// </summary>
    Task<ICollection<UsuarioGrupoConexaoDTO>> BuscarPor(int empresaId);
    Task<ICollection<UsuarioOutputDTO>> BuscarPor(int? empresaId, string status);
}
