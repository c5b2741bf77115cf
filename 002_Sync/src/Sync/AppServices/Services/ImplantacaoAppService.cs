/*
 * Runs a console setup assistant in three steps, plus an update pass, that prepare a local
 * PostgreSQL database and copy its records to a remote service through injected app services.
 * Iniciar reads Parameters.StepByStep and runs one step per launch: it saves the database host and
 * port, then validates and stores an access key, then logs in and uploads each selected record
 * group. Every step advances StepByStep, prints a restart prompt and ends the process, so the next
 * launch moves on to the next step. Atualizar logs in again and re-sends only three groups, each
 * in pages of 1000. Both share the instance log list, which ProgressoTarefas updates and prints as
 * each group moves along.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Dtos;
using Microsoft.AspNetCore.Components;
using Npgsql;
using Sync.AppServices.Interfaces;
using Sync.Master.DTOs;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Configurations;
using Sync.Providers;
using Sync.Utils;
using Sync.Master.Enums;

namespace Sync.AppServices.Services;

/// <summary>
/// The injected services split into two kinds: authentication and token storage, and one service
/// per record group. Each record-group service supplies a read method and an upload method, either
/// Incluir or IncluirAlterar.
/// </summary>
public class ImplantacaoAppService(
    IAuthorizeProvider authProvider,
    IAccountAppService accountAppService,
    IEmpresaAppService empresaAppService,
    IDashboardConfiguracaoAppService dashboardConfiguracaoAppService,
    IGrupoContaAppService grupoContaAppService,
    IPlanoContaAppService planoContaAppService,
    IMercadologicoAppService mercadologicoAppService,
    ISettingAppService settingAppService,
    ITipoEntradaAppService tipoEntradaAppService,
    ITipoSaidaAppService tipoSaidaAppService,
    ITokenAppService tokenAppService)
    : AppServiceBase, IImplantacaoAppService
{
    private readonly IAuthorizeProvider _authProvider = authProvider;
    private readonly IAccountAppService _accountAppService = accountAppService;
    private readonly IDashboardConfiguracaoAppService _dashboardConfiguracaoAppService = dashboardConfiguracaoAppService;
    private readonly IEmpresaAppService _empresaAppService = empresaAppService;
    private readonly IGrupoContaAppService _grupoContaAppService = grupoContaAppService;
    private readonly IPlanoContaAppService _planoContaAppService = planoContaAppService;
    private readonly IMercadologicoAppService _mercadologicoAppService = mercadologicoAppService;
    private readonly ISettingAppService _settingAppService = settingAppService;
    private readonly ITipoEntradaAppService _tipoEntradaAppService = tipoEntradaAppService;
    private readonly ITipoSaidaAppService _tipoSaidaAppService = tipoSaidaAppService;
    private readonly ITokenAppService _tokenAppService = tokenAppService;
    /// <summary>
    /// Holds one progress entry per record group queued in this run. Entries are added and never
    /// removed, so if one instance runs both Iniciar and Atualizar, later calls to ProgressoTarefas
    /// update and print every entry that has a matching Id.
    /// </summary>
    private List<AssistenteEspelhoDadoLogDTO> AssistenteEspelhoDadosLogDto = [];


    /// <summary>
    /// Returns true only when no case matches. Each matched step calls Environment.Exit, so control
    /// does not return to the caller. Exceptions are caught and rethrown as a plain Exception that
    /// carries only the original message.
    /// </summary>
    public async Task<bool> Iniciar()
    {
        try
        {
            #region [ STEP 0. BOAS VINDAS ]

            Console.Clear();
            Console.WriteLine("Olá, Bem Vindo ao LORDETRA Sync360!\r\n\r\nO Assistente de implantação será iniciado, veja abaixo detalhes das etapas.\r\n1º - Conexão com o Banco de dados do LORDETRA Master.\r\n2º - Chave de Acesso para Conexão com o LORDETRA Pelrifen.\r\n3º - Espelhar dados do LORDETRA Master para o LORDETRA Pelrifen.\r\n");

            #endregion
            // StepByStep selects the single step to run on this launch. It is read from
            // Parameters, so its value persists between launches through that type.
            switch (Parameters.StepByStep)
            {
                #region [ STEP 1. CONEXÃO BANCO DE DADOS ]
                
                // Asks for host and port, builds the connection string from those plus the other
                // stored ConexaoLocal values, and creates the schema on the first connection.
                case (int)Migration.StepByStep.ConexaoBancoDados:
                {
                    var ip = "";
                    var porta = "";
                    var porta_int = 0;

                    Console.WriteLine("Etapa 1 de 3 - Informe os dados de Conexão com o Banco de dados do LORDETRA Master.");

                    #region [ IP ]

                    ip = "192.168.0.1";
                    var validIP = false;
                    // validIP is set true on the first pass, so whatever the user types, including
                    // an empty line, is stored as Server without being checked.
                    do
                    {
                        Console.Write("IP: ");
                        ip = Console.ReadLine();

                        validIP = true;
                    } while (!validIP);

                    Settings.WriteValue("ConexaoLocal", "Server", ip);

                    #endregion

                    #region [ PORTA ]

                    porta = "5432";
                    var validPorta = false;

                    // The loop repeats until the input parses as an int. Only the text is saved,
                    // and porta_int is used only for this check.
                    do
                    {
                        Console.Write("Porta: ");
                        porta = Console.ReadLine();

                        validPorta = int.TryParse(porta, out porta_int);
                    } while (!validPorta);

                    Settings.WriteValue("ConexaoLocal", "Port", porta);

                    #endregion
                    
                    // These are read back from Settings, not taken from the local variables. The
                    // connection string therefore combines the values just written with Database,
                    // UserId, Password, timeouts and Pooling stored earlier in the same section.
                    var host = Settings.GetValue("ConexaoLocal", "Server");
                    var port = Settings.GetValue("ConexaoLocal", "Port");
                    var dataBase = Settings.GetValue("ConexaoLocal", "Database");
                    var userId = Settings.GetValue("ConexaoLocal", "UserId");
                    var password = Settings.GetValue("ConexaoLocal", "Password");
                    var timeout = Settings.GetValue("ConexaoLocal", "Timeout");
                    var commandTimeout = Settings.GetValue("ConexaoLocal", "CommandTimeout");
                    var pooling = Settings.GetValue("ConexaoLocal", "Pooling");
                    
                    AppConnection.ConnectionString = $"Host={host};Port={port};Database={dataBase};Username={userId};Password={password};CommandTimeout={commandTimeout};Timeout={timeout};Pooling={pooling};Application Name=VRController";
                    
                    await using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
                    {
                        await conn.OpenAsync();

                        if (conn.State == ConnectionState.Open)
                        {
                            // Counts the tables in schema c360. A count of zero means a first
                            // install, so the creation script runs. Any other count leaves the
                            // schema as it is.
                            var lenChecTables = (long)await new NpgsqlCommand("SELECT COUNT(*) FROM pg_catalog.pg_tables WHERE schemaname = 'c360'", conn).ExecuteScalarAsync();
                            if (lenChecTables == 0)
                            {
                                // The script path is resolved from the application base directory,
                                // so Scripts/queryCreate.sql must be deployed next to the
                                // executable. The whole file is sent as one command.
                                var fileQueryCreate = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", "queryCreate.sql"));
                                var sqlScriptCreate = await fileQueryCreate.OpenText().ReadToEndAsync();

                                await using var cmd1 = new NpgsqlCommand(sqlScriptCreate, conn);
                                await cmd1.ExecuteNonQueryAsync();

                                Console.WriteLine("\r\n-Conexão local configurado com sucesso.\r\n-Tabelas criadas com sucesso.\r\n\n-Reinicie o LORDETRA Sync360.");
                            }
                            else
                            {
                                Console.WriteLine("\r\n-Conexão local configurado com sucesso.\r\n-Reinicie o LORDETRA Sync360.");
                            }

                            // Advances only from 0 to 1. Running this step again later keeps any
                            // higher step value.
                            Parameters.StepByStep = (Parameters.StepByStep == 0 ? 1 : Parameters.StepByStep);

                            await conn.CloseAsync();
                            // Waits for Enter so the message stays on screen. The process then
                            // exits, and the changed step takes effect on the next launch.
                            Console.ReadLine();
                        }
                    }
                    
                    Environment.Exit(0);
                    break;
                }
                
                #endregion

                #region [ STEP 2. CHAVE DE ACESSO ]

                // If a token with a non-empty Chave is already stored, the key is reused and the
                // user is not prompted. Otherwise the key is read from the console, checked,
                // authenticated and saved.
                case (int)Migration.StepByStep.ChaveAcesso:
                {
                    var token = await _tokenAppService.Buscar();
                    if (token != null && !string.IsNullOrEmpty(token.Chave))
                    {
                        Parameters.Chave = token.Chave;
                        // A stored key moves the step from 1 straight to 3. A newly entered key
                        // (see below) moves it only from 1 to 2.
                        Parameters.StepByStep = (Parameters.StepByStep == 1 ? 3 : Parameters.StepByStep);
                        Console.WriteLine("\r\n-Configuração efetuada com sucesso.\r\n\n-Reinicie o LORDETRA Sync360.");
                        Console.ReadLine();
                        Environment.Exit(0);
                        break;
                    }
                    
                    var validKey = true;
                    Console.WriteLine("Etapa 2 de 3 - Informe a Chave de Acesso do LORDETRA Pelrifen.");
                    Console.Write("Chave de acesso: ");
                    // The input is trimmed before the checks, so surrounding spaces do not count
                    // toward the required length.
                    var chave = Console.ReadLine().Trim();
                    
                    // Only the length is checked locally. A key must be exactly 73 characters
                    // after trimming. Anything else is rejected without contacting the service.
                    if (string.IsNullOrEmpty(chave) || string.IsNullOrWhiteSpace(chave) || chave.Length != 73)
                    {
                        validKey = false;
                        Console.WriteLine("\r\n-Chave Inválida");
                    }
                    else
                    {
                        // The key is written to settings before authentication, so a key that
                        // later fails login still stays in ConexaoRemota/Key.
                        Settings.WriteValue("ConexaoRemota", "Key", chave);
                    }

                    if (validKey)
                    {
                        var login = new LoginKeyDTO
                            {
                                Chave = chave,
                                SecurityKey = "YOUR_SECURITY_KEY",
                                DeviceCode = 7
                            };

                        // This login only validates the key. Its returned value is not kept here.
                        // Step 3 logs in again and passes the value to the authorization provider.
                        var resultSync = await _accountAppService.Login(login);
                        if (resultSync.IsSuccess)
                        {
                            // Id 0 is passed to Incluir. The step advances only if Incluir reports
                            // success.
                            token = new Token
                                {
                                    Id = 0,
                                    Chave = chave
                                };

                            if (await _tokenAppService.Incluir(token))
                            {
                                Parameters.Chave = token.Chave;
                                Parameters.StepByStep = (Parameters.StepByStep == 1 ? 2 : Parameters.StepByStep);
                                Console.WriteLine("\r\n-Configuração efetuada com sucesso.\r\n\n-Reinicie o LORDETRA Sync360.");
                            }
                            else
                            {
                                Console.WriteLine("-Falha ao salvar Chave de Acesso no banco de dados local.");
                            }
                        }
                        else
                        {
                            Console.WriteLine("-Autenticação inválida ou bloqueada.");
                        }
                    }
                    else
                    {
                        Console.WriteLine("-A Chave de Acesso informada, não é válida.");
                    }

                    // Every outcome of this step ends here: a stored key, an invalid length, a
                    // failed login, or a failed or successful save all wait for Enter and then
                    // exit.
                    Console.ReadLine();
                    Environment.Exit(0);
                    break;
                }
                
                #endregion

                #region [ STEP 3. ESPELHAR DADOS ]

                // Logs in with the saved key, builds the list of groups to send, then uploads each
                // group in a fixed order: 9902, 9903, 9904, 9905, 9906, 32, 178, 180.
                case (int)Migration.StepByStep.EspelharDados:
                {
                    Console.WriteLine("Etapa 3 de 3 - Espelhar dados do LORDETRA Master para o LORDETRA Pelrifen.\r\n");

                    var login = new LoginKeyDTO
                        {
                            Chave = Parameters.Chave,
                            SecurityKey = "YOUR_SECURITY_KEY",
                            DeviceCode = 7
                        };

                    // Parameters.Chave is set by step 2 or loaded from the token. If it is empty,
                    // the login fails and this step stops at the else branch.
                    var resultSync = await _accountAppService.Login(login);
                    if (resultSync.IsSuccess)
                    {
                        // The login result is passed to the authorization provider before any
                        // group is read or uploaded.
                        await _authProvider.Login(resultSync.Value);
                        
                        Parameters.IsRunning = true;
                        Parameters.DataUltimaSync = DateTime.Now;
                        
                        // Inside this case, the Enviar comparison is always true, because the
                        // switch already matched EspelharDados. Every form that gets added is
                        // therefore queued for sending.
                        foreach (var formulario in FormularioData.Formularios())
                        {
                            if (formulario.Id != 9905) // Plano Contas Padrão Omie
                            {
                                AssistenteEspelhoDadosLogDto.Add(new AssistenteEspelhoDadoLogDTO
                                    { Id = formulario.Id, Descricao = formulario.Descricao, Enviar = Parameters.StepByStep == (int)Migration.StepByStep.EspelharDados });
                            }
                            else
                            {
                                // Form 9905 is queued only when the answer is exactly "S".
                                // Lowercase "s" or any other input leaves it out, and its upload
                                // block below is skipped.
                                Console.Write("Deseja utilizar o Plano de Contas padrão? [S=Sim | N=Não] ");
                                var optionPad = Console.ReadLine();
                                if (optionPad == "S")
                                {
                                    AssistenteEspelhoDadosLogDto.Add(new AssistenteEspelhoDadoLogDTO
                                        { Id = formulario.Id, Descricao = formulario.Descricao, Enviar = Parameters.StepByStep == (int)Migration.StepByStep.EspelharDados });
                                }
                            }
                        }
                        
                        #region [ 9902 EMPRESA ]
                        
                        // Each block runs only if its Id was queued. An empty source list prints
                        // nothing and leaves that entry untouched.
                        if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar && x.Id == 9902))
                        {
                            var empresa = await _empresaAppService.Buscar();
                            if (empresa.Count > 0)
                            {
                                // The first call passes the record count and stamps the time.
                                // Later calls pass 0, so ProgressoTarefas keeps the original count
                                // and start time and replaces only the status.
                                ProgressoTarefas(9902, empresa.Count, "Enviando, aguarde...", true);
                                if (await _empresaAppService.Incluir(empresa))
                                    ProgressoTarefas(9902, registro: 0, status: "Processo finalizado com sucesso.", registraHora: false);
                                else
                                    ProgressoTarefas(9902, registro: 0, status: "Processo finalizado. falha(500).", registraHora: false);
                            }
                        }
                        
                        #endregion

                        #region [ 9903 PARAMETROS ]
                        
                        if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar && x.Id == 9903))
                        {
                            // Settings and the groups 9904 to 9906 use synchronous reads. Each
                            // sends its whole list in one Incluir call, and its result picks the
                            // success or failure status.
                            var parametro = _settingAppService.GerarLista();
                            if (parametro.Count > 0)
                            {
                                ProgressoTarefas(9903, parametro.Count, "Enviando, aguarde...", true);
                                if (await _settingAppService.Incluir(parametro))
                                    ProgressoTarefas(9903, registro: 0, status: "Processo finalizado com sucesso.", registraHora: false);
                                else
                                    ProgressoTarefas(9903, registro: 0, status: "Processo finalizado. falha(500).", registraHora: false);
                            }
                        }

                        #endregion 
                        
                        #region [ 9904 GRUPO CONTA ]
                        
                        if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar && x.Id == 9904))
                        {
                            var grupoContas = _grupoContaAppService.BuscarTodos();
                            if (grupoContas.Count > 0)
                            {
                                ProgressoTarefas(9904, grupoContas.Count, "Enviando, aguarde...", true);
                                if (await _grupoContaAppService.Incluir(grupoContas))
                                    ProgressoTarefas(9904, registro: 0, status: "Processo finalizado com sucesso.", registraHora: false);
                                else
                                    ProgressoTarefas(9904, registro: 0, status: "Processo finalizado. falha(500).", registraHora: false);
                            }
                        }
                        
                        #endregion
                        
                        #region [ 9905 PLANO CONTA INTEGRAÇÃO ]
                        
                        if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar && x.Id == 9905))
                        {
                            var planoContas = _planoContaAppService.BuscarTodos();
                            if (planoContas.Count > 0)
                            {
                                ProgressoTarefas(9905, planoContas.Count, "Enviando, aguarde...", true);
                                if (await _planoContaAppService.Incluir(planoContas))
                                    ProgressoTarefas(9905, registro: 0, status: "Processo finalizado com sucesso.", registraHora: false);
                                else
                                    ProgressoTarefas(9905, registro: 0, status: "Processo finalizado. falha(500).", registraHora: false);
                            }
                        }
                        
                        #endregion

                        #region [ 9906 DASHBOARD CONFIG ]

                        if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar && x.Id == 9906))
                        {
                            var dashboardConfiguracao = _dashboardConfiguracaoAppService.BuscarTodos();
                            if (dashboardConfiguracao.Count > 0)
                            {
                                ProgressoTarefas(9906, dashboardConfiguracao.Count, "Enviando, aguarde...", true);
                                if (await _dashboardConfiguracaoAppService.Incluir(dashboardConfiguracao))
                                    ProgressoTarefas(9906, registro: 0, status: "Processo finalizado com sucesso.", registraHora: false);
                                else
                                    ProgressoTarefas(9906, registro: 0, status: "Processo finalizado. falha(500).", registraHora: false);
                            }
                        }

                        #endregion

                        #region [ 32 MERCADOLÓGICOS ]
                        
                        // Mercadológicos, Tipo Entrada and Tipo Saída use IncluirAlterar in pages
                        // instead of a single Incluir call.
                        if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar && x.Id == 32))
                        {
                            var mercadologicos = await _mercadologicoAppService.BuscarTodos();
                            if (mercadologicos.Count > 0)
                            {
                                ProgressoTarefas(32, mercadologicos.Count, "Enviando, aguarde...", true);
                                var index = 0;
                                var pageSize = 1000;
                                var recordCount = mercadologicos.Count;
                                // Example: with 2500 records, (2500 + 1000) / 1000 = 3 pages, sent
                                // as 1000, 1000 and 500 records, with index moving from 0 to 1000
                                // to 2000.
                                var pageCount = (recordCount + pageSize) / pageSize;
                                for (var i = 0; i < pageCount; i++)
                                {
                                    var mercadologicosPaginado = mercadologicos.Skip(index).Take(pageSize).ToList();
                                    var add = await _mercadologicoAppService.IncluirAlterar(mercadologicosPaginado);
                                    index += pageSize;
                                    // A page that returns false prints no progress line, and the
                                    // loop goes on to the next page anyway.
                                    if (add)
                                    {
                                        ProgressoTarefas(32, registro: 0, $"Enviando...Total enviado {mercadologicosPaginado.Count:n0} registro(s).", registraHora: false);
                                    }
                                }
                                
                                // This final status is set whether or not the pages reported
                                // success.
                                ProgressoTarefas(32, registro: 0, status: "Processo finalizado com sucesso.", registraHora: false);
                            }
                        }

                        #endregion

                        #region [ 178 TIPO ENTRADA ]
                        
                        if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar && x.Id == 178))
                        {
                            var tipoEntradas = await _tipoEntradaAppService.BuscarTodos();
                            if (tipoEntradas.Count > 0)
                            {
                                ProgressoTarefas(178, tipoEntradas.Count, "Enviando, aguarde...", true);
                                var index = 0;
                                var pageSize = 1000;
                                var recordCount = tipoEntradas.Count;
                                var pageCount = (recordCount + pageSize) / pageSize;
                                for (var i = 0; i < pageCount; i++)
                                {
                                    var tipoEntradasPaginado = tipoEntradas.Skip(index).Take(pageSize).ToList();
                                    var add = await _tipoEntradaAppService.IncluirAlterar(tipoEntradasPaginado);
                                    index += pageSize;
                                    if (add)
                                    {
                                        ProgressoTarefas(178, registro: 0, $"Enviando...Total enviado {tipoEntradasPaginado.Count:n0} registro(s).", registraHora: false);
                                    }
                                }
                                
                                ProgressoTarefas(178, registro: 0, status: "Processo finalizado com sucesso.", registraHora: false);
                            }
                        }

                        #endregion

                        #region [ 180 TIPO SAÍDA ]
                        
                        if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar && x.Id == 180))
                        {
                            var tipoSaidas = await _tipoSaidaAppService.BuscarTodos();
                            if (tipoSaidas.Count > 0)
                            {
                                ProgressoTarefas(180, tipoSaidas.Count, "Enviando, aguarde...", true);
                                var index = 0;
                                var pageSize = 1000;
                                var recordCount = tipoSaidas.Count;
                                var pageCount = (recordCount + pageSize) / pageSize;
                                for (var i = 0; i < pageCount; i++)
                                {
                                    var tipoSaidasPaginado = tipoSaidas.Skip(index).Take(pageSize).ToList();
                                    var add = await _tipoSaidaAppService.IncluirAlterar(tipoSaidasPaginado);
                                    index += pageSize;
                                    if (add)
                                    {
                                        ProgressoTarefas(180, registro: 0, $"Enviando...Total enviado {tipoSaidasPaginado.Count:n0} registro(s).", registraHora: false);
                                    }
                                }
                                
                                ProgressoTarefas(180, registro: 0, status: "Processo finalizado com sucesso.", registraHora: false);
                            }
                        }

                        #endregion

                        // Moves the step only from 2 to 3. A run that started at step 3 keeps its
                        // value.
                        Parameters.StepByStep = (Parameters.StepByStep == 2 ? 3 : Parameters.StepByStep);
                        Console.WriteLine("\r\n-Dados espelhado com sucesso. Implantação Finalizada.\r\n\n-Reinicie o LORDETRA Sync360.");
                        Console.ReadLine();
                    }
                    else
                    {
                        Console.WriteLine("\r\n-Autenticação inválida ou bloqueada.");
                        Console.WriteLine("\r\n-A Chave de Acesso informada, não é válida.");
                        Console.ReadLine();
                    }

                    Environment.Exit(0);
                    break;
                }

                #endregion
            }

            return true;
        }
        catch (Exception ex)
        {
            // Throwing a new Exception keeps only the message of the original error.
            throw new Exception(ex.Message);
        }
        finally
        {
            // Clears the running flag that step 3 set, when control leaves Iniciar through a
            // return or an exception.
            Parameters.IsRunning = false;
        }
    }

    /// <summary>
    /// Returns true when the version does not start with "3" and nothing is done, and also when the
    /// update completes. Returns false only when login fails.
    /// </summary>
    public async Task<bool> Atualizar()
    {
        try
        {
            const string str = "3"; // atualização

            // Only the first character of Parameters.Version is compared, so any version whose
            // text starts with "3" runs the update.
            if (Parameters.Version.Substring(0, 1) == str)
            {
                Console.WriteLine("Olá, Bem Vindo ao LORDETRA Sync360!\r\n\r\nO Assistente de atualização será iniciado, os dados de Mercadológicos, Tipo Entrada e Tipo Saída serão Espelhados.\r\n");

                // Falls back to the stored token when no key is loaded yet. If no token exists,
                // Chave stays null and the login below decides the result.
                if (Parameters.Chave == null)
                {
                    var token = await _tokenAppService.Buscar();
                    if (token != null)
                        Parameters.Chave = token.Chave;
                }

                var login = new LoginKeyDTO
                    {
                        Chave = Parameters.Chave,
                        SecurityKey = "YOUR_SECURITY_KEY",
                        DeviceCode = 7
                    };

                var resultSync = await _accountAppService.Login(login);
                if (resultSync.IsSuccess)
                {
                    await _authProvider.Login(resultSync.Value);
                    
                    Parameters.IsRunning = true;

                    // Unlike Iniciar, there is no prompt and no plan-of-accounts choice. Exactly
                    // the three Ids 32, 178 and 180 are queued, each with Enviar set to true.
                    foreach (var formulario in FormularioData.Formularios().Where(x => x.Id is 32 or 178 or 180))
                    {
                        AssistenteEspelhoDadosLogDto.Add(new AssistenteEspelhoDadoLogDTO
                            { Id = formulario.Id, Descricao = formulario.Descricao, Enviar = true });
                    }

                    #region [ 32 MERCADOLÓGICOS ]

                    if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar && x.Id == 32))
                    {
                        var mercadologicos = await _mercadologicoAppService.BuscarTodos();
                        if (mercadologicos.Count > 0)
                        {
                            ProgressoTarefas(32, mercadologicos.Count, "Iniciando processo, aguarde...", true);
                            var index = 0;
                            var pageSize = 1000;
                            var recordCount = mercadologicos.Count;
                            // Pages are sized as in Iniciar: 2500 records give 3 pages of 1000,
                            // 1000 and 500.
                            var pageCount = (recordCount + pageSize) / pageSize;
                            for (var i = 0; i < pageCount; i++)
                            {
                                var pageMercadologicos = mercadologicos.Skip(index).Take(pageSize).ToList();
                                var addM = await _mercadologicoAppService.IncluirAlterar(pageMercadologicos);
                                index += pageSize;
                                if (addM)
                                {
                                    ProgressoTarefas(32, registro: 0, $"Enviando...Total enviado {pageMercadologicos.Count:n0} registro(s).", registraHora: false);
                                }
                            }

                            ProgressoTarefas(32, registro: 0, status: "Processo finalizado com sucesso.", registraHora: false);
                        }
                    }

                    #endregion

                    #region [ 178 TIPO ENTRADA ]

                    if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar && x.Id == 178))
                    {
                        var tipoEntradas = await _tipoEntradaAppService.BuscarTodos();
                        if (tipoEntradas.Count > 0)
                        {
                            ProgressoTarefas(178, tipoEntradas.Count, "Iniciando processo, aguarde...", true);
                            var index = 0;
                            var pageSize = 1000;
                            var recordCount = tipoEntradas.Count;
                            var pageCount = (recordCount + pageSize) / pageSize;
                            for (var i = 0; i < pageCount; i++)
                            {
                                var pageTipoEntradas = tipoEntradas.Skip(index).Take(pageSize).ToList();
                                var addAlterar = await _tipoEntradaAppService.IncluirAlterar(pageTipoEntradas);
                                index += pageSize;
                                if (addAlterar)
                                {
                                    ProgressoTarefas(178, registro: 0, $"Enviando...Total enviado {pageTipoEntradas.Count:n0} registro(s).", registraHora: false);
                                }
                            }

                            ProgressoTarefas(178, registro: 0, status: "Processo finalizado com sucesso.", registraHora: false);
                        }
                    }

                    #endregion

                    #region [ 180 TIPO SAÍDA ]

                    if (AssistenteEspelhoDadosLogDto.Any(x => x.Enviar && x.Id == 180))
                    {
                        var tipoSaidas = await _tipoSaidaAppService.BuscarTodos();
                        if (tipoSaidas.Count > 0)
                        {
                            ProgressoTarefas(180, tipoSaidas.Count, "Iniciando processo, aguarde...", true);
                            var index = 0;
                            var pageSize = 1000;
                            var recordCount = tipoSaidas.Count;
                            var pageCount = (recordCount + pageSize) / pageSize;
                            for (var i = 0; i < pageCount; i++)
                            {
                                var pageTipoSaidas = tipoSaidas.Skip(index).Take(pageSize).ToList();
                                var add = await _tipoSaidaAppService.IncluirAlterar(pageTipoSaidas);
                                index += pageSize;
                                if (add)
                                {
                                    ProgressoTarefas(180, registro: 0, $"Enviando...Total enviado {pageTipoSaidas.Count:n0} registro(s).", registraHora: false);
                                }
                            }

                            ProgressoTarefas(180, registro: 0, status: "Processo finalizado com sucesso.", registraHora: false);
                        }
                    }

                    #endregion

                    // Uses the same 2-to-3 step transition as the end of step 3, but does not wait
                    // for Enter or exit, so the caller continues.
                    Parameters.StepByStep = Parameters.StepByStep == 2 ? 3 : Parameters.StepByStep;
                    Console.WriteLine("\r\n> Dados espelhado com sucesso.\r\n\n> Atualização Finalizada.\r\n\n");
                }
                else
                {
                    // On failure, Console.Read waits for input and the method returns false to the
                    // caller instead of ending the process.
                    Console.WriteLine("\r\n-Autenticação inválida ou bloqueada.");
                    Console.WriteLine("\r\n-A Chave de Acesso informada, não é válida.");
                    Console.Read();
                    return false;
                }
            }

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
    /// Updates and prints every log entry with the given Id. An Id with no entry prints nothing.
    /// </summary>
    private void ProgressoTarefas(int id, int registro, string status, bool registraHora)
    {
        try
        {
            foreach (var item in AssistenteEspelhoDadosLogDto.Where(x => x.Id == id))
            {
                // The time is set only when registraHora is true. Otherwise the earlier time is
                // kept, or the default if no time was ever set.
                item.DataHora = registraHora ? DateTime.Now : item.DataHora;
                // The count is taken only while it is still 0. After the first call stores, say,
                // 1500, later calls that pass 0 leave 1500 in place.
                item.Registro = item.Registro == 0 ? registro : item.Registro;
                item.Status = status;

                // Prints one pipe-separated line. The count is padded to four digits, so 37 prints
                // as 0037, and larger counts such as 12000 print in full.
                Console.WriteLine($"{item.DataHora}|{item.Registro:d4}|{item.Descricao}|{item.Status}");
            }
        }
        catch (Exception ex)
        {
            // As in the public methods, the error is rethrown as a plain Exception carrying only
            // its message.
            throw new Exception(ex.Message);
        }
    }
}
