/*
 * Runs a console setup wizard that configures a local PostgreSQL connection, stores an access key,
 * and copies local records to a remote service, plus an update routine that copies three record
 * kinds again. Iniciar switches on Parameters.StepByStep, performs that one step, advances the
 * step value, and ends the process with Environment.Exit for steps 0, 1 and 2. The sending paths
 * log in through the account service and hand the result to the auth provider. They then fill the
 * shared AssistenteEspelhoDadosLogDto list with the record kinds to send, fetch and send each
 * flagged kind, and report through ProgressoTarefas, which updates and prints matching list
 * entries.
 */
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Providers;
using Pelrifen.Sync.Utils;
using Npgsql;
using System.Data.Common;
using System.Net;

namespace Pelrifen.Sync.AppServices.Services
{
    /// <summary>
    /// Step progress is read from and written to Parameters.StepByStep rather than held in this
    /// instance; the only instance state besides the injected services is the progress list.
    /// </summary>
    public class ImplantacaoAppService : AppServiceBase, IImplantacaoAppService
    {
        private readonly IAuthorizeProvider _authProvider;
        /// <summary>
        /// Login on this service checks the access key; in Iniciar step 2 and in Atualizar its
        /// result value is what _authProvider.Login receives before any data is sent.
        /// </summary>
        private readonly IAccountAppService _accountAppService;
        private readonly IDashboardConfiguracaoAppService _dashboardConfiguracaoAppService;
        private readonly IEmpresaAppService _empresaAppService;
        private readonly IGrupoContaAppService _grupoContaAppService;
        private readonly IPlanoContaAppService _planoContaAppService;
        private readonly IMercadologicoAppService _mercadologicoAppService;
        private readonly ISettingAppService _settingAppService;
        private readonly ITipoEntradaAppService _tipoEntradaAppService;
        private readonly ITipoSaidaAppService _tipoSaidaAppService;
        /// <summary>
        /// Buscar reads the locally stored key back in step 1 and in Atualizar; Incluir stores it
        /// after a successful login in step 1.
        /// </summary>
        private readonly ITokenAppService _tokenAppService;

        /// <summary>
        /// Entries are added by Iniciar step 2 and by Atualizar and are never removed in this
        /// class. Each entry's Enviar flag gates one send block, and ProgressoTarefas finds entries
        /// by Id. Because the list belongs to the instance, entries from an earlier call stay in it
        /// if both entry points run on one object.
        /// </summary>
        private List<AssistenteEspelhoDadoLogDTO> AssistenteEspelhoDadosLogDto = new List<AssistenteEspelhoDadoLogDTO>();

        /// <summary>
        /// Stores each injected service as given, with no null checks; nothing else happens until
        /// Iniciar or Atualizar runs.
        /// </summary>
        public ImplantacaoAppService(IAuthorizeProvider authProvider, IAccountAppService accountAppService, IEmpresaAppService empresaAppService, IDashboardConfiguracaoAppService dashboardConfiguracaoAppService, IGrupoContaAppService grupoContaAppService, IPlanoContaAppService planoContaAppService, IMercadologicoAppService mercadologicoAppService, ISettingAppService settingAppService, ITipoEntradaAppService tipoEntradaAppService, ITipoSaidaAppService tipoSaidaAppService, ITokenAppService tokenAppService)
        {
            _authProvider = authProvider;
            _accountAppService = accountAppService;
            _dashboardConfiguracaoAppService = dashboardConfiguracaoAppService;
            _empresaAppService = empresaAppService;
            _grupoContaAppService = grupoContaAppService;
            _planoContaAppService = planoContaAppService;
            _mercadologicoAppService = mercadologicoAppService;
            _settingAppService = settingAppService;
            _tipoEntradaAppService = tipoEntradaAppService;
            _tipoSaidaAppService = tipoSaidaAppService;
            _tokenAppService = tokenAppService;
        }

        /// <summary>
        /// Step 0 sets up the local database, step 1 obtains and saves the access key, and step 2
        /// copies data to the remote side. Each of these cases ends with Environment.Exit(0) unless
        /// an exception is thrown first. The final return true is therefore reached only when
        /// StepByStep holds some other value, and then nothing runs beyond the banner.
        /// </summary>
        public async Task<bool> Iniciar()
        {
            try
            {
                Console.Clear();

                Console.WriteLine("Olá, Bem Vindo ao LORDETRA Sync360!\r\n\r\nO Assistente de implantação será iniciado, veja abaixo detalhes das etapas.\r\n1º - Conexão com o Banco de dados do LORDETRA Master.\r\n2º - Chave de Acesso para Conexão com o LORDETRA Pelrifen.\r\n3º - Espelhar dados do LORDETRA Master para o LORDETRA Pelrifen.\r\n");

                // Each case advances StepByStep only if it still holds that case's own value,
                // using the form x == n ? next : x, so a value already moved elsewhere is left
                // alone.
                switch (Parameters.StepByStep)
                {
                    case 0: // Configurar Conexão Local

                        #region Configurar Conexão Local

                        // This initial value is replaced by the first ReadLine before the loop can
                        // end, so it is never written to Settings.
                        string ip = "192.168.0.1";
                        bool validarip = false;
                        Console.WriteLine("Etapa 1 de 3 - Informe os dados de Conexão com o Banco de dados do LORDETRA Master.");
                        // Keeps prompting until the input is the literal "localhost" or text that
                        // IPAddress.TryParse accepts. Any other host name is rejected, and a null
                        // read also fails TryParse.
                        while (!validarip)
                        {
                            Console.Write("IP: ");
                            ip = Console.ReadLine();

                            if (ip == "localhost")
                                validarip = true;
                            else
                                validarip = IPAddress.TryParse(ip, out _);

                        }
                        // The server is saved before the port is asked, so it stays in Settings
                        // even if the process is stopped at the port prompt.
                        Settings.WriteValue("ConexaoLocal", "Server", ip);

                        int port = 0;
                        string porta = "5432";
                        bool validarport = false;
                        // Any text int.TryParse accepts ends the loop, including 0 or a negative
                        // number such as -1. The raw text in porta, not the parsed int, is what
                        // gets saved.
                        while (!validarport)
                        {
                            Console.Write("Porta: ");
                            porta = Console.ReadLine();
                            validarport = int.TryParse(porta, out port);
                        }
                        Settings.WriteValue("ConexaoLocal", "Port", porta);

                        // Server and Port are read back from Settings rather than taken from the
                        // local variables. Database, UserId, Password, Timeout, CommandTimeout and
                        // Pooling come only from Settings and are used as already stored there.
                        var server = Settings.GetValue("ConexaoLocal", "Server");
                        var prt = Settings.GetValue("ConexaoLocal", "Port");
                        var database = Settings.GetValue("ConexaoLocal", "Database");
                        var user = Settings.GetValue("ConexaoLocal", "UserId");
                        var password = Settings.GetValue("ConexaoLocal", "Password");
                        var timeout = Settings.GetValue("ConexaoLocal", "Timeout");
                        var commandTimeout = Settings.GetValue("ConexaoLocal", "CommandTimeout");
                        var pooling = Settings.GetValue("ConexaoLocal", "Pooling");

                        // The string is assigned to AppConnection.ConnectionString, where code
                        // outside this method can read it; each value is inserted as plain text
                        // between the key names.
                        AppConnection.ConnectionString = $"Host={server};Port={prt};Database={database};Username={user};Password={password};CommandTimeout={commandTimeout};Timeout={timeout};Pooling={pooling};Application Name=VRController";

                        // Open throws if the server cannot be reached. The exception then goes to
                        // the catch at the end of the method, and the Environment.Exit below is
                        // not reached.
                        var conn = new NpgsqlConnection(AppConnection.ConnectionString);
                        conn.Open();
                        if (conn.State == System.Data.ConnectionState.Open)
                        {
                            // Counts tables in the c360 schema, and PostgreSQL's COUNT(*) returns
                            // bigint, hence the cast to long. Zero means the schema has no tables
                            // yet, so the creation script runs on the first setup and later runs
                            // of this step skip it.
                            string queryCount = @"SELECT COUNT(*) FROM pg_catalog.pg_tables WHERE schemaname = 'c360'";
                            var countTabela = (long)new NpgsqlCommand(queryCount, conn).ExecuteScalar()!;

                            if (countTabela == 0)
                            {
                                // The path is the application base directory followed by
                                // \Scripts\queryCreate.sql. The whole file is read into one string
                                // and sent to the server as a single command.
                                var queryFileInfo = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + @"\Scripts\queryCreate.sql");
                                var query = queryFileInfo.OpenText().ReadToEnd();
                                new NpgsqlCommand(query, conn).ExecuteNonQuery();
                                Console.WriteLine($"\r\n-Conexão local configurado com sucesso.\r\n-Tabelas criadas com sucesso.\r\n\n-Reinicie o LORDETRA Sync360.");
                            }
                            else
                            {
                                Console.WriteLine($"\r\n-Conexão local configurado com sucesso.\r\n-Reinicie o LORDETRA Sync360.");
                            }

                            // Moves the step from 0 to 1 only after the table check succeeded; the
                            // connection is closed before waiting for the user.
                            Parameters.StepByStep = Parameters.StepByStep == 0 ? 1 : Parameters.StepByStep;
                            conn.Close();

                            // Waits for Enter so the result message stays visible before the
                            // process ends.
                            Console.ReadLine();
                        }

                        // Runs whether or not the connection reported Open and ends the process,
                        // so the break below is never reached.
                        Environment.Exit(0);

                        #endregion Configurar Conexão Local
                        break;

                    case 1: // Configurar Conexão Remota

                        #region Configurar Conexão Remota

                        // A key already stored locally short-circuits this step. The step jumps
                        // from 1 straight to 3, so step 2, the data copy, is skipped for that
                        // installation.
                        var token = await _tokenAppService.Buscar();

                        if (token != null && !string.IsNullOrEmpty(token.Chave))
                        {
                            Parameters.Chave = token.Chave;
                            Parameters.StepByStep = Parameters.StepByStep == 1 ? 3 : Parameters.StepByStep;
                            Console.WriteLine($"\r\n-Configuração efetuada com sucesso.\r\n\n-Reinicie o LORDETRA Sync360.");
                            Console.ReadLine();
                            Environment.Exit(0);
                        }
                        else
                        {
                            // Starts as valid and is cleared only by the format check below.
                            var validarchave = true;
                            Console.WriteLine("Etapa 2 de 3 - Informe a Chave de Acesso do LORDETRA Pelrifen.");
                            Console.Write("Chave de acesso: ");

                            var chave = Console.ReadLine().Trim();

                            // The only format rule is length: after trimming, the key must be
                            // exactly 73 characters. A 72- or 74-character entry is rejected
                            // without contacting the server.
                            if (string.IsNullOrEmpty(chave) || string.IsNullOrWhiteSpace(chave) || chave.Length != 73)
                            {
                                validarchave = false;
                                Console.WriteLine("\r\n-Chave Inválida");
                            }
                            else
                            {
                                // The key is written to Settings before the login attempt, so it
                                // remains there even if the server rejects it.
                                Settings.WriteValue("ConexaoRemota", "Key", chave);
                            }

                            if (validarchave)
                            {
                                // SecurityKey and DeviceCode are the same fixed values in every
                                // login built in this class; only Chave varies.
                                var dto = new LoginKeyDTO
                                {
                                    Chave = chave,
                                    SecurityKey = "SECURITY_KEY_PLACEHOLDER",
                                    DeviceCode = 7
                                };

                                // Only resp.IsSuccess is used here. resp.Value is not passed to
                                // the auth provider in this step, unlike step 2 and Atualizar.
                                var resp = await _accountAppService.Login(dto);

                                if (resp.IsSuccess)
                                {
                                    // The new token is built with Id 0, and Incluir's boolean
                                    // reports whether the local save worked. Only a successful
                                    // save sets Parameters.Chave and moves the step from 1 to 2.
                                    token = new Token { Id = 0, Chave = chave };
                                    if (await _tokenAppService.Incluir(token))
                                    {
                                        Parameters.Chave = token.Chave;
                                        Parameters.StepByStep = Parameters.StepByStep == 1 ? 2 : Parameters.StepByStep;
                                        Console.WriteLine($"\r\n-Configuração efetuada com sucesso.\r\n\n-Reinicie o LORDETRA Sync360.");
                                    }
                                    else
                                        Console.WriteLine("-Falha ao salvar Chave de Acesso no banco de dados local.");
                                }
                                else
                                    Console.WriteLine($"-Autenticação inválida ou bloqueada.");
                            }
                            else
                                Console.WriteLine("-A Chave de Acesso informada, não é válida.");
                        }

                        // The invalid-key path, the failed-login path, the failed-save path and
                        // the success path all reach this wait and exit. The stored-key branch
                        // above exits on its own.
                        Console.ReadLine();
                        Environment.Exit(0);
                        #endregion Configurar Conexão Remota
                        break;

                    case 2: // Espelhar Dados

                        #region Espelhar Dados

                        Console.WriteLine("Etapa 3 de 3 - Espelhar dados do LORDETRA Master para o LORDETRA Pelrifen.\r\n");

                        // Uses Parameters.Chave as it stands. Unlike Atualizar, this step does not
                        // reload the key from the token store when it is null.
                        var loginKeyDTO = new LoginKeyDTO
                        {
                            Chave = Parameters.Chave,
                            SecurityKey = "SECURITY_KEY_PLACEHOLDER",
                            DeviceCode = 7
                        };

                        var response = await _accountAppService.Login(loginKeyDTO);

                        if (response.IsSuccess)
                        {
                            // Registers the login result with the auth provider before any data is
                            // sent. It then marks the run as active, and the finally block clears
                            // IsRunning again.
                            await _authProvider.Login(response.Value);
                            Parameters.IsRunning = true;
                            Parameters.DataUltimaSync = DateTime.Now;

                            // Builds the send list from every form FormularioData returns. Enviar
                            // is StepByStep == 2, which holds inside this case, so each added
                            // entry is flagged. Id 9905 is added only when the answer is exactly
                            // "S"; a lowercase "s", surrounding spaces or any other text leave it
                            // out, and its send block then finds no flagged entry.
                            foreach (var form in FormularioData.Formularios())
                            {
                                if (form.Id != 9905)
                                    AssistenteEspelhoDadosLogDto.Add(new AssistenteEspelhoDadoLogDTO { Id = form.Id, Descricao = form.Descricao, Enviar = Parameters.StepByStep == 2 });
                                else
                                {
                                    Console.Write("Deseja utilizar o Plano de Contas padrão? [S=Sim | N=Não] ");
                                    if (Console.ReadLine() == "S")
                                        AssistenteEspelhoDadosLogDto.Add(new AssistenteEspelhoDadoLogDTO { Id = form.Id, Descricao = form.Descricao, Enviar = Parameters.StepByStep == 2 });
                                }
                            }

                            #region Empresas

                            // Each block checks the list rather than the forms, so a kind missing
                            // from the list is not sent. Companies are fetched and sent in one
                            // Incluir call. An empty result skips the block without a message, and
                            // a false return prints the failure status while the later blocks
                            // still run.
                            if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar == true && x.Id == 9902))
                            {
                                var empresas = await _empresaAppService.Buscar();
                                if (empresas.Count > 0)
                                {
                                    // This first progress call stamps the start time and records
                                    // the count. The closing calls pass 0, which leaves that count
                                    // in place.
                                    ProgressoTarefas(9902, empresas.Count, "Enviando, aguarde...", true);
                                    if (await _empresaAppService.Incluir(empresas))
                                        ProgressoTarefas(9902, 0, "Processo finalizado com sucesso.", false);
                                    else
                                        ProgressoTarefas(9902, 0, "Processo finalizado. falha(500).", false);
                                }
                            }

                            #endregion Empresas

                            #region Settings - Ipi, Cfop, Unidade e PautaFiscal

                            if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar == true && x.Id == 9903))
                            {
                                // GerarLista is called without await, unlike Buscar above, and its
                                // whole result is sent in one batch.
                                var settings = _settingAppService.GerarLista();

                                if (settings.Count > 0)
                                {
                                    ProgressoTarefas(9903, settings.Count, "Enviando, aguarde...", true);
                                    if (await _settingAppService.Incluir(settings))
                                        ProgressoTarefas(9903, 0, "Processo finalizado com sucesso.", false);
                                    else
                                        ProgressoTarefas(9903, 0, "Processo finalizado. falha(500).", false);
                                }
                            }

                            #endregion Settings - Ipi, Cfop, Unidade e PautaFiscal

                            #region GrupoConta

                            if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar == true && x.Id == 9904))
                            {
                                // Same single-batch pattern: BuscarTodos is called synchronously
                                // and all records go in one Incluir call.
                                var grupoContas = _grupoContaAppService.BuscarTodos();

                                if (grupoContas.Count > 0)
                                {
                                    ProgressoTarefas(9904, grupoContas.Count, "Enviando, aguarde...", true);

                                    if (await _grupoContaAppService.Incluir(grupoContas))
                                        ProgressoTarefas(9904, 0, "Processo finalizado com sucesso.", false);
                                    else
                                        ProgressoTarefas(9904, 0, "Processo finalizado. falha(500).", false);
                                }
                            }

                            #endregion GrupoConta

                            #region PlanoConta

                            if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar == true && x.Id == 9905))
                            {
                                // Runs only if the user answered "S" above, since otherwise no
                                // entry with this id exists.
                                var planoContas = _planoContaAppService.BuscarTodos();

                                if (planoContas.Count > 0)
                                {
                                    ProgressoTarefas(9905, planoContas.Count, "Enviando, aguarde...", true);
                                    if (await _planoContaAppService.Incluir(planoContas))
                                        ProgressoTarefas(9905, 0, "Processo finalizado com sucesso.", false);
                                    else
                                        ProgressoTarefas(9905, 0, "Processo finalizado. falha(500).", false);
                                }
                            }

                            #endregion PlanoConta

                            #region DashboardConfiguracao

                            if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar == true && x.Id == 9906))
                            {
                                // Same single-batch pattern as the preceding blocks; zero records
                                // means no progress line at all.
                                var dashboardConfiguracaos = _dashboardConfiguracaoAppService.BuscarTodos();

                                if (dashboardConfiguracaos.Count > 0)
                                {
                                    ProgressoTarefas(9906, dashboardConfiguracaos.Count, "Enviando, aguarde...", true);

                                    if (await _dashboardConfiguracaoAppService.Incluir(dashboardConfiguracaos))
                                        ProgressoTarefas(9906, 0, "Processo finalizado com sucesso.", false);
                                    else
                                        ProgressoTarefas(9906, 0, "Processo finalizado. falha(500).", false);
                                }
                            }

                            #endregion DashboardConfiguracao

                            #region Mercadologico

                            // From here the kinds are identified through EnumFormulario and sent
                            // in pages through IncluirAlterar instead of one Incluir call.
                            if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar == true && x.Id == (int)EnumFormulario.Mercadologico))
                            {
                                var mercadologicos = await _mercadologicoAppService.BuscarTodos();
                                if (mercadologicos.Count > 0)
                                {
                                    ProgressoTarefas((int)EnumFormulario.Mercadologico, mercadologicos.Count, "Enviando, aguarde...", true);

                                    int index = 0;
                                    var pageSize = 1000;
                                    double total = mercadologicos.Count;

                                    // The cast applies to the sum and the division is integer
                                    // division. For 2500 records, (int)3500 / 1000 = 3 pages of
                                    // 1000, 1000 and 500; for 999 records, 1999 / 1000 = 1 page.
                                    var pageCount = (int)(total + pageSize) / pageSize;

                                    for (int i = 0; i < pageCount; i++)
                                    {
                                        // Skip and Take slice the already loaded list in memory,
                                        // and index moves forward by one page size after each call
                                        // whether or not the page was accepted.
                                        var mercadologicosPaginado = mercadologicos.Skip(index).Take(pageSize).ToList();
                                        var ret = await _mercadologicoAppService.IncluirAlterar(mercadologicosPaginado);

                                        index += pageSize;

                                        // A page that returns false prints nothing and the loop
                                        // goes on to the next page. The closing message after the
                                        // loop is printed regardless of page results.
                                        if (ret)
                                            ProgressoTarefas((int)EnumFormulario.Mercadologico, 0, $"Enviando...Total enviado {mercadologicosPaginado.Count:n0} registro(s).", false);
                                    }

                                    ProgressoTarefas((int)EnumFormulario.Mercadologico, 0, "Processo finalizado com sucesso.", false);
                                }
                            }

                            #endregion Mercadologico

                            #region TipoEntrada

                            if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar == true && x.Id == (int)EnumFormulario.TipoEntrada))
                            {
                                // Same paging as the Mercadologico block: 1000 records per
                                // IncluirAlterar call, with the count recorded by the first
                                // progress line.
                                var tipoEntradas = await _tipoEntradaAppService.BuscarTodos();
                                if (tipoEntradas.Count > 0)
                                {
                                    ProgressoTarefas((int)EnumFormulario.TipoEntrada, tipoEntradas.Count, "Enviando, aguarde...", true);

                                    int index = 0;
                                    var pageSize = 1000;
                                    double total = tipoEntradas.Count;

                                    var pageCount = (int)(total + pageSize) / pageSize;

                                    for (int i = 0; i < pageCount; i++)
                                    {
                                        var tipoEntradasPaginado = tipoEntradas.Skip(index).Take(pageSize).ToList();
                                        var ret = await _tipoEntradaAppService.IncluirAlterar(tipoEntradasPaginado);
                                        index += pageSize;
                                        if (ret)
                                            ProgressoTarefas((int)EnumFormulario.TipoEntrada, 0, $"Enviando...Total enviado {tipoEntradasPaginado.Count:n0} registro(s).", false);
                                    }
                                    ProgressoTarefas((int)EnumFormulario.TipoEntrada, 0, "Processo finalizado com sucesso.", false);
                                }
                            }

                            #endregion TipoEntrada

                            #region TipoSaida

                            if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar == true && x.Id == (int)EnumFormulario.TipoSaida))
                            {
                                // Same paging again; with no records the block prints nothing and
                                // the entry keeps its initial values.
                                var tipoSaidas = await _tipoSaidaAppService.BuscarTodos();
                                if (tipoSaidas.Count > 0)
                                {
                                    ProgressoTarefas((int)EnumFormulario.TipoSaida, tipoSaidas.Count, "Enviando, aguarde...", true);

                                    int index = 0;
                                    var pageSize = 1000;
                                    double total = tipoSaidas.Count;

                                    var pageCount = (int)(total + pageSize) / pageSize;

                                    for (int i = 0; i < pageCount; i++)
                                    {
                                        var tipoSaidasPaginado = tipoSaidas.Skip(index).Take(pageSize).ToList();
                                        var ret = await _tipoSaidaAppService.IncluirAlterar(tipoSaidasPaginado);
                                        index += pageSize;
                                        if (ret)
                                            ProgressoTarefas((int)EnumFormulario.TipoSaida, 0, $"Enviando...Total enviado {tipoSaidasPaginado.Count:n0} registro(s).", false);
                                    }
                                    ProgressoTarefas((int)EnumFormulario.TipoSaida, 0, "Processo finalizado com sucesso.", false);
                                }
                            }

                            #endregion TipoSaida

                            // Moves the step from 2 to 3 once every block has run, then waits for
                            // Enter before the exit below.
                            Parameters.StepByStep = Parameters.StepByStep == 2 ? 3 : Parameters.StepByStep;
                            Console.WriteLine($"\r\n-Dados espelhado com sucesso. Implantação Finalizada.\r\n\n-Reinicie o LORDETRA Sync360.");
                            Console.ReadLine();
                        }
                        else
                        {
                            // A failed login leaves StepByStep at 2, so this step runs again on
                            // the next start.
                            Console.WriteLine($"\r\n-Autenticação inválida ou bloqueada.");
                            Console.WriteLine("\r\n-A Chave de Acesso informada, não é válida.");
                            Console.ReadLine();
                        }

                        Environment.Exit(0);
                        #endregion Espelhar Dados
                        break;
                }
                // Reached only when StepByStep matched none of the three cases.
                return true;
            }
            catch (Exception ex)
            {
                // Throws a new Exception holding only the original message; the original
                // exception's type and stack trace are not attached to it.
                throw new Exception(ex.Message);
            }
            finally
            {
                // Runs when the method returns or throws. Environment.Exit called inside the try
                // ends the process without running this finally block.
                Parameters.IsRunning = false;
            }
        }

        /// <summary>
        /// Copies Mercadologico, TipoEntrada and TipoSaida records again without prompting the
        /// user. It acts only when Parameters.Version starts with "3"; any other version returns
        /// true with nothing done, and an empty Version makes Substring throw, which reaches the
        /// catch. Unlike Iniciar it never exits the process, and it returns false only on a failed
        /// login.
        /// </summary>
        public async Task<bool> Atualizar()
        {
            try
            {                
                if (Parameters.Version.Substring(0,1) == "3")
                {
                    Console.WriteLine("Olá, Bem Vindo ao LORDETRA Sync360!\r\n\r\nO Assistente de atualização será iniciado, os dados de Mercadológicos, Tipo Entrada e Tipo Saída serão Espelhados.\r\n");

                    // Loads the stored key only when none is held yet. If the store has no token,
                    // Chave stays null and the login below is attempted with it.
                    if (Parameters.Chave == null)
                    {
                        var token = await _tokenAppService.Buscar();

                        if (token != null)
                            Parameters.Chave = token.Chave;
                    }

                    var loginKeyDTO = new LoginKeyDTO
                    {
                        Chave = Parameters.Chave,
                        SecurityKey = "SECURITY_KEY_PLACEHOLDER",
                        DeviceCode = 7
                    };
                    var response = await _accountAppService.Login(loginKeyDTO);

                    if (response.IsSuccess)
                    {
                        await _authProvider.Login(response.Value);
                        Parameters.IsRunning = true;

                        // Only these three forms are added, each with Enviar set to true, so all
                        // three blocks below are eligible; the other forms are not touched by an
                        // update.
                        foreach (var form in FormularioData.Formularios().Where(x => x.Id == (int)EnumFormulario.Mercadologico || x.Id == (int)EnumFormulario.TipoEntrada || x.Id == (int)EnumFormulario.TipoSaida))
                        {
                            AssistenteEspelhoDadosLogDto.Add(new AssistenteEspelhoDadoLogDTO { Id = form.Id, Descricao = form.Descricao, Enviar = true });
                        }

                        #region Mercadologico

                        if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar == true && x.Id == (int)EnumFormulario.Mercadologico))
                        {
                            var mercadologicos = await _mercadologicoAppService.BuscarTodos();
                            if (mercadologicos.Count > 0)
                            {
                                // Same paging as in Iniciar step 2. For example, 1500 records give
                                // (int)2500 / 1000 = 2 calls of 1000 and 500, each followed by a
                                // progress line if it succeeds.
                                ProgressoTarefas((int)EnumFormulario.Mercadologico, mercadologicos.Count, "Iniciando processo, aguarde...", true);

                                int index = 0;
                                var pageSize = 1000;
                                double total = mercadologicos.Count;

                                var pageCount = (int)(total + pageSize) / pageSize;

                                for (int i = 0; i < pageCount; i++)
                                {
                                    var pageMercadologicos = mercadologicos.Skip(index).Take(pageSize).ToList();
                                    var ret = await _mercadologicoAppService.IncluirAlterar(pageMercadologicos);

                                    index += pageSize;

                                    if (ret)
                                        ProgressoTarefas((int)EnumFormulario.Mercadologico, 0, $"Enviando...Total enviado {pageMercadologicos.Count:n0} registro(s).", false);
                                }

                                ProgressoTarefas((int)EnumFormulario.Mercadologico, 0, "Processo finalizado com sucesso.", false);
                            }
                        }

                        #endregion Mercadologico

                        #region TipoEntrada

                        if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar == true && x.Id == (int)EnumFormulario.TipoEntrada))
                        {
                            // Fetches all input types with an await, then sends them 1000 at a
                            // time; an empty result skips the block.
                            var tipoEntradas = await _tipoEntradaAppService.BuscarTodos();
                            if (tipoEntradas.Count > 0)
                            {
                                ProgressoTarefas((int)EnumFormulario.TipoEntrada, tipoEntradas.Count, "Iniciando processo, aguarde...", true);

                                int index = 0;
                                var pageSize = 1000;
                                double total = tipoEntradas.Count;

                                var pageCount = (int)(total + pageSize) / pageSize;

                                for (int i = 0; i < pageCount; i++)
                                {
                                    var pageTipoEntradas = tipoEntradas.Skip(index).Take(pageSize).ToList();
                                    var ret = await _tipoEntradaAppService.IncluirAlterar(pageTipoEntradas);
                                    index += pageSize;
                                    if (ret)
                                        ProgressoTarefas((int)EnumFormulario.TipoEntrada, 0, $"Enviando...Total enviado {pageTipoEntradas.Count:n0} registro(s).", false);
                                }

                                ProgressoTarefas((int)EnumFormulario.TipoEntrada, 0, "Processo finalizado com sucesso.", false);
                            }
                        }

                        #endregion TipoEntrada

                        #region TipoSaida

                        if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar == true && x.Id == (int)EnumFormulario.TipoSaida))
                        {
                            // Same paging for output types; a page returning false is skipped
                            // silently and the loop continues.
                            var tipoSaidas = await _tipoSaidaAppService.BuscarTodos();
                            if (tipoSaidas.Count > 0)
                            {
                                ProgressoTarefas((int)EnumFormulario.TipoSaida, tipoSaidas.Count, "Iniciando processo, aguarde...", true);

                                int index = 0;
                                var pageSize = 1000;
                                double total = tipoSaidas.Count;

                                var pageCount = (int)(total + pageSize) / pageSize;

                                for (int i = 0; i < pageCount; i++)
                                {
                                    var pageTipoSaidas = tipoSaidas.Skip(index).Take(pageSize).ToList();
                                    var ret = await _tipoSaidaAppService.IncluirAlterar(pageTipoSaidas);
                                    index += pageSize;
                                    if (ret)
                                        ProgressoTarefas((int)EnumFormulario.TipoSaida, 0, $"Enviando...Total enviado {pageTipoSaidas.Count:n0} registro(s).", false);
                                }

                                ProgressoTarefas((int)EnumFormulario.TipoSaida, 0, "Processo finalizado com sucesso.", false);
                            }
                        }
                        #endregion TipoSaida
                        // Also advances 2 to 3, so an installation still at step 2 is marked
                        // complete after an update.
                        Parameters.StepByStep = Parameters.StepByStep == 2 ? 3 : Parameters.StepByStep;
                        Console.WriteLine($"\r\n> Dados espelhado com sucesso.\r\n\n> Atualização Finalizada.\r\n\n");

                    }
                    else
                    {
                        Console.WriteLine($"\r\n-Autenticação inválida ou bloqueada.");
                        Console.WriteLine("\r\n-A Chave de Acesso informada, não é válida.");
                        // Waits for input before returning false to the caller; IsRunning is still
                        // reset by the finally block.
                        Console.Read();
                        return false;
                    }
                }

                // Returned both after a successful update and when the version check skipped all
                // work.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                Parameters.IsRunning = false;
            }
        }

        /// <summary>
        /// Sets the status on every list entry with the given id and prints each one as a
        /// pipe-separated line. A true registraHora stamps the current time; a false one keeps the
        /// earlier stamp. Registro changes only while it is 0, so the count from the first call
        /// sticks and later calls passing 0 keep it. If no entry has the id, nothing is printed.
        /// </summary>
        private void ProgressoTarefas(int id, int registro, string status, bool registraHora)
        {
            try
            {
                foreach (var d in AssistenteEspelhoDadosLogDto.Where(x => x.Id == id))
                {
                    d.DataHora = registraHora == true ? DateTime.Now : d.DataHora;
                    d.Registro = d.Registro == 0 ? registro : d.Registro;
                    d.Status = status;

                    // The d4 format pads the count with zeros to at least four digits: 25 prints
                    // as 0025, while 12345 prints unchanged.
                    Console.WriteLine($"{d.DataHora}|{d.Registro:d4}|{d.Descricao}|{d.Status}");
                }
            }
            catch (Exception ex)
            {
                // Same message-only rethrow as in the public methods, so callers see a plain
                // Exception.
                throw new Exception(ex.Message);
            }
        }
    }
}
