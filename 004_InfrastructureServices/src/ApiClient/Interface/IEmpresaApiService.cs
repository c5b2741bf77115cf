/*
 * Contract for Empresa records whose GetAsync overloads differ only by parameter list, so the
 * argument types pick the overload: GetAsync(int) and GetAsync(int, int) return one entity, and
 * the rest return DTO collections.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiClient.Interface;

public interface IEmpresaApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(ICollection<Empresa> empresas);
	Task<ApiResponseDTO<bool>> PostAsync(Empresa empresa);
	Task<ApiResponseDTO<bool>> PutAsync(Empresa empresa, bool replicaLogo);
	/// <summary>
	/// PutInativarAsync and PutReativarAsync share one signature: id, lojaId and an autorizacao
	/// string.
	/// </summary>
	Task<ApiResponseDTO<bool>> PutInativarAsync(int id, int lojaId, string autorizacao);
	Task<ApiResponseDTO<bool>> PutReativarAsync(int id, int lojaId, string autorizacao);
	Task<ApiResponseDTO<Empresa>> GetAsync(int id, int lojaId);
	Task<ApiResponseDTO<Empresa>> GetAsync(int lojaId);
	Task<ApiResponseDTO<ICollection<EmpresaOutputDTO>>> GetAsync(int id, int lojaId, string tipo, string status);
	Task<ApiResponseDTO<ICollection<EmpresaOutputDTO>>> GetAsync(string tipo, string status);
	/// <summary>
	/// Adding aplicarPermissao changes the result to EmpresaLojaOutputDTO; the (string, string)
	/// overload without it returns EmpresaOutputDTO.
	/// </summary>
	Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> GetAsync(string status, bool aplicarPermissao);
	Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> GetAsync(string tipo, string status, bool aplicarPermissao);
	Task<ApiResponseDTO<ICollection<EmpresaAtivarOutputDTO>>> GetEmpresaConsultoriaAsync();
}
