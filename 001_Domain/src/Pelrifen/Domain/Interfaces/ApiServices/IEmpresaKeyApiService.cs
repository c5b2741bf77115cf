/*
 * Declares asynchronous operations on EmpresaKey records, each wrapped in ApiResponseDTO. Writes
 * take a contract DTO, or an id plus an authorization string, and report a bool. Reads look up by
 * key string or by company id, or return every contract DTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IEmpresaKeyApiService
    {
        Task<ApiResponseDTO<bool>> PostAsync(EmpresaKeyContratoDTO empresaKeyContratoDto);
        Task<ApiResponseDTO<bool>> PutAsync(EmpresaKeyContratoDTO empresaKeyContratoDto);
        Task<ApiResponseDTO<bool>> PutCancelarAsync(int id, string autorizacao);
        Task<ApiResponseDTO<bool>> PutBloquearAsync(int id, string autorizacao);
        Task<ApiResponseDTO<bool>> PutReativarAsync(int id, string autorizacao);
        /// <summary>
        /// The string and int overloads differ only by parameter type, so a call's result type
        /// depends on which one is chosen.
        /// </summary>
        Task<ApiResponseDTO<EmpresaKey>> GetAsync(string chave);
        Task<ApiResponseDTO<EmpresaKeyContratoDTO>> GetAsync(int empresaId);
        Task<ApiResponseDTO<ICollection<EmpresaKeyContratoDTO>>> GetAsync();
    }
}
