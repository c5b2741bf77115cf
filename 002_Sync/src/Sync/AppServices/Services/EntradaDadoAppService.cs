/*
 * Pulls one month of managerial and financial ledger rows for each selected store out of local
 * repositories and sends them to a remote API, reporting every stage to a client through a SignalR
 * hub connection. Importar drives the flow per store: a Buscar method queries the repositories and
 * flattens each result into a common output DTO, and the API then creates or returns the period's
 * entry record. Only when that record has status "A" does a Processar method turn the DTOs into
 * entities, assign chart-of-accounts ids from plan tags and drop rows named by occurrence tags;
 * the batch is then posted. The managerial side uses layout "E" and the financial side layout "F"
 * in every API call. Choices such as cost basis, date types, receivable types, head-office store
 * and the wholesale switch come from the static Parameters settings rather than from arguments.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Utils;
using Microsoft.AspNetCore.SignalR.Client;
using Npgsql;
using Sync.AppServices.Interfaces;
using Sync.Master.DTOs;
using DadoGerencialOutputDTO = Sync.Master.DTOs.DadoGerencialOutputDTO;
using DadoFinanceiroOutputDTO = Sync.Master.DTOs.DadoFinanceiroOutputDTO;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Utils;
using Infrastructure.Services.ApiClient.Interface;

namespace Sync.AppServices.Services
{
    /// <summary>
    /// Importar is the only public entry point. The four private methods are called from it in the
    /// fixed order fetch, create entry record, process, post, once per layout and store, and the
    /// class keeps no state between calls apart from the injected services.
    /// </summary>
    public class EntradaDadoAppService : AppServiceBase, IEntradaDadoAppService
    {
        // hub, trata se houver
        private readonly IHubClientAppService _hubClientAppService;

        // api interface
        private readonly IPlanoContaApiService _planoContaApiService;
        /// <summary>
        /// Supplies, per layout, the historico ids and descriptions whose rows are removed after
        /// account mapping. Only the two Processar methods read it.
        /// </summary>
        private readonly IOcorrenciaTagApiService _ocorrenciaTagApiService;
        /// <summary>
        /// Creates or returns the entry header for a store, period and layout, and receives the
        /// processed rows through the managerial and financial import calls made in Importar.
        /// </summary>
        private readonly IEntradaDadoApiService _entradaDadoApiService;

        // repository interface
        private readonly IVendaRepository _vendaRepository;
        /// <summary>
        /// Each repository from here on is queried once per store and layout run, with the store id
        /// and the date range built in Importar. Several of them also take a mode argument read
        /// from Parameters.
        /// </summary>
        private readonly INotaEntradaRepository _notaEntradaRepository;
        private readonly INotaSaidaRepository _notaSaidaRepository;
        private readonly IPagarFornecedorRepository _pagarFornecedorRepository;
        private readonly IPagarAdiantamentoRepository _pagarAdiantamentoRepository;
        private readonly IPerdaRepository _perdaRepository;
        private readonly IQuebraRepository _quebraRepository;
        private readonly IConsumoRepository _consumoRepository;
        private readonly IReceberOutrasReceitasRepository _receberOutrasReceitasRepository;
        /// <summary>
        /// Queried once per managerial run for card fees and five times per financial run: for
        /// cash, digital wallet, other receipts, and for cards with the flags 0 and 1.
        /// </summary>
        private readonly IReceberCaixaRepository _receberCaixaRepository;
        private readonly IReceberChequeRepository _receberChequeRepository;
        private readonly IReceberVerbaRepository _receberVerbaRepository;
        private readonly IVendaAtacarejoRepository _vendaAtacarejoRepository;
        private readonly IVendaPdvRepository _vendaPdvRepository;
        private readonly IReceberCreditoRotativoRepository _receberCreditoRotativoRepository;
        /// <summary>
        /// Its queries take no store id, so contract rows are fetched only when the store being
        /// imported is the head office given by Parameters.MatrizId.
        /// </summary>
        private readonly IReceberContratoRepository _receberContratoRepository;
        /// <summary>
        /// Like the contract repository it is queried without a store filter, and only for the
        /// head-office store, during the financial run.
        /// </summary>
        private readonly IReceberConveniadoRepository _receberConveniadoRepository;
        private readonly IReceberDevolucaoRepository _receberDevolucaoRepository;
        private readonly IReceberVendaPrazoRepository _receberVendaPrazoRepository;

        /// <summary>
        /// Written to only from the catch block of Importar, with routine id 301, the current time
        /// and the exception message.
        /// </summary>
        private readonly ILogRepository _logRepository;

        /// <summary>
        /// Only stores the injected dependencies; no work runs until Importar is called. Every
        /// later method reaches the services and repositories through these fields.
        /// </summary>
        public EntradaDadoAppService(IHubClientAppService hubClientAppService, IPlanoContaApiService planoContaApiService, IOcorrenciaTagApiService ocorrenciaTagApiService, IEntradaDadoApiService entradaDadoApiService,
            IVendaRepository vendaRepository, INotaEntradaRepository notaEntradaRepository, INotaSaidaRepository notaSaidaRepository, IPagarFornecedorRepository pagarFornecedorRepository, IPagarAdiantamentoRepository pagarAdiantamentoRepository,
            IPerdaRepository perdaRepository, IQuebraRepository quebraRepository, IConsumoRepository consumoRepository, IReceberOutrasReceitasRepository receberOutrasReceitasRepository, IReceberCaixaRepository receberCaixaRepository,
            IReceberChequeRepository receberChequeRepository, IReceberVerbaRepository receberVerbaRepository, IVendaAtacarejoRepository vendaAtacarejoRepository, IVendaPdvRepository vendaPdvRepository, IReceberCreditoRotativoRepository receberCreditoRotativoRepository,
            IReceberContratoRepository receberContratoRepository, IReceberConveniadoRepository receberConveniadoRepository, IReceberDevolucaoRepository receberDevolucaoRepository, IReceberVendaPrazoRepository receberVendaPrazoRepository, ILogRepository logRepository)
        {
            // api interface
            _planoContaApiService = planoContaApiService;
            _ocorrenciaTagApiService = ocorrenciaTagApiService;
            _entradaDadoApiService = entradaDadoApiService;

            // hub, trata se houver
            _hubClientAppService = hubClientAppService;

            // repository interface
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

        #region .: DADOS GERENCIAIS :. METODOS PRIVADOS
        /// <summary>
        /// Builds the managerial list for one store and date range by querying each source in a
        /// fixed order and appending rows: cost of goods, incoming and outgoing invoices, supplier
        /// payments, losses, breakage, consumption, other revenue, card fees, allowances,
        /// head-office contracts, sell-out, POS sales and, when enabled, wholesale sales. A source
        /// with no data adds no rows, so the result is empty only when every query returned
        /// nothing. After each query one progress message with a four-digit count goes to the
        /// client.
        /// </summary>
        private async Task<List<DadoGerencialOutputDTO>> BuscarDadosGerenciais(HubConnection hubConnection, string forConnectionId, int lojaId, DateTime dataInicial, DateTime dataFinal)
        {
            // Everything inside is wrapped, so a failure in any repository or hub call leaves this
            // method as a new exception prefixed with the method name.
            try
            {
                // variaveis
                List<DadoGerencialOutputDTO> dadosGerenciais = new List<DadoGerencialOutputDTO>();

                // busscar dados de acordo com as configuracoes do drw

                // consultar dados custos
                var vendaGerencialBanco = await _vendaRepository.BuscarPor(lojaId, dataInicial, dataFinal);
                // Count is read before the loop, so a repository returning null rather than an
                // empty list ends in the catch block. An empty list skips straight to the progress
                // message, which then reports 0000.
                if (vendaGerencialBanco.Count > 0)
                {
                    // One cost-of-goods row per returned record. The store id is reused as the
                    // person id and the label is fixed with historico id 0, so account mapping
                    // later matches these rows only by the text CMV.
                    foreach (DemonstrativoGerencialVendaCustoOutputDTO item in vendaGerencialBanco)
                    {
                        // The cost basis comes from Parameters.DreCustoPadrao: exactly "C" takes
                        // the cost with tax, and any other value takes the cost without tax,
                        // rounded to two places. Math.Round without a mode rounds exact halves to
                        // even, so 10.125 becomes 10.12 and 10.375 becomes 10.38.
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.Venda,
                            Id_Pessoa = item.Id_Loja,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = "CMV",
                            NumeroDocumento = "SN",
                            DataEmissao = item.Data,
                            ValorParcela = Parameters.DreCustoPadrao == "C" ? Math.Round(item.CustoComImposto, 2) : Math.Round(item.CustoSemImposto, 2),
                            ValorAbatimento = 0,
                            ValorLiquido = Parameters.DreCustoPadrao == "C" ? Math.Round(item.CustoComImposto, 2) : Math.Round(item.CustoSemImposto, 2),
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 21, "P", "Sql", "Ok", $"Gerencial C.M.V.: {vendaGerencialBanco.Count:D4} registro(s).");

                // consultar dados nota fiscal entrada
                var notaEntradaBanco = await _notaEntradaRepository.BuscarPor(lojaId, dataInicial, dataFinal);
                // Incoming invoices keep their entry type id as the historico id. These rows can
                // therefore be mapped by tag id first, falling back to their description.
                if (notaEntradaBanco.Count > 0)
                {
                    foreach (DemonstrativoGerencialNotaEntradaOutputDTO item in notaEntradaBanco)
                    {
                        // The invoice number passes through string interpolation, so a null number
                        // becomes an empty document number. Abatement is fixed at 0 and the net
                        // value equals the invoice total.
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.NotaEntrada,
                            Id_Pessoa = item.Id_Fornecedor,
                            Nome = item.RazaoSocial,
                            Id_Historico = item.Id_TipoEntrada,
                            Historico = item.Descricao,
                            NumeroDocumento = $"{item.NumeroNota}",
                            DataEmissao = item.DataEntrada,
                            ValorParcela = item.ValorTotal,
                            ValorAbatimento = 0,
                            ValorLiquido = item.ValorTotal,
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 22, "P", "Sql", "Ok", $"Gerencial Nota Fiscal Entrada: {notaEntradaBanco.Count:D4} registro(s).");

                // consultar dados nota fiscal saida
                var notaSaidaBanco = await _notaSaidaRepository.BuscarPor(lojaId, Parameters.DreSituacaoNFe, dataInicial, dataFinal);
                // Outgoing invoices are filtered by the invoice status setting
                // Parameters.DreSituacaoNFe, which is passed straight to the repository.
                if (notaSaidaBanco.Count > 0)
                {
                    foreach (DemonstrativoGerencialNotaSaidaOutputDTO item in notaSaidaBanco)
                    {
                        // A missing recipient id becomes person 0. The historico id is always 0
                        // here, so only the description can select a plan account.
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.NotaSaida,
                            Id_Pessoa = item.Id_FornecedorDestinatario ?? 0,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = item.Descricao,
                            NumeroDocumento = $"{item.NumeroNota}",
                            DataEmissao = item.DataSaida,
                            ValorParcela = item.ValorTotal,
                            ValorAbatimento = 0,
                            ValorLiquido = item.ValorTotal,
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 23, "P", "Sql", "Ok", $"Gerencial Nota Fiscal Saída: {notaSaidaBanco.Count:D4} registro(s).");
                // consultar pagamento fornecedor
                var pagarFornecedorBanco = await _pagarFornecedorRepository.BuscarGerencialPor(lojaId, Parameters.DreTipoDataPagarFornecedor, dataInicial, dataFinal);
                // Supplier payments are selected by the date type in
                // Parameters.DreTipoDataPagarFornecedor. This is the managerial query of the
                // repository, separate from the financial one used in BuscarDadosFinanceiros.
                if (pagarFornecedorBanco.Count > 0)
                {
                    foreach (DemonstrativoGerencialPagamentoFornecedorOutputDTO item in pagarFornecedorBanco)
                    {
                        // Unlike most sources, this one carries addition, abatement and net value
                        // from the record unchanged. Observations lose trailing spaces, and null
                        // or empty text is stored as null rather than as an empty string.
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.PagamentoFornecedor,
                            Id_Pessoa = item.Id_Fornecedor,
                            Nome = item.RazaoSocial,
                            Id_Historico = item.Id_TipoEntrada,
                            Historico = item.Descricao,
                            NumeroDocumento = $"{item.NumeroDocumento}",
                            DataEmissao = item.DataEmissao,
                            ValorParcela = item.ValorParcela,
                            ValorAcrescimo = item.ValorAcrescimo,
                            ValorAbatimento = item.ValorAbatimento,
                            ValorLiquido = item.ValorLiquido,
                            Observacao = string.IsNullOrEmpty(item.Observacao) ? null : item.Observacao.TrimEnd(),
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 24, "P", "Sql", "Ok", $"Gerencial Pagamento Fornecedor: {pagarFornecedorBanco.Count:D4} registro(s).");

                // consultar perdas
                var perdaBanco = await _perdaRepository.BuscarPor(lojaId, Parameters.DreDetalhaPerda, dataInicial, dataFinal);
                // Losses are fetched with the detail switch Parameters.DreDetalhaPerda. The
                // records have no person, so person 0 and the fixed placeholder name are used.
                if (perdaBanco.Count > 0)
                {
                    foreach (DemonstrativoGerencialPerdaOutputDTO item in perdaBanco)
                    {
                        // Each loss row takes the source total for both gross and net value, and
                        // it relies on its description for plan mapping.
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.Perda, // 7- perda
                            Id_Pessoa = 0,
                            Nome = "NAO INFORMADO",
                            Id_Historico = 0,
                            Historico = item.Descricao,
                            NumeroDocumento = "SN",
                            DataEmissao = item.Data,
                            ValorParcela = item.ValorTotal,
                            ValorAbatimento = 0,
                            ValorLiquido = item.ValorTotal,
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 25, "P", "Sql", "Ok", $"Gerencial Perda: {perdaBanco.Count:D4} registro(s).");

                // consultar quebras
                var quebraBanco = await _quebraRepository.BuscarPor(lojaId, Parameters.DreDetalhaQuebra, dataInicial, dataFinal);
                // Breakage follows the same pattern as losses, with its own detail switch
                // Parameters.DreDetalhaQuebra.
                if (quebraBanco.Count > 0)
                {
                    foreach (DemonstrativoGerencialQuebraOutputDTO item in quebraBanco)
                    {
                        // Uses the same placeholder person, fixed SN document and total-as-net
                        // values as the loss rows.
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.Quebra, // 8- quebra
                            Id_Pessoa = 0,
                            Nome = "NAO INFORMADO",
                            Id_Historico = 0,
                            Historico = item.Descricao,
                            NumeroDocumento = "SN",
                            DataEmissao = item.Data,
                            ValorParcela = item.ValorTotal,
                            ValorAbatimento = 0,
                            ValorLiquido = item.ValorTotal,
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 26, "P", "Sql", "Ok", $"Gerencial Quebra: {quebraBanco.Count:D4} registro(s).");

                // consultar consumos
                var consumoBanco = await _consumoRepository.BuscarPor(lojaId, Parameters.DreDetalhaConsumo, dataInicial, dataFinal);
                // Consumption also follows the loss pattern, using Parameters.DreDetalhaConsumo as
                // the detail switch.
                if (consumoBanco.Count > 0)
                {
                    foreach (DemonstrativoGerencialConsumoOutputDTO item in consumoBanco)
                    {
                        // Consumption rows differ from loss rows only in their origin, and mapping
                        // is again by description.
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.Consumo, // 9- consumo
                            Id_Pessoa = 0,
                            Nome = "NAO INFORMADO",
                            Id_Historico = 0,
                            Historico = item.Descricao,
                            NumeroDocumento = "SN",
                            DataEmissao = item.Data,
                            ValorParcela = item.ValorTotal,
                            ValorAbatimento = 0,
                            ValorLiquido = item.ValorTotal,
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 26, "P", "Sql", "Ok", $"Gerencial Consumo: {consumoBanco.Count:D4} registro(s).");

                // consultar recebimento outras receitas
                var outrasReceitasBanco = await _receberOutrasReceitasRepository.BuscarGerencialPor(lojaId, Parameters.DreDetalhaORs, dataInicial, dataFinal);
                // Other revenue uses the managerial query with the Parameters.DreDetalhaORs
                // switch. A missing supplier id becomes person 0.
                if (outrasReceitasBanco.Count > 0)
                {
                    foreach (DemonstrativoGerencialRecebimentoOutraReceitaOutputDTO item in outrasReceitasBanco)
                    {
                        // Gross and net are both the single source value, and the observation is
                        // trimmed or nulled as for supplier payments.
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.OutraReceita, // 10 - outra receita
                            Id_Pessoa = item.Id_Fornecedor ?? 0,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = item.Descricao,
                            NumeroDocumento = "SN",
                            DataEmissao = item.DataEmissao,
                            ValorParcela = item.Valor,
                            ValorAbatimento = 0,
                            ValorLiquido = item.Valor,
                            Observacao = string.IsNullOrEmpty(item.Observacao) ? null : item.Observacao.TrimEnd(),
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 27, "P", "Sql", "Ok", $"Gerencial Recebimento Outras Receitas: {outrasReceitasBanco.Count:D4} registro(s).");

                // consultar taxa
                var taxaBanco = await _receberCaixaRepository.BuscarTaxaCartaoPor(lojaId, dataInicial, dataFinal);
                // Card administration fees come from the cash repository and carry one fixed
                // label, so all fee rows share the single plan account that this text selects.
                if (taxaBanco.Count > 0)
                {
                    foreach (DemonstrativoGerencialRecebimentoTaxaOutputDTO item in taxaBanco)
                    {
                        // Gross and net both add the charged fee to the expected fee. For example,
                        // a record with ValorTaxa 12.50 and TaxaPrevista 3.20 produces 15.70 in
                        // both fields.
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.Taxa, // 11- taxa
                            Id_Pessoa = 0,
                            Nome = "NAO INFORMADO",
                            Id_Historico = 0,
                            Historico = "TAXA ADM CARTOES",
                            NumeroDocumento = "SN",
                            DataEmissao = item.DataEmissao,
                            ValorParcela = item.ValorTaxa + item.TaxaPrevista,
                            ValorAbatimento = 0,
                            ValorLiquido = item.ValorTaxa + item.TaxaPrevista,
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 28, "P", "Sql", "Ok", $"Gerencial Recebimento Taxas: {taxaBanco.Count:D4} registro(s).");

                // consultar recebimento verba
                var verbaBanco = await _receberVerbaRepository.BuscarGerencialPor(lojaId, dataInicial, dataFinal);
                // Allowances use the managerial query with only the store and the dates.
                if (verbaBanco.Count > 0)
                {
                    foreach (DemonstrativoGerencialRecebimentoVerbaOutputDTO item in verbaBanco)
                    {
                        // Abatement and net value are copied from the record. No arithmetic
                        // relates them here, so whatever the query returns as net is what gets
                        // posted.
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.Verba, // 12- Verba
                            Id_Pessoa = item.Id_Fornecedor,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = "VERBA",
                            NumeroDocumento = "SN",
                            DataEmissao = item.DataEmissao,
                            ValorParcela = item.Valor,
                            ValorAbatimento = item.ValorAbatimento,
                            ValorLiquido = item.ValorLiquido,
                            Observacao = string.IsNullOrEmpty(item.Observacao) ? null : item.Observacao.TrimEnd(),
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 29, "P", "Sql", "Ok", $"Gerencial Recebimento Verbas: {verbaBanco.Count:D4} registro(s).");

                // consultar recebimento contratos

                // verificar se a loja e matriz
                if (Convert.ToInt32(Parameters.MatrizId) == lojaId)
                {
                    // Contracts are not filtered by store in the query. This block, including its
                    // progress message, runs only when the current store id equals the head-office
                    // id, so other stores never receive contract rows.
                    var contratoBanco = await _receberContratoRepository.BuscarGerencialPor(dataInicial, dataFinal);
                    if (contratoBanco.Count > 0)
                    {
                        foreach (DemonstrativoGerencialRecebimentoContratoOutputDTO item in contratoBanco)
                        {
                            // Contract rows are stamped with the loop's store id rather than a
                            // store id from the record, with zero addition and abatement, and the
                            // source value as net.
                            dadosGerenciais.Add(new DadoGerencialOutputDTO
                            {
                                Id_Loja = lojaId,
                                Origem = EOrigemDados.Contrato, // 14- Contrato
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
                                Observacao = string.Empty,
                            });
                        }
                    }

                    // enviar progress bar lado cliente
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 30, "P", "Sql", "Ok", $"Gerencial Recebimento Contratos: {contratoBanco.Count:D4} registro(s).");
                }

                // consultar venda sell out
                var vendaSellOutBanco = await _vendaRepository.BuscarValorSellOutPor(lojaId, dataInicial, dataFinal);
                // Sell-out values are read per date for the store. Records with a zero or negative
                // value are dropped by the filter below.
                if (vendaSellOutBanco.Count > 0)
                {
                    // Only positive values produce rows. For example, three records valued 500, 0
                    // and -20 yield one row, and the progress message applies the same filter so
                    // it also reports 0001.
                    foreach (VendaValorSellOutDTO item in vendaSellOutBanco.Where(x => x.ValorSellOut > 0))
                    {
                        // The name is built from the store id padded to four digits, so store 7
                        // appears as Loja 0007. The store id doubles as the person id.
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = lojaId,
                            Origem = EOrigemDados.ValorSellOut, // 19- valor sellout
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
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 31, "P", "Sql", "Ok", $"Gerencial Valor SellOut: {vendaSellOutBanco.Where(x => x.ValorSellOut > 0).ToList().Count:D4} registro(s).");

                // consultar venda pdv
                var vendaPdvBanco = await _vendaPdvRepository.BuscarGerencialPor(lojaId, dataInicial, dataFinal);
                // POS sales come back one record per date, each with gross, cancelled and discount
                // totals.
                if (vendaPdvBanco.Count > 0)
                {
                    // Each record expands into three rows of origin Venda, one per label below, so
                    // n records add 3n rows while the progress message still reports n. The values
                    // are copied without rounding.
                    foreach (DemonstrativoGerencialVendaPdvOutputDTO item in vendaPdvBanco)
                    {
                        // venda bruta
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.Venda,
                            Id_Pessoa = item.Id_Loja,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = "VENDA BRUTA",
                            NumeroDocumento = "SN",
                            DataEmissao = item.DataEmissao,
                            ValorParcela = item.VendaBruta,
                            ValorAbatimento = 0,
                            ValorLiquido = item.VendaBruta,
                            Observacao = string.Empty,
                        });

                        // venda cancelada
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.Venda,
                            Id_Pessoa = item.Id_Loja,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = "VENDA CANCELADA",
                            NumeroDocumento = "SN",
                            DataEmissao = item.DataEmissao,
                            ValorParcela = item.VendaCancelada,
                            ValorAbatimento = 0,
                            ValorLiquido = item.VendaCancelada,
                            Observacao = string.Empty,
                        });

                        // venda desconto
                        dadosGerenciais.Add(new DadoGerencialOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.Venda,
                            Id_Pessoa = item.Id_Loja,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = "VALOR DESCONTO",
                            NumeroDocumento = "SN",
                            DataEmissao = item.DataEmissao,
                            ValorParcela = item.ValorDesconto,
                            ValorAbatimento = 0,
                            ValorLiquido = item.ValorDesconto,
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 32, "P", "Sql", "Ok", $"Gerencial Venda PDV: {vendaPdvBanco.Count:D4} registro(s).");

                // consultar venda atacarejo
                if (Parameters.BuscarAtacarejo)
                {
                    // Wholesale sales are queried only when Parameters.BuscarAtacarejo is true.
                    // Otherwise neither the query nor its progress message runs.
                    var vendaAtacarejoBanco = await _vendaAtacarejoRepository.BuscarGerencialPor(lojaId, dataInicial, dataFinal);
                    // The three loops below walk the same list separately, so rows are grouped by
                    // kind. For records A and B the order is CMV A, CMV B, gross A, gross B,
                    // discount A, discount B, and this order fixes their later Item numbers.
                    if (vendaAtacarejoBanco.Count > 0)
                    {
                        // c.m.v.
                        foreach (DemonstrativoGerencialVendaAtacarejoOutputDTO item in vendaAtacarejoBanco)
                        {
                            // Cost uses the same "C" switch and two-place rounding as the main
                            // cost-of-goods rows, under its own label.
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
                                Observacao = string.Empty,
                            });
                        }

                        // venda bruta
                        foreach (DemonstrativoGerencialVendaAtacarejoOutputDTO item in vendaAtacarejoBanco)
                        {
                            // Gross value is rounded to two places before being stored as both
                            // parcel and net value.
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
                                Observacao = string.Empty,
                            });
                        }

                        // venda desconto
                        foreach (DemonstrativoGerencialVendaAtacarejoOutputDTO item in vendaAtacarejoBanco)
                        {
                            // Discount is rounded to two places and carries a label distinct from
                            // the POS discount, so the two can map to different plan accounts.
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
                                Observacao = string.Empty,
                            });
                        }
                    }

                    // enviar progress bar lado cliente
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 33, "P", "Sql", "Ok", $"Gerencial Atacarejo: {vendaAtacarejoBanco.Count:D4} registro(s).");
                }

                // retornar dados gerenciais buscado na origem
                return dadosGerenciais;
            }
            catch (Exception ex)
            {
                // Only the message is carried over, with the method name in front, such as
                // "BuscarDadosGerenciais: " followed by the original text. The original exception
                // is not attached as an inner exception.
                throw new Exception($"BuscarDadosGerenciais: {ex.Message}");
            }
        }
        #endregion .: DADOS GERENCIAIS :.

        #region .: DADOSFINANCEIROS :. METODOS PRIVADOS
        /// <summary>
        /// Builds the financial list the same way as the managerial one, but almost every query
        /// takes the date type Parameters.DrfTipoDataGeral, and rows carry a due date and a
        /// deduction value. The sources are supplier payments, advances when that date type is "P",
        /// cash, digital wallet, other cash receipts, credit and debit cards, cheques, revolving
        /// credit, head-office contracts and agreements, returns, other revenue, term sales and
        /// allowances.
        /// </summary>
        private async Task<List<DadoFinanceiroOutputDTO>> BuscarDadosFinanceiros(HubConnection hubConnection, string forConnectionId, int lojaId, DateTime dataInicial, DateTime dataFinal)
        {
            // As in the managerial method, any failure below leaves as a new exception prefixed
            // with this method's name.
            try
            {
                // variaveis
                List<DadoFinanceiroOutputDTO> dadosFinanceiros = new List<DadoFinanceiroOutputDTO>();

                // busscar dados de acordo com as configuracoes do drw

                // consultar pagamento fornecedor
                var pagarFornecedorBanco = await _pagarFornecedorRepository.BuscarFinanceiroPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);
                // An empty result skips the loop but still reports its 0000 count to the client.
                if (pagarFornecedorBanco.Count > 0)
                {
                    foreach (DemonstrativoFinanceiroPagamentoFornecedorOutputDTO item in pagarFornecedorBanco)
                    {
                        // The document number and observation are copied as they come, without
                        // interpolation or trimming, unlike the managerial supplier rows.
                        // Deduction is fixed at 0 and the due date comes from the record.
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.PagamentoFornecedor, // 5- pagamento forncedor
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
                            Observacao = item.Observacao,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Sql", "Ok", $"Financeiro Pagamento Fornecedor: {pagarFornecedorBanco.Count:D4} registro(s).");

                // adiantamento a fornecedor, somente quando por data de processamento
                if (Parameters.DrfTipoDataGeral == "P")
                {
                    // Advances are read only when the general date type is "P". With any other
                    // value they are absent and progress step 41 is never sent.
                    var pagarAdiantamentoBanco = await _pagarAdiantamentoRepository.BuscarPor(lojaId, dataInicial, dataFinal);
                    if (pagarAdiantamentoBanco.Count > 0)
                    {
                        foreach (DemonstrativoFinanceiroPagarAdiantamentoOutputDTO item in pagarAdiantamentoBanco)
                        {
                            // The payment date fills the due date field, and gross and net are
                            // both the advance value.
                            dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                            {
                                Id_Loja = item.Id_Loja,
                                Origem = EOrigemDados.AdiantamentoFornecedor, // 6- adiantamento fornecedor
                                Id_Pessoa = item.Id_Fornecedor,
                                Nome = item.RazaoSocial,
                                Id_Historico = 0,
                                Historico = "ADIANTAMENTO FORNECEDOR",
                                NumeroDocumento = $"{item.NumeroDocumento}",
                                DataVencimento = item.DataPagamento,
                                ValorParcela = item.Valor,
                                ValorAbatimento = 0,
                                ValorDeducao = 0,
                                ValorAcrescimo = 0,
                                ValorLiquido = item.Valor,
                                Observacao = item.Observacao,
                            });
                        }
                    }

                    // enviar progress bar lado cliente
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 41, "P", "Sql", "Ok", $"Financeiro Adiantamento a Fornecedor: {pagarAdiantamentoBanco.Count:D4} registro(s).");
                }

                // receber caixa dinheiro, tipo 0 - dinheiro
                var receberCaixaDinheiroBanco = await _receberCaixaRepository.BuscarTipoRecebivelPor(lojaId, Parameters.TipoRecebivelDinheiro, dataInicial, dataFinal, Parameters.DrfTipoDataGeral);
                // Cash receipts are selected by the receivable type in
                // Parameters.TipoRecebivelDinheiro, together with the general date type.
                if (receberCaixaDinheiroBanco.Count > 0)
                {
                    foreach (DemonstrativoFinanceiroRecebimentoCaixaOutputDTO item in receberCaixaDinheiroBanco)
                    {
                        // Cash rows share origin RecebimentoCaixa with the wallet, other and card
                        // rows. Only their label differs, and that label is what later selects
                        // their plan account.
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.RecebimentoCaixa, // 11-caixa, 12-verba, 13-cheque, 14-contrato, 15-convenio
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
                            Observacao = string.Empty,
                        });
                    }
                }

                // Cash and digital wallet both report as step 42, so the client sees two messages
                // at the same step when the wallet is enabled.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 42, "P", "Sql", "Ok", $"Financeiro Recebimento Dinheiro: {receberCaixaDinheiroBanco.Count:D4} registro(s).");

                // opcao carteira digital, tipo 0 - dinheiro
                if (Parameters.TipoRecebivelCarteiraDigital != "0")
                {
                    // The wallet query runs only when its receivable type setting is not the text
                    // "0". It uses the same cash query with the wallet type in place of the cash
                    // type.
                    var receberCaixaDinheiroDigitalBanco = await _receberCaixaRepository.BuscarTipoRecebivelPor(lojaId, Parameters.TipoRecebivelCarteiraDigital, dataInicial, dataFinal, Parameters.DrfTipoDataGeral);
                    if (receberCaixaDinheiroDigitalBanco.Count > 0)
                    {
                        foreach (DemonstrativoFinanceiroRecebimentoCaixaOutputDTO item in receberCaixaDinheiroDigitalBanco)
                        {
                            // These rows have the same shape as the cash rows, except for the
                            // CARTEIRA DIGITAL label.
                            dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                            {
                                Id_Loja = item.Id_Loja,
                                Origem = EOrigemDados.RecebimentoCaixa, // 11-caixa, 12-verba, 13-cheque, 14-contrato, 15-convenio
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
                                Observacao = string.Empty,
                            });
                        }
                    }

                    // Sent only when the wallet query ran.
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 42, "P", "Sql", "Ok", $"Financeiro Recebimento Carteira Digital: {receberCaixaDinheiroDigitalBanco.Count:D4} registro(s).");
                }

                // receber caixa outros diferente dos dois tipos dinheiro e carteira digital pois os mesmos ja esta sendo tratados na chamada acima - 4/12/2024
                var receberCaixaOutrosBanco = await _receberCaixaRepository.BuscarOutrosPor(lojaId, $"{Parameters.TipoRecebivelDinheiro},{Parameters.TipoRecebivelCarteiraDigital}", dataInicial, dataFinal, Parameters.DrfTipoDataGeral);
                // The query just above excludes both types as one comma-joined string. With types
                // "0" and "5" it receives "0,5"; when the wallet setting is "0" it receives "0,0",
                // so only the cash type is excluded.
                if (receberCaixaOutrosBanco.Count > 0)
                {
                    foreach (DemonstrativoFinanceiroRecebimentoCaixaOutputDTO item in receberCaixaOutrosBanco)
                    {
                        // These rows gather every remaining receivable type under the single label
                        // OUTROS RECEBIMENTOS CAIXA, so they can map to only one plan account.
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.RecebimentoCaixa, // 11-caixa, 12-verba, 13-cheque, 14-contrato, 15-convenio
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
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 43, "P", "Sql", "Ok", $"Financeiro Outros Recebimentos Caixa: {receberCaixaOutrosBanco.Count:D4} registro(s).");

                // receber caixa credito
                var receberCaixaCreditoBanco = await _receberCaixaRepository.BuscarCartaoPor(lojaId, Parameters.TipoRecebivelDinheiro, 0, dataInicial, dataFinal, Parameters.DrfTipoDataGeral);
                // Card receipts pass the cash receivable type setting again. The call with 0 as
                // the third argument supplies the rows labelled CARTAO CREDITO, and the call below
                // with 1 supplies those labelled CARTAO DEBITO.
                if (receberCaixaCreditoBanco.Count > 0)
                {
                    foreach (DemonstrativoFinanceiroRecebimentoCaixaOutputDTO item in receberCaixaCreditoBanco)
                    {
                        // Deduction, addition and net come from the card record, while abatement
                        // is fixed at 0.
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.RecebimentoCaixa, // 11-caixa, 12-verba, 13-cheque, 14-contrato, 15-convenio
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
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 44, "P", "Sql", "Ok", $"Financeiro Recebimento Cartão Crédito: {receberCaixaCreditoBanco.Count:D4} registro(s).");

                // receber caixa debito
                var receberCaixaDebitoBanco = await _receberCaixaRepository.BuscarCartaoPor(lojaId, Parameters.TipoRecebivelDinheiro, 1, dataInicial, dataFinal, Parameters.DrfTipoDataGeral);
                // Same query as the credit rows, with the flag set to 1.
                if (receberCaixaDebitoBanco.Count > 0)
                {
                    foreach (DemonstrativoFinanceiroRecebimentoCaixaOutputDTO item in receberCaixaDebitoBanco)
                    {
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.RecebimentoCaixa, // 11-caixa, 12-verba, 13-cheque, 14-contrato, 15-convenio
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
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 45, "P", "Sql", "Ok", $"Financeiro Recebimento Cartão Débito: {receberCaixaDebitoBanco.Count:D4} registro(s).");

                // receber cheque
                var receberChequeBanco = await _receberChequeRepository.BuscarPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);
                // Cheques carry no person, and the record's single date becomes the due date.
                if (receberChequeBanco.Count > 0)
                {
                    foreach (DemonstrativoFinanceiroRecebimentoChequeOutputDTO item in receberChequeBanco)
                    {
                        // Gross is the cheque value, and abatement, addition and net are copied
                        // from the record.
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.RecebimentoCheque, // 13- cheque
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
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 46, "P", "Sql", "Ok", $"Financeiro Recebimento Cheque: {receberChequeBanco.Count:D4} registro(s).");

                // recebimento credito rotativo
                var creditoRotativoBanco = await _receberCreditoRotativoRepository.BuscarPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);
                // Revolving credit is read with the general date type. Its rows use a fixed label
                // and the placeholder person.
                if (creditoRotativoBanco.Count > 0)
                {
                    foreach (DemonstrativoFinanceiroRecebimentoCreditoRotativoOutputDTO item in creditoRotativoBanco)
                    {
                        // Gross is the record value, and abatement, addition and net are copied
                        // without recomputation.
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.CreditoRotativo, // 16-credito rotativo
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
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 47, "P", "Sql", "Ok", $"Financeiro Recebimento Crédito Rotativo: {creditoRotativoBanco.Count:D4} registro(s).");

                // recebimento contrato
                if (Convert.ToInt32(Parameters.MatrizId) == lojaId)
                {
                    // Contract receipts use the financial query without a store id and, like the
                    // managerial contracts, run only for the head-office store.
                    var contratoBanco = await _receberContratoRepository.BuscarFinanceiroPor(Parameters.DrfTipoDataGeral, dataInicial, dataFinal);
                    if (contratoBanco.Count > 0)
                    {
                        foreach (DemonstrativoFinanceiroRecebimentoContratoOutputDTO item in contratoBanco)
                        {
                            // Rows take the current store id, together with the supplier id and
                            // company name from the record.
                            dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                            {
                                Id_Loja = lojaId,
                                Origem = EOrigemDados.Contrato, // 14- Contrato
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
                                Observacao = string.Empty,
                            });
                        }
                    }

                    // enviar progress bar lado cliente
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 48, "P", "Sql", "Ok", $"Financeiro Recebimento Contrato: {contratoBanco.Count:D4} registro(s).");
                }

                // recebimento convenio
                if (Convert.ToInt32(Parameters.MatrizId) == lojaId)
                {
                    // Agreement receipts also skip the store filter, run only for the head office
                    // and report as step 49.
                    var conveniadoBanco = await _receberConveniadoRepository.BuscarPor(Parameters.DrfTipoDataGeral, dataInicial, dataFinal);
                    if (conveniadoBanco.Count > 0)
                    {
                        foreach (DemonstrativoFinanceiroRecebimentoConveniadoOutputDTO item in conveniadoBanco)
                        {
                            // The record's Id_Empresa becomes the person id, and observations are
                            // trimmed or nulled.
                            dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                            {
                                Id_Loja = lojaId,
                                Origem = EOrigemDados.Conveniado, // 15- Convenio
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
                                Observacao = string.IsNullOrEmpty(item.Observacao) ? null : item.Observacao.TrimEnd(),
                            });
                        }
                    }

                    // enviar progress bar lado cliente
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 49, "P", "Sql", "Ok", $"Financeiro Recebimento Conveniado: {conveniadoBanco.Count:D4} registro(s).");
                }

                // recebimento devolucao a fornecedor
                var devolucaoBanco = await _receberDevolucaoRepository.BuscarPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);
                // Returns to suppliers are read for the store with the general date type.
                if (devolucaoBanco.Count > 0)
                {
                    foreach (DemonstrativoFinanceiroRecebimentoDevolucaoOutputDTO item in devolucaoBanco)
                    {
                        // The invoice number is interpolated, so a null number gives an empty
                        // document number.
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.Devolucao,
                            Id_Pessoa = item.Id_Fornecedor,
                            Nome = item.RazaoSocial,
                            Id_Historico = 0,
                            Historico = "DEVOLUCAO",
                            NumeroDocumento = $"{item.NumeroNota}",
                            DataVencimento = item.DataVencimento,
                            ValorParcela = item.Valor,
                            ValorAbatimento = item.ValorAbatimento,
                            ValorDeducao = 0,
                            ValorAcrescimo = item.ValorAcrescimo,
                            ValorLiquido = item.ValorLiquido,
                            Observacao = string.IsNullOrEmpty(item.Observacao) ? null : item.Observacao.TrimEnd()
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 50, "P", "Sql", "Ok", $"Financeiro Recebimento Devolução: {devolucaoBanco.Count:D4} registro(s).");

                // recebimento outras receitas
                var outrasReceitasBanco = await _receberOutrasReceitasRepository.BuscarFinanceiroPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);
                // Other revenue here uses the financial query, separate from the managerial query
                // on the same repository.
                if (outrasReceitasBanco.Count > 0)
                {
                    foreach (DemonstrativoFinanceiroRecebimentoOutraReceitaOutputDTO item in outrasReceitasBanco)
                    {
                        // The person id comes from the record's Id_Pessoa, not from a supplier id
                        // as in the managerial variant.
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.OutraReceita,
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
                            Observacao = string.IsNullOrEmpty(item.Observacao) ? null : item.Observacao.TrimEnd(),
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 51, "P", "Sql", "Ok", $"Financeiro Recebimento Outras Receitas: {outrasReceitasBanco.Count:D4} registro(s).");

                // recebimento venda a prazo
                var vendaPrazoBanco = await _receberVendaPrazoRepository.BuscarPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);
                // Term sales are read for the store with the general date type.
                if (vendaPrazoBanco.Count > 0)
                {
                    foreach (DemonstrativoFinanceiroRecebimentoVendaPrazoOutputDTO item in vendaPrazoBanco)
                    {
                        // Id_ClienteEventual and Nome from the record fill the person id and name.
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
                            Observacao = string.Empty,
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 52, "P", "Sql", "Ok", $"Financeiro Recebimento Venda Prazo: {vendaPrazoBanco.Count:D4} registro(s).");

                // recebimento verba
                var verbaBanco = await _receberVerbaRepository.BuscarFinanceiroPor(lojaId, Parameters.DrfTipoDataGeral, dataInicial, dataFinal);
                // Allowances use the financial query with the general date type, separate from the
                // managerial allowance query.
                if (verbaBanco.Count > 0)
                {
                    foreach (DemonstrativoFinanceiroRecebimentoVerbaOutputDTO item in verbaBanco)
                    {
                        // Abatement, addition and net come from the record, and the observation is
                        // trimmed or nulled.
                        dadosFinanceiros.Add(new DadoFinanceiroOutputDTO
                        {
                            Id_Loja = item.Id_Loja,
                            Origem = EOrigemDados.Verba,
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
                            Observacao = string.IsNullOrEmpty(item.Observacao) ? null : item.Observacao.TrimEnd(),
                        });
                    }
                }

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 53, "P", "Sql", "Ok", $"Financeiro Recebimento Verba: {verbaBanco.Count:D4} registro(s).");

                // retornar dados financeiros buscado na origem
                return dadosFinanceiros;
            }
            catch (Exception ex)
            {
                // Rewraps the failure with this method's name in front, keeping only the message.
                throw new Exception($"BuscarDadosFinanceiros: {ex.Message}");
            }
        }
        #endregion .: DADOSFINANCEIROS :. METODOS PRIVADOS

        #region .: GERENCIAL & FINANCEIRO :. METODOS PRIVADOS
        #region .: GERENCIAL :.
        /// <summary>
        /// Turns managerial DTOs into DadoGerencial entities for one entry record. It assigns each
        /// a chart-of-accounts id from the layout "E" plan, then removes the rows listed by the
        /// layout "E" occurrence tags. If the plan cannot be fetched, nothing is converted and an
        /// empty list is returned, which makes Importar skip posting.
        /// </summary>
        private async Task<List<DadoGerencial>> ProcessarDadosGerenciais(HubConnection hubConnection, string forConnectionId, int empresaId, int entradadadoId, List<DadoGerencialOutputDTO> dadosGerenciaisOutputDTO)
        {
            // Failures from the API services, the tag parsers or the hub are rethrown with the
            // method name as prefix.
            try
            {
                // variaveis
                List<DadoGerencial> dadosGerenciais = new List<DadoGerencial>();

                // buscar plano de contas de acordo com layout passado
                var planoContasServer = await _planoContaApiService.GetAsync("E");
                // Every conversion and mapping step is inside this branch, so on failure the list
                // stays empty.
                if (planoContasServer.IsSuccess)
                {
                    // percorrer plano de contas server
                    var planos = planoContasServer.Value;

                    // captura dados gerencial output
                    int itemGerencial = 0;
                    // Items are numbered 1, 2, 3 in list order before any removal, so removed rows
                    // leave gaps. For five rows with the third removed, the posted items are 1, 2,
                    // 4, 5.
                    foreach (DadoGerencialOutputDTO item in dadosGerenciaisOutputDTO)
                    {
                        itemGerencial++;
                        // Every entity starts with PlanoContaId 0 and Entrada "I", and a row that
                        // finds no account keeps 0. A null origin stays null; otherwise the enum's
                        // integer value is stored.
                        dadosGerenciais.Add(new DadoGerencial
                        {
                            EmpresaId = empresaId,
                            LojaId = item.Id_Loja,
                            EntradaDadoId = entradadadoId,
                            Item = itemGerencial,
                            Entrada = "I",
                            Origem = item.Origem == null ? null : (int)item.Origem,
                            PlanoContaId = 0,
                            PessoaId = item.Id_Pessoa,
                            Nome = item.Nome,
                            HistoricoId = item.Id_Historico,
                            Descricao = item.Historico,
                            NumeroDocumento = item.NumeroDocumento,
                            DataEmissao = item.DataEmissao,
                            ValorParcela = item.ValorParcela,
                            ValorAcrescimo = item.ValorAcrescimo,
                            ValorAbatimento = item.ValorAbatimento,
                            ValorLiquido = item.ValorLiquido,
                            Observacao = item.Observacao
                        });
                    }

                    // analisa dados a serem enviados conforme plano de conta e historico
                    if (dadosGerenciais != null)
                    {
                        // Each row's account is resolved and then copied to every row with the
                        // same historico id and description, so rows sharing that pair always end
                        // with the same account. Only a property changes, so updating during the
                        // loop does not alter the list.
                        foreach (DadoGerencial item in dadosGerenciais)
                        {
                            // variaveis
                            int planoContaId = 0;

                            // trata tags do plano de contas pelo historico gerado
                            if (item.HistoricoId > 0)
                            {
                                // The filter looks for the id as text inside the TagId string, so
                                // id 12 also passes for a plan whose TagId contains 112; the
                                // parsed list below keeps only exact matches. When several plans
                                // match, the last one in plan order wins because the loop does not
                                // stop.
                                foreach (var planos_serv in planos.Where(x => x.TagId != null && x.TagId.Contains(item.HistoricoId.ToString())))
                                {
                                    // TagId is parsed into integers by StringToListIntPv, and a
                                    // plan whose parse yields nothing is skipped.
                                    var tags = Conversion.StringToListIntPv(planos_serv.TagId);
                                    if (tags.Count > 0)
                                    {
                                        // An exact integer comparison with the historico id
                                        // decides the match.
                                        if (tags.Contains((int)item.HistoricoId))
                                            // localizou usar Id do plano de contas
                                            planoContaId = planos_serv.Id;
                                    }
                                }
                            }

                            // trata tags do plano de contas pela descricao gerada na origem, caso plano ainda nao localizado
                            if (item.HistoricoId == 0 || planoContaId == 0)
                            {
                                // Rows without a historico id, or whose id matched no plan, are
                                // matched by description instead. The text filter is again a
                                // substring test, so CMV passes for a plan tagged CMV-ATACAREJO,
                                // and the exact comparison below rejects it. As before, the last
                                // exact match wins.
                                foreach (var planos_serv in planos.Where(x => x.Tag != null && x.Tag.Contains(item.Descricao)))
                                {
                                    // Tag is split into strings by StringToListString before the
                                    // comparison.
                                    var tags = Conversion.StringToListString(planos_serv.Tag);
                                    foreach (var tags_serv in tags)
                                    {
                                        // The string comparison is ordinal and case-sensitive, so
                                        // VERBA does not match verba.
                                        if (tags_serv == item.Descricao)
                                            // localizou usar Id do plano de contas
                                            planoContaId = planos_serv.Id;
                                    }
                                }
                            }

                            // atualiza plano de contas nos itens referente
                            if (planoContaId > 0)
                            {
                                // The update covers the current row and every other row with the
                                // same pair. For example, ten CMV rows for ten dates all take the
                                // account found for the first one, and the later iterations
                                // recompute the same result.
                                var itensUpdate = dadosGerenciais.Where(x => x.HistoricoId == item.HistoricoId && x.Descricao == item.Descricao).ToList();
                                itensUpdate.ForEach(x => { x.PlanoContaId = planoContaId; });
                            }
                        }

                        // buscar tags de ocorrencias a serem desconsideradas de acordo com layout passado
                        var ocorrenciaTagSevidor = await _ocorrenciaTagApiService.GetAsync("E");
                        // Occurrence tags are fetched only after mapping is complete, so removed
                        // rows still received an account first. If this call fails, no rows are
                        // removed and the mapped list is returned.
                        if (ocorrenciaTagSevidor.IsSuccess)
                        {
                            var ocorrenciaTag = ocorrenciaTagSevidor.Value;

                            // desconsiderar origens conforme tag de ocorrencia
                            if (ocorrenciaTag.TagId != null)
                            {
                                // trata tags do plano de ocorrencia pelo historico gerado
                                var tagsId = Conversion.StringToListIntPv(ocorrenciaTag.TagId);
                                // Removes every row whose historico id is in the list. Rows with
                                // id 0, such as CMV or loss rows, are removed only if 0 itself is
                                // listed.
                                dadosGerenciais.RemoveAll(x => tagsId.Contains((int)x.HistoricoId));
                            }

                            // desconsiderar nome, apelidinho de originem de acordo com tag de ocorrencia
                            if (ocorrenciaTag.Tag != null)
                            {
                                // trata tags do plano de ocorrencia pela descricao gerada na origem
                                var tags = Conversion.StringToListString(ocorrenciaTag.Tag);
                                // Removes rows whose description exactly equals one of the listed
                                // texts, so a single tag such as VENDA CANCELADA drops that label
                                // on every date.
                                dadosGerenciais.RemoveAll(x => tags.Contains(x.Descricao));
                            }
                        }
                    }
                }
                else
                {
                    // The plan failure is reported with step 00 and an error status, and the
                    // method still returns normally with an empty list.
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 00, "P", "Task", "Erro", "Falha no Plano de Contas.");
                }

                // retornar dados
                return dadosGerenciais;
            }
            catch (Exception ex)
            {
                // Rewraps the failure with this method's name, keeping only the message.
                throw new Exception($"ProcessarDadosGerenciais: {ex.Message}");
            }
        }
        #endregion .: GERENCIAL :.

        #region .: FINANCEIRO :.
        /// <summary>
        /// Financial counterpart of ProcessarDadosGerenciais, with the same numbering, tag mapping
        /// and occurrence removal. It uses layout "F" for both the plan and the occurrence tags,
        /// and copies the due date and deduction instead of an issue date.
        /// </summary>
        private async Task<List<DadoFinanceiro>> ProcessarDadosFinanceiro(HubConnection hubConnection, string forConnectionId, int empresaId, int entradadadoId, List<DadoFinanceiroOutputDTO> dadosFinanceirosOutputDTO)
        {
            // Failures are rethrown with this method's name as prefix.
            try
            {
                // variaveis
                List<DadoFinanceiro> dadosFinanceiros = new List<DadoFinanceiro>();

                // buscar plano de contas de acordo com layout passado
                var planoContasServer = await _planoContaApiService.GetAsync("F");
                // The financial plan is requested with layout "F"; when the request fails the list
                // stays empty.
                if (planoContasServer.IsSuccess)
                {
                    // percorrer plano de contas server
                    var planos = planoContasServer.Value;

                    // captura dados financeiro output
                    int itemFinanceiro = 0;
                    // Items are numbered from 1 in list order before removal, so the grouping from
                    // BuscarDadosFinanceiros decides the numbers.
                    foreach (DadoFinanceiroOutputDTO item in dadosFinanceirosOutputDTO)
                    {
                        itemFinanceiro++;
                        // Every entity starts with PlanoContaId 0 and Entrada "I", and a null
                        // origin stays null.
                        dadosFinanceiros.Add(new DadoFinanceiro
                        {
                            EmpresaId = empresaId,
                            LojaId = item.Id_Loja,
                            EntradaDadoId = entradadadoId,
                            Item = itemFinanceiro,
                            Entrada = "I",
                            Origem = item.Origem == null ? null : (int)item.Origem,
                            PlanoContaId = 0,
                            PessoaId = item.Id_Pessoa,
                            Nome = item.Nome,
                            HistoricoId = item.Id_Historico,
                            Descricao = item.Historico,
                            NumeroDocumento = item.NumeroDocumento,
                            DataVencimento = item.DataVencimento,
                            ValorParcela = item.ValorParcela,
                            ValorAbatimento = item.ValorAbatimento,
                            ValorDeducao = item.ValorDeducao,
                            ValorAcrescimo = item.ValorAcrescimo,
                            ValorLiquido = item.ValorLiquido,
                            Observacao = item.Observacao
                        });
                    }

                    // analisa dados a serem enviados conforme plano de conta e historico
                    if (dadosFinanceiros != null)
                    {
                        // Each row resolves an account and copies it to all rows with the same
                        // historico id and description.
                        foreach (DadoFinanceiro item in dadosFinanceiros)
                        {
                            // variaveis
                            int planoContaId = 0;

                            // trata tags do plano de contas pelo historico gerado
                            if (item.HistoricoId > 0)
                            {
                                // Substring prefilter on TagId, narrowed by the exact check below;
                                // the last matching plan wins.
                                foreach (var planos_serv in planos.Where(x => x.TagId != null && x.TagId.Contains(item.HistoricoId.ToString())))
                                {
                                    // TagId is parsed into integers, and an empty result skips the
                                    // plan.
                                    var tags = Conversion.StringToListIntPv(planos_serv.TagId);
                                    if (tags.Count > 0)
                                    {
                                        // An exact integer comparison decides the match.
                                        if (tags.Contains((int)item.HistoricoId))
                                            // localizou usar Id do plano de contas
                                            planoContaId = planos_serv.Id;
                                    }
                                }
                            }

                            // trata tags do plano de contas pela descricao gerada na origem, caso plano ainda nao localizado
                            if (item.HistoricoId == 0 || planoContaId == 0)
                            {
                                // Description fallback for rows with no historico id or no match,
                                // again with a substring prefilter.
                                foreach (var planos_serv in planos.Where(x => x.Tag != null && x.Tag.Contains(item.Descricao)))
                                {
                                    // Tag is split into strings before the exact comparison.
                                    var tags = Conversion.StringToListString(planos_serv.Tag);
                                    foreach (var tags_serv in tags)
                                    {
                                        // Ordinal, case-sensitive equality with the row's
                                        // description.
                                        if (tags_serv == item.Descricao)
                                            // localizou usar Id do plano de contas
                                            planoContaId = planos_serv.Id;
                                    }
                                }
                            }

                            // atualiza plano de contas nos itens referente
                            if (planoContaId > 0)
                            {
                                // Every row sharing the historico id and description receives the
                                // same account.
                                var itensUpdate = dadosFinanceiros.Where(x => x.HistoricoId == item.HistoricoId && x.Descricao == item.Descricao).ToList();
                                itensUpdate.ForEach(x => { x.PlanoContaId = planoContaId; });
                            }
                        }

                        // buscar tags de ocorrencias a serem desconsideradas de acordo com layout passado
                        var ocorrenciaTagSevidor = await _ocorrenciaTagApiService.GetAsync("F");
                        // Financial occurrence tags use layout "F". If this call fails, nothing is
                        // removed.
                        if (ocorrenciaTagSevidor.IsSuccess)
                        {
                            var ocorrenciaTag = ocorrenciaTagSevidor.Value;

                            // desconsiderar origens conforme tag de ocorrencia
                            if (ocorrenciaTag.TagId != null)
                            {
                                // trata tags do plano de ocorrencia pelo historico gerado
                                var tagsId = Conversion.StringToListIntPv(ocorrenciaTag.TagId);
                                // Rows with historico id 0 are removed only when 0 is listed.
                                dadosFinanceiros.RemoveAll(x => tagsId.Contains((int)x.HistoricoId));
                            }

                            // desconsiderar nome, apelidinho de originem de acordo com tag de ocorrencia
                            if (ocorrenciaTag.Tag != null)
                            {
                                // trata tags do plano de ocorrencia pela descricao gerada na origem
                                var tags = Conversion.StringToListString(ocorrenciaTag.Tag);
                                // Only exact description matches are removed.
                                dadosFinanceiros.RemoveAll(x => tags.Contains(x.Descricao));
                            }
                        }
                    }
                }
                else
                {
                    // Reported with step 00 and error status, and an empty list is returned.
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 00, "P", "Task", "Erro", "Falha no Plano de Contas.");
                }

                // retornar dados
                return dadosFinanceiros;
            }
            catch (Exception ex)
            {
                // Rewraps the failure with this method's name, keeping only the message.
                throw new Exception($"ProcessarDadosFinanceiro: {ex.Message}");
            }
        }
        #endregion .: FINANCEIRO :.
        #endregion .: GERENCIAL & FINANCEIRO :. METODOS PRIVADOS

        #region .: IMPORTAR REALIZAR CARGA :. METODOS PUBLICOS
        /// <summary>
        /// Runs the import for each store in lojasId over the month of periodo. It does the
        /// managerial part when importarGerencial is set and the financial part when
        /// importarFinanceiro is set, and passes the three excluirDado flags unchanged to the
        /// server import calls. Results and warnings go only to the client. An exception stops the
        /// remaining stores and is reported and logged, and the final Stop message at step 100 is
        /// sent in every case.
        /// </summary>
        public async Task Importar(HubConnection hubConnection, string forConnectionId, List<int> lojasId, DateTime periodo, Boolean excluirDadoImportado, Boolean excluirDadoPlanilha, Boolean excluirDadoDigitado, Boolean importarGerencial, Boolean importarFinanceiro)
        {
            // tratar erros
            try
            {
                // filtro data inicio e final
                var dataInicial = Dates.RangeDate(periodo).Item1;
                // Both bounds come from Dates.RangeDate for the same period, as Item1 and Item2.
                // They are shared by every store and by both layouts.
                var dataFinal = Dates.RangeDate(periodo).Item2;

                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P", "Start", "Ok", $"Entrada de dados, importar: iniciado às {DateTime.Now:HH:mm:ss}.");

                // laco de loja(s), varrer as selecionadas no cliente
                foreach (int lojaId in lojasId)
                {
                    // The store id is padded to at least two digits, so store 3 shows as Loja 03,
                    // and the period is shown as month/year.
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 10, "P", "Task", "Ok", $"Loja {lojaId:d2} - Período {periodo:MM/yyyy}.");

                    // gerencial
                    if (importarGerencial)
                    {
                        // buscar dados gerenciais
                        var dadosGerenciaisOutputDTO = await BuscarDadosGerenciais(hubConnection, forConnectionId, lojaId, dataInicial, dataFinal);
                        // With no source rows, the API is not called and no entry record is
                        // created; only a warning goes to the client.
                        if (dadosGerenciaisOutputDTO.Count > 0)
                        {
                            // ver se ja existe movimento gerencial e cria-lo se inexistente
                            var entradaDadosServer = await _entradaDadoApiService.PostAsync(new EntradaDado
                            {
                                LojaId = lojaId,
                                Periodo = periodo,
                                Layout = "E",
                                DataSync = DateTime.Now
                            });
                            // A failed call means there is no entry record, so nothing is
                            // processed for this layout and store. The financial part still runs
                            // afterwards.
                            if (entradaDadosServer.IsSuccess)
                            {
                                // variaveis
                                EntradaDado entradaDados = entradaDadosServer.Value;

                                // verificar se o movimento (entrada_dados) esta aberto
                                if (entradaDados.Status == "A")
                                {
                                    // consumir dados formatado para layout de acordo com drw
                                    var dadosGerenciais = await ProcessarDadosGerenciais(hubConnection, forConnectionId, Parameters.EmpresaId, entradaDados.Id, dadosGerenciaisOutputDTO);
                                    // An empty result after processing, from a plan failure or
                                    // because every row was removed, sends nothing and adds no
                                    // further message here.
                                    if (dadosGerenciais.Count > 0)
                                    {
                                        // enviar dados via gerencial para api
                                        var dadosGerenciaisServer = await _entradaDadoApiService.PostGerencialImportarAsync(entradaDados.Id, excluirDadoImportado, excluirDadoPlanilha, excluirDadoDigitado, dadosGerenciais);
                                        // A rejected post is reported as a warning with the server
                                        // message and does not stop the loop.
                                        if (dadosGerenciaisServer.IsSuccess == true)
                                        {
                                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 31, "P", "Api", "Ok", "Dados Gerenciais enviado com Sucesso.");
                                        }
                                        else
                                        {
                                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 31, "P", "Api", "Aviso", $"Falha ao Enviar Dados Gerenciais. ({dadosGerenciaisServer.Message})");
                                        }
                                    }
                                }
                                else
                                {
                                    // Any status other than "A" counts as closed and skips
                                    // processing and posting for this layout.
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Api", "Aviso", "Movimento Gerencial fechado.");
                                }
                            }
                            else
                            {
                                // Reached when the entry record call fails. The financial part for
                                // the same store still runs.
                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Api", "Aviso", "Movimento Gerencial não localizado");
                            }
                        }
                        else
                        {
                            // The managerial query produced no rows at all for this store and
                            // range.
                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Api", "Aviso", "Dado Gerencial não localizado.");
                        }
                    }

                    // financeiro
                    if (importarFinanceiro)
                    {
                        // buscar dados financeiros
                        var dadosFinanceirosOutputDTO = await BuscarDadosFinanceiros(hubConnection, forConnectionId, lojaId, dataInicial, dataFinal);
                        // The financial flow mirrors the managerial one, with layout "F" and its
                        // own process and post calls.
                        if (dadosFinanceirosOutputDTO.Count > 0)
                        {
                            // ver se ja existe movimento financeiro e cria-lo se inexistente
                            var entradaDadosServer = await _entradaDadoApiService.PostAsync(new EntradaDado
                            {
                                LojaId = lojaId,
                                Periodo = periodo,
                                Layout = "F",
                                DataSync = DateTime.Now
                            });
                            // Only a successful call yields the entry record whose id is stamped
                            // on every financial row.
                            if (entradaDadosServer.IsSuccess == true)
                            {
                                // variaveis
                                EntradaDado entradaDados = entradaDadosServer.Value;

                                // verificar se o movimento (entrada_dados_financeiro) esta aberto
                                if (entradaDados.Status == "A")
                                {
                                    // The same status "A" gate applies. Processing returns an
                                    // empty list if the financial plan cannot be fetched.
                                    var dadosFinanceiros = await ProcessarDadosFinanceiro(hubConnection, forConnectionId, Parameters.EmpresaId, entradaDados.Id, dadosFinanceirosOutputDTO);
                                    if (dadosFinanceiros.Count > 0)
                                    {
                                        // enviar dados via financeiro para api
                                        var dadosFinanceirosServer = await _entradaDadoApiService.PostFinanceiroImportarAsync(entradaDados.Id, excluirDadoImportado, excluirDadoPlanilha, excluirDadoDigitado, dadosFinanceiros);
                                        // A rejected post becomes a warning with the server
                                        // message, and the loop continues to the next store.
                                        if (dadosFinanceirosServer.IsSuccess == true)
                                        {
                                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 50, "P", "Api", "Ok", "Dados Financeiros enviado com Sucesso.");
                                        }
                                        else
                                        {
                                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 50, "P", "Api", "Aviso", $"Falha ao Enviar Dados Financeiros. ({dadosFinanceirosServer.Message})");
                                        }
                                    }
                                }
                                else
                                {
                                    // Any non-open status skips financial processing for this
                                    // store.
                                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 60, "P", "Api", "Aviso", "Movimento Financeiro fechado.");
                                }
                            }
                            else
                            {
                                // Reached when the entry record call fails for the financial
                                // layout.
                                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Api", "Aviso", "Movimento Financeiro não localizado.");
                            }
                        }
                        else
                        {
                            // The financial query produced no rows for this store and range.
                            await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 40, "P", "Api", "Aviso", "Dado Financeiro não localizado.");
                        }
                    }

                    // Sent for every store that completes, even when both import flags are false.
                    await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 80, "P", "Task", "Ok", $"Processo Loja {lojaId:d2}, finalizado.");
                }
            }
            catch (Exception ex)
            {
                // Reached from any failure in the loop, including the rewrapped messages from the
                // private methods, so the client sees text such as "BuscarDadosFinanceiros: "
                // followed by the original message. The remaining stores are not processed.
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 90, "P", "Task", "Erro", ex.Message);

                // grava log de operacao
                await _logRepository.Incluir(new Log
                {
                    Id_Rotina = 301,
                    DataHora = DateTime.Now,
                    Descricao = ex.Message
                });
            }
            // indica fim do processo
            finally
            {
                // enviar progress bar lado cliente
                await _hubClientAppService.HubProgressBar(hubConnection, forConnectionId, 100, "P", "Stop", "Ok", $"Entrada de dados, importar: finalizado às {DateTime.Now:HH:mm:ss}.");
            }
        }
        #endregion .: IMPORTAR REALIZAR CARGA :. METODOS PUBLICOS
    }
}
