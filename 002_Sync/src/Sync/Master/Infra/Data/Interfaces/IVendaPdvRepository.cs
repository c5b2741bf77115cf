/*
 * Declares asynchronous queries over PDV sales data. The first group takes one store and either
 * one date or a date range. The email group takes lists of store and mercadologico ids with a
 * nivel. The report group narrows results through five optional mercadologico ids plus a nivel.
 * The two analytics methods take an AnalyticsHubFilter instead of separate arguments. Report
 * methods return a Collection, or a single DTO for the total, while the others return a List.
 */
using System.Collections.ObjectModel;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IVendaPdvRepository
    {
        Task<List<DemonstrativoGerencialVendaPdvOutputDTO>> BuscarGerencialPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// This overload takes a single date; the next one takes a range and returns the same DTO
        /// type.
        /// </summary>
        Task<List<VendaPdvCupomOutputDTO>> BuscarCupomPor(int id_loja, DateTime data);
        Task<List<VendaPdvCupomOutputDTO>> BuscarCupomPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
        Task<List<VendaPdvCupomMercadologicoOutputDTO>> BuscarCupomMercadologicoPor(int id_loja, int nivel, DateTime data);

        #region Informe via Email
        /// <summary>
        /// Both id lists and nivel go together: the mercadologico ids are read at the level given
        /// by nivel.
        /// </summary>
        Task<List<VendaPdvHojeLojaOutputDTO>> BuscarHojeLojaPor(List<int> id_lojas, List<int> mercadologicosId, int nivel, DateTime data);
        Task<List<VendaPdvHojeMercadologicoOutputDTO>> BuscarHojeMercadologicoPor(List<int> id_lojas, List<int> mercadologicosId, int nivel, DateTime data);
        /// <summary>
        /// Unlike the other two email queries, this one takes no mercadologico filter or nivel.
        /// </summary>
        Task<List<VendaPdvHojeFinalizadoraOutputDTO>> BuscarHojeFinalizadoraPor(List<int> id_lojas, DateTime data);
        #endregion Informe via Email

        #region RELATORIOS
        Task<Collection<VendaCupomDTO>> BuscarQuantidadeCupomLojaPor(int lojaId, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// Every mercadologico filter defaults to null and nivel to 0, so a caller passing only the
        /// store and dates gets an unfiltered total.
        /// </summary>
        Task<VendaCupomDTO> BuscarQuantidadeCupomTotalPor(int lojaId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
        /// <summary>
        /// mercadologico1 is required here, unlike in the sibling report queries, where all five
        /// are optional.
        /// </summary>
        Task<Collection<VendaCupomDTO>> BuscarQuantidadeCupomMercadologicoPor(int lojaId, DateTime dataInicial, DateTime dataFinal, int mercadologico1, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
        Task<Collection<VendaCupomDTO>> BuscarQuantidadeCupomProdutoPor(int lojaId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
        /// <summary>
        /// top is a plain required int with no default, unlike the optional filters above.
        /// </summary>
        Task<List<VendaPdvOfertaCupomDTO>> BuscarProdutoCupomPor(List<int> id_lojas, int id_produto, DateTime dataInicial, DateTime dataFinal, int top);
        #endregion RELATORIOS

        /// <summary>
        /// Analytics rows of AnalyticsAppService.GetReports: coupons per store, and the products sold in coupons with an offer.
        /// </summary>
        Task<List<VendaCupomDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
        /// <summary>
        /// Shares the filter type with GetListAnalytics but returns the VendaPdvOfertaCupomDTO
        /// shape used by BuscarProdutoCupomPor.
        /// </summary>
        Task<List<VendaPdvOfertaCupomDTO>> GetListOfertaCupomAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter);
    }
}
