/*
 * Declares the asynchronous operations for managing Empresa records through an API: creating one
 * or many, updating, inactivating, reactivating and querying them. Every call wraps its result in
 * ApiResponseDTO, with a bool for writes and an Empresa or output DTOs for reads.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.ApiServices
{
    public interface IEmpresaApiService
    {
        Task<ApiResponseDTO<bool>> PostAsync(ICollection<Empresa> empresas);
        Task<ApiResponseDTO<bool>> PostAsync(Empresa empresa);

        Task<ApiResponseDTO<bool>> PutAsync(Empresa empresa, bool replicaLogo);
        Task<ApiResponseDTO<bool>> PutInativarAsync(int id, int lojaId, string autorizacao);
        Task<ApiResponseDTO<bool>> PutReativarAsync(int id, int lojaId, string autorizacao);

        /// <summary>
        /// The GetAsync overloads differ only in their parameter lists, so the types of the
        /// arguments decide which query runs.
        /// </summary>
        Task<ApiResponseDTO<Empresa>> GetAsync(int id, int lojaId);
        Task<ApiResponseDTO<Empresa>> GetAsync(int lojaId);
        Task<ApiResponseDTO<ICollection<EmpresaOutputDTO>>> GetAsync(int id, int lojaId, string tipo, string status);
        Task<ApiResponseDTO<ICollection<EmpresaOutputDTO>>> GetAsync(string tipo, string status);

        Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> GetAsync(string status, bool aplicarPermissao);
        Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> GetAsync(string tipo, string status, bool aplicarPermissao);

        Task<ApiResponseDTO<ICollection<EmpresaAtivarOutputDTO>>> GetEmpresaConsultoriaAsync();
    }
}
