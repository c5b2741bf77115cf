/*
 * Runs a terminal sync service under the .NET generic host. On start it lets only one process of
 * this name run, authenticates with a stored or fetched key, and loads company, store and setting
 * values into the static Parameters. It then opens a SignalR hub connection whose handlers answer
 * remote commands by calling the app services and sending results back to the caller id. It also
 * starts a timer that periodically replays pending transaction log rows into the matching
 * services. Parameters is the state shared by the startup path, the hub handlers and the timer;
 * its IsRunning and SettingsStatus flags decide whether a timer tick does any work.
 */
namespace Pelrifen.Sync.HostedServices
{
    using AppServices.Configs;
    using AppServices.Interfaces;
    using Domain.Dtos;
    using Domain.Entities;
    using Domain.Enums;
    using Domain.Filters;
    using Domain.Utils;
    using Master.Entities;
    using Master.Interfaces.Repositories;
    using Microsoft.AspNetCore.SignalR.Client;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Logging;
    using Providers;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using Utils;

    /// <summary>
    /// Hosted service that owns the hub connection and the sync timer; the host calls StartAsync
    /// once at startup and StopAsync at shutdown.
    /// </summary>
    public class MainHostedService : IHostedService, IDisposable
    {
        /// <summary>
        /// Created in HubTerminalStart and reused by every handler, reconnect attempt and the 9988
        /// re-login branch; it stays null if startup never reaches the hub step.
        /// </summary>
        private HubConnection? _hubConnection;
        /// <summary>
        /// Static, so every instance of this class shares one timer; created only when
        /// Parameters.IniciarSincronizador is set, otherwise the null-forgiving uses in
        /// SincronizadorEventos are never reached because no tick is wired.
        /// </summary>
        private static System.Timers.Timer? _timer;
        private readonly IAuthorizeProvider _authProvider;
        private readonly IAccountAppService _accountAppService;
        private readonly IAnalyticsAppService _analyticsAppService;
        private readonly IEmpresaAppService _empresaAppService;
        private readonly IEmpresaKeyAppService _empresaKeyAppService;
        private readonly IEntradaDadoAppService _entradaDadoAppService;
        private readonly IImplantacaoAppService _implantacaoAppService;
        private readonly ILimiteCompraAppService _limiteCompraAppService;
        private readonly ILogTransacaoAppService _logTransacaoAppService;
        private readonly ILogAppService _logAppService;
        private readonly IMercadologicoAppService _mercadologicoAppService;
        private readonly IMonitoramentoAppService _monitoramentoAppService;
        private readonly IOrcamentoAppService _orcamentoAppService;
        private readonly ISettingAppService _settingAppService;
        private readonly ITipoEntradaAppService _tipoEntradaAppService;
        private readonly ITipoSaidaAppService _tipoSaidaAppService;
        private readonly IConsistenciaAppService _consistenciaAppService;
        private readonly ITokenAppService _tokenAppService;
        private readonly IVendaPdvHojeAppService _vendaPdvHojeAppService;
        private readonly IUpdateAppService _updateAppService;
        /// <summary>
        /// Only its IsConnection result is used, as a gate before each timer run touches the
        /// services.
        /// </summary>
        private readonly IDataBaseTestRepository _dataBaseTest;
        private readonly ILogger<MainHostedService> _logger;

        /// <summary>
        /// Only stores the injected services; no work or validation happens here, and all startup
        /// logic waits for StartAsync.
        /// </summary>
        public MainHostedService(IAuthorizeProvider authProvider, IAccountAppService accountAppService, IAnalyticsAppService analitycsAppService, IEmpresaAppService empresaAppService, IEmpresaKeyAppService empresaKeyAppService, IEntradaDadoAppService entradaDadoAppService, IImplantacaoAppService implantacaoAppService, ILimiteCompraAppService limiteCompraAppService, ILogTransacaoAppService logTransacaoAppService, ILogAppService logAppService, IMercadologicoAppService mercadologicoAppService, IMonitoramentoAppService monitoramentoAppService, IOrcamentoAppService orcamentoAppService, ISettingAppService settingAppService, ITipoEntradaAppService tipoEntradaAppService, ITipoSaidaAppService tipoSaidaAppService, ITokenAppService tokenAppService, IVendaPdvHojeAppService vendaPdvHojeAppService, IUpdateAppService updateAppService, IDataBaseTestRepository dataBaseTest, ILogger<MainHostedService> logger, IConsistenciaAppService consistenciaAppService)
        {
            _authProvider = authProvider;
            _accountAppService = accountAppService;
            _analyticsAppService = analitycsAppService;
            _empresaAppService = empresaAppService;
            _empresaKeyAppService = empresaKeyAppService;
            _entradaDadoAppService = entradaDadoAppService;
            _implantacaoAppService = implantacaoAppService;
            _limiteCompraAppService = limiteCompraAppService;
            _logTransacaoAppService = logTransacaoAppService;
            _logAppService = logAppService;
            _mercadologicoAppService = mercadologicoAppService;
            _monitoramentoAppService = monitoramentoAppService;
            _orcamentoAppService = orcamentoAppService;
            _settingAppService = settingAppService;
            _tipoEntradaAppService = tipoEntradaAppService;
            _tipoSaidaAppService = tipoSaidaAppService;
            _tokenAppService = tokenAppService;
            _vendaPdvHojeAppService = vendaPdvHojeAppService;
            _updateAppService = updateAppService;
            _dataBaseTest = dataBaseTest;
            _logger = logger;
            _consistenciaAppService = consistenciaAppService;
        }

        /// <summary>
        /// Startup sequence: single-instance check, deployment update, info logs, authentication
        /// and parameter load, then hub and timer only if that whole chain reported success.
        /// </summary>
        public async Task StartAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Counts processes with this executable's name, the current one included, so a
                // result of 1 means no other copy is running.
                if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length == 1)
                {
                    // A true result is taken to mean the deployment changed, so the cached version
                    // is read again before it is logged and reported to the hub.
                    bool implantacao = await _implantacaoAppService.Atualizar();

                    if (implantacao)
                    {
                        Parameters.Version = UpdateApp.GetVersion();
                    }

                    _logger.LogInformation("==" + "Iniciando LORDETRA Sync360 v" + UpdateApp.GetVersion());

                    _logger.LogInformation(InternetCommands.ConnectionState() ? "==Internet Online" : "==Internet Offline");

                    _logger.LogInformation("==Idioma " + System.Globalization.CultureInfo.CurrentCulture.Name);

                    // Returns false on any failed step, and in that case neither the hub
                    // connection nor the timer is created.
                    var iniciarConfigurarEstoque = await IniciarConfigurarServicos();

                    if (iniciarConfigurarEstoque)
                    {
                        // Returns once the handlers are registered; the first connect attempt is
                        // fired without being awaited, so startup does not wait for the hub.
                        await HubTerminalStart();

                        // Must run after IniciarConfigurarServicos, because the timer is only
                        // created when that method set Parameters.IniciarSincronizador.
                        ConfigurarSincronizador();
                    }
                }
                else
                {
                    // A second copy ends its own process at once with exit code 0, leaving the
                    // first instance running.
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, not the stack trace; the pause below uses the host
                // token, so a cancelled startup ends the delay early with a cancellation
                // exception.
                _logger.LogError(ex.Message);

                await Task.Delay(5000, cancellationToken);
            }
        }

        /// <summary>
        /// Only logs the shutdown; it neither stops the timer nor closes the hub connection, and
        /// the timer is released only in Dispose.
        /// </summary>
        public async Task StopAsync(CancellationToken cancellationToken)
        {
            try
            {
                _logger.LogWarning("==LORDETRA Sync360 Encerrado==");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);

                await Task.Delay(5000, cancellationToken);
            }
        }

        /// <summary>
        /// Returns true only when the key is known, the login succeeded and HubTerminalParameters
        /// loaded settings; an unauthorized login or any exception ends the process instead of
        /// returning.
        /// </summary>
        private async Task<bool> IniciarConfigurarServicos()
        {
            try
            {
                // Deployment steps below 3 still need Iniciar to finish first; a false result
                // stops the whole startup.
                if (Parameters.StepByStep < 3)
                {
                    if (!await _implantacaoAppService.Iniciar())
                    {
                        return false;
                    }
                }

                // A key already held in Parameters is kept; the token service is asked only when
                // it is null, and a null reply leaves it null.
                if (Parameters.Chave == null)
                {
                    var chaveToken = await _tokenAppService.Buscar();
                    if (chaveToken != null)
                    {
                        Parameters.Chave = chaveToken.Chave;
                    }
                }

                // Without a key there is nothing to log in with, so the else branch below only
                // logs and the method returns false.
                if (Parameters.Chave != null)
                {
                    var loginDTO = new LoginKeyDTO()
                    {
                        Chave = Parameters.Chave,
                        SecurityKey = "YOUR_SECURITY_KEY",
                        DeviceCode = (int)EDeviceType.Terminal
                    };

                    // The login result carries IsSuccess, Value, Message and StatusCode, and the
                    // branches below read all of them.
                    var token = await _accountAppService.Login(loginDTO);
                    if (token.IsSuccess)
                    {
                        // The token is handed to the auth provider first, because
                        // HubTerminalParameters and the hub's AccessTokenProvider both rely on an
                        // authenticated provider.
                        await _authProvider.Login(token.Value);

                        _logger.LogInformation("==" + "Autenticado com Sucesso");

                        // Loads company, stores, distribution centers and remote settings; a false
                        // result means Parameters may be only partly filled, so startup stops.
                        bool settingOk = await HubTerminalParameters();

                        if (settingOk)
                        {
                            // This flag is what ConfigurarSincronizador checks before creating the
                            // timer.
                            Parameters.IniciarSincronizador = true;
                            Parameters.Version = UpdateApp.GetVersion();
                            // Stores whether UpdateApp.Check reports an update, which is later
                            // sent back to the hub on ExecTerminalVersion.
                            Parameters.VersionUpdate = UpdateApp.Check();
                        }
                        else
                        {
                            return false;
                        }

                        return true;
                    }

                    // Any other failed login, for example a network or server error, only logs and
                    // returns false, so the process stays up with no hub or timer.
                    _logger.LogCritical("==" + "Autenticação Recusada: " + $"{token.Message}");
                    // An explicit 401 is treated as final: the key is rejected, so the process
                    // exits rather than idling.
                    if (token.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        Environment.Exit(0);
                    }
                }
                else
                {
                    // Reached only when neither Parameters nor the token service supplied a key.
                    _logger.LogCritical("==Verifique as configurações de acesso ao banco de dados e a chave de acesso remoto.");
                }

                return false;
            }
            catch (Exception ex)
            {
                // Any exception in the chain, including one thrown by HubTerminalParameters'
                // callers or the login call, logs its message and ends the process.
                _logger.LogError(ex.Message);
                Environment.Exit(0);
                return false;
            }
        }

        /// <summary>
        /// Builds the hub connection, registers every remote command handler, then fires the first
        /// connect attempt. The handlers must be registered before StartAsync is called on the
        /// connection so that no early invocation is missed.
        /// </summary>
        private async Task HubTerminalStart()
        {
            try
            {
                // The URL comes from Config, and an empty or malformed value shows up as an
                // exception from the builder, caught below.
                var server = $"{Config.HubServicesUrl}";
                _hubConnection = new HubConnectionBuilder()
                    .WithUrl(server, opt =>
                    {
                        // The SignalR client calls this provider on each connect, so a reconnect
                        // after the 9988 re-login picks up the renewed token from the auth
                        // provider.
                        opt.AccessTokenProvider = () =>
                        {
                            return Task.FromResult(_authProvider.GetAuthenticationTokenAsync());
                        };
                    })
                    .AddMessagePackProtocol()
                    .Build();

                // Every close, whether from an error or from the StopAsync call in the 9988
                // branch, starts the retry loop, so the terminal keeps trying to reconnect for as
                // long as the process lives.
                _hubConnection.Closed += async (error) =>
                {
                    HubTerminalReconnecting();
                    await Task.CompletedTask;
                };

                // Each handler below returns at once and does its work in Task.Run, so a slow
                // query does not hold up the connection's receive loop; the reply is sent to the
                // given caller id whenever that task finishes.
                _hubConnection.On<string>("ExecTerminalVersion", toPersonalId =>
                {
                    // The state is read synchronously inside the handler, before the background
                    // task starts, so the reply reports the state at the moment the request
                    // arrived.
                    var status = _hubConnection.State.ToString();

                    Task.Run(async () =>
                    {
                        await _hubConnection.InvokeAsync(
                            "ReturnClientTerminalVersion",
                            toPersonalId,
                            status,
                            Parameters.Version,
                            Parameters.VersionUpdate);
                    });
                });

                // Reloads stores, distribution centers and settings into Parameters without
                // re-authenticating; its true or false result is not sent back to the caller.
                _hubConnection.On<string>("ExecTerminalRestartParameters", toPersonalId =>
                {
                    Task.Run(async () =>
                    {
                        await HubTerminalParameters();
                    });
                });

                // The first argument is received but not passed on; the store list comes from the
                // local company service and is returned as-is.
                _hubConnection.On<int, string>("ExecTerminalGetLojas", (empresaId, forPersonalId) =>
                {
                    Task.Run(async () =>
                    {
                        var lojas = await _empresaAppService.Buscar();
                        await _hubConnection.InvokeAsync(
                            "ReturnClientGetLojas",
                            forPersonalId,
                            lojas);
                    });
                });

                // Only the date range of the filter is used; it is passed with its time parts
                // untouched, unlike the handlers below that trim the time.
                _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalGetLogTransacao", (empresaId, forPersonalId, parametroHub) =>
                {
                    Task.Run(async () =>
                    {
                        var logService = await _logTransacaoAppService.BuscarPor(parametroHub.DataInicial, parametroHub.DataFinal);
                        await _hubConnection.InvokeAsync(
                            "ReturnClientGetLogTransacao",
                            forPersonalId,
                            logService);
                    });
                });

                _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalGetConsistenciaPdv", (empresaId, forPersonalId, parametroHub) =>
                {
                    Task.Run(async () =>
                    {
                        var consitencia = await _consistenciaAppService.BuscarPor(parametroHub.DataInicial, parametroHub.DataFinal);
                        await _hubConnection.InvokeAsync(
                            "ReturnClientGetConsistenciaPdv",
                            forPersonalId,
                            consitencia);
                    });
                });

                // The service gets the connection and caller id, so it sends its own progress or
                // results; nothing is returned from this handler.
                _hubConnection.On<int, string>("ExecTerminalMercadologicoSincronizar", (empresaId, forPersonalId) =>
                {
                    Task.Run(async () =>
                    {
                        await _mercadologicoAppService.Sincronizar(_hubConnection, forPersonalId);
                    });
                });

                // The two syncs run one after the other in the same task, so the exit types start
                // only after the entry types finish; if the first throws, the second does not run.
                _hubConnection.On<int, string>("ExecTerminalTipoEntradaSaidaSincronizar", (empresaId, forPersonalId) =>
                {
                    Task.Run(async () =>
                    {
                        await _tipoEntradaAppService.Sincronizar(_hubConnection, forPersonalId);
                        await _tipoSaidaAppService.Sincronizar(_hubConnection, forPersonalId);
                    });
                });

                _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalOrcamentoCalcular", (empresaId, forPersonalId, parametroHub) =>
                {
                    Task.Run(async () =>
                    {
                        // Convert.ToDateTime of ToShortDateString keeps only the calendar day: a
                        // period at 14:30 becomes the same day at 00:00. The string round trip
                        // uses the current culture, so both steps must keep the same culture.
                        await _orcamentoAppService.Calcular(
                            _hubConnection,
                            forPersonalId,
                            parametroHub.LojasId,
                            parametroHub.MercadologicoId,
                            Convert.ToDateTime(parametroHub.Periodo.ToShortDateString()),
                            parametroHub.CalcularPerda,
                            parametroHub.CalcularQuebra,
                            parametroHub.CalcularConsumo,
                            parametroHub.ParticipacaoVendaAnual,
                            parametroHub.MediaComercial,
                            parametroHub.MediaFinanceiro);
                    });
                });

                // Unlike Calcular, the pre-calculation works on one store: the first entry of
                // LojasId, or the element type's default when the list is empty.
                _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalOrcamentoPreCalculo", (empresaId, forPersonalId, parametroHub) =>
                {
                    Task.Run(async () =>
                    {
                        // The service receives the connection too, but the totals are also sent
                        // explicitly below under ReturnClientOrcamentoPreCalculo.
                        var totaisMercadologico = await _orcamentoAppService.PreCalculo(
                            _hubConnection,
                            forPersonalId,
                            parametroHub.LojasId.FirstOrDefault(),
                            Convert.ToDateTime(parametroHub.Periodo.ToShortDateString()));

                        await _hubConnection.InvokeAsync(
                            "ReturnClientOrcamentoPreCalculo",
                            forPersonalId,
                            totaisMercadologico);
                    });
                });

                // Passes the store list, the trimmed period and two flags choosing the commercial
                // and financial parts; the service reports back through the connection itself.
                _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalMonitoramentoSincronizar", (empresaId, forPersonalId, parametroHub) =>
                {
                    Task.Run(async () =>
                    {
                        await _monitoramentoAppService.Sincronizar(
                            _hubConnection,
                            forPersonalId,
                            parametroHub.LojasId,
                            Convert.ToDateTime(parametroHub.Periodo.ToShortDateString()),
                            parametroHub.SincronizarComercial,
                            parametroHub.SincronizarFinanceiro);
                    });
                });

                // The three Excluir flags and two Importar flags are forwarded unchanged; what
                // each removes or imports is decided inside the service.
                _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalEntradaDadosImportar", (empresaId, forPersonalId, parametroHub) =>
                {
                    Task.Run(async () =>
                    {
                        await _entradaDadoAppService.Importar(
                            _hubConnection,
                            forPersonalId,
                            parametroHub.LojasId,
                            Convert.ToDateTime(parametroHub.Periodo.ToShortDateString()),
                            parametroHub.ExcluirDadoImportado,
                            parametroHub.ExcluirDadoPlanilha,
                            parametroHub.ExcluirDadoDigitado,
                            parametroHub.ImportarGerencial,
                            parametroHub.ImportarFinanceiro);
                    });
                });

                // Uses the same Exportar of the budget service, passing only ExcluirDadoPlanilha
                // from the delete flags.
                _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalBalanceteSintetico", (empresaId, forPersonalId, parametroHub) =>
                {
                    Task.Run(async () =>
                    {
                        await _orcamentoAppService.Exportar(
                            _hubConnection,
                            forPersonalId,
                            parametroHub.LojasId,
                            Convert.ToDateTime(parametroHub.Periodo.ToShortDateString()),
                            parametroHub.ExcluirDadoPlanilha);
                    });
                });

                // Maps the hub filter onto the service's own filter: MercadologicoId becomes
                // MercadologicosId and SaldoUltimoMes becomes CalculaSaldoMesAnterior.
                _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalLimiteCompra", (empresaId, forPersonalId, parametroHub) =>
                {
                    Task.Run(async () =>
                    {
                        // Both range ends are trimmed to midnight with the same short-date round
                        // trip as the period in the other handlers.
                        var filter = new LimiteCompraExportarFilter()
                        {
                            LojasId = parametroHub.LojasId,
                            MercadologicosId = parametroHub.MercadologicoId,
                            DataInicial = Convert.ToDateTime(parametroHub.DataInicial.ToShortDateString()),
                            DataFinal = Convert.ToDateTime(parametroHub.DataFinal.ToShortDateString()),
                            LimitePorLoja = parametroHub.LimitePorLoja,
                            CalculaSaldoMesAnterior = parametroHub.SaldoUltimoMes
                        };

                        await _limiteCompraAppService.Exportar(
                            _hubConnection,
                            forPersonalId,
                            filter);
                    });
                });

                // Sends three replies in a fixed order, by store, by merchandise level and by
                // payment type, each for the local current date; each query is waited for and sent
                // before the next one starts.
                _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalGetPdvHoje", (empresaId, forPersonalId, parametroHub) =>
                {
                    Task.Run(async () =>
                    {
                        // Result blocks this background task until the query ends; an exception
                        // here stops the later two replies from being sent.
                        var pdvHojeLoja = _vendaPdvHojeAppService.VendaPdvPorLoja(_hubConnection, forPersonalId, parametroHub.LojasId, parametroHub.MercadologicoId, DateTime.Today).Result;
                        await _hubConnection.InvokeAsync(
                            "ReturnClientPdvHojeLoja",
                            forPersonalId,
                            pdvHojeLoja);

                        var pdvHojeMercadologico = _vendaPdvHojeAppService.VendaPdvPorMercadologico(_hubConnection, forPersonalId, parametroHub.LojasId, parametroHub.MercadologicoId, DateTime.Today).Result;
                        await _hubConnection.InvokeAsync(
                            "ReturnClientPdvHojeMercadologico",
                            forPersonalId,
                            pdvHojeMercadologico);

                        // This breakdown takes no merchandise filter, only stores and the date.
                        var pdvHojeFinalizadora = _vendaPdvHojeAppService.VendaPdvPorFinalizadora(_hubConnection, forPersonalId, parametroHub.LojasId, DateTime.Today).Result;
                        await _hubConnection.InvokeAsync(
                            "ReturnClientPdvHojeFinalizadora",
                            forPersonalId,
                            pdvHojeFinalizadora);
                    });
                });

                // Passes the filter through unchanged and returns the reports object under
                // ReturnClientAnalitycsHub.
                _hubConnection.On<int, string, AnalyticsHubFilter>("ExecTerminalAnalitycsHub", (empresaId, forPersonalId, filter) =>
                {
                    Task.Run(async () =>
                    {
                        var analitycs = _analyticsAppService.GetReports(_hubConnection, forPersonalId, filter).Result;
                        await _hubConnection.InvokeAsync(
                            "ReturnClientAnalitycsHub",
                            forPersonalId,
                            analitycs);
                    });
                });

                // Fire-and-forget: the connect and any retries run on their own, and this method
                // returns without waiting for them.
                HubTerminalConnecting();

                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);
            }
        }

        /// <summary>
        /// One connect attempt: on success registers the terminal, on failure schedules a retry,
        /// and logs the resulting state either way.
        /// </summary>
        private async void HubTerminalConnecting()
        {
            try
            {
                // Throws while the hub is unreachable, which sends control to the catch and so
                // into the retry loop.
                await _hubConnection.StartAsync();

                if (_hubConnection.State == HubConnectionState.Connected)
                {
                    // Runs after every successful connect, retries included, so the hub always
                    // gets the current ConnectionId.
                    HubTerminalRegister();
                }
            }
            catch (Exception)
            {
                // Together with HubTerminalReconnecting this forms a loop: fail, wait one second,
                // try again, with no attempt limit.
                HubTerminalReconnecting();
            }
            finally
            {
                // Runs after success and failure alike, so each attempt leaves one Conectado or
                // Aguardando line in the log.
                HubTerminalStatus();
            }
        }

        /// <summary>
        /// Waits one second and then makes another connect attempt; called from the Closed event
        /// and from failed attempts.
        /// </summary>
        private async void HubTerminalReconnecting()
        {
            try
            {
                // With a one second pause, a hub that stays down yields roughly one attempt and
                // one status log line per second.
                await Task.Delay(1000);
                HubTerminalConnecting();
            }
            catch (Exception)
            {
                HubTerminalReconnecting();
            }
        }

        /// <summary>
        /// Announces this terminal to the hub after a connect: first the company state, then a time
        /// log entry naming this connection.
        /// </summary>
        private async void HubTerminalRegister()
        {
            try
            {
                // PersonalId is the access key, and UltimaConexao uses UTC time while the status
                // log lines use local time.
                TimeLogHub logHub = new TimeLogHub()
                {
                    EmpresaId = Parameters.EmpresaId,
                    ConnectionId = _hubConnection.ConnectionId!,
                    PersonalId = Parameters.Chave!,
                    Dispositivo = EDeviceType.Terminal,
                    Versao = UpdateApp.GetVersion(),
                    UltimaConexao = DateTime.UtcNow
                };

                // The two invocations are awaited in order; if the first throws, the time log
                // entry is not sent and the error is only logged.
                await _hubConnection.InvokeAsync("TerminalState", Parameters.EmpresaId);
                await _hubConnection.InvokeAsync("RegisterTimeLogHub", logHub);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds environment, company, store and distribution-center lists and the mapped
        /// settings in Parameters. Returns true only when the key lookup and company call succeed
        /// and the settings call returns at least one row. Called at startup and by the
        /// ExecTerminalRestartParameters hub command.
        /// </summary>
        private async Task<bool> HubTerminalParameters()
        {
            try
            {
                // The null-forgiving operator assumes a key is set; both callers reach here only
                // after a key has been used to log in.
                var key = await _empresaKeyAppService.Get(Parameters.Chave!);
                if (key.IsSuccess)
                {
                    // A failed key lookup skips everything below without a log line and falls
                    // through to return false.
                    Parameters.Ambiente = key.Value.Ambiente;
                    Parameters.EmpresaId = key.Value.EmpresaId;
                    // Both lists are cleared before being refilled, so repeated calls do not
                    // duplicate ids; if the company call then fails, they stay empty.
                    Parameters.LojasId.Clear();
                    Parameters.CDsId.Clear();

                    var empresasLojas = await _empresaAppService.Get();
                    if (empresasLojas.IsSuccess)
                    {
                        foreach (var loja in empresasLojas.Value)
                        {
                            // Sorts each entry by its Tipo code: the first four codes go to the
                            // store list, the next two to the distribution-center list, and any
                            // other code is left out of both.
                            switch (loja.Tipo)
                            {
                                case "C":
                                case "D":
                                case "E":
                                case "L":
                                    Parameters.LojasId.Add(loja.LojaId);
                                    break;

                                case "X":
                                case "K":
                                    Parameters.CDsId.Add(loja.LojaId);
                                    break;
                            }
                        }

                        // The id lists are joined into text for the log by
                        // Conversion.ListIntToString.
                        _logger.LogInformation("==" + $"Loja(s) selecionada(s): {Conversion.ListIntToString(Parameters.LojasId)}");
                        _logger.LogInformation("==" + $"CD(s) selecionado(s): {Conversion.ListIntToString(Parameters.CDsId)}");
                    }
                    else
                    {
                        _logger.LogCritical("==" + $"Lojas/CDs: {empresasLojas.Message}");
                        return false;
                    }

                    // Settings are fetched only after stores and distribution centers loaded; any
                    // failure above returns before this call.
                    var settingRemoto = await _settingAppService.Get();

                    if (settingRemoto.IsSuccess)
                    {
                        // A successful call with zero rows skips the mapping and returns false
                        // without logging, so SettingsStatus keeps whatever value it already had.
                        if (settingRemoto.Value.Count > 0)
                        {
                            var settings = settingRemoto.Value;

                            // Overwrites the EmpresaId taken from the key lookup with the first
                            // setting row's company id.
                            Parameters.EmpresaId = settings.Select(x => x.EmpresaId).FirstOrDefault();
                            // Each parameter is looked up by its setting Id; a missing Id gives
                            // null from FirstOrDefault, and string fields then hold null.
                            Parameters.MatrizId = settings.Where(x => x.Id == 0).Select(x => x.Valor).FirstOrDefault();
                            Parameters.DreTipoDataPagarFornecedor = settings.Where(x => x.Id == 4).Select(x => x.Valor).FirstOrDefault();
                            // Convert.ToInt32 of a null string gives 0, so a missing level setting
                            // becomes 0 rather than throwing; a non-numeric value throws and is
                            // caught below.
                            Parameters.MercadologicoNivel = Convert.ToInt32(settings.Where(x => x.Id == 5).Select(x => x.Valor).FirstOrDefault());
                            Parameters.MonComprasPedidoNotaFiscal = settings.Where(x => x.Id == 6).Select(x => x.Valor).FirstOrDefault();
                            // Yes/no settings are true only for an exact S; a missing row, lower
                            // case or any other text gives false.
                            Parameters.MonComprasNotaFiscalSaida = settings.Where(x => x.Id == 7).Select(x => x.Valor).FirstOrDefault() == "S";
                            Parameters.DreSituacaoNFe = settings.Where(x => x.Id == 8).Select(x => x.Valor).FirstOrDefault();
                            Parameters.TipoRecebivelDinheiro = settings.Where(x => x.Id == 9).Select(x => x.Valor).FirstOrDefault();
                            Parameters.DrfTipoDataGeral = settings.Where(x => x.Id == 10).Select(x => x.Valor).FirstOrDefault();
                            Parameters.DreCustoPadrao = settings.Where(x => x.Id == 12).Select(x => x.Valor).FirstOrDefault();
                            Parameters.DreDetalhaORs = settings.Where(x => x.Id == 13).Select(x => x.Valor).FirstOrDefault() == "S";
                            Parameters.TipoRecebivelCarteiraDigital = settings.Where(x => x.Id == 14).Select(x => x.Valor).FirstOrDefault();
                            Parameters.IgnorarIdTipoMotivoPerda = settings.Where(x => x.Id == 15).Select(x => x.Valor).FirstOrDefault();
                            Parameters.IgnorarIdTipoMotivoQuebra = settings.Where(x => x.Id == 16).Select(x => x.Valor).FirstOrDefault();
                            Parameters.IgnorarIdTipoConsumo = settings.Where(x => x.Id == 17).Select(x => x.Valor).FirstOrDefault();
                            Parameters.DreDetalhaPerda = settings.Where(x => x.Id == 18).Select(x => x.Valor).FirstOrDefault() == "S";
                            Parameters.DreDetalhaQuebra = settings.Where(x => x.Id == 19).Select(x => x.Valor).FirstOrDefault() == "S";
                            Parameters.DreDetalhaConsumo = settings.Where(x => x.Id == 20).Select(x => x.Valor).FirstOrDefault() == "S";

                            // The timer's work only runs while this flag is true, so a failed
                            // first load keeps the sync loop idle.
                            Parameters.SettingsStatus = true;
                            _logger.LogInformation("==" + "Parâmetros baixados com sucesso");
                            return true;
                        }
                    }
                    else
                    {
                        // Only a failed settings call is logged here; this path then returns
                        // false.
                        _logger.LogCritical("==" + $"Parâmetros: {settingRemoto.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);
            }

            // Reached on every failed path, including exceptions, which are logged by message
            // only.
            return false;
        }

        /// <summary>
        /// Logs whether the hub connection is connected, stamped with local time; called after each
        /// connect attempt.
        /// </summary>
        private void HubTerminalStatus()
        {
            try
            {
                if (_hubConnection.State == HubConnectionState.Connected)
                {
                    _logger.LogInformation($"==HubTerminal: Conectado ({DateTime.Now})");
                }
                else
                {
                    _logger.LogWarning($"==HubTerminal: Aguardando Conexão... ({DateTime.Now})");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Creates and starts the repeating sync timer, but only when startup set
        /// Parameters.IniciarSincronizador.
        /// </summary>
        protected void ConfigurarSincronizador()
        {
            try
            {
                if (Parameters.IniciarSincronizador)
                {
                    // Parameters.Tempo is read as minutes: a value of 5 gives 5 × 60000 = 300000
                    // ms between ticks.
                    _timer = new System.Timers.Timer(Parameters.Tempo * 60000);
                    _timer.Elapsed += SincronizadorEventos;
                    // AutoReset keeps the timer firing; a long run does not overlap the next tick
                    // because the handler stops the timer while it works.
                    _timer.AutoReset = true;
                    _timer.Enabled = true;

                    _logger.LogInformation("==Sincronizador: Em Execução");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Timer tick: replays the transaction log entries returned for the current time into the
        /// services, one by one in the order received. Stops the timer during the run and always
        /// restarts it at the end, so the next interval counts from when this run finishes.
        /// </summary>
        private async void SincronizadorEventos(Object? source, ElapsedEventArgs e)
        {
            try
            {
                // The body runs on the thread pool and is awaited here, so any exception inside
                // reaches the catch below.
                var tarefa = Task.Run(async () =>
                {
                    // A tick does nothing while a run is marked active or before settings have
                    // loaded.
                    if (!Parameters.IsRunning && Parameters.SettingsStatus)
                    {
                        // When the database check fails, the tick does no work and the timer
                        // simply keeps running.
                        bool conected = _dataBaseTest.IsConnection();

                        if (conected)
                        {
                            // Stopping the timer before setting IsRunning keeps a second tick from
                            // starting while this one processes.
                            _timer!.Stop();
                            Parameters.IsRunning = true;

                            // Returns the log rows to process; an empty result ends the run
                            // without changing DataUltimaSync.
                            var logsTransacao = await _logTransacaoAppService.BuscarPor(DateTime.Now);
                            if (logsTransacao.Count > 0)
                            {
                                // Turns false only when an include or update fails; delete
                                // failures are only logged and do not change it.
                                bool resultadoSincronizacao = true;

                                foreach (var item in logsTransacao)
                                {
                                    // Each known form id sends the row to one service; rows with
                                    // any other form id pass through the default case and still
                                    // advance DataUltimaSync.
                                    switch (item.Id_Formulario)
                                    {
                                        case 32:
                                            // Transaction types 0 and 1 both re-read the record
                                            // and upsert it; type 2 marks it with E; any other
                                            // type does nothing.
                                            if (item.Id_TipoTransacao == 0 || item.Id_TipoTransacao == 1)
                                            {
                                                // An empty lookup result is not a failure: nothing
                                                // is upserted and the loop moves on.
                                                var mercadologico = await _mercadologicoAppService.BuscarPor((int)item.Referencia);
                                                if (mercadologico.Count > 0)
                                                {
                                                    var resultado = await _mercadologicoAppService.IncluirAlterar(mercadologico);

                                                    if (!resultado)
                                                    {
                                                        await _logAppService.Registrar(9932, $"Mercadológico ID: {item.Referencia}, não sincronizado.");
                                                        resultadoSincronizacao = false;
                                                    }
                                                }
                                            }
                                            else if (item.Id_TipoTransacao == 2)
                                            {
                                                // A failed update here is logged with the same
                                                // routine code as the upsert failure but does not
                                                // stop the loop.
                                                if (!await _mercadologicoAppService.Atualizar((int)item.Referencia, "E"))
                                                {
                                                    await _logAppService.Registrar(9932, $"Mercadológico ID: {item.Referencia}, não excluido.");
                                                }
                                            }
                                            break;

                                        // Commercial data is handled per store with the row's
                                        // reference and transaction type; its result is not
                                        // checked.
                                        case 144:
                                            await _monitoramentoAppService.DadosComerciais(item.Id_Loja, item.Referencia, item.Id_TipoTransacao);
                                            break;

                                        // Financial data takes only the store id.
                                        case 995:
                                            await _monitoramentoAppService.DadosFinanceiros(item.Id_Loja);
                                            break;

                                        case 178:
                                            // Same include, update and delete pattern as the first
                                            // case, routed to the entry-type service and logged
                                            // under its own routine code.
                                            if (item.Id_TipoTransacao == 0 || item.Id_TipoTransacao == 1)
                                            {
                                                var entrada = await _tipoEntradaAppService.BuscarPor((int)item.Referencia);
                                                if (entrada.Count > 0)
                                                {
                                                    var resultado = await _tipoEntradaAppService.IncluirAlterar(entrada);

                                                    if (!resultado)
                                                    {
                                                        await _logAppService.Registrar(99178, $"Tipo Entrada ID: {item.Referencia}, não sincronizado.");
                                                        resultadoSincronizacao = false;
                                                    }
                                                }
                                            }
                                            else if (item.Id_TipoTransacao == 2)
                                            {
                                                if (!await _tipoEntradaAppService.Excluir((int)item.Referencia))
                                                {
                                                    await _logAppService.Registrar(99178, $"Tipo Entrada ID: {item.Referencia}, não excluido.");
                                                }
                                            }
                                            break;

                                        case 180:
                                            // Same pattern again, routed to the exit-type service.
                                            if (item.Id_TipoTransacao == 0 || item.Id_TipoTransacao == 1)
                                            {
                                                var saida = await _tipoSaidaAppService.BuscarPor((int)item.Referencia);
                                                if (saida.Count > 0)
                                                {
                                                    var resultado = await _tipoSaidaAppService.IncluirAlterar(saida);

                                                    if (!resultado)
                                                    {
                                                        await _logAppService.Registrar(99180, $"Tipo Saida ID: {item.Referencia}, não sincronizado.");
                                                        resultadoSincronizacao = false;
                                                    }
                                                }
                                            }
                                            else if (item.Id_TipoTransacao == 2)
                                            {
                                                if (!await _tipoSaidaAppService.Excluir((int)item.Referencia))
                                                {
                                                    await _logAppService.Registrar(99180, $"Tipo Saida ID: {item.Referencia}, não excluido.");
                                                }
                                            }
                                            break;

                                        case 9988:
                                            // Renews authentication with the stored key while the
                                            // loop runs, using the same login shape as at startup.
                                            var loginDTO = new LoginKeyDTO()
                                            {
                                                Chave = Parameters.Chave!,
                                                SecurityKey = "YOUR_SECURITY_KEY",
                                                DeviceCode = (int)EDeviceType.Terminal
                                            };

                                            var token = await _accountAppService.Login(loginDTO);
                                            if (token.IsSuccess)
                                            {
                                                await _authProvider.Login(token.Value);
                                                // Stopping the hub fires its Closed event, which
                                                // starts the reconnect loop; the new connection then
                                                // asks the auth provider for the renewed token.
                                                await _hubConnection.StopAsync();
                                            }
                                            else
                                            {
                                                _logger.LogError("==" + "Renovação da Autenticação falhou " + token.Message);
                                                if (token.StatusCode == HttpStatusCode.Unauthorized)
                                                {
                                                    // As at startup, a rejected key ends the process;
                                                    // other login failures only log and the loop goes
                                                    // on.
                                                    Environment.Exit(0);
                                                }
                                            }

                                            break;

                                        case 9989:
                                            // Checks for an update only when updates are enabled,
                                            // the internet is reachable and the system is 64-bit
                                            // Windows.
                                            if (Parameters.Update && InternetCommands.ConnectionState() && OperatingSystem.IsWindows() && Environment.Is64BitOperatingSystem)
                                            {
                                                if (UpdateApp.Check())
                                                {
                                                    await _logAppService.Incluir(
                                                        new Log()
                                                        {
                                                            Id_Rotina = 9989,
                                                            DataHora = DateTime.Now,
                                                            Descricao = "LORDETRA Sync - Update executado."
                                                        });

                                                    // A log row is written before running the update, so
                                                    // the attempt is recorded even if Run ends the
                                                    // process.
                                                    await _updateAppService.Run();
                                                }
                                            }
                                            break;

                                        default:
                                            break;
                                    }

                                    // A failed upsert ends the loop before DataUltimaSync moves,
                                    // so it keeps the time of the last row fully processed and
                                    // later rows are not reached in this run.
                                    if (!resultadoSincronizacao)
                                    {
                                        break;
                                    }

                                    // Advances after each handled row, so after a run of three
                                    // rows with no failure it holds the third row's DataHora.
                                    Parameters.DataUltimaSync = item.DataHora;
                                }
                            }
                        }
                    }
                });
                await tarefa;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);
            }
            finally
            {
                // Runs on every path, including ticks that did no work and runs that threw, so the
                // flag is cleared and the timer restarted.
                Parameters.IsRunning = false;
                _timer!.Start();
            }
        }

        /// <summary>
        /// Releases the shared static timer; the hub connection is not stopped or disposed here.
        /// </summary>
        public void Dispose()
        {
            _timer?.Dispose();
        }
    }
}
