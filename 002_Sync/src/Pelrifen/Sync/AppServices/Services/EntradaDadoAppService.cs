/*
 * Collects one store's accounting movements for a period from local repositories, turns them into
 * uniform output rows, gives each row a chart-of-accounts id and sends the rows to a remote API.
 * Importar drives the flow for each store. BuscarDadosGerenciais or BuscarDadosFinanceiros read
 * the repositories. ProcessarDadosGerenciais or ProcessarDadosFinanceiro then number the rows,
 * match plan ids by history id or by description, and drop excluded rows, after which the entry
 * API receives the result under a header whose status must be "A". Every step reports progress
 * through the SignalR hub connection and caller connection id passed in, and values read from
 * Parameters choose the cost basis, date types, receivable types and optional sources.
 */
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Domain.Utils;
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Utils;
using Microsoft.AspNetCore.SignalR.Client;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Domain.Dtos;

namespace Pelrifen.Sync.AppServices.Services;

/// <summary>
/// Application service for the entry-data import. Its only public method besides the constructor is
/// Importar, which calls the private methods below in a fixed order for each store: fetch, then
/// process, then send.
/// </summary>
public class EntradaDadoAppService : AppServiceBase, IEntradaDadoAppService
{
    /// <summary>
    /// Sends every progress, warning and error message; all shown uses go through HubProgressBar
    /// with the caller's hub connection and connection id.
    /// </summary>
    private readonly IHubClientAppService _hubClientAppService;
    /// <summary>
    /// Returns plan-of-account entries carrying TagId and Tag strings; it is called with "E" for
    /// gerencial rows and with "F" for financial rows.
    /// </summary>
    private readonly IPlanoContaApiService _planoContaApiService;
    /// <summary>
    /// Returns the exclusion lists (TagId and Tag) applied after plan matching, with the same "E"
    /// or "F" argument as the plan call.
    /// </summary>
    private readonly IOcorrenciaTagApiService _ocorrenciaTagApiService;
    /// <summary>
    /// Creates the entry header for each store and layout, and receives the processed gerencial or
    /// financial rows for that header.
    /// </summary>
    private readonly IEntradaDadoApiService _entradaDadoApiService;
    /// <summary>
    /// Read twice per gerencial pass: once for cost rows and once for sell-out values.
    /// </summary>
    private readonly IVendaRepository _vendaRepository;
    private readonly INotaEntradaRepository _notaEntradaRepository;
    private readonly INotaSaidaRepository _notaSaidaRepository;
    /// <summary>
    /// Queried once in each pass: BuscarGerencialPor for gerencial rows and BuscarFinanceiroPor for
    /// financial rows.
    /// </summary>
    private readonly IPagarFornecedorRepository _pagarFornecedorRepository;
    /// <summary>
    /// The same BuscarPor call feeds both passes, so an advance appears in both the gerencial and
    /// the financial output.
    /// </summary>
    private readonly IPagarAdiantamentoRepository _pagarAdiantamentoRepository;
    private readonly IPerdaRepository _perdaRepository;
    private readonly IQuebraRepository _quebraRepository;
    private readonly IConsumoRepository _consumoRepository;
    /// <summary>
    /// Like the supplier-payment repository, it has a gerencial query and a financial query with
    /// different signatures.
    /// </summary>
    private readonly IReceberOutrasReceitasRepository _receberOutrasReceitasRepository;
    /// <summary>
    /// Feeds the card-fee rows in the gerencial pass and the cash, digital wallet, other and card
    /// receipt rows in the financial pass.
    /// </summary>
    private readonly IReceberCaixaRepository _receberCaixaRepository;
    private readonly IReceberChequeRepository _receberChequeRepository;
    /// <summary>
    /// Has separate gerencial and financial queries, used by the allowance blocks of each pass.
    /// </summary>
    private readonly IReceberVerbaRepository _receberVerbaRepository;
    private readonly IVendaAtacarejoRepository _vendaAtacarejoRepository;
    private readonly IVendaPdvRepository _vendaPdvRepository;
    private readonly IReceberCreditoRotativoRepository _receberCreditoRotativoRepository;
    /// <summary>
    /// Queried only when the store being imported is the matrix store; its queries take no store
    /// id.
    /// </summary>
    private readonly IReceberContratoRepository _receberContratoRepository;
    private readonly IReceberConveniadoRepository _receberConveniadoRepository;
    private readonly IReceberDevolucaoRepository _receberDevolucaoRepository;
    private readonly IReceberVendaPrazoRepository _receberVendaPrazoRepository;
    /// <summary>
    /// Written only from Importar's catch block.
    /// </summary>
    private readonly ILogRepository _logRepository;

    /// <summary>
    /// Only stores each injected dependency in its field. Nothing is called here, so construction
    /// does no I/O, and every dependency is first used inside Importar.
    /// </summary>
    public EntradaDadoAppService(IHubClientAppService hubClientAppService,
        IPlanoContaApiService planoContaApiService,
        IOcorrenciaTagApiService ocorrenciaTagApiService,
        IEntradaDadoApiService entradaDadoApiService,
        IVendaRepository vendaRepository,
        INotaEntradaRepository notaEntradaRepository,
        INotaSaidaRepository notaSaidaRepository,
        IPagarFornecedorRepository pagarFornecedorRepository,
        IPagarAdiantamentoRepository pagarAdiantamentoRepository,
        IPerdaRepository perdaRepository,
        IQuebraRepository quebraRepository,
        IConsumoRepository consumoRepository,
        IReceberOutrasReceitasRepository receberOutrasReceitasRepository,
        IReceberCaixaRepository receberCaixaRepository,
        IReceberChequeRepository receberChequeRepository,
        IReceberVerbaRepository receberVerbaRepository,
        IVendaAtacarejoRepository vendaAtacarejoRepository,
        IVendaPdvRepository vendaPdvRepository,
        IReceberCreditoRotativoRepository receberCreditoRotativoRepository,
        IReceberContratoRepository receberContratoRepository,
        IReceberConveniadoRepository receberConveniadoRepository,
        IReceberDevolucaoRepository receberDevolucaoRepository,
        IReceberVendaPrazoRepository receberVendaPrazoRepository,
        ILogRepository logRepository)
    {
        _planoContaApiService = planoContaApiService;
        _ocorrenciaTagApiService = ocorrenciaTagApiService;
        _entradaDadoApiService = entradaDadoApiService;
        _hubClientAppService = hubClientAppService;
        _vendaRepository = vendaRepository;
        _notaEntradaRepository = notaEntradaRepository;
        _notaSaidaRepository = notaSaidaRepository;
        _pagarFornecedorRepository = pagarFornecedorRepository;
        _pagarAdiantamentoRepository = pagarAdiantamentoRepository;
        _perdaRepository = perdaRepository;
        _quebraRepository = quebraRepository;
        _consumoRepository = consumoRepository;
        _receberOutrasReceitasRepository = receberOutrasReceitasRepository;
        _receberCaixaRepository = receberCaixaRepository;
        _receberChequeRepository = receberChequeRepository;
        _receberVerbaRepository = receberVerbaRepository;
        _vendaAtacarejoRepository = vendaAtacarejoRepository;
        _vendaPdvRepository = vendaPdvRepository;
        _receberCreditoRotativoRepository = receberCreditoRotativoRepository;
        _receberContratoRepository = receberContratoRepository;
        _receberConveniadoRepository = receberConveniadoRepository;
        _receberDevolucaoRepository = receberDevolucaoRepository;
        _receberVendaPrazoRepository = receberVendaPrazoRepository;
        _logRepository = logRepository;
    }

    #region Métodos Privados

    /// <summary>
    /// Builds the gerencial output rows for one store. Each region queries one source, maps each
    /// record to a DadoGerencialOutputDTO and then reports the count. The regions run in sequence,
    /// and their order fixes the row order and therefore the Item numbers assigned later. Any
    /// exception is rethrown with the method name as a prefix, which ends Importar's store loop.
    /// </summary>
    private async Task<List<DadoGerencialOutputDTO>> BuscarDadosGerenciais(HubConnection hubConnection, string forConnectionId, int lojaId, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            // Every region appends to this list. It is returned even when empty, and Importar
            // reports an empty result as "Dado Gerencial não localizado".
            var dadosGerenciais = new List<DadoGerencialOutputDTO>();

            #region C.M.V (Custo da Mercadoria Vendida)

            // CMV rows: one row per record returned for the store and date range. The store id
            // also fills the person id.
            var cmv = await _vendaRepository.BuscarPor(lojaId, dataInicial, dataFinal);

            if (cmv.Count > 0)
            {
                foreach (var item in cmv)
                {
                    // The cost is chosen by Parameters.DreCustoPadrao. Exactly "C" picks
                    // CustoComImposto and any other value picks CustoSemImposto. Either is rounded
                    // to two decimals, so 123.456 becomes 123.46, and the parcel and net amounts
                    // hold the same figure with no abatement.
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.VendaPdv,
                        Id_Pessoa = item.Id_Loja,
                        Nome = item.RazaoSocial,
                        Id_Historico = 0,
                        Historico = "CMV",
                        NumeroDocumento = "SN",
                        DataEmissao = item.Data,
                        ValorParcela = Parameters.DreCustoPadrao == "C" ? Math.Round(item.CustoComImposto, 2) : Math.Round(item.CustoSemImposto, 2),
                        ValorAbatimento = 0,
                        ValorLiquido = Parameters.DreCustoPadrao == "C" ? Math.Round(item.CustoComImposto, 2) : Math.Round(item.CustoSemImposto, 2),
                        Observacao = string.Empty
                    });
                }
            }

            // Progress is sent even when no rows were found. The D4 format pads the count, so 7
            // records are shown as 0007.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 21, "P", "Sql", "Ok", $"Gerencial C.M.V.: {cmv.Count:D4} registro(s).");

            #endregion

            #region Nota Fiscal Entrada

            // Entry invoices keep the supplier as person and the entry type as history id, so plan
            // matching can use the id path for these rows.
            var notaEntrada = await _notaEntradaRepository.BuscarPor(lojaId, dataInicial, dataFinal);

            if (notaEntrada.Count > 0)
            {
                foreach (var item in notaEntrada)
                {
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.NotaFiscalEntrada,
                        Id_Pessoa = item.Id_Fornecedor,
                        Nome = item.RazaoSocial,
                        Id_Historico = item.Id_TipoEntrada,
                        Historico = item.Descricao,
                        NumeroDocumento = item.NumeroNota.ToString(),
                        DataEmissao = item.DataEntrada,
                        ValorParcela = item.ValorTotal,
                        ValorAbatimento = 0,
                        ValorLiquido = item.ValorTotal,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 22, "P", "Sql", "Ok", $"Gerencial Nota Fiscal Entrada: {notaEntrada.Count:D4} registro(s).");

            #endregion

            #region Nota Fiscal Saída

            // The exit-invoice query is also filtered by Parameters.DreSituacaoNFe.
            var notaSaida = await _notaSaidaRepository.BuscarPor(lojaId, Parameters.DreSituacaoNFe, dataInicial, dataFinal);

            if (notaSaida.Count > 0)
            {
                foreach (var item in notaSaida)
                {
                    // A null recipient id becomes 0. The history id is 0, so plan matching for
                    // these rows depends only on the description text.
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.NotaFiscalSaida,
                        Id_Pessoa = item.Id_FornecedorDestinatario ?? 0,
                        Nome = item.RazaoSocial,
                        Id_Historico = 0,
                        Historico = item.Descricao,
                        NumeroDocumento = item.NumeroNota.ToString(),
                        DataEmissao = item.DataSaida,
                        ValorParcela = item.ValorTotal,
                        ValorAbatimento = 0,
                        ValorLiquido = item.ValorTotal,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 23, "P", "Sql", "Ok", $"Gerencial Nota Fiscal Saída: {notaSaida.Count:D4} registro(s).");

            #endregion

            #region Pagamento Fornecedor

            // Parameters.DreTipoDataPagarFornecedor is passed to the repository together with the
            // date range.
            var pagarFornecedor = await _pagarFornecedorRepository.BuscarGerencialPor(lojaId, Parameters.DreTipoDataPagarFornecedor, dataInicial, dataFinal);

            if (pagarFornecedor.Count > 0)
            {
                foreach (var item in pagarFornecedor)
                {
                    // The only gerencial region that copies the increment from its source. It also
                    // copies the abatement and net amounts, and the observation loses its trailing
                    // whitespace.
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.PagarFornecedor,
                        Id_Pessoa = item.Id_Fornecedor,
                        Nome = item.RazaoSocial,
                        Id_Historico = item.Id_TipoEntrada,
                        Historico = item.Descricao,
                        NumeroDocumento = item.NumeroDocumento.ToString(),
                        DataEmissao = item.DataEmissao,
                        ValorParcela = item.ValorParcela,
                        ValorAcrescimo = item.ValorAcrescimo,
                        ValorAbatimento = item.ValorAbatimento,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = item.Observacao.TrimEnd()
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 24, "P", "Sql", "Ok", $"Gerencial Pagamento Fornecedor: {pagarFornecedor.Count:D4} registro(s).");

            #endregion

            #region Pagar Adiantamento

            // Advances use DataPagamento as emission date and a fixed history text. The same query
            // runs again in the financial pass.
            var pagarAdiantamento = await _pagarAdiantamentoRepository.BuscarPor(lojaId, dataInicial, dataFinal);

            if (pagarAdiantamento.Count > 0)
            {
                foreach (var item in pagarAdiantamento)
                {
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.PagarAdiantamento,
                        Id_Pessoa = item.Id_Fornecedor,
                        Nome = item.RazaoSocial,
                        Id_Historico = 0,
                        Historico = "ADIANTAMENTO FORNECEDOR",
                        NumeroDocumento = item.NumeroDocumento.ToString(),
                        DataEmissao = item.DataPagamento,
                        ValorParcela = item.Valor,
                        ValorAbatimento = 0,
                        ValorLiquido = item.Valor,
                        Observacao = item.Observacao
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 41, "P", "Sql", "Ok", $"Gerencial Adiantamento a Fornecedor: {pagarAdiantamento.Count:D4} registro(s).");

            #endregion

            #region Perda

            // Losses, breakages and consumption each pass their own Parameters.DreDetalha flag to
            // the repository. Each produces rows with person 0, name "NAO INFORMADO" and document
            // "SN", so only the description can match a plan.
            var perda = await _perdaRepository.BuscarPor(lojaId, Parameters.DreDetalhaPerda, dataInicial, dataFinal);

            if (perda.Count > 0)
            {
                foreach (var item in perda)
                {
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.Perda,
                        Id_Pessoa = 0,
                        Nome = "NAO INFORMADO",
                        Id_Historico = 0,
                        Historico = item.Descricao,
                        NumeroDocumento = "SN",
                        DataEmissao = item.Data,
                        ValorParcela = item.ValorTotal,
                        ValorAbatimento = 0,
                        ValorLiquido = item.ValorTotal,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 25, "P", "Sql", "Ok", $"Gerencial Perda: {perda.Count:D4} registro(s).");

            #endregion

            #region Quebra

            // Breakage rows, built exactly like the loss rows above but with origin Quebra.
            var quebra = await _quebraRepository.BuscarPor(lojaId, Parameters.DreDetalhaQuebra, dataInicial, dataFinal);

            if (quebra.Count > 0)
            {
                foreach (var item in quebra)
                {
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.Quebra,
                        Id_Pessoa = 0,
                        Nome = "NAO INFORMADO",
                        Id_Historico = 0,
                        Historico = item.Descricao,
                        NumeroDocumento = "SN",
                        DataEmissao = item.Data,
                        ValorParcela = item.ValorTotal,
                        ValorAbatimento = 0,
                        ValorLiquido = item.ValorTotal,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 26, "P", "Sql", "Ok", $"Gerencial Quebra: {quebra.Count:D4} registro(s).");

            #endregion

            #region Consumo

            // Consumption rows, built like the loss and breakage rows but with origin Consumo and
            // their own detail flag.
            var consumo = await _consumoRepository.BuscarPor(lojaId, Parameters.DreDetalhaConsumo, dataInicial, dataFinal);

            if (consumo.Count > 0)
            {
                foreach (var item in consumo)
                {
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.Consumo,
                        Id_Pessoa = 0,
                        Nome = "NAO INFORMADO",
                        Id_Historico = 0,
                        Historico = item.Descricao,
                        NumeroDocumento = "SN",
                        DataEmissao = item.Data,
                        ValorParcela = item.ValorTotal,
                        ValorAbatimento = 0,
                        ValorLiquido = item.ValorTotal,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 26, "P", "Sql", "Ok", $"Gerencial Consumo: {consumo.Count:D4} registro(s).");

            #endregion

            #region Recebimento Outras Receitas

            // Other-revenue rows: a null supplier id becomes 0, and the observation is
            // right-trimmed.
            var recebimentoOR = await _receberOutrasReceitasRepository.BuscarGerencialPor(lojaId, Parameters.DreDetalhaORs, dataInicial, dataFinal);

            if (recebimentoOR.Count > 0)
            {
                foreach (var item in recebimentoOR)
                {
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.OutrasReceitas,
                        Id_Pessoa = item.Id_Fornecedor ?? 0,
                        Nome = item.RazaoSocial,
                        Id_Historico = 0,
                        Historico = item.Descricao,
                        NumeroDocumento = "SN",
                        DataEmissao = item.DataEmissao,
                        ValorParcela = item.Valor,
                        ValorAbatimento = 0,
                        ValorLiquido = item.Valor,
                        Observacao = item.Observacao.TrimEnd()
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 27, "P", "Sql", "Ok", $"Gerencial Recebimento Outras Receitas: {recebimentoOR.Count:D4} registro(s).");

            #endregion

            #region Recebimento Taxas Cartões

            // Card-fee rows: the amount is ValorTaxa plus TaxaPrevista. For example, 3.20 plus
            // 1.10 gives 4.30 in both the parcel and net fields.
            var recebimentoTaxaCartao = await _receberCaixaRepository.BuscarTaxaCartaoPor(lojaId, dataInicial, dataFinal);

            if (recebimentoTaxaCartao.Count > 0)
            {
                foreach (var item in recebimentoTaxaCartao)
                {
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.Taxas,
                        Id_Pessoa = 0,
                        Nome = "NAO INFORMADO",
                        Id_Historico = 0,
                        Historico = "TAXA ADM CARTOES",
                        NumeroDocumento = "SN",
                        DataEmissao = item.DataEmissao,
                        ValorParcela = item.ValorTaxa + item.TaxaPrevista,
                        ValorAbatimento = 0,
                        ValorLiquido = item.ValorTaxa + item.TaxaPrevista,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 28, "P", "Sql", "Ok", $"Gerencial Recebimento Taxas: {recebimentoTaxaCartao.Count:D4} registro(s).");

            #endregion

            #region Recebimento Verbas

            // Allowance rows keep the source's abatement and net amounts, so the net amount can
            // differ from the parcel amount here.
            var recebimentoVerba = await _receberVerbaRepository.BuscarGerencialPor(lojaId, dataInicial, dataFinal);

            if (recebimentoVerba.Count > 0)
            {
                foreach (var item in recebimentoVerba)
                {
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.Verbas,
                        Id_Pessoa = item.Id_Fornecedor,
                        Nome = item.RazaoSocial,
                        Id_Historico = 0,
                        Historico = "VERBA",
                        NumeroDocumento = "SN",
                        DataEmissao = item.DataEmissao,
                        ValorParcela = item.Valor,
                        ValorAbatimento = item.ValorAbatimento,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = item.Observacao.TrimEnd()
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 29, "P", "Sql", "Ok", $"Gerencial Recebimento Verbas: {recebimentoVerba.Count:D4} registro(s).");

            #endregion

            #region Contratos

            // Contract rows are fetched only when lojaId equals Parameters.MatrizId converted to
            // int. For any other store, neither rows nor a progress message are produced.
            if (Convert.ToInt32(Parameters.MatrizId) == lojaId)
            {
                // The query takes no store id, so each returned contract is tagged with the
                // current lojaId below.
                var recebimentoContrato = await _receberContratoRepository.BuscarGerencialPor(dataInicial, dataFinal);

                if (recebimentoContrato.Count > 0)
                {
                    foreach (var item in recebimentoContrato)
                    {
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = lojaId,
                            Origem = EOrigemDados.Contratos,
                            Id_Pessoa = item.Id_Fornecedor,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = "CONTRATOS",
                            NumeroDocumento = "SN",
                            DataEmissao = item.DataEmissao,
                            ValorParcela = item.Valor,
                            ValorAbatimento = 0,
                            ValorAcrescimo = 0,
                            ValorLiquido = item.Valor,
                            Observacao = string.Empty
                        });
                    }
                }

                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, "P", "Sql", "Ok", $"Gerencial Recebimento Contratos: {recebimentoContrato.Count:D4} registro(s).");
            }

            #endregion

            #region Valor SellOut

            // Sell-out values come back with a date each. Only positive values become rows, so a
            // zero or negative value adds nothing.
            var vendaValorSellOut = await _vendaRepository.BuscarValorSellOutPor(lojaId, dataInicial, dataFinal);

            if (vendaValorSellOut.Count > 0)
            {
                foreach (var item in vendaValorSellOut.Where(x => x.ValorSellOut > 0))
                {
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = lojaId,
                        Origem = EOrigemDados.ValorSellOut,
                        Id_Pessoa = lojaId,
                        Nome = $"Loja {lojaId:d4}",
                        Id_Historico = 0,
                        Historico = "VENDA SELLOUT",
                        NumeroDocumento = "SN",
                        DataEmissao = item.Data,
                        ValorParcela = item.ValorSellOut,
                        ValorAbatimento = 0,
                        ValorAcrescimo = 0,
                        ValorLiquido = item.ValorSellOut,
                        Observacao = string.Empty
                    });
                }
            }

            // The count applies the same positive-value filter, so the number reported matches the
            // rows added rather than the records read.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 31, "P", "Sql", "Ok", $"Gerencial Valor SellOut: {vendaValorSellOut.Where(x => x.ValorSellOut > 0).ToList().Count:D4} registro(s).");

            #endregion

            #region Venda PDV

            // Each PDV record becomes three rows, added together per record: gross, cancelled and
            // discount. Three records therefore give nine rows in the order G1, C1, D1, G2, C2,
            // D2, G3, C3, D3.
            var vendaPdv = await _vendaPdvRepository.BuscarGerencialPor(lojaId, dataInicial, dataFinal);

            if (vendaPdv.Count > 0)
            {
                foreach (var item in vendaPdv)
                {
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.VendaPdv,
                        Id_Pessoa = item.Id_Loja,
                        Nome = item.RazaoSocial,
                        Id_Historico = 0,
                        Historico = "VENDA BRUTA",
                        NumeroDocumento = "SN",
                        DataEmissao = item.DataEmissao,
                        ValorParcela = item.VendaBruta,
                        ValorAbatimento = 0,
                        ValorLiquido = item.VendaBruta,
                        Observacao = string.Empty
                    });

                    // The cancelled amount becomes its own row, with the same store, person and
                    // date as the gross row.
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.VendaPdv,
                        Id_Pessoa = item.Id_Loja,
                        Nome = item.RazaoSocial,
                        Id_Historico = 0,
                        Historico = "VENDA CANCELADA",
                        NumeroDocumento = "SN",
                        DataEmissao = item.DataEmissao,
                        ValorParcela = item.VendaCancelada,
                        ValorAbatimento = 0,
                        ValorLiquido = item.VendaCancelada,
                        Observacao = string.Empty
                    });

                    // The discount amount is the third row of the record. Like the other two, it
                    // is copied without rounding.
                    dadosGerenciais.Add(new DadoGerencialOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.VendaPdv,
                        Id_Pessoa = item.Id_Loja,
                        Nome = item.RazaoSocial,
                        Id_Historico = 0,
                        Historico = "VALOR DESCONTO",
                        NumeroDocumento = "SN",
                        DataEmissao = item.DataEmissao,
                        ValorParcela = item.ValorDesconto,
                        ValorAbatimento = 0,
                        ValorLiquido = item.ValorDesconto,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 32, "P", "Sql", "Ok", $"Gerencial Venda PDV: {vendaPdv.Count:D4} registro(s).");
            #endregion

            #region Venda Atacarejo

            // Atacarejo sales are read only when Parameters.BuscarAtacarejo is true. Otherwise
            // this region adds no rows and sends no progress.
            if (Parameters.BuscarAtacarejo)
            {
                var vendaAtacarejo = await _vendaAtacarejoRepository.BuscarGerencialPor(lojaId, dataInicial, dataFinal);

                if (vendaAtacarejo.Count > 0)
                {
                    // Three separate passes over the same records group the rows by kind: all cost
                    // rows, then all gross rows, then all discount rows. Two records give the
                    // order C1, C2, G1, G2, D1, D2, unlike the interleaved PDV rows.
                    foreach (var item in vendaAtacarejo)
                    {
                        // The cost follows the same Parameters.DreCustoPadrao rule and two-decimal
                        // rounding as the CMV rows.
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.VendaAtacarejo,
                            Id_Pessoa = item.Id_Loja,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = "CMV-ATACAREJO",
                            NumeroDocumento = "SN",
                            DataEmissao = item.DataEmissao,
                            ValorParcela = Parameters.DreCustoPadrao == "C" ? Math.Round(item.CustoComImposto, 2) : Math.Round(item.CustoSemImposto, 2),
                            ValorAbatimento = 0,
                            ValorLiquido = Parameters.DreCustoPadrao == "C" ? Math.Round(item.CustoComImposto, 2) : Math.Round(item.CustoSemImposto, 2),
                            Observacao = string.Empty
                        });
                    }

                    // Gross and discount amounts are rounded to two decimals here, whereas the PDV
                    // region copies them as read.
                    foreach (var item in vendaAtacarejo)
                    {
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.VendaAtacarejo,
                            Id_Pessoa = item.Id_Loja,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = "VENDA-BRUTA-ATACAREJO",
                            NumeroDocumento = "SN",
                            DataEmissao = item.DataEmissao,
                            ValorParcela = Math.Round(item.VendaBruta, 2),
                            ValorAbatimento = 0,
                            ValorLiquido = Math.Round(item.VendaBruta, 2),
                            Observacao = string.Empty
                        });
                    }

                    foreach (var item in vendaAtacarejo)
                    {
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.VendaAtacarejo,
                            Id_Pessoa = item.Id_Loja,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = "VALOR-DESCONTO-ATACAREJO",
                            NumeroDocumento = "SN",
                            DataEmissao = item.DataEmissao,
                            ValorParcela = Math.Round(item.ValorDesconto, 2),
                            ValorAbatimento = 0,
                            ValorLiquido = Math.Round(item.ValorDesconto, 2),
                            Observacao = string.Empty
                        });
                    }
                }

                // The count reports records read, not rows added; the rows added are three times
                // that number.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 33, "P", "Sql", "Ok", $"Gerencial Atacarejo: {vendaAtacarejo.Count:D4} registro(s).");
            }

            #endregion

            return dadosGerenciais;
        }
        catch (Exception ex)
        {
            // Only the original message is carried into the new exception, prefixed with the
            // method name. That prefixed text is what Importar shows and logs.
            throw new Exception("BuscarDadosGerenciais: " + ex.Message);
        }
    }

    /// <summary>
    /// Builds the financial output rows for one store, region by region like the gerencial method,
    /// but with due dates and a deduction field. Most queries receive Parameters.DrfTipoDataGeral
    /// along with the date range. The contract and agreement queries take no store id and run only
    /// for the matrix store.
    /// </summary>
    private async Task<List<DadoFinanceiroOutputDTO>> BuscarDadosFinanceiros(HubConnection hubConnection, string forConnectionId, int lojaId, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            // Returned even when empty, which Importar reports as "Dado Financeiro não
            // localizado".
            var dadosFinanceiros = new List<DadoFinanceiroOutputDTO>();

            #region Pagamento Fornecedor

            // Supplier payments come from BuscarFinanceiroPor. The document number is assigned
            // directly, while the gerencial pass converts it with ToString.
            var pagarFornecedor = await _pagarFornecedorRepository.BuscarFinanceiroPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);

            if (pagarFornecedor.Count > 0)
            {
                foreach (var item in pagarFornecedor)
                {
                    dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.PagarFornecedor,
                        Id_Pessoa = item.Id_Fornecedor,
                        Nome = item.RazaoSocial,
                        Id_Historico = item.Id_TipoEntrada,
                        Historico = item.Descricao,
                        NumeroDocumento = item.NumeroDocumento,
                        DataVencimento = item.DataVencimento,
                        ValorParcela = item.ValorParcela,
                        ValorAbatimento = item.ValorAbatimento,
                        ValorDeducao = 0,
                        ValorAcrescimo = item.ValorAcrescimo,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = item.Observacao
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Sql", "Ok", $"Financeiro Pagamento Fornecedor: {pagarFornecedor.Count:D4} registro(s).");

            #endregion

            #region Pagar Adiantamento

            // The same advance query as in the gerencial pass. The payment date serves as the due
            // date, and every adjustment field is 0.
            var pagarAdiantamento = await _pagarAdiantamentoRepository.BuscarPor(lojaId, dataInicial, dataFinal);

            if (pagarAdiantamento.Count > 0)
            {
                foreach (var item in pagarAdiantamento)
                {
                    dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.PagarAdiantamento,
                        Id_Pessoa = item.Id_Fornecedor,
                        Nome = item.RazaoSocial,
                        Id_Historico = 0,
                        Historico = "ADIANTAMENTO FORNECEDOR",
                        NumeroDocumento = item.NumeroDocumento.ToString(),
                        DataVencimento = item.DataPagamento,
                        ValorParcela = item.Valor,
                        ValorAbatimento = 0,
                        ValorDeducao = 0,
                        ValorAcrescimo = 0,
                        ValorLiquido = item.Valor,
                        Observacao = item.Observacao
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 41, "P", "Sql", "Ok", $"Financeiro Adiantamento a Fornecedor: {pagarAdiantamento.Count:D4} registro(s).");

            #endregion

            #region Recebimento Caixa Dinheiro

            // Cash receipts are selected by Parameters.TipoRecebivelDinheiro. All cash-register
            // regions tag their rows with origin Taxas and tell them apart only by the Historico
            // text.
            var recebimentoCaixaDinheiro = await _receberCaixaRepository.BuscarTipoRecebivelPor(lojaId, Parameters.TipoRecebivelDinheiro, dataInicial, dataFinal, Parameters.DrfTipoDataGeral);

            if (recebimentoCaixaDinheiro.Count > 0)
            {
                foreach (var item in recebimentoCaixaDinheiro)
                {
                    dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.Taxas,
                        Id_Pessoa = 0,
                        Nome = "NAO INFORMADO",
                        Id_Historico = 0,
                        Historico = "DINHEIRO",
                        NumeroDocumento = "SN",
                        DataVencimento = item.DataVencimento,
                        ValorParcela = item.ValorParcela,
                        ValorAbatimento = 0,
                        ValorDeducao = item.ValorDeducao,
                        ValorAcrescimo = item.ValorAcrescimo,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 42, "P", "Sql", "Ok", $"Financeiro Recebimento Dinheiro: {recebimentoCaixaDinheiro.Count:D4} registro(s).");

            #endregion

            #region Recebimento Caixa Carteira Digital

            // Digital wallet receipts are skipped when the setting is the string "0". In that case
            // this region also sends no progress message.
            if (Parameters.TipoRecebivelCarteiraDigital != "0")
            {
                var recebimentoCaixaCarteiraDigital = await _receberCaixaRepository.BuscarTipoRecebivelPor(lojaId, Parameters.TipoRecebivelCarteiraDigital, dataInicial, dataFinal, Parameters.DrfTipoDataGeral);

                if (recebimentoCaixaCarteiraDigital.Count > 0)
                {
                    foreach (var item in recebimentoCaixaCarteiraDigital)
                    {
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.Taxas,
                            Id_Pessoa = 0,
                            Nome = "NAO INFORMADO",
                            Id_Historico = 0,
                            Historico = "CARTEIRA DIGITAL",
                            NumeroDocumento = "SN",
                            DataVencimento = item.DataVencimento,
                            ValorParcela = item.ValorParcela,
                            ValorAbatimento = 0,
                            ValorDeducao = item.ValorDeducao,
                            ValorAcrescimo = item.ValorAcrescimo,
                            ValorLiquido = item.ValorLiquido,
                            Observacao = string.Empty
                        });
                    }
                }

                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 42, "P", "Sql", "Ok", $"Financeiro Recebimento Carteira Digital: {recebimentoCaixaCarteiraDigital.Count:D4} registro(s).");
            }

            #endregion

            #region Recebimento Caixa Outros Recebimentos

            // Remaining register receipts. Both receivable settings are joined with a comma into
            // one argument, so values A and B become "A,B"; when the wallet setting is "0", the
            // string still ends in ",0".
            var recebimentoCaixaOutros = await _receberCaixaRepository.BuscarOutrosPor(lojaId, Parameters.TipoRecebivelDinheiro + "," + Parameters.TipoRecebivelCarteiraDigital, dataInicial, dataFinal, Parameters.DrfTipoDataGeral);

            if (recebimentoCaixaOutros.Count > 0)
            {
                foreach (var item in recebimentoCaixaOutros)
                {
                    dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.Taxas,
                        Id_Pessoa = 0,
                        Nome = "NAO INFORMADO",
                        Id_Historico = 0,
                        Historico = "OUTROS RECEBIMENTOS CAIXA",
                        NumeroDocumento = "SN",
                        DataVencimento = item.DataVencimento,
                        ValorParcela = item.ValorParcela,
                        ValorAbatimento = 0,
                        ValorDeducao = item.ValorDeducao,
                        ValorAcrescimo = item.ValorAcrescimo,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 43, "P", "Sql", "Ok", $"Financeiro Outros Recebimentos Caixa: {recebimentoCaixaOutros.Count:D4} registro(s).");

            #endregion

            #region Recebimento Caixa Cartão Crédito

            // Card receipts: the third argument is 0 here and 1 in the debit region. It is the
            // only argument that differs between the two calls.
            var recebimentoCaixaCredito = await _receberCaixaRepository.BuscarCartaoPor(lojaId, Parameters.TipoRecebivelDinheiro, 0, dataInicial, dataFinal, Parameters.DrfTipoDataGeral);

            if (recebimentoCaixaCredito.Count > 0)
            {
                foreach (var item in recebimentoCaixaCredito)
                {
                    dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.Taxas,
                        Id_Pessoa = 0,
                        Nome = "NAO INFORMADO",
                        Id_Historico = 0,
                        Historico = "CARTAO CREDITO",
                        NumeroDocumento = "SN",
                        DataVencimento = item.DataVencimento,
                        ValorParcela = item.ValorParcela,
                        ValorAbatimento = 0,
                        ValorDeducao = item.ValorDeducao,
                        ValorAcrescimo = item.ValorAcrescimo,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 44, "P", "Sql", "Ok", $"Financeiro Recebimento Cartão Crédito: {recebimentoCaixaCredito.Count:D4} registro(s).");

            #endregion

            #region Recebimento Caixa Cartão Débito

            // Same call as the credit region except for the flag value 1; the rows are labelled
            // "CARTAO DEBITO".
            var recebimentoCaixaDebito = await _receberCaixaRepository.BuscarCartaoPor(lojaId, Parameters.TipoRecebivelDinheiro, 1, dataInicial, dataFinal, Parameters.DrfTipoDataGeral);

            if (recebimentoCaixaDebito.Count > 0)
            {
                foreach (var item in recebimentoCaixaDebito)
                {
                    dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.Taxas,
                        Id_Pessoa = 0,
                        Nome = "NAO INFORMADO",
                        Id_Historico = 0,
                        Historico = "CARTAO DEBITO",
                        NumeroDocumento = "SN",
                        DataVencimento = item.DataVencimento,
                        ValorParcela = item.ValorParcela,
                        ValorAbatimento = 0,
                        ValorDeducao = item.ValorDeducao,
                        ValorAcrescimo = item.ValorAcrescimo,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 45, "P", "Sql", "Ok", $"Financeiro Recebimento Cartão Débito: {recebimentoCaixaDebito.Count:D4} registro(s).");

            #endregion

            #region Recebimento Cheque

            // Cheque rows use the record's Data as the due date and keep its abatement, increment
            // and net amounts.
            var recebimentoCheque = await _receberChequeRepository.BuscarPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);

            if (recebimentoCheque.Count > 0)
            {
                foreach (var item in recebimentoCheque)
                {
                    dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.Cheques,
                        Id_Pessoa = 0,
                        Nome = "NAO INFORMADO",
                        Id_Historico = 0,
                        Historico = "CHEQUE",
                        NumeroDocumento = "SN",
                        DataVencimento = item.Data,
                        ValorParcela = item.Valor,
                        ValorAbatimento = item.ValorAbatimento,
                        ValorDeducao = 0,
                        ValorAcrescimo = item.ValorAcrescimo,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 46, "P", "Sql", "Ok", $"Financeiro Recebimento Cheque: {recebimentoCheque.Count:D4} registro(s).");

            #endregion

            #region Recebimento Crédito Rotativo

            // Revolving credit rows copy the abatement, increment and net amounts, with a fixed
            // document text and no person.
            var recebimentoCreditoRotativo = await _receberCreditoRotativoRepository.BuscarPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);

            if (recebimentoCreditoRotativo.Count > 0)
            {
                foreach (var item in recebimentoCreditoRotativo)
                {
                    dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.CreditoRotativo,
                        Id_Pessoa = 0,
                        Nome = "NAO INFORMADO",
                        Id_Historico = 0,
                        Historico = "CREDITO ROTATIVO",
                        NumeroDocumento = "SM",
                        DataVencimento = item.DataVencimento,
                        ValorParcela = item.Valor,
                        ValorAbatimento = item.ValorAbatimento,
                        ValorDeducao = 0,
                        ValorAcrescimo = item.ValorAcrescimo,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 47, "P", "Sql", "Ok", $"Financeiro Recebimento Crédito Rotativo: {recebimentoCreditoRotativo.Count:D4} registro(s).");

            #endregion

            #region Recebimentos Contratos

            // Like the gerencial contract region: run only for the matrix store and tagged with
            // the current lojaId.
            if (Convert.ToInt32(Parameters.MatrizId) == lojaId)
            {
                var recebimentoContrato = await _receberContratoRepository.BuscarFinanceiroPor(Parameters.DrfTipoDataGeral, dataInicial, dataFinal);

                if (recebimentoContrato.Count > 0)
                {
                    foreach (var item in recebimentoContrato)
                    {
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = lojaId,
                            Origem = EOrigemDados.Contratos,
                            Id_Pessoa = item.Id_Fornecedor,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = "CONTRATOS",
                            NumeroDocumento = "SN",
                            DataVencimento = item.DataVencimento,
                            ValorParcela = item.Valor,
                            ValorAbatimento = item.ValorAbatimento,
                            ValorDeducao = 0,
                            ValorAcrescimo = item.ValorAcrescimo,
                            ValorLiquido = item.ValorLiquido,
                            Observacao = string.Empty
                        });
                    }
                }

                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 48, "P", "Sql", "Ok", $"Financeiro Recebimento Contrato: {recebimentoContrato.Count:D4} registro(s).");
            }

            #endregion

            #region Recebimentos Conveniados

            // Agreement rows also require the matrix store. Their person id comes from the
            // agreement's Id_Empresa, and the observation is right-trimmed.
            if (Convert.ToInt32(Parameters.MatrizId) == lojaId)
            {
                var recebimentoConveniado = await _receberConveniadoRepository.BuscarPor(Parameters.DrfTipoDataGeral, dataInicial, dataFinal);

                if (recebimentoConveniado.Count > 0)
                {
                    foreach (var item in recebimentoConveniado)
                    {
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = lojaId,
                            Origem = EOrigemDados.Convenios,
                            Id_Pessoa = item.Id_Empresa,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = "CONVENIOS",
                            NumeroDocumento = "SN",
                            DataVencimento = item.DataVencimento,
                            ValorParcela = item.Valor,
                            ValorAbatimento = item.ValorAbatimento,
                            ValorDeducao = 0,
                            ValorAcrescimo = item.ValorAcrescimo,
                            ValorLiquido = item.ValorLiquido,
                            Observacao = item.Observacao.TrimEnd()
                        });
                    }
                }

                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 49, "P", "Sql", "Ok", $"Financeiro Recebimento Conveniado: {recebimentoConveniado.Count:D4} registro(s).");
            }

            #endregion

            #region Recebimento Devolução

            // Return rows keep the supplier as person and the invoice number, converted to text,
            // as document.
            var recebimentoDevolucao = await _receberDevolucaoRepository.BuscarPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);

            if (recebimentoDevolucao.Count > 0)
            {
                foreach (var item in recebimentoDevolucao)
                {
                    dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.Devolucao,
                        Id_Pessoa = item.Id_Fornecedor,
                        Nome = item.RazaoSocial,
                        Id_Historico = 0,
                        Historico = "DEVOLUCAO",
                        NumeroDocumento = item.NumeroNota.ToString(),
                        DataVencimento = item.DataVencimento,
                        ValorParcela = item.Valor,
                        ValorAbatimento = item.ValorAbatimento,
                        ValorDeducao = 0,
                        ValorAcrescimo = item.ValorAcrescimo,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = item.Observacao.TrimEnd()
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 50, "P", "Sql", "Ok", $"Financeiro Recebimento Devolução: {recebimentoDevolucao.Count:D4} registro(s).");

            #endregion

            #region Recebimento Outras Receitas

            // In this pass, other-revenue rows take the person from Id_Pessoa and use the fixed
            // history text "OUTRAS RECEITAS" instead of the record's description.
            var recebimentoOR = await _receberOutrasReceitasRepository.BuscarFinanceiroPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);

            if (recebimentoOR.Count > 0)
            {
                foreach (var item in recebimentoOR)
                {
                    dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.OutrasReceitas,
                        Id_Pessoa = item.Id_Pessoa,
                        Nome = item.RazaoSocial,
                        Id_Historico = 0,
                        Historico = "OUTRAS RECEITAS",
                        NumeroDocumento = "SN",
                        DataVencimento = item.DataVencimento,
                        ValorParcela = item.Valor,
                        ValorAbatimento = item.ValorAbatimento,
                        ValorDeducao = 0,
                        ValorAcrescimo = item.ValorAcrescimo,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = item.Observacao.TrimEnd()
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 51, "P", "Sql", "Ok", $"Financeiro Recebimento Outras Receitas: {recebimentoOR.Count:D4} registro(s).");

            #endregion

            #region Recebimento Venda Prazo

            // Term sales take the occasional-customer id and Nome as the person.
            var recebimentoVendaPrazo = await _receberVendaPrazoRepository.BuscarPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);

            if (recebimentoVendaPrazo.Count > 0)
            {
                foreach (var item in recebimentoVendaPrazo)
                {
                    dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.VendaPrazo,
                        Id_Pessoa = item.Id_ClienteEventual,
                        Nome = item.Nome,
                        Id_Historico = 0,
                        Historico = "VENDA PRAZO",
                        NumeroDocumento = "SN",
                        DataVencimento = item.DataVencimento,
                        ValorParcela = item.Valor,
                        ValorAbatimento = item.ValorAbatimento,
                        ValorDeducao = 0,
                        ValorAcrescimo = item.ValorAcrescimo,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = string.Empty
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 52, "P", "Sql", "Ok", $"Financeiro Recebimento Venda Prazo: {recebimentoVendaPrazo.Count:D4} registro(s).");

            #endregion

            #region Recebimentos Verbas

            // Allowance rows from the financial query, with due date, abatement, increment and net
            // amounts copied from the source.
            var recebimentoVerba = await _receberVerbaRepository.BuscarFinanceiroPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);

            if (recebimentoVerba.Count > 0)
            {
                foreach (var item in recebimentoVerba)
                {
                    dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                    {
                        Id_Loja = item.Id_Loja,
                        Origem = EOrigemDados.Verbas,
                        Id_Pessoa = item.Id_Fornecedor,
                        Nome = item.RazaoSocial,
                        Id_Historico = 0,
                        Historico = "VERBA",
                        NumeroDocumento = "SN",
                        DataVencimento = item.DataVencimento,
                        ValorParcela = item.Valor,
                        ValorAbatimento = item.ValorAbatimento,
                        ValorDeducao = 0,
                        ValorAcrescimo = item.ValorAcrescimo,
                        ValorLiquido = item.ValorLiquido,
                        Observacao = item.Observacao.TrimEnd()
                    });
                }
            }

            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 53, "P", "Sql", "Ok", $"Financeiro Recebimento Verba: {recebimentoVerba.Count:D4} registro(s).");

            #endregion

            return dadosFinanceiros;
        }
        catch (Exception ex)
        {
            // As in the gerencial fetch, only the prefixed message reaches Importar's error report
            // and log.
            throw new Exception("BuscarDadosFinanceiros: " + ex.Message);
        }
    }

    /// <summary>
    /// Turns gerencial output rows into DadoGerencial entities for one entry header, then assigns
    /// plan ids and removes excluded rows. The "E" plan list is required: if that call fails, an
    /// error is reported and an empty list is returned, which makes Importar skip the send. The
    /// exclusion call is optional: if it fails, the matched rows are returned without removal.
    /// </summary>
    private async Task<List<DadoGerencial>> ProcessarDadosGerenciais(HubConnection hubConnection, string forConnectionId, int empresaId, int entradadadoId, List<DadoGerencialOutputDTO> dadosGerenciaisOutputDTO)
    {
        try
        {
            var dadosGerenciais = new List<DadoGerencial>();

            // Fetched once per call and used for every row below.
            var planoContas = await _planoContaApiService.GetAsync("E");

            if (planoContas.IsSuccess)
            {
                // A running item number starting at 1, assigned in input order before any removal.
                // Removed rows therefore leave gaps: removing the third of five rows leaves 1, 2,
                // 4, 5.
                var item = 0;

                foreach (var item1 in dadosGerenciaisOutputDTO)
                {
                    item++;

                    // Every row starts with Entrada "I" and plan id 0. The 0 stays on any row that
                    // no plan matches.
                    dadosGerenciais.Add(new DadoGerencial
                    {
                        EmpresaId = empresaId,
                        LojaId = item1.Id_Loja,
                        EntradaDadoId = entradadadoId,
                        Item = item,
                        Entrada = "I",
                        Origem = (int?)item1.Origem,
                        PlanoContaId = 0,
                        PessoaId = item1.Id_Pessoa,
                        Nome = item1.Nome,
                        HistoricoId = item1.Id_Historico,
                        Descricao = item1.Historico,
                        NumeroDocumento = item1.NumeroDocumento,
                        DataEmissao = item1.DataEmissao,
                        ValorParcela = item1.ValorParcela,
                        ValorAcrescimo = item1.ValorAcrescimo,
                        ValorAbatimento = item1.ValorAbatimento,
                        ValorLiquido = item1.ValorLiquido,
                        Observacao = item1.Observacao
                    });
                }

                if (dadosGerenciais != null)
                {
                    foreach (var item1 in dadosGerenciais)
                    {
                        // Reset for each row. Later matches overwrite earlier ones, so the last
                        // matching plan in list order wins.
                        var planoContaIdT = 0;
                        var planoDadoTag = planoContas.Value;

                        // Id path: used only by rows with a positive history id, such as entry
                        // invoices and supplier payments.
                        if (item1.HistoricoId > 0)
                        {
                            // Contains is a substring test on the raw TagId string, so it only
                            // narrows the candidates. For history id 12, a TagId listing 112 but
                            // not 12 passes here, and the parsed-list check below rejects it.
                            foreach (var item2 in planoDadoTag.Where(x => x.TagId != null && x.TagId.Contains(item1.HistoricoId.ToString())))
                            {
                                // Conversion.StringToListIntPv parses the string into integers, so
                                // membership is tested on exact numbers rather than text.
                                var tagsId = Conversion.StringToListIntPv(item2.TagId);

                                if (tagsId.Count > 0)
                                {
                                    if (tagsId.Contains((int)item1.HistoricoId))
                                    {
                                        planoContaIdT = item2.Id;
                                    }
                                }
                            }
                        }

                        // Description path: used for rows without a history id, and as a fallback
                        // when no plan listed the id.
                        if (item1.HistoricoId == 0 || planoContaIdT == 0)
                        {
                            // The same two-step match on Tag: a substring prefilter on the raw
                            // string, then exact, case-sensitive equality against each parsed
                            // entry. A plan whose only entry is "VERBA EXTRA" passes the filter
                            // for "VERBA" but is not chosen.
                            foreach (var item2 in planoDadoTag.Where(x => x.Tag != null && x.Tag.Contains(item1.Descricao)))
                            {
                                var p = Conversion.StringToListString(item2.Tag);

                                foreach (string t in p)
                                {
                                    if (t == item1.Descricao)
                                    {
                                        planoContaIdT = item2.Id;
                                    }
                                }
                            }
                        }

                        // Applies the plan to every row sharing both the history id and the
                        // description. When the loop later reaches those rows, the same search
                        // yields the same id.
                        if (planoContaIdT > 0)
                        {
                            dadosGerenciais.Where(x => x.HistoricoId == item1.HistoricoId && x.Descricao == item1.Descricao).ToList().ForEach(x => x.PlanoContaId = planoContaIdT);
                        }
                    }

                    // Exclusion lists for "E". Removal runs after matching, so excluded rows never
                    // reach the API whatever plan they were given.
                    var ocorrenciaTag = await _ocorrenciaTagApiService.GetAsync("E");

                    if (ocorrenciaTag.IsSuccess)
                    {
                        var ocorrencias = ocorrenciaTag.Value;

                        if (ocorrencias.TagId != null)
                        {
                            var tagsId = Conversion.StringToListIntPv(ocorrencias.TagId);
                            // Removes rows whose history id is listed. Rows with id 0, such as CMV
                            // or loss rows, are removed only if 0 itself is listed.
                            dadosGerenciais.RemoveAll(x => tagsId.Contains((int)x.HistoricoId));
                        }

                        if (ocorrencias.Tag != null)
                        {
                            var tags = Conversion.StringToListString(ocorrencias.Tag);
                            // Removes rows whose description exactly equals a listed tag.
                            dadosGerenciais.RemoveAll(x => tags.Contains(x.Descricao));
                        }
                    }
                }
            }
            else
            {
                // The result stays empty in this branch, so Importar sends nothing for this
                // layout.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 0, "P", "Task", "Erro", "Falha no Plano de Contas.");
            }

            return dadosGerenciais;
        }
        catch (Exception ex)
        {
            // The message is wrapped with the method name, like the fetch methods do.
            throw new Exception("ProcessarDadosGerenciais: " + ex.Message);
        }
    }

    /// <summary>
    /// Financial counterpart of ProcessarDadosGerenciais. It uses the same numbering, the same
    /// id-then-description plan matching and the same exclusion removal, but with the "F" plan and
    /// exclusion lists, and it carries the due date and deduction instead of the emission date.
    /// </summary>
    private async Task<List<DadoFinanceiro>> ProcessarDadosFinanceiro(HubConnection hubConnection, string forConnectionId, int empresaId, int entradadadoId, List<DadoFinanceiroOutputDTO> dadosFinanceirosOutputDTO)
    {
        try
        {
            var dadosFinanceiros = new List<DadoFinanceiro>();

            // A failure here produces the same empty result and error message as in the gerencial
            // processing.
            var planoContas = await _planoContaApiService.GetAsync("F");

            if (planoContas.IsSuccess)
            {
                var item = 0;

                foreach (var item1 in dadosFinanceirosOutputDTO)
                {
                    item++;

                    // Item numbers start at 1 per call, so the financial header's rows are
                    // numbered independently of the gerencial ones.
                    dadosFinanceiros.Add(new DadoFinanceiro
                    {
                        EmpresaId = empresaId,
                        LojaId = item1.Id_Loja,
                        EntradaDadoId = entradadadoId,
                        Item = item,
                        Entrada = "I",
                        Origem = (int?)item1.Origem,
                        PlanoContaId = 0,
                        PessoaId = item1.Id_Pessoa,
                        Nome = item1.Nome,
                        HistoricoId = item1.Id_Historico,
                        Descricao = item1.Historico,
                        NumeroDocumento = item1.NumeroDocumento,
                        DataVencimento = item1.DataVencimento,
                        ValorParcela = item1.ValorParcela,
                        ValorAbatimento = item1.ValorAbatimento,
                        ValorDeducao = item1.ValorDeducao,
                        ValorAcrescimo = item1.ValorAcrescimo,
                        ValorLiquido = item1.ValorLiquido,
                        Observacao = item1.Observacao
                    });
                }

                if (dadosFinanceiros != null)
                {
                    foreach (var item1 in dadosFinanceiros)
                    {
                        var planoContaIdT = 0;
                        var planoDadoTag = planoContas.Value;

                        // History-id matching, with the substring prefilter and exact parsed check
                        // described for the gerencial rows.
                        if (item1.HistoricoId > 0)
                        {
                            foreach (var item2 in planoDadoTag.Where(x => x.TagId != null && x.TagId.Contains(item1.HistoricoId.ToString())))
                            {
                                var tagsId = Conversion.StringToListIntPv(item2.TagId);

                                if (tagsId.Count > 0)
                                {
                                    if (tagsId.Contains((int)item1.HistoricoId))
                                    {
                                        planoContaIdT = item2.Id;
                                    }
                                }
                            }
                        }

                        // The description fallback runs for rows with id 0 or when no plan listed
                        // the id; the last exact match wins.
                        if (item1.HistoricoId == 0 || planoContaIdT == 0)
                        {
                            foreach (var item2 in planoDadoTag.Where(x => x.Tag != null && x.Tag.Contains(item1.Descricao)))
                            {
                                var p = Conversion.StringToListString(item2.Tag);

                                foreach (string t in p)
                                {
                                    if (t == item1.Descricao)
                                    {
                                        planoContaIdT = item2.Id;
                                    }
                                }
                            }
                        }

                        if (planoContaIdT > 0)
                        {
                            // Rows sharing the history id and description receive the same plan
                            // id; unmatched rows keep 0.
                            dadosFinanceiros.Where(x => x.HistoricoId == item1.HistoricoId && x.Descricao == item1.Descricao).ToList().ForEach(x => x.PlanoContaId = planoContaIdT);
                        }
                    }

                    // The "F" exclusion lists are fetched once per call, after all plan ids are
                    // set.
                    var ocorrenciaTag = await _ocorrenciaTagApiService.GetAsync("F");

                    if (ocorrenciaTag.IsSuccess)
                    {
                        var ocorrencias = ocorrenciaTag.Value;

                        if (ocorrencias.TagId != null)
                        {
                            var tagsId = Conversion.StringToListIntPv(ocorrencias.TagId);
                            // Drops rows whose history id is in the exclusion list.
                            dadosFinanceiros.RemoveAll(x => tagsId.Contains((int)x.HistoricoId));
                        }

                        if (ocorrencias.Tag != null)
                        {
                            var tags = Conversion.StringToListString(ocorrencias.Tag);
                            // Drops rows whose description exactly equals an excluded tag.
                            dadosFinanceiros.RemoveAll(x => tags.Contains(x.Descricao));
                        }
                    }
                }
            }
            else
            {
                // The caller then sees an empty list and skips the financial send for this store.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 0, "P", "Task", "Erro", "Falha no Plano de Contas.");
            }

            return dadosFinanceiros;
        }
        catch (Exception ex)
        {
            throw new Exception("ProcessarDadosFinanceiro: " + ex.Message);
        }
    }

    #endregion

    #region Métodos Públicos

    /// <summary>
    /// Entry point: for each store in lojasId, it optionally runs the gerencial pipeline and then
    /// the financial pipeline for the period. The three exclusion flags are forwarded unchanged to
    /// the API import calls. Any exception ends the whole loop, so later stores are not processed;
    /// it is reported and logged with routine id 301, and the finally block always sends the Stop
    /// message.
    /// </summary>
    public async Task Importar(HubConnection hubConnection, string forConnectionId, List<int> lojasId, DateTime periodo, bool excluirDadoImportado, bool excluirDadoPlanilha, bool excluirDadoDigitado, bool importarGerencial, bool importarFinanceiro)
    {
        try
        {
            // Dates.RangeDate is evaluated twice. Item1 becomes the start and Item2 the end used
            // by every repository query.
            var dataInicial = Dates.RangeDate(periodo).Item1;
            var dataFinal = Dates.RangeDate(periodo).Item2;

            // Sent once before the loop, with the current time formatted as hours, minutes and
            // seconds.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P", "Start", "Ok", $"Entrada de dados, importar: iniciado às {DateTime.Now:HH:mm:ss}.");

            // An empty store list sends only the start and stop messages.
            foreach (var item in lojasId)
            {
                // Store ids are padded to two digits, so 3 appears as "03" and 123 as "123".
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P", "Task", "Ok", $"Loja {item:d2} - Período {periodo:MM/yyyy}.");

                // Shared by both pipelines and reassigned by each; it holds the header returned by
                // the API, whose Id keys the rows sent.
                EntradaDado entradaDados;

                #region Gerencial

                // When this flag is false, no gerencial query, header request or message happens
                // for the store.
                if (importarGerencial)
                {
                    var dadosGerenciaisOutputDTO = await BuscarDadosGerenciais(hubConnection, forConnectionId, item, dataInicial, dataFinal);

                    // No header is requested when the store has no rows for the period.
                    if (dadosGerenciaisOutputDTO.Count > 0)
                    {
                        // Header request with layout "E", the store and the period. The
                        // EntradaDado returned by the API supplies the Id and Status used next.
                        var entradaDadosGerencialAtualizado = await _entradaDadoApiService.PostAsync(new EntradaDado { LojaId = item, Periodo = periodo, Layout = "E", DataSync = DateTime.Now });

                        if (entradaDadosGerencialAtualizado.IsSuccess)
                        {
                            entradaDados = entradaDadosGerencialAtualizado.Value;

                            // Only status "A" lets rows be processed and sent; any other status is
                            // reported as a closed movement.
                            if (entradaDados.Status == "A")
                            {
                                // Parameters.EmpresaId and the header id are stamped on every
                                // processed row.
                                var dadosGerenciais = await ProcessarDadosGerenciais(hubConnection, forConnectionId, Parameters.EmpresaId, entradaDados.Id, dadosGerenciaisOutputDTO);

                                // An empty processed list skips the send without any further
                                // message. It arises from a failed plan fetch or from every row
                                // being excluded.
                                if (dadosGerenciais.Count > 0)
                                {
                                    // The header id, the three caller flags and the rows go to the
                                    // API in one call.
                                    var dadoGerencialImportAtualizado = await _entradaDadoApiService.PostGerencialImportarAsync(entradaDados.Id, excluirDadoImportado, excluirDadoPlanilha, excluirDadoDigitado, dadosGerenciais);

                                    // A failed send is a warning, not an exception, so the loop
                                    // continues with the financial part and the next store.
                                    if (dadoGerencialImportAtualizado.IsSuccess)
                                    {
                                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 31, "P", "Api", "Ok", "Dados Gerenciais enviado com Sucesso.");
                                    }
                                    else
                                    {
                                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 31, "P", "Api", "Aviso", "Falha ao Enviar Dados Gerenciais. (" + dadoGerencialImportAtualizado.Message + ")");
                                    }
                                }
                            }
                            else
                            {
                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Api", "Aviso", "Movimento Gerencial fechado.");
                            }
                        }
                        else
                        {
                            // Reached when the API does not return a header; the rows already read
                            // are discarded for this layout.
                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Api", "Aviso", "Movimento Gerencial não localizado");
                        }
                    }
                    else
                    {
                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Api", "Aviso", "Dado Gerencial não localizado.");
                    }
                }

                #endregion

                #region Financeiro

                // Runs after the gerencial part for the same store and gets its own header with
                // layout "F".
                if (importarFinanceiro)
                {
                    var dadosFinanceirosOutputDTO = await BuscarDadosFinanceiros(hubConnection, forConnectionId, item, dataInicial, dataFinal);

                    if (dadosFinanceirosOutputDTO.Count > 0)
                    {
                        // A separate header request, so the gerencial and financial rows of one
                        // store are sent under different ids.
                        var entradaDadosFinaceiroAtualizado = await _entradaDadoApiService.PostAsync(new EntradaDado { LojaId = item, Periodo = periodo, Layout = "F", DataSync = DateTime.Now });

                        if (entradaDadosFinaceiroAtualizado.IsSuccess)
                        {
                            entradaDados = entradaDadosFinaceiroAtualizado.Value;

                            // The same status gate as the gerencial part; any status other than
                            // "A" is reported as closed.
                            if (entradaDados.Status == "A")
                            {
                                // The header from this layout's request replaces the gerencial one
                                // in entradaDados before processing.
                                var dadosFinanceiros = await ProcessarDadosFinanceiro(hubConnection, forConnectionId, Parameters.EmpresaId, entradaDados.Id, dadosFinanceirosOutputDTO);

                                if (dadosFinanceiros.Count > 0)
                                {
                                    // Same call shape as the gerencial send, with the financial
                                    // rows and the same three flags.
                                    var dadoFinanceiroImportAtualizado = await _entradaDadoApiService.PostFinanceiroImportarAsync(entradaDados.Id, excluirDadoImportado, excluirDadoPlanilha, excluirDadoDigitado, dadosFinanceiros);

                                    if (dadoFinanceiroImportAtualizado.IsSuccess)
                                    {
                                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 50, "P", "Api", "Ok", "Dados Financeiros enviado com Sucesso.");
                                    }
                                    else
                                    {
                                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 50, "P", "Api", "Aviso", "Falha ao Enviar Dados Financeiros. (" + dadoFinanceiroImportAtualizado.Message + ")");
                                    }
                                }
                            }
                            else
                            {
                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 60, "P", "Api", "Aviso", "Movimento Financeiro fechado.");
                            }
                        }
                        else
                        {
                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Api", "Aviso", "Movimento Financeiro não localizado.");
                        }
                    }
                    else
                    {
                        await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Api", "Aviso", "Dado Financeiro não localizado.");
                    }
                }

                #endregion

                // Sent after both parts, whether they sent data, warned or were skipped.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 80, "P", "Task", "Ok", $"Processo Loja {item:d2}, finalizado.");
            }
        }
        catch (Exception ex)
        {
            // Catches exceptions rethrown from any fetch or processing method, so the message
            // shown starts with that method's name.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 90, "P", "Task", "Erro", ex.Message);

            // The failure is also stored locally with routine id 301 and the current time.
            await _logRepository.Incluir(new Log
            {
                Id_Rotina = 301,
                DataHora = DateTime.Now,
                Descricao = ex.Message
            });
        }
        finally
        {
            // Always sent, after success or failure, so the caller always receives a final Stop at
            // 100.
            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, "P", "Stop", "Ok", $"Entrada de dados, importar: finalizado às {DateTime.Now:HH:mm:ss}.");
        }
    }

    #endregion
}
