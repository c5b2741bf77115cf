/*
 * Declares the asynchronous contract for Monitoramento data. Writes take a UserAuthDTO and return
 * a Task<bool>, and reads are scoped by empresaId. Each Editar write accepts the DTO type that a
 * matching Buscar read returns. The reads return ICollection while the writes take List, so a
 * caller must convert a read result, for example with ToList, before passing it back.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IMonitoramentoComercialAppService
    {
        Task<bool> IncluirAtualizar(int orcamentoId, List<Monitoramento> monitoramentos, UserAuthDTO userAuth);
        /// <summary>
        /// Unlike IncluirAtualizar, takes only the list, with no orcamentoId.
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
        /// <summary>
        /// Keyed by lojaId and a DateTime periodo rather than by an orcamentoId.
        /// </summary>
        Task<ICollection<BalanceteSinteticoDTO>> BuscarBalanceteSinteticoPor(int empresaId, int lojaId, DateTime periodo);
    }
}
