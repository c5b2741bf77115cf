/*
 * Contract for listing stores, either all of them as LojaOutputDTO items or filtered by an
 * optional status and wrapped in an API response.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Models;
using Pelrifen.Sync.Master.DTOs;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Sync.AppServices.Interfaces;

public interface ILojaAppService
{
    Task<List<LojaOutputDTO>?> Buscar();
    Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> Buscar(string? status);
}
