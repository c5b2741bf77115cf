/*
 * Builds analytics summaries for one distribution base (cd) by fetching several datasets from a
 * remote sync API through the injected HTTP connection service and combining them in memory. Each
 * public method sends its GET requests one after another. Every request uses the same baseCD and
 * the same de/ate date pair, and the method stops at the first request that reports an error.
 * SolicitarAnaliseLoja totals sales, returns, coupons, invoices and stock losses per store.
 * ListaEstoquePerda and ListaEstoquePerdaDepartamento join sales with three stock-loss categories,
 * per ProdutoId and per MercadologicoId. None of the three throws to its caller; each returns a
 * (result, error) tuple whose error is null on success and holds the exception message on failure.
 */
using Pelrifen.Domain.Dtos.Analytics;
using Sync.AppServices.Interfaces;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using Sync.Master.Interfaces;
using Sync.Master.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;

namespace Sync.AppServices.Services
{
    public partial class AnalyticsAppService : AppServiceBase, IAnalyticsAppService
    {
        /// <summary>
        /// Every GET request in this class goes through this field.
        /// </summary>
        private readonly IHttpConnectionService _httpConnectionService;

        /// <summary>
        /// One injected instance serves both the base class constructor and this class's own
        /// requests.
        /// </summary>
        public AnalyticsAppService(IHttpConnectionService httpConnectionService) : base(httpConnectionService)
        {
            this._httpConnectionService = httpConnectionService;
        }

        /// <summary>
        /// Produces one AnaliseLojaDTO per store id found in the sales, returns, coupon and invoice
        /// results, with quantity and value totals for the day given by analiseSlot.DataFinal, or
        /// today when analiseSlot is null. When every request succeeds but returns no rows, the
        /// result is an empty collection with a null error.
        /// </summary>
        public async Task<(System.Collections.ObjectModel.Collection<AnaliseLojaDTO>, string?)> SolicitarAnaliseLoja(int cd, DashboardSlotDTO? analiseSlot)
        {
            (System.Collections.ObjectModel.Collection<AnaliseLojaDTO>, string?) retorno = (new System.Collections.ObjectModel.Collection<AnaliseLojaDTO>(), null);

            // Both de and ate are formatted as yyyy-MM-dd, which drops the time that
            // TimeOnly.MinValue and TimeOnly.MaxValue add, so the two carry the same date string.
            // When analiseSlot is null, the null-conditional chain yields null and both fall back
            // to the local date of DateTime.Now.
            try
            {
                (System.Collections.ObjectModel.Collection<VendaCustoDTO?>, string?) vendaRequest = await this._httpConnectionService.SyncGET<VendaCustoDTO?>("venda/custo", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                    new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                    new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") }
                ]);

                // SyncGET reports a failure as text in Item2. Raising it here sends control to the
                // single catch at the end and skips every later request.
                if (vendaRequest.Item2 != null)
                {
                    throw new Exception(vendaRequest.Item2);
                }

                (System.Collections.ObjectModel.Collection<VendaDevolucaoDTO?>?, string?) vendaDevolucaoRequest = await this._httpConnectionService.SyncGET<VendaDevolucaoDTO?>("venda/devolucao", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                    new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                    new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") }
                ]);

                // Return rows use the same base and day and feed only the Devolucao fields.
                if (vendaDevolucaoRequest.Item2 != null)
                {
                    throw new Exception(vendaDevolucaoRequest.Item2);
                }

                (System.Collections.ObjectModel.Collection<VendaCupomDTO?>, string?) vendaCupomRequest = await this._httpConnectionService.SyncGET<VendaCupomDTO?>("venda/cupom", [
                   new() { Key = "baseCD", Value = cd.ToString() },
                   new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") }
                ]);

                // Coupon rows feed the MarcaVenda, VendaLiquida, VendaCupom and Entrada quantities
                // and the VendaCupom value below.
                if (vendaCupomRequest.Item2 != null)
                {
                    throw new Exception(vendaCupomRequest.Item2);
                }

                (System.Collections.ObjectModel.Collection<NotaEntradaCustoDTO?>, string?) notaEntradaRequest = await this._httpConnectionService.SyncGET<NotaEntradaCustoDTO?>("nota/entrada/custo", [
                   new() { Key = "baseCD", Value = cd.ToString() },
                   new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") }
                ]);

                // Incoming invoice rows feed the NotaEntrada fields and, through them, the
                // EntradaSaida differences.
                if (notaEntradaRequest.Item2 != null)
                {
                    throw new Exception(notaEntradaRequest.Item2);
                }

                (System.Collections.ObjectModel.Collection<NotaSaidaCustoDTO?>, string?) notaSaidaRequest = await this._httpConnectionService.SyncGET<NotaSaidaCustoDTO?>("nota/saida/custo", [
                   new() { Key = "baseCD", Value = cd.ToString() },
                   new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") }
                ]);

                // Outgoing invoice rows are used only for their Id_Loja values when the store set
                // is built; no total below reads them.
                if (notaSaidaRequest.Item2 != null)
                {
                    throw new Exception(notaSaidaRequest.Item2);
                }

                (System.Collections.ObjectModel.Collection<EstoquePerdaDTO?>, string?) estoquePerdaRequest = await this._httpConnectionService.SyncGET<EstoquePerdaDTO?>("estoque/quebra", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                   new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "quebra", Value = "perda" }
                ]);

                // estoque/quebra is called three times, and the calls differ only in the quebra
                // parameter: perda, quebra and consumo. Each result is read into its own DTO type.
                if (estoquePerdaRequest.Item2 != null)
                {
                    throw new Exception(estoquePerdaRequest.Item2);
                }

                (System.Collections.ObjectModel.Collection<EstoqueQuebraDTO?>, string?) estoqueQuebraRequest = await this._httpConnectionService.SyncGET<EstoqueQuebraDTO?>("estoque/quebra", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                   new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "quebra", Value = "quebra" }
                ]);

                // Second estoque/quebra call with quebra=quebra; it feeds the Quebra fields.
                if (estoqueQuebraRequest.Item2 != null)
                {
                    throw new Exception(estoqueQuebraRequest.Item2);
                }

                (System.Collections.ObjectModel.Collection<EstoqueConsumoDTO?>, string?) estoqueConsumoRequest = await this._httpConnectionService.SyncGET<EstoqueConsumoDTO?>("estoque/quebra", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                   new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "quebra", Value = "consumo" }
                ]);

                // Third estoque/quebra call with quebra=consumo; it feeds the Consumo fields.
                if (estoqueConsumoRequest.Item2 != null)
                {
                    throw new Exception(estoqueConsumoRequest.Item2);
                }

                // Store ids come from the five sales and invoice results only. A store that
                // appears only in the three estoque results gets no row, so its loss figures are
                // not reported. A null Item1 adds nothing because of the ?? [] fallback.
                List<int> lojas = [
                    .. (vendaRequest.Item1?.Select(v => v.Id_Loja) ?? []),
                    .. (vendaDevolucaoRequest.Item1?.Select(vd => vd.Id_Loja) ?? []),
                    .. (vendaCupomRequest.Item1?.Select(vc => vc.Id_Loja) ?? []),
                    .. (notaEntradaRequest.Item1?.Select(ne => ne.Id_Loja) ?? []),
                    .. (notaSaidaRequest.Item1?.Select(ns => ns.Id_Loja) ?? [])
                ];

                // A store id can repeat across sources and rows, so the HashSet keeps one of each.
                // HashSet does not guarantee iteration order, so the output is not sorted by
                // store.
                HashSet<int> lojasUnicas = [.. lojas];

                // Each assignment below filters the whole source list again for this store, so the
                // work grows with the number of stores times the number of rows.
                foreach (var id in lojasUnicas)
                {
                    AnaliseLojaDTO item = new() { LojaId = id };

                    // Sum over an empty filtered sequence returns 0 for a store with no rows in
                    // that source. The ?? decimal.Zero applies only when the whole Item1 was null.
                    // MarcaVenda pairs coupon quantity with gross sales value (VendaBruta) from
                    // venda/custo.
                    item.MarcaVendaQuantidade = vendaCupomRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Quantidade) ?? decimal.Zero;
                    item.MarcaVendaValor = vendaRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.VendaBruta) ?? decimal.Zero;

                    item.VendaLiquidaQuantidade = vendaCupomRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Quantidade) ?? decimal.Zero;
                    // VendaLiquidaValor sums the net field of the same venda/custo rows that
                    // VendaBruta came from.
                    item.VendaLiquidaValor = vendaRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.VendaLiquida) ?? decimal.Zero;

                    item.MargemCupom = item.MarcaVendaQuantidade - item.VendaLiquidaQuantidade;
                    // This is the gross sales value minus the net value. For example, VendaBruta
                    // rows of 700 and 500 sum to 1200 and VendaLiquida rows sum to 1000, giving a
                    // MargemValor of 200.
                    item.MargemValor = item.MarcaVendaValor - item.VendaLiquidaValor;

                    // Returns are summed from the venda/devolucao rows, using Quantidade and
                    // Valor.
                    item.DevolucaoQuantidade = vendaDevolucaoRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Quantidade) ?? decimal.Zero;
                    item.DevolucaoValor = vendaDevolucaoRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Valor) ?? decimal.Zero;

                    item.VendaCupomQuantidade = vendaCupomRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Quantidade) ?? decimal.Zero;
                    // VendaCupomValor sums ValorTotal over the coupon rows.
                    item.VendaCupomValor = vendaCupomRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.ValorTotal) ?? decimal.Zero;

                    // VendaCusto totals take Quantidade and TotalLiquido from the venda/custo
                    // rows, not from the coupon rows used for the other quantities.
                    item.VendaCustoQuantidade = vendaRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Quantidade) ?? decimal.Zero;
                    item.VendaCustoValor = vendaRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.TotalLiquido) ?? decimal.Zero;

                    // NotaEntrada totals sum Quantidade and ValorTotal over the incoming invoice
                    // rows.
                    item.NotaEntradaQuantidade = notaEntradaRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Quantidade) ?? decimal.Zero;
                    item.NotaEntradaValor = notaEntradaRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.ValorTotal) ?? decimal.Zero;

                    item.EntradaQuantidade = vendaCupomRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Quantidade) ?? decimal.Zero;
                    // Entrada reads the same sources and fields as VendaLiquidaQuantidade and
                    // VendaLiquidaValor above, so it holds the same numbers.
                    item.EntradaValor = vendaRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.VendaLiquida) ?? decimal.Zero;

                    item.EntradaSaidaQuantidade = item.NotaEntradaQuantidade - item.EntradaQuantidade;
                    // Incoming invoices minus the sales-based Entrada figure. For example, a
                    // NotaEntradaValor of 5000 and an EntradaValor of 3800 give an
                    // EntradaSaidaValor of 1200; the result is negative when EntradaValor is
                    // larger.
                    item.EntradaSaidaValor = item.NotaEntradaValor - item.EntradaValor;

                    item.PerdaQuantidade = estoquePerdaRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Quantidade) ?? decimal.Zero;
                    // Loss, breakage and consumption rows are matched by Id_Loja, but only stores
                    // already in the set are reached.
                    item.PerdaValor = estoquePerdaRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Valor) ?? decimal.Zero;

                    item.QuebraQuantidade = estoqueQuebraRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Quantidade) ?? decimal.Zero;
                    item.QuebraValor = estoqueQuebraRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Valor) ?? decimal.Zero;

                    item.ConsumoQuantidade = estoqueConsumoRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Quantidade) ?? decimal.Zero;
                    item.ConsumoValor = estoqueConsumoRequest.Item1?.Where(v => v.Id_Loja == item.LojaId).Sum(v => v.Valor) ?? decimal.Zero;

                    // The item is added only after all its fields are set, so a failure in the
                    // middle of a store leaves that store out.
                    retorno.Item1.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Any exception lands here, whether it is a request error raised above or one
                // thrown during aggregation. Its message becomes Item2, and stores added before
                // the failure stay in Item1.
                retorno.Item2 = ex.Message;
            }

            // Callers must check Item2, because a non-null error can come with an empty or partly
            // filled collection.
            return retorno;
        }

        /// <summary>
        /// Builds one ListaEstoquePerdaItemDTO per ProdutoId found in the venda/custo rows or in
        /// any of the three estoque/quebra/grupo loss categories, for the same single day as the
        /// store analysis. Each value comes from one row per product per source and is not summed.
        /// </summary>
        public async Task<(ListaEstoquePerdaDTO, string?)> ListaEstoquePerda(int cd, DashboardSlotDTO? analiseSlot)
        {
            (ListaEstoquePerdaDTO, string?) retorno = (new ListaEstoquePerdaDTO(), null);

            // Same date parameters and the same abort-on-error handling as the store analysis; an
            // error text in Item2 is raised and caught at the end.
            try
            {
                (System.Collections.ObjectModel.Collection<VendaCustoDTO?>, string?) vendaRequest = await this._httpConnectionService.SyncGET<VendaCustoDTO?>("venda/custo", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                    new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                    new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") }
                ]);

                if (vendaRequest.Item2 != null)
                {
                    throw new Exception(vendaRequest.Item2);
                }

                // A null result becomes an empty collection, so the lookups below find no rows
                // instead of hitting null.
                Collection<VendaCustoDTO> vendaRepository = vendaRequest.Item1 ?? [];

                (System.Collections.ObjectModel.Collection<EstoquePerdaGrupoDTO?>, string?) estoquePerdaRequest = await this._httpConnectionService.SyncGET<EstoquePerdaGrupoDTO?>("estoque/quebra/grupo", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                   new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "quebra", Value = "perda" }
                ]);

                // The grupo endpoint is called three times and differs only in the quebra value
                // (perda, quebra, consumo).
                if (estoquePerdaRequest.Item2 != null)
                {
                    throw new Exception(estoquePerdaRequest.Item2);
                }

                // An empty fallback here leaves PerdaQuantidade and PerdaValor at 0 for every
                // product.
                Collection<EstoquePerdaGrupoDTO> estoquePerdaRepository = estoquePerdaRequest.Item1 ?? [];

                (System.Collections.ObjectModel.Collection<EstoqueQuebraGrupoDTO?>, string?) estoqueQuebraRequest = await this._httpConnectionService.SyncGET<EstoqueQuebraGrupoDTO?>("estoque/quebra/grupo", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                   new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "quebra", Value = "quebra" }
                ]);

                if (estoqueQuebraRequest.Item2 != null)
                {
                    throw new Exception(estoqueQuebraRequest.Item2);
                }

                // An empty fallback leaves every product's Quebra fields at 0.
                Collection<EstoqueQuebraGrupoDTO> estoqueQuebraRepository = estoqueQuebraRequest.Item1 ?? [];

                (System.Collections.ObjectModel.Collection<EstoqueConsumoGrupoDTO?>, string?) estoqueConsumoRequest = await this._httpConnectionService.SyncGET<EstoqueConsumoGrupoDTO?>("estoque/quebra/grupo", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                   new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "quebra", Value = "consumo" }
                ]);

                if (estoqueConsumoRequest.Item2 != null)
                {
                    throw new Exception(estoqueConsumoRequest.Item2);
                }

                // An empty fallback leaves every product's Consumo fields at 0.
                Collection<EstoqueConsumoGrupoDTO> estoqueConsumoRepository = estoqueConsumoRequest.Item1 ?? [];

                // Despite the variable names, these lists hold ProdutoId values. An id found in
                // any of the four sources gets an entry, so a product with losses but no sales is
                // still listed.
                List<int> lojas = [
                    .. (vendaRepository?.Select(v => v.ProdutoId) ?? []),
                    .. (estoquePerdaRepository?.Select(vd => vd.ProdutoId) ?? []),
                    .. (estoqueQuebraRepository?.Select(vc => vc.ProdutoId) ?? []),
                    .. (estoqueConsumoRepository?.Select(ne => ne.ProdutoId) ?? [])
                ];

                // Removes repeated ProdutoId values so each product gets exactly one item.
                HashSet<int> lojasUnicas = [.. lojas];

                foreach (var id in lojasUnicas)
                {
                    ListaEstoquePerdaItemDTO item = new() { ProdutoId = id };

                    // Descricao comes from the first source, checked in the order venda, perda,
                    // quebra, consumo, whose first matching row has a non-null Descricao. A
                    // matching row with a null Descricao falls through to the next source.
                    item.Descricao = vendaRepository?.FirstOrDefault(v => v.ProdutoId == id)?.Descricao ??
                        estoquePerdaRepository?.FirstOrDefault(p => p.ProdutoId == id)?.Descricao ??
                        estoqueQuebraRepository?.FirstOrDefault(q => q.ProdutoId == id)?.Descricao ??
                        estoqueConsumoRepository?.FirstOrDefault(q => q.ProdutoId == id)?.Descricao ?? null;

                    // FirstOrDefault takes only the first row with this ProdutoId, so further rows
                    // for the same product in one source are not counted, and no match gives 0.
                    // For example, venda rows for a product with Quantidade 3 and 5 yield 3.
                    item.Quantidade = vendaRepository?.FirstOrDefault(v => v.ProdutoId == id)?.Quantidade ?? decimal.Zero;
                    item.VendaValor = vendaRepository?.FirstOrDefault(v => v.ProdutoId == id)?.VendaLiquida ?? decimal.Zero;

                    item.PerdaQuantidade = estoquePerdaRepository?.FirstOrDefault(p => p.ProdutoId == id)?.Quantidade ?? decimal.Zero;
                    // Loss values use TotalComImposto from the grupo rows, while VendaValor uses
                    // VendaLiquida from venda/custo.
                    item.PerdaValor = estoquePerdaRepository?.FirstOrDefault(p => p.ProdutoId == id)?.TotalComImposto ?? decimal.Zero;

                    item.QuebraQuantidade = estoqueQuebraRepository?.FirstOrDefault(q => q.ProdutoId == id)?.Quantidade ?? decimal.Zero;
                    // Breakage uses the same first-row lookup as the other sources.
                    item.QuebraValor = estoqueQuebraRepository?.FirstOrDefault(q => q.ProdutoId == id)?.TotalComImposto ?? decimal.Zero;

                    item.ConsumoQuantidade = estoqueConsumoRepository?.FirstOrDefault(q => q.ProdutoId == id)?.Quantidade ?? decimal.Zero;
                    // Consumption uses the same first-row lookup as the other sources.
                    item.ConsumoValor = estoqueConsumoRepository?.FirstOrDefault(q => q.ProdutoId == id)?.TotalComImposto ?? decimal.Zero;

                    // Produtos is accessed with ?., so if ListaEstoquePerdaDTO leaves it null,
                    // every item is dropped and the result is empty with no error.
                    retorno.Item1.Produtos?.Add(item);
                }
            }
            catch (Exception ex)
            {
                // A request error or lookup exception is recorded as Item2, and Produtos keeps the
                // items added before it.
                retorno.Item2 = ex.Message;
            }

            // Item2 is null only when every request and lookup finished.
            return retorno;
        }

        /// <summary>
        /// Sends the same four requests as ListaEstoquePerda but keys rows by MercadologicoId. Each
        /// output item therefore carries that id and the Mercadologico text instead of a ProdutoId.
        /// </summary>
        public async Task<(ListaEstoquePerdaDTO, string?)> ListaEstoquePerdaDepartamento(int cd, DashboardSlotDTO? analiseSlot)
        {
            (ListaEstoquePerdaDTO, string?) retorno = (new ListaEstoquePerdaDTO(), null);

            // Request parameters, error handling and null fallbacks match ListaEstoquePerda
            // exactly; only the grouping key below differs.
            try
            {
                (System.Collections.ObjectModel.Collection<VendaCustoDTO?>, string?) vendaRequest = await this._httpConnectionService.SyncGET<VendaCustoDTO?>("venda/custo", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                    new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                    new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") }
                ]);

                if (vendaRequest.Item2 != null)
                {
                    throw new Exception(vendaRequest.Item2);
                }

                // Null sales results become empty so MercadologicoId lookups return no match.
                Collection<VendaCustoDTO> vendaRepository = vendaRequest.Item1 ?? [];

                (System.Collections.ObjectModel.Collection<EstoquePerdaGrupoDTO?>, string?) estoquePerdaRequest = await this._httpConnectionService.SyncGET<EstoquePerdaGrupoDTO?>("estoque/quebra/grupo", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                   new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "quebra", Value = "perda" }
                ]);

                if (estoquePerdaRequest.Item2 != null)
                {
                    throw new Exception(estoquePerdaRequest.Item2);
                }

                Collection<EstoquePerdaGrupoDTO> estoquePerdaRepository = estoquePerdaRequest.Item1 ?? [];

                (System.Collections.ObjectModel.Collection<EstoqueQuebraGrupoDTO?>, string?) estoqueQuebraRequest = await this._httpConnectionService.SyncGET<EstoqueQuebraGrupoDTO?>("estoque/quebra/grupo", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                   new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "quebra", Value = "quebra" }
                ]);

                if (estoqueQuebraRequest.Item2 != null)
                {
                    throw new Exception(estoqueQuebraRequest.Item2);
                }

                Collection<EstoqueQuebraGrupoDTO> estoqueQuebraRepository = estoqueQuebraRequest.Item1 ?? [];

                (System.Collections.ObjectModel.Collection<EstoqueConsumoGrupoDTO?>, string?) estoqueConsumoRequest = await this._httpConnectionService.SyncGET<EstoqueConsumoGrupoDTO?>("estoque/quebra/grupo", [
                    new() { Key = "baseCD", Value = cd.ToString() },
                   new() { Key = "de", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MinValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "ate", Value = analiseSlot?.DataFinal.ToDateTime(TimeOnly.MaxValue).ToString("yyyy-MM-dd") ?? DateTime.Now.ToString("yyyy-MM-dd") },
                   new() { Key = "quebra", Value = "consumo" }
                ]);

                if (estoqueConsumoRequest.Item2 != null)
                {
                    throw new Exception(estoqueConsumoRequest.Item2);
                }

                Collection<EstoqueConsumoGrupoDTO> estoqueConsumoRepository = estoqueConsumoRequest.Item1 ?? [];

                // These lists hold MercadologicoId values, taken from all four sources.
                List<int> lojas = [
                    .. (vendaRepository?.Select(v => v.MercadologicoId) ?? []),
                    .. (estoquePerdaRepository?.Select(vd => vd.MercadologicoId) ?? []),
                    .. (estoqueQuebraRepository?.Select(vc => vc.MercadologicoId) ?? []),
                    .. (estoqueConsumoRepository?.Select(ne => ne.MercadologicoId) ?? [])
                ];

                // One entry per distinct MercadologicoId.
                HashSet<int> lojasUnicas = [.. lojas];

                foreach (var id in lojasUnicas)
                {
                    // ProdutoId stays at its default because items here are keyed by
                    // MercadologicoId.
                    ListaEstoquePerdaItemDTO item = new() { MercadologicoId = id };

                    // Mercadologico follows the same source order and null fall-through as
                    // Descricao.
                    item.Mercadologico = vendaRepository?.FirstOrDefault(v => v.MercadologicoId == id)?.Mercadologico ??
                        estoquePerdaRepository?.FirstOrDefault(p => p.MercadologicoId == id)?.Mercadologico ??
                        estoqueQuebraRepository?.FirstOrDefault(q => q.MercadologicoId == id)?.Mercadologico ??
                        estoqueConsumoRepository?.FirstOrDefault(q => q.MercadologicoId == id)?.Mercadologico ?? null;

                    // Descricao here comes from the first row sharing this MercadologicoId, so it
                    // is whatever description that single row carries.
                    item.Descricao = vendaRepository?.FirstOrDefault(v => v.MercadologicoId == id)?.Descricao ??
                        estoquePerdaRepository?.FirstOrDefault(p => p.MercadologicoId == id)?.Descricao ??
                        estoqueQuebraRepository?.FirstOrDefault(q => q.MercadologicoId == id)?.Descricao ??
                        estoqueConsumoRepository?.FirstOrDefault(q => q.MercadologicoId == id)?.Descricao ?? null;

                    // As in the product list, only the first row per MercadologicoId in each
                    // source is read, so other rows in the same group are not added.
                    item.Quantidade = vendaRepository?.FirstOrDefault(v => v.MercadologicoId == id)?.Quantidade ?? decimal.Zero;
                    item.VendaValor = vendaRepository?.FirstOrDefault(v => v.MercadologicoId == id)?.VendaLiquida ?? decimal.Zero;

                    item.PerdaQuantidade = estoquePerdaRepository?.FirstOrDefault(p => p.MercadologicoId == id)?.Quantidade ?? decimal.Zero;
                    // Loss values again use TotalComImposto from the first matching grupo row.
                    item.PerdaValor = estoquePerdaRepository?.FirstOrDefault(p => p.MercadologicoId == id)?.TotalComImposto ?? decimal.Zero;

                    item.QuebraQuantidade = estoqueQuebraRepository?.FirstOrDefault(q => q.MercadologicoId == id)?.Quantidade ?? decimal.Zero;
                    item.QuebraValor = estoqueQuebraRepository?.FirstOrDefault(q => q.MercadologicoId == id)?.TotalComImposto ?? decimal.Zero;

                    item.ConsumoQuantidade = estoqueConsumoRepository?.FirstOrDefault(q => q.MercadologicoId == id)?.Quantidade ?? decimal.Zero;
                    item.ConsumoValor = estoqueConsumoRepository?.FirstOrDefault(q => q.MercadologicoId == id)?.TotalComImposto ?? decimal.Zero;

                    // Items are dropped without an error if Produtos is null.
                    retorno.Item1.Produtos?.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through Item2 in the same way as the other two methods.
                retorno.Item2 = ex.Message;
            }

            // A partly filled Produtos list can come back alongside a non-null error.
            return retorno;
        }
    }
}
