/*
 * Declares asynchronous Usuario operations that each return an ApiResponseDTO. Create and update
 * take a whole entity, while the block, unblock, password-reset and delete calls take only an int
 * id.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IUsuarioApiService
    {
        Task<ApiResponseDTO<bool>> PostAsync(Usuario usuario);

        Task<ApiResponseDTO<bool>> PutAsync(Usuario usuario);

        Task<ApiResponseDTO<bool>> PutBloquearAsync(int id);

        Task<ApiResponseDTO<bool>> PutDesbloquearAsync(int id);

        Task<ApiResponseDTO<bool>> PutRedefinirSenhaAsync(int id, string senha);

        Task<ApiResponseDTO<bool>> DeleteAsync(int id);

        /// <summary>
        /// Takes a login string and returns its answer as the bool payload.
        /// </summary>
        Task<ApiResponseDTO<bool>> GetExisteAsync(string login);

        Task<ApiResponseDTO<Usuario>> GetAsync(int id);

        Task<ApiResponseDTO<ICollection<UsuarioOutputDTO>>> GetAsync(string status);

        /// <summary>
        /// Takes the same status string and returns the same result type as GetAsync(string
        /// status), as a separate Admin variant.
        /// </summary>
        Task<ApiResponseDTO<ICollection<UsuarioOutputDTO>>> GetAdminAsync(string status);
    }
}
