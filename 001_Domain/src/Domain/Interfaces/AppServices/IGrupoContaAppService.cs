/*
 * GrupoConta records per empresaId, with single or bulk Incluir, Alterar, Excluir, and reads
 * filtered by status and layout. BuscarListaPor adds a tipo filter and returns list DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IGrupoContaAppService : IAppServiceBase<GrupoConta>
{
    Task<bool> Incluir(ICollection<GrupoConta> grupoContas, UserAuthDTO userAuth);
    Task<bool> Incluir(GrupoConta grupoConta, UserAuthDTO userAuth);
    Task<bool> Alterar(GrupoConta grupoConta, UserAuthDTO userAuth);
    Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
    /// <summary>
    /// Classificar applies a collection of GrupoContaOrdemDTO entries within one layout.
    /// </summary>
    Task<bool> Classificar(int empresaId, ICollection<GrupoContaOrdemDTO> grupoContasOrdem, string layout, UserAuthDTO userAuth);
    Task<GrupoConta> BuscarPor(int empresaId, int id);
    Task<ICollection<GrupoContaOutputDTO>> BuscarPor(int empresaId, string status, string layout);
    Task<ICollection<GrupoContaListaOutputDTO>> BuscarListaPor(int empresaId, string status, string layout, string tipo);
}
