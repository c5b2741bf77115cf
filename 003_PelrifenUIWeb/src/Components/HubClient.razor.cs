/*
 * Renders a connection-status icon and owns a SignalR connection to the hub server. On start it
 * subscribes to HubClientState so it redraws, and to request events raised by
 * IHubClientAppService, which it forwards as hub invocations, most tagged with the user's
 * EmpresaId and PersonalId. Replies from the hub are handed back to the app service.
 * Terminal-status replies go into HubClientState instead. The connection starts only after the
 * authenticated user and token are read, and once connected it queries terminal state and
 * registers two time-log records. A timer of Validade hours then logs the user out, and Dispose
 * removes every subscription and the timer.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;
using System.Reflection;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Interfaces;
using Pelrifen.UI.Web.Providers;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Domain.Filters;

namespace Pelrifen.UI.Web.Components
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class HubClient : ComponentBase, IDisposable
    {
        [Inject] private ITimeLogConnectionApiService _timeLogConnectionApiService { get; set; }
        [Inject] private NavigationManager _navigation { get; set; }
        [Inject] private HubClientState _hubClientState { get; set; }
        [Inject] private IHubClientAppService _hubClientAppService { get; set; }
        [Inject] private IConfiguration _configuration { get; set; }
        [Inject] private AuthorizeProvider _authorizeProvider { get; set; }

        /// <summary>
        /// Null until OnInitializedAsync builds it, so every forwarding method below relies on
        /// initialization having reached the builder before its event is raised.
        /// </summary>
        private HubConnection HubServices { get; set; }

        /// <summary>
        /// Filled from the authenticated user; it filters ReturnClientTerminalState and is sent
        /// with most hub calls.
        /// </summary>
        private int EmpresaId { get; set; }
        private int UsuarioId { get; set; }
        private string PersonalId { get; set; }
        /// <summary>
        /// Read as hours: the timer interval multiplies it by 3600000 ms.
        /// </summary>
        private int Validade { get; set; }

        /// <summary>
        /// Static, so all HubClient instances share one timer and a newly initialized instance
        /// replaces the previous reference.
        /// </summary>
        private static Timer _validToken;

        /// <summary>
        /// Draws a single &lt;i&gt; element whose title carries the status text. A green icon class
        /// shows when connected; otherwise a small warning spinner shows. Each branch uses its own
        /// sequence numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_hubClientState.IsConnected)
            {
                builder.OpenElement(0, "i");
                builder.AddAttribute(1, "class", "icon-nav icon-nav-on");
                builder.AddAttribute(2, "title", _hubClientState.ConnectionStatus);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(3, "i");
                builder.AddAttribute(4, "class", "spinner-grow text-warning");
                builder.AddAttribute(5, "title", _hubClientState.ConnectionStatus);
                builder.AddAttribute(6, "style", "width: 1rem; height: 1rem;");
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Handlers are subscribed and hub callbacks registered before ConnectingHub starts the
        /// connection, so replies to the calls made right after StartAsync already have a handler.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Observa HubClientState
                _hubClientState.OnChange += StateHasChanged;

                // Observa HubConnectionAppService
                _hubClientAppService.ActionConnectedUsers += ConnectedUsers;
                _hubClientAppService.ActionTerminalRestartParameters += TerminalRestartParameters;
                _hubClientAppService.ActionGetLojas += GetLojas;
                _hubClientAppService.ActionGetLogTransacao += GetLogTransacao;
                _hubClientAppService.ActionGetConsistenciaPdv += GetConsistenciaPdv;
                _hubClientAppService.ActionMercadologicoSincronizar += MercadologicoSincronizar;
                _hubClientAppService.ActionTipoEntradaSaidaSincronizar += TipoEntradaSaidaSincronizar;
                _hubClientAppService.ActionOrcamentoPreCalculo += OrcamentoPreCalculo;
                _hubClientAppService.ActionOrcamentoCalcular += OrcamentoCalcular;
                _hubClientAppService.ActionOrcamentoExportar += OrcamentoExportar;
                _hubClientAppService.ActionEntradaDadoImportar += EntradaDadoImportar;
                _hubClientAppService.ActionLimiteCompraExportar += LimiteCompraExportar;
                _hubClientAppService.ActionMonitoramentoSincronizar += MonitoramentoSincronizar;
                _hubClientAppService.ActionGetPdvHoje += GetPdvHoje;
                _hubClientAppService.ActionAnalitycsHub += GetAnalitycsHub;

                (int EmpresaId, int UsuarioId, string PersonalId, int Validade) auth = await _authorizeProvider.GetAuthenticatedUser();
                EmpresaId = auth.EmpresaId;
                UsuarioId = auth.UsuarioId;
                PersonalId = auth.PersonalId;
                Validade = auth.Validade;
                // The token is captured once; the AccessTokenProvider below returns this same
                // value on every connect and reconnect.
                var token = await _authorizeProvider.GetAuthenticationTokenAsync();

                // The hub address comes from the HubServicesUrl configuration key. MessagePack is
                // the wire protocol, so every DTO exchanged must serialize with it.
                var hubServicesUrl = _configuration["HubServicesUrl"];
                HubServices = new HubConnectionBuilder()
                    .WithUrl(hubServicesUrl, opt =>
                    {
                        opt.AccessTokenProvider = () => Task.FromResult(token);
                    }).AddMessagePackProtocol()
                    .Build();

                // On any close, with or without an exception, ReconnectingHub shows the
                // reconnecting status and keeps retrying every 5 seconds until a start succeeds.
                HubServices.Closed += async delegate (Exception s)
                {
                    await ReconnectingHub();
                    await Task.CompletedTask;
                };

                HubServices.On<int, bool>("ReturnClientTerminalState", (empresaId, conectado) =>
                {
                    // Broadcasts for other companies are ignored, so only this user's EmpresaId
                    // changes the icon.
                    if (empresaId == EmpresaId)
                    {
                        if (conectado)
                            HubStatus(true, "Orbis Sync360 Online");
                        else
                            HubStatus(false, "Orbis Sync360 Offline");
                    }
                });

                // Not filtered by company. Both branches mark the hub as connected and only the
                // text differs: status "Connected" with atualizar false gives the up-to-date
                // label, and anything else gives the outdated one.
                HubServices.On<string, string, bool>("ReturnClientTerminalVersion", (status, versao, atualizar) =>
                {
                    if (status == "Connected" && (!atualizar))
                        HubStatus(true, $"Orbis Sync360 Atualizado: v{versao}");
                    else
                        HubStatus(true, $"Orbis Sync360 DESATUALIZADO: v{versao}");
                });

                // This and the following handlers are pass-throughs: each typed hub reply goes
                // unchanged to the matching On method of the app service.
                HubServices.On<ObservableCollection<string>>("ReturnClientConnectedUsers", (conectados) =>
                {
                    _hubClientAppService.OnConnectedUsers(conectados);
                });

                // Arguments are positional, so the hub must send index, origin, action, occurrence
                // and message in this order to fill the DTO correctly.
                HubServices.On<int, string, string, string, string>("ReturnClientProgress",
                    (value, origem, acao, ocorrencia, mensagem) =>
                    {
                        HubProgressDTO hubProgressDto = new()
                        {
                            Index = value,
                            Origem = origem,
                            Acao = acao,
                            Ocorrencia = ocorrencia,
                            Mensagem = mensagem
                        };
                        _hubClientAppService.OnProgress(hubProgressDto);
                    });

                HubServices.On<ObservableCollection<Empresa>>("ReturnClientGetLojas", (empresas) =>
                {
                    _hubClientAppService.OnLojas(empresas);
                });

                HubServices.On<ObservableCollection<LogTransacaoDTO>>("ReturnClientGetLogTransacao", (logTransacaoDto) =>
                {
                    _hubClientAppService.OnLogTransacao(logTransacaoDto);
                });

                HubServices.On<ObservableCollection<ConsistenciaPdvDTO>>("ReturnClientGetConsistenciaPdv",
                    (consistenciaPdvDto) =>
                    {
                        _hubClientAppService.OnConsistenciaPdv(consistenciaPdvDto);
                    });

                HubServices.On<OrcamentoPreCalculoDTO>("ReturnClientOrcamentoPreCalculo", (orcamentoPreCalculoDto) =>
                {
                    _hubClientAppService.OnOrcamentoPreCalculo(orcamentoPreCalculoDto);
                });

                HubServices.On<ObservableCollection<VendaPdvLojaDTO>>("ReturnClientPdvHojeLoja",
                    (vendaPdvLojaDto) =>
                    {
                        _hubClientAppService.OnPdvHojeLoja(vendaPdvLojaDto);
                    });
                HubServices.On<ObservableCollection<VendaPdvMercadologicoDTO>>("ReturnClientPdvHojeMercadologico",
                    (vendaPdvMercadologicoDto) =>
                    {
                        _hubClientAppService.OnPdvHojeMercadologico(vendaPdvMercadologicoDto);
                    });
                HubServices.On<ObservableCollection<VendaPdvFinalizadoraDTO>>("ReturnClientPdvHojeFinalizadora",
                    (vendaPdvFinalizadoraDto) =>
                    {
                        _hubClientAppService.OnPdvHojeFinalizadora(vendaPdvFinalizadoraDto);
                    });

                HubServices.On<AnalyticsDTO>("ReturnClientAnalitycsHub",
                    (analitycsDto) =>
                    {
                        _hubClientAppService.OnAnalitycsHub(analitycsDto);
                    });

                // ConnectingHub only returns once StartAsync succeeds, because failures loop
                // through ReconnectingHub. The session timer below therefore starts only after the
                // first successful connection.
                await ConnectingHub();

                // With Validade 8 the interval is 8 × 3600000 = 28,800,000 ms, and AutoReset keeps
                // it firing every interval.
                _validToken = new Timer(Validade * 3600000);
                _validToken.Elapsed += OnTimedEvent;
                _validToken.AutoReset = true;
                _validToken.Enabled = true;
            }
            catch (Exception ex)
            {
                // Only the message is carried into the new exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// After StartAsync, when the state is Connected, the three calls run in order: terminal
        /// query, hub registration, then connection log. The registration needs the ConnectionId
        /// that exists only once started. An exception from any step hands over to ReconnectingHub,
        /// and the two methods call each other until a start succeeds.
        /// </summary>
        private async Task ConnectingHub()
        {
            try
            {
                await HubServices.StartAsync();

                if (HubServices.State == HubConnectionState.Connected)
                {
                    await TerminalState();
                    await RegisterTimeLogHub();
                    await RegisterTimeLogConnection();
                }
            }
            catch (Exception)
            {
                await ReconnectingHub();
            }
        }

        private async Task ReconnectingHub()
        {
            try
            {
                // The status is set before the 5-second wait, so the spinner and the reconnecting
                // text show during the delay.
                HubStatus(false, "Reconectando ao Servidor...");
                await Task.Delay(5000);
                await ConnectingHub();
            }
            catch (Exception)
            {
                await ReconnectingHub();
            }
        }

        private async Task TerminalState()
        {
            // The answer comes back asynchronously through the ReturnClientTerminalState handler,
            // not as a return value.
            await HubServices.InvokeAsync("TerminalState", EmpresaId);
        }

        /// <summary>
        /// HubClientState raises OnChange, which reaches StateHasChanged in this component through
        /// the subscription made at startup.
        /// </summary>
        private void HubStatus(bool _isConnected, string _connectionStatus)
        {
            _hubClientState.SetState(_isConnected, _connectionStatus);
        }

        private async Task RegisterTimeLogHub()
        {
            // Ties the connection to this user's company and PersonalId as a web device. The
            // version is the running assembly's version, and the time is in UTC.
            TimeLogHub timeLogHub = new()
            {
                EmpresaId = EmpresaId,
                ConnectionId = HubServices.ConnectionId,
                PersonalId = PersonalId,
                Dispositivo = EDeviceType.Web,
                Versao = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                UltimaConexao = DateTime.UtcNow
            };
            await HubServices.InvokeAsync("RegisterTimeLogHub", timeLogHub);
        }

        private async Task RegisterTimeLogConnection()
        {
            // Records a connection event per user (UsuarioId rather than PersonalId) with a UTC
            // timestamp.
            TimeLogConnection timeLogConnection = new()
            {
                EmpresaId = EmpresaId,
                UsuarioId = UsuarioId,
                DataHora = DateTime.UtcNow,
                Dispositivo = EDeviceType.Web,
                Versao = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
            };

            await HubServices.InvokeAsync("RegisterTimeLogConnection", timeLogConnection);
        }

        /// <summary>
        /// Signature required by Timer.Elapsed; it runs on a timer thread outside the renderer. It
        /// logs out, drops the shared timer reference, and sends the user to the expired page.
        /// </summary>
        private async void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            await _authorizeProvider.Logout();
            _validToken = null;
            _navigation.NavigateTo("/Account/Expired");
        }

        /// <summary>
        /// These handlers are async void to fit the app service's Action delegates, so the code
        /// that raised the event is not told the outcome of the hub call.
        /// </summary>
        private async void ConnectedUsers()
        {
            await HubServices.InvokeAsync("ConnectedUsers");
        }

        private async void TerminalRestartParameters()
        {
            await HubServices.InvokeAsync("TerminalRestartParameters", EmpresaId, PersonalId);
        }

        /// <summary>
        /// Uses the company id passed in by the caller, not the EmpresaId field, so other stores'
        /// data can be requested.
        /// </summary>
        private async void GetLojas(int empresaId)
        {
            await HubServices.InvokeAsync("GetLojas", empresaId, PersonalId);
        }

        private async void GetLogTransacao(ParametroHubFilter parametroHubFilter)
        {
            await HubServices.InvokeAsync("GetLogTransacao", EmpresaId, PersonalId, parametroHubFilter);
        }

        private async void GetConsistenciaPdv(ParametroHubFilter parametroHubFilter)
        {
            await HubServices.InvokeAsync("GetConsistenciaPdv", EmpresaId, PersonalId, parametroHubFilter);
        }

        private async void MercadologicoSincronizar()
        {
            await HubServices.InvokeAsync("MercadologicoSincronizar", EmpresaId, PersonalId);
        }

        private async void TipoEntradaSaidaSincronizar()
        {
            await HubServices.InvokeAsync("TipoEntradaSaidaSincronizar", EmpresaId, PersonalId);
        }

        private async void OrcamentoPreCalculo(ParametroHubFilter parametroHubFilter)
        {
            await HubServices.InvokeAsync("OrcamentoPreCalculo", EmpresaId, PersonalId, parametroHubFilter);
        }

        private async void OrcamentoCalcular(ParametroHubFilter parametroHubFilter)
        {
            await HubServices.InvokeAsync("OrcamentoCalcular", EmpresaId, PersonalId, parametroHubFilter);
        }

        private async void OrcamentoExportar(ParametroHubFilter parametroHubFilter)
        {
            await HubServices.InvokeAsync("OrcamentoExportar", EmpresaId, PersonalId, parametroHubFilter);
        }

        private async void EntradaDadoImportar(ParametroHubFilter parametroHubFilter)
        {
            // The hub method name is EntradaDadosImportar, which differs from this handler's name;
            // the string must match the server method.
            await HubServices.InvokeAsync("EntradaDadosImportar", EmpresaId, PersonalId, parametroHubFilter);
        }
        private async void LimiteCompraExportar(ParametroHubFilter parametroHubFilter)
        {
            // Forwarded to the hub method named LimiteCompra, not LimiteCompraExportar.
            await HubServices.InvokeAsync("LimiteCompra", EmpresaId, PersonalId, parametroHubFilter);
        }

        private async void MonitoramentoSincronizar(ParametroHubFilter parametroHubFilter)
        {
            await HubServices.InvokeAsync("MonitoramentoSincronizar", EmpresaId, PersonalId, parametroHubFilter);
        }

        private async void GetPdvHoje(ParametroHubFilter parametroHubFilter)
        {
            await HubServices.InvokeAsync("GetPdvHoje", EmpresaId, PersonalId, parametroHubFilter);
        }

        private async void GetAnalitycsHub(AnalyticsHubFilter analitycsHubFilter)
        {
            await HubServices.InvokeAsync("GetAnalitycsHub", EmpresaId, PersonalId, analitycsHubFilter);
        }

        /// <summary>
        /// Removes the same fifteen app-service handlers added in OnInitializedAsync, so a disposed
        /// instance no longer forwards requests or redraws.
        /// </summary>
        public void Dispose()
        {
            _hubClientState.OnChange -= StateHasChanged;

            // Remove o Evento do Connected Users
            _hubClientAppService.ActionConnectedUsers -= ConnectedUsers;
            _hubClientAppService.ActionTerminalRestartParameters -= TerminalRestartParameters;

            _hubClientAppService.ActionGetLojas -= GetLojas;
            _hubClientAppService.ActionGetLogTransacao -= GetLogTransacao;
            _hubClientAppService.ActionGetConsistenciaPdv -= GetConsistenciaPdv;

            _hubClientAppService.ActionMercadologicoSincronizar -= MercadologicoSincronizar;
            _hubClientAppService.ActionTipoEntradaSaidaSincronizar -= TipoEntradaSaidaSincronizar;

            _hubClientAppService.ActionOrcamentoPreCalculo -= OrcamentoPreCalculo;
            _hubClientAppService.ActionOrcamentoCalcular -= OrcamentoCalcular;
            _hubClientAppService.ActionOrcamentoExportar -= OrcamentoExportar;

            _hubClientAppService.ActionMonitoramentoSincronizar -= MonitoramentoSincronizar;

            _hubClientAppService.ActionLimiteCompraExportar -= LimiteCompraExportar;
            _hubClientAppService.ActionEntradaDadoImportar -= EntradaDadoImportar;

            _hubClientAppService.ActionGetPdvHoje -= GetPdvHoje;
            _hubClientAppService.ActionAnalitycsHub -= GetAnalitycsHub;

            // Null-conditional because the timer is unset if initialization failed before creating
            // it, and the timed event sets the field to null.
            _validToken?.Dispose();
        }
    }
}
