/*
 * Declares asynchronous setting operations: bulk or single post, update, and reads by id or in
 * full, each wrapped in ApiResponseDTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface
{
    public interface ISettingApiService
    {
        Task<ApiResponseDTO<bool>> PostAsync(ICollection<Setting> settings);

        Task<ApiResponseDTO<bool>> PostAsync(Setting setting);

        Task<ApiResponseDTO<bool>> PutAsync(Setting setting);

        Task<ApiResponseDTO<Setting>> GetAsync(int id);

        /// <summary>
        /// The parameterless read returns output DTOs, while the read by id returns the entity.
        /// </summary>
        Task<ApiResponseDTO<ICollection<SettingOutputDTO>>> GetAsync();
    }
}
