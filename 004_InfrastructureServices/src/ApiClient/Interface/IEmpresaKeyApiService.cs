/*
 * Contract for EmpresaKey records: create and update take EmpresaKeyContratoDTO, while
 * PutCancelarAsync, PutBloquearAsync and PutReativarAsync take an id plus autorizacao string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;

public interface IEmpresaKeyApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(EmpresaKeyContratoDTO empresaKeyContratoDto);
	Task<ApiResponseDTO<bool>> PutAsync(EmpresaKeyContratoDTO empresaKeyContratoDto);
	Task<ApiResponseDTO<bool>> PutCancelarAsync(int id, string autorizacao);
	Task<ApiResponseDTO<bool>> PutBloquearAsync(int id, string autorizacao);
	Task<ApiResponseDTO<bool>> PutReativarAsync(int id, string autorizacao);
	/// <summary>
	/// Lookups run by chave string for the entity, by empresaId for one contract DTO, or with no
	/// argument for a collection.
	/// </summary>
	Task<ApiResponseDTO<EmpresaKey>> GetAsync(string chave);
	Task<ApiResponseDTO<EmpresaKeyContratoDTO>> GetAsync(int empresaId);
	Task<ApiResponseDTO<ICollection<EmpresaKeyContratoDTO>>> GetAsync();
}
