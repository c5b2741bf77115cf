/*
 * Runs as a hosted background service. On start it lets only a single process of this program
 * continue, runs setup, logs in with a stored key and loads company, store and setting values into
 * the static Parameters holder. It then opens a SignalR hub connection and starts a periodic
 * synchronization timer. Each hub handler runs its work on a thread-pool task and sends results
 * back to the requesting client id through InvokeAsync. When the connection closes, a retry loop
 * tries again every second and registers the terminal once connected. Each timer tick reads
 * pending transaction-log entries and sends each one to the app service chosen by its form id.
 */
using Sync.AppServices.Configs;
using Sync.AppServices.Interfaces;
using Sync.Master.DTOs;
using LogTransacaoDTO = Sync.Master.DTOs.LogTransacaoDTO;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Providers;
using Sync.Utils;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Domain.Dtos.Controller;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Filters;
using Pelrifen.Domain.Utils;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Sync.HostedServices;
/// <summary>
/// The host calls StartAsync and StopAsync through IHostedService, and Dispose releases the static
/// timer when the container is torn down.
/// </summary>
public class MainHostedService : IHostedService, IDisposable
{
    /// <summary>
    /// Built once in HubTerminalStart and shared by every handler. It is also passed to app
    /// services so they can push messages to the requesting client themselves.
    /// </summary>
    private HubConnection _hubConnection;
    /// <summary>
    /// Static, so it is shared by every instance. It is created only in ConfigurarSincronizador,
    /// stopped while a synchronization run is working and restarted in the finally block of
    /// SincronizadorEventos.
    /// </summary>
    private static Timer _timer;
    private readonly IAuthorizeProvider _authProvider;
    private readonly IAccountAppService _accountAppService;
    private readonly IAnalyticsAppService _analyticsAppService;
    private readonly IControllerAppService _controllerAppService;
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
    private readonly IDataBaseTestRepository _dataBaseTest;
    private readonly ILogger<MainHostedService> _logger;

    /// <summary>
    /// Only stores the injected services. All startup work happens in StartAsync, so construction
    /// has no side effects.
    /// </summary>
    public MainHostedService(IAuthorizeProvider authProvider,
        IAccountAppService accountAppService,
        IAnalyticsAppService analitycsAppService,
        IEmpresaAppService empresaAppService,
        IEmpresaKeyAppService empresaKeyAppService,
        IEntradaDadoAppService entradaDadoAppService,
        IImplantacaoAppService implantacaoAppService,
        ILimiteCompraAppService limiteCompraAppService,
        ILogTransacaoAppService logTransacaoAppService,
        ILogAppService logAppService,
        IMercadologicoAppService mercadologicoAppService,
        IMonitoramentoAppService monitoramentoAppService,
        IOrcamentoAppService orcamentoAppService,
        ISettingAppService settingAppService,
        ITipoEntradaAppService tipoEntradaAppService,
        ITipoSaidaAppService tipoSaidaAppService,
        ITokenAppService tokenAppService,
        IVendaPdvHojeAppService vendaPdvHojeAppService,
        IUpdateAppService updateAppService,
        IDataBaseTestRepository dataBaseTest,
        ILogger<MainHostedService> logger,
        IConsistenciaAppService consistenciaAppService,
        IControllerAppService controllerAppService
       )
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
        _controllerAppService = controllerAppService;
    }

    public async Task StartAsync(CancellationToken cancellationToken)
    {
        try
        {
            // Counts running processes that have this process's name, including the current one. A
            // value of 1 means no other copy is running. A second launch sees 2 and takes the else
            // branch, which ends that process with exit code 0.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length == 1)
            {
                // When Atualizar reports true, the cached version is read again so later logs and
                // hub replies report the current value.
                if (await _implantacaoAppService.Atualizar())
                {
                    Parameters.Version = UpdateApp.GetVersion();
                }
                _logger.LogInformation($"==Iniciando LORDETRA Sync360 v{UpdateApp.GetVersion()}");
                _logger.LogInformation(InternetCommands.ConnectionState() ? "==Internet Online" : "==Internet Offline");
                _logger.LogInformation($"==Idioma {CultureInfo.CurrentCulture.Name}");
                // The hub connection and timer are set up only when login and parameter loading
                // both succeed. Otherwise the service stays started but does nothing.
                if (await IniciarConfigurarServicos())
                {
                    // HubTerminalStart starts the connection through an async void call that is
                    // not awaited. ConfigurarSincronizador therefore runs even while the hub is
                    // still connecting or retrying.
                    await HubTerminalStart();
                    ConfigurarSincronizador();
                }
            }
            else
            {
                Environment.Exit(0);
            }
        }
        catch (Exception error)
        {
            // Only the message is logged. The delay honors the host's token, so cancelling during
            // the wait throws out of StartAsync.
            _logger.LogError(error.Message);
            await Task.Delay(5000, cancellationToken);
        }
    }

    /// <summary>
    /// Only logs. The hub connection is left as is, and the timer is released in Dispose, not here.
    /// </summary>
    public async Task StopAsync(CancellationToken cancellationToken)
    {
        try
        {
            _logger.LogWarning("==LORDETRA Sync360 Encerrado==");
        }
        catch (Exception e)
        {
            _logger.LogError(e.Message);
            await Task.Delay(5000, cancellationToken);
        }
    }

    /// <summary>
    /// Returns true only when login succeeds and HubTerminalParameters loads stores and settings.
    /// Every other path ends in false or in process exit.
    /// </summary>
    private async Task<bool> IniciarConfigurarServicos()
    {
        try
        {
            // When StepByStep is below 3, Iniciar runs first, and a false result stops startup
            // before any login attempt.
            if (Parameters.StepByStep < 3)
            {
                if (!await _implantacaoAppService.Iniciar())
                {
                    return false;
                }
            }

            // The key is read from the token store only when none is set yet. If Buscar returns
            // null, the key stays null and the else branch logs a critical message.
            if (Parameters.Chave == null)
            {
                var token = await _tokenAppService.Buscar();

                if (token != null)
                {
                    Parameters.Chave = token.Chave;
                }
            }
            
            if (Parameters.Chave != null)
            {
                // The token-renewal case in SincronizadorEventos builds the same DTO with the same
                // fields, so a change to login data must be made in both places.
                var loginInputDTO = new LoginKeyDTO
                {
                    Chave = Parameters.Chave,
                    SecurityKey = "YOUR_SECURITY_KEY",
                    DeviceCode = 7
                };

                var response = await _accountAppService.Login(loginInputDTO);

                if (response.IsSuccess)
                {
                    // The token is kept in the auth provider. The hub's AccessTokenProvider reads
                    // it later, so login must finish before HubTerminalStart runs.
                    await _authProvider.Login(response.Value);
                    _logger.LogInformation("==Autenticado com Sucesso");
                    // IniciarSincronizador is set only here, after parameters load.
                    // ConfigurarSincronizador checks it before creating the timer.
                    if (await HubTerminalParameters())
                    {
                        Parameters.IniciarSincronizador = true;
                        Parameters.Version = UpdateApp.GetVersion();
                        // Version and VersionUpdate are the values sent back to clients by the
                        // ExecTerminalVersion handler.
                        Parameters.VersionUpdate = UpdateApp.Check();
                        return true;
                    }
                }
                else
                {
                    _logger.LogCritical($"==Autenticação Recusada: {response.Message}");
                    // An Unauthorized answer ends the process. Any other failed status falls
                    // through to return false.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        Environment.Exit(0);
                    }
                }
            }
            else
            {
                _logger.LogCritical("==Verifique as configurações de acesso ao banco de dados e a chave de acesso remoto.");
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e.Message);
            // Any exception during setup, including one thrown by HubTerminalParameters' callers
            // or by login, ends the process with exit code 0.
            Environment.Exit(0);
        }

        // The default of bool is false.
        return default;
    }

    /// <summary>
    /// Builds the hub connection with the MessagePack protocol, maps each remote command name to a
    /// handler, then starts the first connection attempt. Each handler ignores the empresaId
    /// argument and replies to the client id it received.
    /// </summary>
    private async Task HubTerminalStart()
    {
        
        try
        {
            // Configuração do cliente SignalR
            var urlHubTerminalSignalR = Config.HubServicesUrl;
            _hubConnection = new HubConnectionBuilder()

             .WithUrl(urlHubTerminalSignalR, opt =>
             {
                 // Wraps the token currently held by the auth provider in a completed task. It is
                 // read on each connection attempt, so a token renewed by the 9988 case is used on
                 // the next reconnect.
                 opt.AccessTokenProvider = () => Task.FromResult(_authProvider.GetAuthenticationTokenAsync());
             })
             .AddMessagePackProtocol()
                    .Build();
                 // Every close starts the retry loop. This is how the StopAsync call in the
                 // token-renewal case leads to a new connection that uses the new token.
                 _hubConnection.Closed += error =>
                 {
                     HubTerminalReconnecting();
                     return Task.CompletedTask;
                 };
            #region HubTerminal ExecTerminal
            
            _hubConnection.On<string>("ExecTerminalVersion", (toPersonalId) =>
            {
                // The state is captured before the task starts, so the reply carries the state as
                // it was when the command arrived.
                var status = _hubConnection.State.ToString();

                // The task is started and not awaited, so the hub callback returns at once. An
                // exception inside the task is not logged here.
                Task.Run(async () =>
                {
                    await _hubConnection.InvokeAsync("ReturnClientTerminalVersion", toPersonalId, status, Parameters.Version, Parameters.VersionUpdate);
                });
            });

            // ExecTerminalRestartParameters
            _hubConnection.On<string>("ExecTerminalRestartParameters", (toPersonalId) =>
            {
                Task.Run(async () =>
                {                    
                    // Reloads stores and settings into Parameters. No reply is sent to the caller,
                    // and a false result is ignored.
                    await HubTerminalParameters();
                });
            });

            // ExecTerminalGetLojas
            _hubConnection.On<int, string>("ExecTerminalGetLojas", (empresaId, forPersonalId) =>
            {
                Task.Run(async () =>
                {
                    // Replies with the result of Buscar for the company's stores.
                    var listaLojas = await _empresaAppService.Buscar();
                    await _hubConnection.InvokeAsync("ReturnClientGetLojas", forPersonalId, listaLojas);
                });
            });

            // ExecTerminalGetLogTransacao
            _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalGetLogTransacao", (empresaId, forPersonalId, parametroHub) =>
            {
                Task.Run(async () =>
                {
                    // Returns log entries between DataInicial and DataFinal from the filter, as
                    // given, without dropping the time part.
                    var logTransacao = await _logTransacaoAppService.BuscarPor(parametroHub.DataInicial, parametroHub.DataFinal);
                    await _hubConnection.InvokeAsync("ReturnClientGetLogTransacao", forPersonalId, logTransacao);
                });
            });
            
            // ExecTerminalGetConsistenciaPdv
            _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalGetConsistenciaPdv", (empresaId, forPersonalId, parametroHub) =>
            {
                Task.Run(async () =>
                {
                    // Same pattern as the log query, using the consistency service over the
                    // filter's date range.
                    var consistenciPdv = await _consistenciaAppService.BuscarPor(parametroHub.DataInicial,parametroHub.DataFinal);
                    await _hubConnection.InvokeAsync("ReturnClientGetConsistenciaPdv", forPersonalId, consistenciPdv);
                });
            });

            // ExecTerminalMercadologicoSincronizar
            _hubConnection.On<int, string>("ExecTerminalMercadologicoSincronizar", (empresaId, forPersonalId) =>
            {
                Task.Run(async () =>
                {
                    // The service gets the connection and requester id, so any progress or result
                    // messages are sent by the service itself.
                    await _mercadologicoAppService.Sincronizar(_hubConnection, forPersonalId);
                });
            });

            _hubConnection.On<int, string>("ExecTerminalTipoEntradaSaidaSincronizar", (empresaId, forPersonalId) =>
            {
                Task.Run(async () =>
                {
                    // Entry types are synchronized before exit types, one after the other. An
                    // exception in the first one skips the second.
                    await _tipoEntradaAppService.Sincronizar(_hubConnection, forPersonalId);
                    await _tipoSaidaAppService.Sincronizar(_hubConnection, forPersonalId);
                });
            });

            // ExecTerminalOrcamentoCalcular
            _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalOrcamentoCalcular", (empresaId, forPersonalId, parametroHub) =>
            {
                Task.Run(async () =>
                {
                    // Convert.ToDateTime(Periodo.ToShortDateString()) drops the time by passing
                    // the date through the current culture's short date format. For example, a
                    // Periodo of 14:30 on a given day becomes midnight of that same day. The same
                    // conversion is used by the handlers below.
                    await _orcamentoAppService.Calcular(_hubConnection, forPersonalId,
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

            // ExecTerminalOrcamentoPreCalculo
            _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalOrcamentoPreCalculo", (empresaId, forPersonalId, parametroHub) =>
            {
                Task.Run(async () =>
                {
                    // Only the first entry of LojasId is used. An empty list passes the default
                    // value of its element type.
                    var orcPreCalc = await _orcamentoAppService.PreCalculo(_hubConnection, forPersonalId,
                        parametroHub.LojasId.FirstOrDefault(),
                        Convert.ToDateTime(parametroHub.Periodo.ToShortDateString()));

                    await _hubConnection.InvokeAsync("ReturnClientOrcamentoPreCalculo", forPersonalId, orcPreCalc);
                });
            });

            // ExecTerminalMonitoramentoSincronizar
            _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalMonitoramentoSincronizar", (empresaId, forPersonalId, parametroHub) =>
            {
                Task.Run(async () =>
                {
                    // Sends the stores, the period date and the two flags that choose commercial
                    // and financial synchronization.
                    await _monitoramentoAppService.Sincronizar(_hubConnection, forPersonalId,
                        parametroHub.LojasId,
                        Convert.ToDateTime(parametroHub.Periodo.ToShortDateString()),
                        parametroHub.SincronizarComercial,
                        parametroHub.SincronizarFinanceiro);
                });
            });

            // ExecTerminalEntradaDadosImportar
            _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalEntradaDadosImportar", (empresaId, forPersonalId, parametroHub) =>
            {
                Task.Run(async () =>
                {
                    // Import runs for the listed stores and period. The three Excluir flags and
                    // the two Importar flags are passed through unchanged.
                    await _entradaDadoAppService.Importar(_hubConnection, forPersonalId,
                        parametroHub.LojasId,
                        Convert.ToDateTime(parametroHub.Periodo.ToShortDateString()),
                        parametroHub.ExcluirDadoImportado,
                        parametroHub.ExcluirDadoPlanilha,
                        parametroHub.ExcluirDadoDigitado,
                        parametroHub.ImportarGerencial,
                        parametroHub.ImportarFinanceiro);
                });
            });

            // ExecTerminalBalanceteSintetico
            _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalBalanceteSintetico", (empresaId, forPersonalId, parametroHub) =>
            {
                Task.Run(async () =>
                {
                    // The Exportar call receives only the ExcluirDadoPlanilha flag besides the
                    // stores and period.
                    await _orcamentoAppService.Exportar(_hubConnection, forPersonalId,
                        parametroHub.LojasId,
                        Convert.ToDateTime(parametroHub.Periodo.ToShortDateString()),
                        parametroHub.ExcluirDadoPlanilha);
                });
            });
            
            _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalLimiteCompra", (empresaId, forPersonalId, parametroHub) =>
            {
                Task.Run(async () =>
                {
                    // Both bounds are reduced to their date part. SaldoUltimoMes is mapped to
                    // CalculaSaldoMesAnterior, and MercadologicoId to MercadologicosId.
                    var filter = new LimiteCompraExportarFilter
                    {
                        LojasId = parametroHub.LojasId,
                        MercadologicosId = parametroHub.MercadologicoId,
                        DataInicial = Convert.ToDateTime(parametroHub.DataInicial.ToShortDateString()),
                        DataFinal = Convert.ToDateTime(parametroHub.DataFinal.ToShortDateString()),
                        LimitePorLoja = parametroHub.LimitePorLoja,
                        CalculaSaldoMesAnterior = parametroHub.SaldoUltimoMes
                    };

                    await _limiteCompraAppService.Exportar(_hubConnection, forPersonalId, filter);
                });
            });

            _hubConnection.On<int, string, ParametroHubFilter>("ExecTerminalGetPdvHoje", (empresaId, forPersonalId, parametroHub) =>
            {
                Task.Run(async () =>
                {
                    // The three queries run one after another, each blocking on .Result. Each
                    // result is sent as its own message right after it is ready, so the client
                    // receives store, then category, then payment-method data. All three use
                    // DateTime.Today, whatever dates the filter holds.
                    var pdvHojeLoja = _vendaPdvHojeAppService.VendaPdvPorLoja(_hubConnection, forPersonalId,
                        parametroHub.LojasId,
                        parametroHub.MercadologicoId,
                        DateTime.Today).Result;

                    await _hubConnection.InvokeAsync("ReturnClientPdvHojeLoja", forPersonalId, pdvHojeLoja);

                    var pdvHojeMercadologico = _vendaPdvHojeAppService.VendaPdvPorMercadologico(_hubConnection, forPersonalId,
                        parametroHub.LojasId,
                        parametroHub.MercadologicoId,
                        DateTime.Today).Result;

                    await _hubConnection.InvokeAsync("ReturnClientPdvHojeMercadologico", forPersonalId, pdvHojeMercadologico);

                    var pdvHojeFinalizadora = _vendaPdvHojeAppService.VendaPdvPorFinalizadora(_hubConnection, forPersonalId,
                        parametroHub.LojasId,
                        DateTime.Today).Result;

                    await _hubConnection.InvokeAsync("ReturnClientPdvHojeFinalizadora", forPersonalId, pdvHojeFinalizadora);
                });
            });

            _hubConnection.On<int, string, AnalyticsHubFilter>("ExecTerminalAnalitycsHub", (empresaId, forPersonalId, filter) =>
            {
                Task.Run(async () =>
                {
                    // Blocks on the report task, then sends the finished DTO under
                    // ReturnClientAnalitycsHub.
                    var analyticsDto = _analyticsAppService.GetReports(_hubConnection, forPersonalId, filter).Result;
                    await _hubConnection.InvokeAsync("ReturnClientAnalitycsHub", forPersonalId, analyticsDto);
                });
            });

            _hubConnection.On<int, string, ControllerHubFilter>("ExecTerminalControllerHub", (empresaId, forPersonalId, filter) =>
            {
                Task.Run(async () =>
                {
                    // Same flow as the analytics handler, but with the controller service and
                    // ReturnClientControllerHub.
                    var analyticsDto = _controllerAppService.GetReports(_hubConnection, forPersonalId, filter).Result;
                    await _hubConnection.InvokeAsync("ReturnClientControllerHub", forPersonalId, analyticsDto);
                });
            });

            #endregion

            // The first connection attempt is started and not awaited. Failures are handled inside
            // HubTerminalConnecting and never reach the catch below.
            HubTerminalConnecting();

            // Awaits an already completed task, so the method effectively finishes as soon as the
            // handlers are mapped.
            await Task.CompletedTask;
        }
        catch (Exception e)
        {
            _logger.LogError(e.Message);
        }
    }

    /// <summary>
    /// One connection attempt. On success it registers the terminal, and on failure it schedules
    /// another attempt. In every case it logs the connection state in finally.
    /// </summary>
    private async void HubTerminalConnecting()
    {
        try
        {
            await _hubConnection.StartAsync();

            // The state is checked after StartAsync because registration calls InvokeAsync, which
            // needs a live connection.
            if (_hubConnection.State == HubConnectionState.Connected)
            {
                HubTerminalRegister();
            }
        }
        catch (Exception)
        {
            // Each failure leads to another attempt after one second, with no limit on the number
            // of attempts.
            HubTerminalReconnecting();
        }
        finally
        {
            HubTerminalStatus();
        }
    }

    /// <summary>
    /// Waits one second and then starts a new attempt. These async void calls chain into one
    /// another until a connection succeeds.
    /// </summary>
    private async void HubTerminalReconnecting()
    {
        try
        {
            await Task.Delay(1000);
            HubTerminalConnecting();
        }
        catch (Exception)
        {
            HubTerminalReconnecting();
        }
    }

    /// <summary>
    /// Called after each successful connection. It sends the company id to TerminalState, then a
    /// record with the new ConnectionId, the key as PersonalId, the device type, the version and
    /// the UTC time.
    /// </summary>
    private async void HubTerminalRegister()
    {
        try
        {
            var dataPerfil = new TimeLogHub
            {
                EmpresaId = Parameters.EmpresaId,
                ConnectionId = _hubConnection.ConnectionId,
                PersonalId = Parameters.Chave,
                Dispositivo = EDeviceType.Sync,
                Versao = UpdateApp.GetVersion(),
                UltimaConexao = DateTime.UtcNow
            };
            // TerminalState is invoked before RegisterTimeLogHub. A failure in either is only
            // logged, and the retry loop does not run again for it.
            await _hubConnection.InvokeAsync("TerminalState", Parameters.EmpresaId);
            await _hubConnection.InvokeAsync("RegisterTimeLogHub", dataPerfil);
        }
        catch (Exception e)
        {
            _logger.LogError(e.Message);
        }
    }

    /// <summary>
    /// Fills Parameters from three sources in order: the company key, the company's stores and the
    /// settings list. It returns true only when all three succeed and the settings list is not
    /// empty.
    /// </summary>
    private async Task<bool> HubTerminalParameters()
    {
        try
        {
            // A failed key lookup skips everything below and returns false with no log entry.
            var resultEmpresaKey = await _empresaKeyAppService.Get(Parameters.Chave);

            if (resultEmpresaKey.IsSuccess)
            {
                Parameters.Ambiente = resultEmpresaKey.Value.Ambiente;
                Parameters.EmpresaId = resultEmpresaKey.Value.EmpresaId;

                // Both lists are cleared before refilling, so a repeated call (for example from
                // ExecTerminalRestartParameters) does not add duplicates.
                Parameters.LojasId.Clear();
                Parameters.CDsId.Clear();

                var resultEmpresaLoja = await _empresaAppService.Get();

                if (resultEmpresaLoja.IsSuccess)
                {
                    foreach (var item in resultEmpresaLoja.Value)
                    {
                        // Types C, D, E and L go into LojasId, and X and K go into CDsId. Any
                        // other type is left out of both lists.
                        switch (item.Tipo)
                        {
                            case "C":
                            case "D":
                            case "E":
                            case "L":
                                {
                                    Parameters.LojasId.Add(item.LojaId);
                                    break;
                                }
                            case "X":
                            case "K":
                                {
                                    Parameters.CDsId.Add(item.LojaId);
                                    break;
                                }
                        }
                    }
                    _logger.LogInformation($"==Loja(s) selecionada(s): {Conversion.ListIntToString(Parameters.LojasId)}");
                    _logger.LogInformation($"==CD(s) selecionado(s): {Conversion.ListIntToString(Parameters.CDsId)}");
                }
                else
                {
                    // A failed store lookup returns false. The lists stay cleared, and Ambiente
                    // and EmpresaId keep the values just set from the key.
                    _logger.LogCritical($"==Lojas/CDs: {resultEmpresaLoja.Message}");
                    return false;
                }

                var ResultSetting = await _settingAppService.Get();

                if (ResultSetting.IsSuccess)
                {
                    // An empty settings list returns false without a log entry and leaves
                    // SettingsStatus unchanged.
                    if (ResultSetting.Value.Count > 0)
                    {
                        var setting = ResultSetting.Value;

                        // EmpresaId is replaced by the first setting's EmpresaId, which overrides
                        // the value taken from the key lookup.
                        Parameters.EmpresaId = setting.Select(x => x.EmpresaId).FirstOrDefault();
                        // Each value is found by its setting Id. A missing Id gives null from
                        // FirstOrDefault. The flag lines compare with "S", so a missing or other
                        // value gives false.
                        Parameters.MatrizId = setting.Where(x => x.Id == 0).Select(x => x.Valor).FirstOrDefault();
                        Parameters.DreTipoDataPagarFornecedor = setting.Where(x => x.Id == 4).Select(x => x.Valor).FirstOrDefault();
                        // Convert.ToInt32 returns 0 for a null string, so a missing setting 5
                        // gives level 0. A non-numeric value throws, and the catch turns that into
                        // a false result.
                        Parameters.MercadologicoNivel = Convert.ToInt32(setting.Where(x => x.Id == 5).Select(x => x.Valor).FirstOrDefault());
                        Parameters.MonComprasNotaFiscalSaida = setting.Where(x => x.Id == 7).Select(x => x.Valor).FirstOrDefault() == "S";
                        Parameters.DreSituacaoNFe = setting.Where(x => x.Id == 8).Select(x => x.Valor).FirstOrDefault();
                        Parameters.TipoRecebivelDinheiro = setting.Where(x => x.Id == 9).Select(x => x.Valor).FirstOrDefault();
                        Parameters.DrfTipoDataGeral = setting.Where(x => x.Id == 10).Select(x => x.Valor).FirstOrDefault();
                        Parameters.DreCustoPadrao = setting.Where(x => x.Id == 12).Select(x => x.Valor).FirstOrDefault();
                        Parameters.DreDetalhaORs = setting.Where(x => x.Id == 13).Select(x => x.Valor).FirstOrDefault() == "S";
                        Parameters.TipoRecebivelCarteiraDigital = setting.Where(x => x.Id == 14).Select(x => x.Valor).FirstOrDefault();
                        Parameters.IgnorarIdTipoMotivoPerda = setting.Where(x => x.Id == 15).Select(x => x.Valor).FirstOrDefault();
                        Parameters.IgnorarIdTipoMotivoQuebra = setting.Where(x => x.Id == 16).Select(x => x.Valor).FirstOrDefault();
                        Parameters.IgnorarIdTipoConsumo = setting.Where(x => x.Id == 17).Select(x => x.Valor).FirstOrDefault();
                        Parameters.DreDetalhaPerda = setting.Where(x => x.Id == 18).Select(x => x.Valor).FirstOrDefault() == "S";
                        Parameters.DreDetalhaQuebra = setting.Where(x => x.Id == 19).Select(x => x.Valor).FirstOrDefault() == "S";
                        Parameters.DreDetalhaConsumo = setting.Where(x => x.Id == 20).Select(x => x.Valor).FirstOrDefault() == "S";
                        Parameters.TipoRecebivelCaixa = setting.Where(x => x.Id == 25).Select(x => x.Valor).FirstOrDefault();
                        Parameters.MonTransferencia = setting.Where(x => x.Id == 26).Select(x => x.Valor).FirstOrDefault();

                        // SettingsStatus must be true before any timer tick does synchronization
                        // work.
                        Parameters.SettingsStatus = true;
                        _logger.LogInformation("==Parâmetros baixados com sucesso");
                        return true;
                    }
                }
                else
                {
                    _logger.LogCritical($"==Parâmetros: {ResultSetting.Message}");
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e.Message);
        }
        // Reached on any failure path or exception, and returns false.
        return default;
    }

    /// <summary>
    /// Logs whether the hub is connected, with the local time. It is called after every connection
    /// attempt.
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
        catch (Exception e)
        {
            _logger.LogError(e.Message);
        }
    }

    /// <summary>
    /// Creates the repeating timer only when setup succeeded. The interval is Parameters.Tempo
    /// minutes converted to milliseconds: Tempo 5 gives 300000 ms. A Tempo of 0 or less makes the
    /// Timer constructor throw, which is only logged, so no synchronization runs.
    /// </summary>
    protected void ConfigurarSincronizador()
    {
        try
        {
            if (Parameters.IniciarSincronizador)
            {
                _timer = new Timer(Parameters.Tempo * 60000);
                _timer.Elapsed += SincronizadorEventos;
                // AutoReset keeps ticks repeating. SincronizadorEventos stops the timer while it
                // works and starts it again when finished.
                _timer.AutoReset = true;
                _timer.Enabled = true;
                _logger.LogInformation("==Sincronizador: Em Execução");
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e.Message);
        }
    }

    /// <summary>
    /// One timer tick. It goes on only when no run is active, settings are loaded and the database
    /// answers. It then processes the pending log entries in order and records each entry's time in
    /// DataUltimaSync.
    /// </summary>
    private async void SincronizadorEventos(object source, ElapsedEventArgs e)
    {
        try
        {
            await Task.Run(async () =>
            {
                // IsRunning is the guard against overlapping runs. Ticks that find it set do
                // nothing inside the task.
                if (!Parameters.IsRunning)
                {
                    if (Parameters.SettingsStatus)
                    {
                        // If the database test fails, the tick does nothing and the timer keeps
                        // running.
                        if (_dataBaseTest.IsConnection())
                        {
                            // The timer is stopped before the flag is set, so no new tick fires
                            // during a long run.
                            _timer.Stop();

                            Parameters.IsRunning = true;

                            // Pending entries are requested with the current time. An empty result
                            // ends the run with no changes.
                            var logTransacao = await _logTransacaoAppService.BuscarPor(DateTime.Now);

                            if (logTransacao.Count > 0)
                            {
                                // Only a failed IncluirAlterar for forms 32, 178 or 180 sets this
                                // to false. Failed deletions and the other cases are logged or
                                // ignored and do not stop the loop.
                                var resultadoSincronizacao = true;

                                foreach (LogTransacaoDTO item in logTransacao)
                                {
                                    switch (item.Id_Formulario)
                                    {
                                        case 32: //Mercadológico
                                            {
                                                // Transaction types 0 and 1 fetch the record by
                                                // Referencia and insert or update it, type 2 deletes
                                                // it, and any other type does nothing.
                                                if (item.Id_TipoTransacao == 0 || item.Id_TipoTransacao == 1)
                                                {
                                                    //Incluir-Atualizar
                                                    List<Mercadologico> obj = await _mercadologicoAppService.BuscarPor((int)item.Referencia);
                                                    // An empty lookup does nothing and is treated as
                                                    // success, so the loop continues.
                                                    if (obj.Count > 0)
                                                    {
                                                        if (!await _mercadologicoAppService.IncluirAlterar(obj))
                                                        {
                                                            // The routine code passed to Registrar differs per
                                                            // form, so each failure can be traced to the form it
                                                            // came from.
                                                            await _logAppService.Registrar(9932, $"Mercadológico ID: {item.Referencia}, não sincronizado.");
                                                            resultadoSincronizacao = false;
                                                        }
                                                    }
                                                }
                                                else if (item.Id_TipoTransacao == 2)
                                                {
                                                    //Excluir
                                                    if (!await _mercadologicoAppService.Atualizar((int)item.Referencia, "E"))
                                                    {
                                                        await _logAppService.Registrar(9932, $"Mercadológico ID: {item.Referencia}, não excluido.");
                                                    }
                                                }
                                                break;
                                            }
                                        case 178: //TIPO ENTRADA
                                            {
                                                if (item.Id_TipoTransacao == 0 || item.Id_TipoTransacao == 1)
                                                {
                                                    //Incluir-Atualizar
                                                    List<TipoEntrada> obj = await _tipoEntradaAppService.BuscarPor((int)item.Referencia);
                                                    if (obj.Count > 0)
                                                    {
                                                        if (!await _tipoEntradaAppService.IncluirAlterar(obj))
                                                        {
                                                            await _logAppService.Registrar(99178, $"Tipo Entrada ID: {item.Referencia}, não sincronizado.");
                                                            resultadoSincronizacao = false;
                                                        }
                                                    }
                                                }
                                                else if (item.Id_TipoTransacao == 2)
                                                {
                                                    //Excluir
                                                    if (!await _tipoEntradaAppService.Excluir((int)item.Referencia))
                                                    {
                                                        await _logAppService.Registrar(99178, $"Tipo Entrada ID: {item.Referencia}, não excluido.");
                                                    }
                                                }
                                                break;
                                            }
                                        case 180: //TIPO SAIDA
                                            {
                                                if (item.Id_TipoTransacao == 0 || item.Id_TipoTransacao == 1)
                                                {
                                                    //Incluir-Atualizar
                                                    List<TipoSaida> obj = await _tipoSaidaAppService.BuscarPor((int)item.Referencia);
                                                    if (obj.Count > 0)
                                                    {
                                                        if (!await _tipoSaidaAppService.IncluirAlterar(obj))
                                                        {
                                                            await _logAppService.Registrar(99180, $"Tipo Saida ID: {item.Referencia}, não sincronizado.");
                                                            resultadoSincronizacao = false;
                                                        }
                                                    }
                                                }
                                                else if (item.Id_TipoTransacao == 2)
                                                {
                                                    //Excluir
                                                    if (!await _tipoSaidaAppService.Excluir((int)item.Referencia))
                                                    {
                                                        await _logAppService.Registrar(99180, $"Tipo Saida ID: {item.Referencia}, não excluido.");
                                                    }
                                                }
                                                break;
                                            }
                                        case 144: //VENDA
                                            {
                                                // Sales entries are passed on with store, reference
                                                // and transaction type. The result is not checked,
                                                // so this case never stops the loop.
                                                await _monitoramentoAppService.DadosComerciais(item.Id_Loja, item.Referencia, item.Id_TipoTransacao);
                                                break;
                                            }
                                        case 995: //TRANSACAO FINANCEIRA
                                            {
                                                // Financial entries pass only the store id, so every
                                                // entry for a store triggers the same financial
                                                // refresh.
                                                await _monitoramentoAppService.DadosFinanceiros(item.Id_Loja);
                                                break;
                                            }
                                        case 9988: //Token
                                            {
                                                // Token renewal logs in again with the stored key,
                                                // keeps the new token and stops the hub. The Closed
                                                // handler then reconnects using the new token.
                                                var loginInputDTO = new LoginKeyDTO
                                                {
                                                    Chave = Parameters.Chave,
                                                    SecurityKey = "YOUR_SECURITY_KEY",
                                                    DeviceCode = 7
                                                };

                                                var response = await _accountAppService.Login(loginInputDTO);

                                                if (response.IsSuccess)
                                                {
                                                    await _authProvider.Login(response.Value);
                                                    await _hubConnection.StopAsync();
                                                }
                                                else
                                                {
                                                    _logger.LogError($"==Renovação da Autenticação falhou {response.Message}");
                                                    // As at startup, an Unauthorized answer ends the
                                                    // process. Other failures are only logged, and the
                                                    // loop goes on.
                                                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                                                    {
                                                        Environment.Exit(0);
                                                    }
                                                }
                                                break;
                                            }
                                        case 9989: //Update
                                            {
                                                // Updating requires all of the following: the Update
                                                // setting on, internet access, Windows and a 64-bit
                                                // operating system. UpdateApp.Check must also report
                                                // an update. The log record is written before the
                                                // update runs.
                                                if (Parameters.Update && InternetCommands.ConnectionState() && OperatingSystem.IsWindows() && Environment.Is64BitOperatingSystem)
                                                {
                                                    if (UpdateApp.Check())
                                                    {
                                                        await _logAppService.Incluir(new Sync.Master.Entities.Log
                                                        {
                                                            Id_Rotina = 9989,
                                                            DataHora = DateTime.Now,
                                                            Descricao = "LORDETRA Sync - Update executado."
                                                        });
                                                        await _updateAppService.Run();
                                                    }
                                                }
                                                break;
                                            }
                                    }
                                    // The loop breaks before DataUltimaSync is updated, so it
                                    // keeps the time of the last entry that passed. For entries A,
                                    // B and C where B fails, DataUltimaSync ends at A's DataHora
                                    // and C is not processed.
                                    if (!resultadoSincronizacao)
                                    {
                                        break;
                                    }
                                    Parameters.DataUltimaSync = item.DataHora;
                                }
                            }
                        }
                    }
                }
            });

        }
        catch (Exception Error)
        {
            // Only the message is logged. The finally block still resets the run state.
            _logger.LogError(Error.Message);
        }
        finally
        {
            // Runs on every path, including ticks that skipped work because a run was active,
            // settings were missing or the database was down. It clears the flag and restarts the
            // timer.
            Parameters.IsRunning = false;
            _timer.Start();
        }
    }

    /// <summary>
    /// Uses the null-conditional call because the timer exists only when ConfigurarSincronizador
    /// created it.
    /// </summary>
    public void Dispose()
    {
        _timer?.Dispose();
    }
}
