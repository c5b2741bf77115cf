/*
 * CRUD for GrupoUsuario per empresaId, with writes taking the acting UserAuthDTO, a lookup by id
 * and a status-filtered list.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IGrupoUsuarioAppService
{
    Task<bool> Incluir(GrupoUsuario grupoUsuario, UserAuthDTO userAuth);
    Task<bool> Alterar(GrupoUsuario grupoUsuario, UserAuthDTO userAuth);
    Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
    Task<GrupoUsuario> BuscarPorId(int empresaId, int id);
    Task<ICollection<GrupoUsuarioOutputDTO>> BuscarPor(int empresaId, string status);
}
