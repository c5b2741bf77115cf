using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface
{
    public interface IUsuarioApiService
    {
        Task<ApiResponseDTO<bool>> PostAsync(UsuarioInsertDTO usuarioDto);

        Task<ApiResponseDTO<bool>> PutAsync(UsuarioDTO usuarioDto);

        /// <summary>
        /// The entity forms the UI sends, on the same route as the DTO forms.
        /// </summary>
        Task<ApiResponseDTO<bool>> PostAsync(Usuario usuario);

        Task<ApiResponseDTO<bool>> PutAsync(Usuario usuario);

        Task<ApiResponseDTO<bool>> PutBloquearAsync(int id);

        Task<ApiResponseDTO<bool>> PutDesbloquearAsync(int id);

        /// <summary>
        /// The new password is passed as a plain string next to the user id.
        /// </summary>
        Task<ApiResponseDTO<bool>> PutRedefinirSenhaAsync(int id, string senha);

        Task<ApiResponseDTO<bool>> DeleteAsync(int id);

        /// <summary>
        /// This reports whether a login is already taken, which callers can check before PostAsync.
        /// </summary>
        Task<ApiResponseDTO<bool>> GetExisteAsync(string login);

        /// <summary>
        /// Read as the entity, since the UI edits its password and settings fields.
        /// </summary>
        Task<ApiResponseDTO<Usuario>> GetAsync(int id);

        Task<ApiResponseDTO<ICollection<UsuarioGrupoConexaoDTO>>> GetAsync();

        Task<ApiResponseDTO<ICollection<UsuarioOutputDTO>>> GetAsync(string status);

        /// <summary>
        /// GetAdminAsync calls a separate endpoint from GetAsync, though both filter by status.
        /// </summary>
        Task<ApiResponseDTO<ICollection<UsuarioOutputDTO>>> GetAdminAsync(string status);
    }
}
