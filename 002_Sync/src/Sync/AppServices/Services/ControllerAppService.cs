/*
 * Builds the cash-flow report that a hub request asks for. GetReports picks the report by code,
 * times the run, serializes the result and turns any exception into a message. FluxoFinanceiro
 * reads bank balances, receivables and supplier payables from the repositories, and
 * AdicionarEntradas maps the receivable rows into inflows. It then computes the totals, a
 * day-by-day running balance, and share and ranking lists through Participacao and Top. Each Id is
 * set to the list count plus one, so rows are numbered 1..n in insertion order.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Pelrifen.Domain.Dtos.Controller;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Sync.AppServices.Interfaces;
using Sync.Master.Infra.Data.Interfaces;
using System.Text.Json;

namespace Sync.AppServices.Services;

/// <summary>
/// Controller reports sent back through the hub (ExecTerminalControllerHub). The only report is
/// the cash flow (EControllerReports.FluxoFinanceiro) of the filter's stores and dates.
/// </summary>
public class ControllerAppService : AppServiceBase, IControllerAppService
{
    /// <summary>
    /// All of these are set once by the constructor. Every repository is read only inside
    /// FluxoFinanceiro.
    /// </summary>
    private readonly IHubClientAppService _hubClientAppService;
    private readonly IConciliacaoBancariaRepository _conciliacaoBancariaRepository;
    private readonly IPagarFornecedorRepository _pagarFornecedorRepository;
    private readonly IReceberCaixaRepository _receberCaixaRepository;
    private readonly IReceberChequeRepository _receberChequeRepository;
    private readonly IReceberContratoRepository _receberContratoRepository;
    private readonly IReceberConveniadoRepository _receberConveniadoRepository;
    private readonly IReceberCreditoRotativoRepository _receberCreditoRotativoRepository;
    private readonly IReceberOutrasReceitasRepository _receberOutrasReceitasRepository;
    private readonly IReceberVendaPrazoRepository _receberVendaPrazoRepository;
    private readonly IReceberVerbaRepository _receberVerbaRepository;

    public ControllerAppService(IHubClientAppService hubClientAppService, IConciliacaoBancariaRepository conciliacaoBancariaRepository,
        IPagarFornecedorRepository pagarFornecedorRepository, IReceberCaixaRepository receberCaixaRepository, IReceberChequeRepository receberChequeRepository,
        IReceberContratoRepository receberContratoRepository, IReceberConveniadoRepository receberConveniadoRepository,
        IReceberCreditoRotativoRepository receberCreditoRotativoRepository, IReceberOutrasReceitasRepository receberOutrasReceitasRepository,
        IReceberVendaPrazoRepository receberVendaPrazoRepository, IReceberVerbaRepository receberVerbaRepository)
    {
        _hubClientAppService = hubClientAppService;
        _conciliacaoBancariaRepository = conciliacaoBancariaRepository;
        _pagarFornecedorRepository = pagarFornecedorRepository;
        _receberCaixaRepository = receberCaixaRepository;
        _receberChequeRepository = receberChequeRepository;
        _receberContratoRepository = receberContratoRepository;
        _receberConveniadoRepository = receberConveniadoRepository;
        _receberCreditoRotativoRepository = receberCreditoRotativoRepository;
        _receberOutrasReceitasRepository = receberOutrasReceitasRepository;
        _receberVendaPrazoRepository = receberVendaPrazoRepository;
        _receberVerbaRepository = receberVerbaRepository;
    }

    /// <summary>
    /// Runs the report of filter.ReportCode and returns it as JSON in JsonValue; a failure comes
    /// back with IsSuccess false and the error in Message.
    /// </summary>
    public async Task<ControllerDTO> GetReports(HubConnection hubConnection, string forConnectionId, ControllerHubFilter filter)
    {
        // ReportCode and StartQueryTime are set before the try, so failed runs and unknown codes
        // still carry them. IsSuccess is set to true only in the FluxoFinanceiro case.
        var retorno = new ControllerDTO { ReportCode = filter.ReportCode, StartQueryTime = DateTime.Now };
        try
        {
            switch (filter.ReportCode)
            {
                case EControllerReports.FluxoFinanceiro:
                    // JsonValue holds the report as a serialized string, which the receiver must
                    // deserialize itself.
                    retorno.JsonValue = JsonSerializer.Serialize(await FluxoFinanceiro(hubConnection, forConnectionId, filter));
                    retorno.IsSuccess = true;
                    break;
                default:
                    // An unknown code does not throw. Message is set, JsonValue is left unset and
                    // IsSuccess is never set to true.
                    retorno.Message = $"Relatório {filter.ReportCode} não disponível nesta versão do Sync.";
                    break;
            }
        }
        catch (Exception e)
        {
            // Only the exception's message is kept; its type and stack trace are dropped from the
            // result.
            retorno.Message = e.Message;
        }
        finally
        {
            // Because this runs in finally, EndQueryTime is set on every path, including after an
            // exception.
            retorno.EndQueryTime = DateTime.Now;
        }
        return retorno;
    }

    /// <summary>
    /// Cash flow from DataInicial to DataFinal. Inflows: receivables still open, by due date
    /// (ValorReceber, net of the expected card fee), and receivables paid, by payment date
    /// (ValorRecebido); contract and supplier-fund receivables only when the filter asks for them.
    /// Outflows: supplier instalments open by due date (to pay) and paid by payment date (paid),
    /// split into expenses and suppliers by TipoPagamento. The opening balance is the sum of the
    /// stores' bank balances reconciled up to DataInicial; each day adds its inflows and takes
    /// its outflows.
    /// </summary>
    private async Task<FluxoFinanceiroDTO> FluxoFinanceiro(HubConnection hubConnection, string forConnectionId, ControllerHubFilter filter)
    {
        // A null store list becomes empty. The balance filter and the per-store loop then produce
        // nothing, and the repositories receive the empty list.
        var lojasId = filter.LojasId ?? [];
        // Both bounds are cut to midnight so the daily loop below can compare dates by equality
        // and still include the whole DataFinal day. For example, a DataFinal at 18:30 becomes
        // midnight of that day.
        var dataInicial = filter.DataInicial.Date;
        var dataFinal = filter.DataFinal.Date;
        var fluxo = new FluxoFinanceiroDTO();

        // Balances come for all stores and are then filtered in memory by lojasId. A store with
        // several accounts yields several rows, and each one adds to SaldoInicial.
        foreach (var saldo in (await _conciliacaoBancariaRepository.BuscarPor(dataInicial)).Where(x => lojasId.Contains(x.Id_Loja)))
            fluxo.SaldosDto.Add(new FluxoFinanceiroSaldoDTO { Id = fluxo.SaldosDto.Count + 1, LojaId = saldo.Id_Loja, NumeroLoja = saldo.Id_Loja.ToString(), Banco = saldo.Banco, Agencia = saldo.Agencia, Conta = saldo.Conta, Saldo = saldo.Saldo });
        // This is the first progress mark (10). The count is formatted with D4, so 7 rows show as
        // 0007.
        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P", "Sql", "Ok", $"Fluxo Financeiro: saldos bancários: {fluxo.SaldosDto.Count:D4} registro(s).");

        // Each source is queried twice, once for open items by due date and once for paid items by
        // payment date. Outflows take this pass's tipoData, but inflows keep the TipoData of their
        // own row.
        foreach (var tipoData in new[] { ETipoData.Vencimento, ETipoData.Pagamento })
        {
            // Both cash queries are tagged ReceberCaixa, so they merge into one group in
            // EntradaResumo.
            AdicionarEntradas(fluxo, EOrigemDados.ReceberCaixa, await _receberCaixaRepository.BuscarReceberCaixaPor(lojasId, tipoData, dataInicial, dataFinal));
            AdicionarEntradas(fluxo, EOrigemDados.ReceberCaixa, await _receberCaixaRepository.BuscarReceberCaixaCreditoDebitoPor(lojasId, tipoData, dataInicial, dataFinal));
            AdicionarEntradas(fluxo, EOrigemDados.ReceberCheque, await _receberChequeRepository.BuscarPor(lojasId, tipoData, dataInicial, dataFinal));
            AdicionarEntradas(fluxo, EOrigemDados.ReceberConveniado, await _receberConveniadoRepository.BuscarPor(lojasId, tipoData, dataInicial, dataFinal));
            AdicionarEntradas(fluxo, EOrigemDados.ReceberCreditoRotativo, await _receberCreditoRotativoRepository.BuscarPor(lojasId, tipoData, dataInicial, dataFinal));
            AdicionarEntradas(fluxo, EOrigemDados.ReceberOutrasReceitas, await _receberOutrasReceitasRepository.BuscarPor(lojasId, tipoData, dataInicial, dataFinal));
            AdicionarEntradas(fluxo, EOrigemDados.ReceberVendaPrazo, await _receberVendaPrazoRepository.BuscarPor(lojasId, tipoData, dataInicial, dataFinal));

            // The pass's tipoData stamped here decides whether an outflow counts as to pay or
            // paid, both in the totals and in the daily summary.
            foreach (var saida in await _pagarFornecedorRepository.BuscarPor(lojasId, tipoData, dataInicial, dataFinal))
                fluxo.SaidasDto.Add(new FluxoFinanceiroSaidaDTO
                {
                    Id = fluxo.SaidasDto.Count + 1, LojaId = saida.Id_Loja, NumeroLoja = saida.Id_Loja.ToString(), Origem = EOrigemDados.PagarFornecedor,
                    PessoaId = saida.Id_Fornecedor, Nome = saida.RazaoSocial, TipoPagamento = saida.TipoPagamento, TipoId = saida.Id_TipoEntrada, Descricao = saida.Descricao,
                    NumeroDocumento = saida.NumeroDocumento, NumeroParcela = saida.NumeroParcela, TipoData = tipoData, Data = saida.Data,
                    ValorParcela = saida.ValorParcela, ValorAbatimento = saida.ValorAbatimento, ValorAcrescimo = saida.ValorAcrescimo, ValorLiquido = saida.ValorLiquido, Observacao = saida.Observacao
                });
        }

        // Contract and supplier-fund receivables are read per store and only as still open.
        foreach (var lojaId in lojasId.Distinct())
        {
            // Distinct keeps a store repeated in the filter from being queried, and added, twice
            // here.
            if (filter.BuscarRecebivelContrato)
                foreach (var contrato in await _receberContratoRepository.BuscarPor(lojaId, dataInicial, dataFinal))
                    fluxo.EntradasDto.Add(new FluxoFinanceiroEntradaDTO { Id = fluxo.EntradasDto.Count + 1, LojaId = lojaId, NumeroLoja = lojaId.ToString(), Origem = EOrigemDados.ReceberContrato, TipoRecebivel = "CONTRATO", TipoData = ETipoData.Vencimento, Data = contrato.DataVencimento, ValorTotal = contrato.ValorLiquido, ValorReceber = contrato.ValorLiquido });
            if (filter.BuscarRecebivelVerba)
                foreach (var verba in await _receberVerbaRepository.BuscarPor(lojaId, dataInicial, dataFinal))
                    fluxo.EntradasDto.Add(new FluxoFinanceiroEntradaDTO { Id = fluxo.EntradasDto.Count + 1, LojaId = lojaId, NumeroLoja = lojaId.ToString(), Origem = EOrigemDados.ReceberVerba, TipoRecebivel = "VERBA", TipoData = ETipoData.Vencimento, Data = verba.DataVencimento, ValorTotal = verba.ValorLiquido, ValorReceber = verba.ValorLiquido });
        }
        // The second progress mark (60) is sent once every query is done.
        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 60, "P", "Sql", "Ok", $"Fluxo Financeiro: {fluxo.EntradasDto.Count:D4} entrada(s) e {fluxo.SaidasDto.Count:D4} saída(s).");

        // The totals cover every collected row, while the daily summary below counts only rows
        // dated from dataInicial to dataFinal. Each receivable row has either ValorReceber or
        // ValorRecebido left at zero, so adding the two totals does not count a row twice.
        fluxo.TotalReceber = fluxo.EntradasDto.Sum(x => x.ValorReceber);
        fluxo.TotalRecebido = fluxo.EntradasDto.Sum(x => x.ValorRecebido);
        fluxo.TotalEntrada = fluxo.TotalReceber + fluxo.TotalRecebido;
        // Any TipoPagamento other than Despesa is counted under suppliers, both here and in the
        // daily split.
        fluxo.TotalDespesa = fluxo.SaidasDto.Where(x => x.TipoPagamento == ETipoPagamento.Despesa).Sum(x => x.ValorLiquido);
        fluxo.TotalFornecedor = fluxo.SaidasDto.Where(x => x.TipoPagamento != ETipoPagamento.Despesa).Sum(x => x.ValorLiquido);
        fluxo.TotalPagar = fluxo.SaidasDto.Where(x => x.TipoData == ETipoData.Vencimento).Sum(x => x.ValorLiquido);
        fluxo.TotalPago = fluxo.SaidasDto.Where(x => x.TipoData == ETipoData.Pagamento).Sum(x => x.ValorLiquido);
        fluxo.TotalSaida = fluxo.TotalPagar + fluxo.TotalPago;
        fluxo.SaldoInicial = fluxo.SaldosDto.Sum(x => x.Saldo);

        var saldoAcumulado = fluxo.SaldoInicial;
        // The loop is inclusive and writes one summary per day even when a day has no movement. If
        // dataInicial is after dataFinal it writes none, and SaldoFinal equals SaldoInicial.
        for (var data = dataInicial; data <= dataFinal; data = data.AddDays(1))
        {
            // The full lists are scanned once per day, so the cost grows with days times rows.
            var entradas = fluxo.EntradasDto.Where(x => x.Data.Date == data).ToList();
            var saidas = fluxo.SaidasDto.Where(x => x.Data.Date == data).ToList();
            var resumo = new FluxoFinanceiroResumoDTO
            {
                Id = fluxo.ResumosDto.Count + 1,
                Data = data,
                ValorReceber = entradas.Sum(x => x.ValorReceber),
                ValorRecebido = entradas.Sum(x => x.ValorRecebido),
                DespesaValorPagar = saidas.Where(x => x.TipoPagamento == ETipoPagamento.Despesa && x.TipoData == ETipoData.Vencimento).Sum(x => x.ValorLiquido),
                DespesaValorPago = saidas.Where(x => x.TipoPagamento == ETipoPagamento.Despesa && x.TipoData == ETipoData.Pagamento).Sum(x => x.ValorLiquido),
                FornecedorValorPagar = saidas.Where(x => x.TipoPagamento != ETipoPagamento.Despesa && x.TipoData == ETipoData.Vencimento).Sum(x => x.ValorLiquido),
                FornecedorValorPago = saidas.Where(x => x.TipoPagamento != ETipoPagamento.Despesa && x.TipoData == ETipoData.Pagamento).Sum(x => x.ValorLiquido),
            };
            resumo.TotalEntrada = resumo.ValorReceber + resumo.ValorRecebido;
            resumo.TotalDespesa = resumo.DespesaValorPagar + resumo.DespesaValorPago;
            resumo.TotalFornecedor = resumo.FornecedorValorPagar + resumo.FornecedorValorPago;
            resumo.TotalPagar = resumo.DespesaValorPagar + resumo.FornecedorValorPagar;
            resumo.TotalPago = resumo.DespesaValorPago + resumo.FornecedorValorPago;
            resumo.TotalSaida = resumo.TotalPagar + resumo.TotalPago;
            // Example: with SaldoInicial 1000, a day with 300 in and 200 out gives SaldoDia 100
            // and SaldoAcumulado 1100. A next day with 50 out gives -50 and 1050.
            resumo.SaldoDia = resumo.TotalEntrada - resumo.TotalSaida;
            // The compound assignment advances the running balance and stores its new value in the
            // same step.
            resumo.SaldoAcumulado = saldoAcumulado += resumo.SaldoDia;
            fluxo.ResumosDto.Add(resumo);
        }
        // SaldoFinal equals SaldoInicial plus the sum of every day's SaldoDia.
        fluxo.SaldoFinal = saldoAcumulado;

        var despesas = fluxo.SaidasDto.Where(x => x.TipoPagamento == ETipoPagamento.Despesa).ToList();
        var fornecedores = fluxo.SaidasDto.Where(x => x.TipoPagamento != ETipoPagamento.Despesa).ToList();
        // TEF rows are those whose Bandeira was non-empty when AdicionarEntradas mapped them.
        var tef = fluxo.EntradasDto.Where(x => x.TipoTef).ToList();
        // Inflows are grouped by the enum name of their origin, so both cash queries fall under
        // one entry.
        fluxo.EntradaResumo = Participacao(fluxo.EntradasDto, x => x.Origem.ToString(), x => x.ValorReceber + x.ValorRecebido);
        fluxo.EntradaTef = Participacao(tef, x => x.TipoRecebivel, x => x.ValorReceber + x.ValorRecebido);
        fluxo.EntradaBandeira = Participacao(tef, x => x.Bandeira, x => x.ValorReceber + x.ValorRecebido);
        fluxo.DespesaResumo = Participacao(despesas, x => x.Descricao, x => x.ValorLiquido);
        fluxo.FornecedorResumo = Participacao(fornecedores, x => x.Descricao, x => x.ValorLiquido);
        // TopLista goes to Take, so a value of zero or less gives an empty ranking.
        fluxo.TopDespesas = Top(despesas, filter.TopLista);
        fluxo.TopFornecedores = Top(fornecedores, filter.TopLista);
        // The last progress mark (100) is sent only after every list has been built.
        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, "P", "Sql", "Ok", "Fluxo Financeiro: concluído.");

        return fluxo;
    }

    /// <summary>
    /// Inflows as they come from the repositories: open rows (by due date) count what is left to
    /// receive less the expected fee; paid rows (by payment date) count what was received. A row
    /// with a card brand is a TEF receipt.
    /// </summary>
    private static void AdicionarEntradas(FluxoFinanceiroDTO fluxo, EOrigemDados origem, List<Master.DTOs.FluxoFinanceiroEntradaDTO> entradas)
    {
        foreach (var entrada in entradas)
        {
            // Open or paid is decided by each row's own TipoData, not by the pass that fetched it.
            var aberto = entrada.TipoData == ETipoData.Vencimento;
            fluxo.EntradasDto.Add(new FluxoFinanceiroEntradaDTO
            {
                Id = fluxo.EntradasDto.Count + 1, LojaId = entrada.Id_Loja, NumeroLoja = entrada.Id_Loja.ToString(), Origem = origem,
                TipoRecebivelId = entrada.Id_TipoRecebivel, TipoRecebivel = entrada.TipoRecebivel, TipoTef = !string.IsNullOrEmpty(entrada.Bandeira), Bandeira = entrada.Bandeira,
                TipoData = entrada.TipoData, Data = entrada.Data, ValorTotal = entrada.Valor, TaxaPrevista = entrada.TaxaPrevista, ValorTaxaPrevista = entrada.ValorTaxaPrevista,
                ValorJuros = entrada.ValorJuros, ValorMulta = entrada.ValorMulta, ValorDesconto = entrada.ValorDesconto, ValorTaxa = entrada.ValorTaxa,
                ValorReceber = aberto ? entrada.Valor + entrada.ValorJuros + entrada.ValorMulta - entrada.ValorDesconto - entrada.ValorTaxa - entrada.ValorRecebido - entrada.ValorTaxaPrevista : 0,
                ValorRecebido = aberto ? 0 : entrada.ValorRecebido,
            });
        }
    }

    /// <summary>
    /// Value per group and its share of the list's total (0.25 = 25%), largest first.
    /// </summary>
    private static List<FluxoFinanceiroParticipacaoDTO> Participacao<T>(IEnumerable<T> itens, Func<T, string> tipo, Func<T, decimal> valor)
    {
        // The total spans all items, so each share is measured against the whole list, not just
        // its group.
        var total = itens.Sum(valor);
        // Rows whose key is null are grouped under an empty-string Tipo.
        return itens.GroupBy(x => tipo(x) ?? string.Empty)
            .Select(g => new FluxoFinanceiroParticipacaoDTO { Tipo = g.Key, Valor = g.Sum(valor), Participacao = total != 0 ? (float)(g.Sum(valor) / total) : 0 })
            .OrderByDescending(x => x.Valor).ToList();
    }

    /// <summary>
    /// The top payees (supplier or expense creditor) by net value, with their share of the list.
    /// </summary>
    private static List<FluxoFinanceiroTopDTO> Top(List<FluxoFinanceiroSaidaDTO> saidas, int top)
    {
        var total = saidas.Sum(x => x.ValorLiquido);
        // The key is the pair of PessoaId and Nome, compared by value. The same PessoaId under two
        // different names gives two entries.
        return saidas.GroupBy(x => new { x.PessoaId, x.Nome })
            .Select(g => new FluxoFinanceiroTopDTO { Id = g.Key.PessoaId, Descricao = g.Key.Nome, Valor = g.Sum(x => x.ValorLiquido), Percentual = total != 0 ? (float)(g.Sum(x => x.ValorLiquido) / total) : 0 })
            .OrderByDescending(x => x.Valor).Take(top).ToList();
    }
}
