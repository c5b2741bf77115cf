using Microsoft.AspNetCore.SignalR.Client;
using System.Text.Json;

namespace Sync.AppServices.Services
{
    /// <summary>
    /// The dashboards that the UI's Analytics pages read (ReportCode 0 stores, 1 mercadológico), handed on by GetReports.
    /// </summary>
    public partial class AnalyticsAppService
    {
        /// <summary>
        /// Builds the report asked for by filter.ReportCode and returns it as JSON in JsonValue.
        /// Report 0 is the store dashboard (DashboardLojaDTO): one AnaliseLoja row per store in
        /// filter.LojasId for the period and the previous period, plus the top lists. Report 1 is the
        /// same for the mercadológico of filter.Mercadologico1-5/Nivel (DashboardMercadologicoDTO, the
        /// same members). Report 2 is the product list of that mercadológico (List of
        /// DashboardProdutoDTO, current and previous period). Other codes are answered with IsSuccess
        /// false and a message. Progress goes to forConnectionId.
        /// </summary>
        private async Task<Pelrifen.Domain.Dtos.Analytics.AnalyticsDTO> GetDashboard(HubConnection hubConnection, string forConnectionId, Domain.Filters.AnalyticsHubFilter filter)
        {
            var retorno = new Pelrifen.Domain.Dtos.Analytics.AnalyticsDTO { ReportCode = filter.ReportCode, StartQueryTime = DateTime.Now };
            try
            {
                if (filter.ReportCode is not (0 or 1 or 2))
                {
                    retorno.Message = $"Relatório {filter.ReportCode} não disponível nesta versão do Sync.";
                    return retorno;
                }

                var lojasId = filter.LojasId ?? [];
                if (filter.ReportCode == 2)
                {
                    retorno.JsonValue = JsonSerializer.Serialize(await BuscarProdutos(hubConnection, forConnectionId, filter, lojasId));
                    retorno.IsSuccess = true;
                    return retorno;
                }
                var dashboard = new Pelrifen.Domain.Dtos.Analytics.DashboardLojaDTO();
                var periodo = await BuscarLojas(hubConnection, forConnectionId, filter, lojasId, filter.DataInicial, filter.DataFinal, 10);
                var anterior = await BuscarLojas(hubConnection, forConnectionId, filter, lojasId, filter.DataAnteriorInicial, filter.DataAnteriorFinal, 50);
                var vendaTotal = periodo.Values.Sum(x => x.Venda);

                foreach (var lojaId in lojasId.Distinct())
                {
                    var p = periodo[lojaId];
                    var a = anterior[lojaId];
                    dashboard.AnaliseLoja.Add(new Pelrifen.Domain.Dtos.Analytics.AnaliseLojaDTO
                    {
                        LojaId = lojaId,
                        NumeroLoja = lojaId.ToString(),
                        VendaPeriodo = p.Venda,
                        VendaAnterior = a.Venda,
                        VendaDevolucaoPeriodo = p.Devolucao,
                        VendaDevolucaoAnterior = a.Devolucao,
                        ParticipacaoVendaPeriodo = vendaTotal != 0 ? (double)(p.Venda / vendaTotal) : 0,
                        ContribuicaoPeriodo = p.Venda - p.Custo,
                        ContribuicaoAnterior = a.Venda - a.Custo,
                        CompraPeriodo = p.Compra,
                        CompraAnterior = a.Compra,
                        MargemPeriodo = p.Venda != 0 ? (p.Venda - p.Custo) / p.Venda : 0,
                        MargemAnterior = a.Venda != 0 ? (a.Venda - a.Custo) / a.Venda : 0,
                        CMVPeriodo = p.Custo,
                        CMVAnterior = a.Custo,
                        OfertaPeriodo = p.Oferta,
                        OfertaAnterior = a.Oferta,
                        QuantidadeCupomPeriodo = p.Cupom,
                        QuantidadeCupomAnterior = a.Cupom,
                        TicketMedioPeriodo = p.Cupom != 0 ? p.Venda / p.Cupom : 0,
                        TicketMedioAnterior = a.Cupom != 0 ? a.Venda / a.Cupom : 0,
                        PerdaPeriodo = p.Perda,
                        PerdaAnterior = a.Perda,
                        QuebraPeriodo = p.Quebra,
                        QuebraAnterior = a.Quebra,
                        ConsumoPeriodo = p.Consumo,
                        ConsumoAnterior = a.Consumo,
                    });
                }

                // Top lists cover the current period only; TopLista is the number of rows.
                dashboard.TopVendaProduto = await _vendaRepository.BuscarListaVendaProdutoPor(lojasId, filter.DataInicial, filter.DataFinal, filter.Mercadologico1, filter.Mercadologico2, filter.Mercadologico3, filter.Mercadologico4, filter.Mercadologico5, filter.Nivel, filter.TopLista);
                dashboard.TopContribuicaoProduto = await _vendaRepository.BuscarListaContribuicaoProdutoPor(lojasId, filter.DataInicial, filter.DataFinal, filter.Mercadologico1, filter.Mercadologico2, filter.Mercadologico3, filter.Mercadologico4, filter.Mercadologico5, filter.Nivel, filter.TopLista);
                dashboard.TopCompraProduto = await _notaEntradaRepository.BuscarListaProdutoPor(lojasId, filter.DataInicial, filter.DataFinal, filter.Mercadologico1, filter.Mercadologico2, filter.Mercadologico3, filter.Mercadologico4, filter.Mercadologico5, filter.Nivel, filter.TopLista);
                dashboard.TopFornecedor = await _notaEntradaRepository.BuscarListaFornecedorPor(lojasId, filter.DataInicial, filter.DataFinal, filter.Mercadologico1, filter.Mercadologico2, filter.Mercadologico3, filter.Mercadologico4, filter.Mercadologico5, filter.Nivel, filter.TopLista);
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, "P", "Sql", "Ok", $"Analytics: dashboard {(filter.ReportCode == 0 ? "de lojas" : "do mercadológico")} concluído.");

                retorno.JsonValue = filter.ReportCode == 0 ? JsonSerializer.Serialize(dashboard) : JsonSerializer.Serialize(new Pelrifen.Domain.Dtos.Analytics.DashboardMercadologicoDTO
                {
                    AnaliseLoja = dashboard.AnaliseLoja,
                    TopVendaProduto = dashboard.TopVendaProduto,
                    TopContribuicaoProduto = dashboard.TopContribuicaoProduto,
                    TopCompraProduto = dashboard.TopCompraProduto,
                    TopFornecedor = dashboard.TopFornecedor,
                });
                retorno.IsSuccess = true;
            }
            catch (Exception e)
            {
                retorno.Message = e.Message;
            }
            finally
            {
                retorno.EndQueryTime = DateTime.Now;
            }
            return retorno;
        }

        /// <summary>
        /// Per-store totals of one period, every store of lojasId present (zero when it has no
        /// rows). Losses, breakage and internal use are read only when the filter shows them.
        /// </summary>
        private async Task<Dictionary<int, TotalLoja>> BuscarLojas(HubConnection hubConnection, string forConnectionId, Domain.Filters.AnalyticsHubFilter filter, List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int progresso)
        {
            var totais = lojasId.Distinct().ToDictionary(x => x, x => new TotalLoja());
            int m1 = filter.Mercadologico1, m2 = filter.Mercadologico2, m3 = filter.Mercadologico3, m4 = filter.Mercadologico4, m5 = filter.Mercadologico5, nivel = filter.Nivel;

            foreach (var venda in (await _vendaRepository.BuscarVendaCustoGrupoLojaPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel)).Where(x => totais.ContainsKey(x.Id_Loja)))
            {
                totais[venda.Id_Loja].Venda += venda.VendaLiquida;
                totais[venda.Id_Loja].Oferta += venda.VendaComOferta;
                totais[venda.Id_Loja].Custo += venda.CustoComImposto;
            }
            foreach (var devolucao in (await _vendaRepository.BuscarVendaDevolucaoPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel)).Where(x => totais.ContainsKey(x.Id_Loja)))
                totais[devolucao.Id_Loja].Devolucao += devolucao.Valor;
            foreach (var lojaId in totais.Keys)
                totais[lojaId].Cupom = (await _vendaPdvRepository.BuscarQuantidadeCupomLojaPor(lojaId, dataInicial, dataFinal)).Sum(x => x.QuantidadeCupom);
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, progresso, "P", "Sql", "Ok", $"Analytics: vendas de {dataInicial:dd/MM/yyyy} a {dataFinal:dd/MM/yyyy}.");

            foreach (var entrada in (await _notaEntradaRepository.BuscarEntradaLojaPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel)).Where(x => totais.ContainsKey(x.Id_Loja)))
                totais[entrada.Id_Loja].Compra += entrada.ValorEntrada;
            if (filter.ExibirPerda)
                foreach (var perda in (await _perdaRepository.BuscarValorGrupoLojaPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel)).Where(x => totais.ContainsKey(x.Id_Loja)))
                    totais[perda.Id_Loja].Perda += perda.Valor;
            if (filter.ExibirQuebra)
                foreach (var quebra in (await _quebraRepository.BuscarValorGrupoLojaPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel)).Where(x => totais.ContainsKey(x.Id_Loja)))
                    totais[quebra.Id_Loja].Quebra += quebra.Valor;
            if (filter.ExibirConsumo)
                foreach (var consumo in (await _consumoRepository.BuscarValorGrupoLojaPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel)).Where(x => totais.ContainsKey(x.Id_Loja)))
                    totais[consumo.Id_Loja].Consumo += consumo.Valor;
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, progresso + 30, "P", "Sql", "Ok", $"Analytics: compras, perdas, quebras e consumo de {dataInicial:dd/MM/yyyy} a {dataFinal:dd/MM/yyyy}.");
            return totais;
        }

        /// <summary>
        /// One row per product sold in either period (current period's best sellers first): quantity,
        /// sales, days sold, contribution (sales less cost), margin (contribution over sales), coupons
        /// that held the product in the selected stores and the average ticket (sales over coupons).
        /// </summary>
        private async Task<List<Pelrifen.Domain.Dtos.Analytics.DashboardProdutoDTO>> BuscarProdutos(HubConnection hubConnection, string forConnectionId, Domain.Filters.AnalyticsHubFilter filter, List<int> lojasId)
        {
            var produtos = new Dictionary<int, Pelrifen.Domain.Dtos.Analytics.DashboardProdutoDTO>();
            int m1 = filter.Mercadologico1, m2 = filter.Mercadologico2, m3 = filter.Mercadologico3, m4 = filter.Mercadologico4, m5 = filter.Mercadologico5, nivel = filter.Nivel;

            foreach (var anterior in new[] { false, true })
            {
                var (dataInicial, dataFinal) = anterior ? (filter.DataAnteriorInicial, filter.DataAnteriorFinal) : (filter.DataInicial, filter.DataFinal);
                var cupons = new Dictionary<int, int>();
                foreach (var lojaId in lojasId.Distinct())
                    foreach (var cupom in await _vendaPdvRepository.BuscarQuantidadeCupomProdutoPor(lojaId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel))
                        cupons[cupom.ProdutoId] = cupons.GetValueOrDefault(cupom.ProdutoId) + cupom.QuantidadeCupom;

                foreach (var venda in await _vendaRepository.BuscarVendaCustoGrupoProdutoPor(lojasId, dataInicial, dataFinal, m1, m2, m3, m4, m5, nivel))
                {
                    if (!produtos.TryGetValue(venda.ProdutoId, out var produto))
                        produtos[venda.ProdutoId] = produto = new Pelrifen.Domain.Dtos.Analytics.DashboardProdutoDTO { ProdutoId = venda.ProdutoId, Descricao = venda.Descricao, Volume = venda.Volume };
                    var contribuicao = venda.VendaLiquida - venda.CustoComImposto;
                    var margem = venda.VendaLiquida != 0 ? contribuicao / venda.VendaLiquida : 0;
                    var cupom = cupons.GetValueOrDefault(venda.ProdutoId);
                    var ticket = cupom != 0 ? venda.VendaLiquida / cupom : 0;
                    if (anterior)
                        (produto.QuantidadeAnterior, produto.VendaAnterior, produto.QuantidadeDiasVendidoAnterior, produto.ContribuicaoAnterior, produto.MargemAnterior, produto.QuantidadeCupomAnterior, produto.TicketMedioAnterior) =
                            (venda.Quantidade, venda.VendaLiquida, venda.QuantidadeDiasVendido, contribuicao, margem, cupom, ticket);
                    else
                        (produto.QuantidadePeriodo, produto.VendaPeriodo, produto.QuantidadeDiasVendidoPeriodo, produto.ContribuicaoPeriodo, produto.MargemPeriodo, produto.QuantidadeCupomPeriodo, produto.TicketMedioPeriodo) =
                            (venda.Quantidade, venda.VendaLiquida, venda.QuantidadeDiasVendido, contribuicao, margem, cupom, ticket);
                }
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, anterior ? 90 : 45, "P", "Sql", "Ok", $"Analytics: vendas por produto de {dataInicial:dd/MM/yyyy} a {dataFinal:dd/MM/yyyy}.");
            }
            return produtos.Values.ToList();
        }

        private sealed class TotalLoja
        {
            public decimal Venda, Oferta, Custo, Devolucao, Compra, Perda, Quebra, Consumo;
            public int Cupom;
        }
    }
}
