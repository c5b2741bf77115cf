/*
 * Declares the asynchronous contract for the commercial monitoring rows of an orcamento. Writes
 * take an orcamento id or a list of Monitoramento entities, plus the caller's UserAuthDTO, and
 * return Task<bool>; reads are scoped by empresaId. Editing comes in three grains: day, month and
 * mercadologico. Each grain pairs with a BuscarEditar or BuscarEdicao query that returns the same
 * DTO type its edit method accepts, and the day edit and day query both take a DateTime.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IMonitoramentoComercialAppService
{
    Task<bool> IncluirAtualizar(int orcamentoId, List<Monitoramento> monitoramentos, UserAuthDTO userAuth);
    /// <summary>
    /// Unlike IncluirAtualizar it takes no orcamentoId, so which orcamento is touched can only come
    /// from the list items or userAuth.
    /// </summary>
    Task<bool> Atualizar(List<Monitoramento> monitoramentos, UserAuthDTO userAuth);
    Task<bool> EditarDia(int orcamentoId, DateTime data, List<MonitoramentoMercadologicoDTO> monitoramentoMercadologicoDto, UserAuthDTO userAuth);
    Task<bool> EditarMes(int orcamentoId, List<MonitoramentoMercadologicoDTO> monitoramentoMercadologicoDto, UserAuthDTO userAuth);
    Task<bool> EditarMercadologico(int orcamentoId, List<MonitoramentoEditarMercadologicoDTO> monitoramentoEditarMercadologicoDto, UserAuthDTO userAuth);
    Task<bool> Excluir(int orcamentoId, UserAuthDTO userAuth);

    Task<ICollection<MonitoramentoMercadologicoDTO>> BuscarEditarMesPor(int empresaId, int orcamentoId);
    Task<ICollection<MonitoramentoMercadologicoDTO>> BuscarEditarDiaPor(int empresaId, int orcamentoId, DateTime dia);
    Task<ICollection<MonitoramentoEditarMercadologicoDTO>> BuscarEdicaoMercadologicoPor(int empresaId, int orcamentoId);
    Task<ICollection<Monitoramento>> BuscarPor(int empresaId, int orcamentoId);
    Task<ICollection<MonitoramentoComercialOutputDTO>> BuscarPorFiltro(int empresaId, int usuarioId, MonitoramentoComercialFilter filter);
    Task<ICollection<BalanceteSinteticoDTO>> BuscarBalanceteSinteticoPor(int empresaId, int lojaId, DateTime periodo);
}
