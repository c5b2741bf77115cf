/*
 * Mercadologico records per empresaId, with bulk IncluirAlterar, Atualizar with a status string,
 * AtualizarKpi, Excluir and Existe.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IMercadologicoAppService : IAppServiceBase<Mercadologico>
{
    Task<bool> IncluirAlterar(ICollection<Mercadologico> mercadologicos, UserAuthDTO userAuth);
    Task<bool> Atualizar(int empresaId, int id, string status, UserAuthDTO userAuth);
    Task<bool> AtualizarKpi(ICollection<Mercadologico> mercadologicos, UserAuthDTO userAuth);
    Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
    Task<bool> Existe(int empresaId, int id);
    Task<Mercadologico> BuscarPor(int empresaId, int id); 
    Task<ICollection<MercadologicoHierarquiaDTO>> BuscarPor(int empresaId, string status);
    /// <summary>
    /// Adding nivel switches the result from MercadologicoHierarquiaDTO to MercadologicoOutputDTO;
    /// BuscarKpiPor follows the same pattern with and without nivel.
    /// </summary>
    Task<ICollection<MercadologicoOutputDTO>> BuscarPor(int empresaId, string status, int nivel);
    Task<ICollection<MercadologicoHierarquiaKpiDTO>> BuscarKpiPor(int empresaId);
    Task<ICollection<MercadologicoKpiDTO>> BuscarKpiPor(int empresaId, int nivel);
}
