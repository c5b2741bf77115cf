/*
 * Declares asynchronous operations on Setting records. Each call returns an ApiResponseDTO: writes
 * carry a bool payload, and reads carry either one Setting or a collection of SettingOutputDTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface ISettingApiService
    {
        Task<ApiResponseDTO<bool>> PostAsync(ICollection<Setting> settings);

        Task<ApiResponseDTO<bool>> PostAsync(Setting setting);

        Task<ApiResponseDTO<bool>> PutAsync(Setting setting);

        Task<ApiResponseDTO<Setting>> GetAsync(int id);

        /// <summary>
        /// This overload takes no id and returns output DTOs rather than Setting entities.
        /// </summary>
        Task<ApiResponseDTO<ICollection<SettingOutputDTO>>> GetAsync();
    }
}
