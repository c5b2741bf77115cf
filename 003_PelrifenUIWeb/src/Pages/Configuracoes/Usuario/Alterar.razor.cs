/*
 * Code-behind for an edit-user page that loads one user by Id, together with the status, profile,
 * role, store and mercadologico lists its form offers, and saves the edited user with a PUT.
 * OnInitializedAsync fills the lookup lists, then copies the fetched user into the bound usuario
 * entity and into SelectingLoja. Each grid's DataBound handler then preselects the rows that match
 * the user's saved links. Row select and deselect events and the store callback keep the Selected
 * lists current. BtSalvarClick runs ValidarCustom, which rebuilds the user's link collections from
 * those lists before PutAsync sends the entity.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;
using Pelrifen.Domain.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;
using Pelrifen.Domain.Data;
using Syncfusion.Blazor.Buttons;

namespace Pelrifen.UI.Web.Pages.Configuracoes.Usuario
{
    [Authorize(Roles = "Admin, Config")]
    public partial class Alterar
    {
        [Inject] private IMercadologicoApiService _mercadologicoApiService { get; set; } = null!;
        [Inject] private IEmpresaApiService _empresaApiService { get; set; } = null!;
        [Inject] private ISegurancaRoleApiService _segurancaRoleApiService { get; set; } = null!;
        [Inject] private IUsuarioApiService _usuarioApiService { get; set; } = null!;
        [Inject] private NotificationAppService _notificationAppService { get; set; } = null!;
        [Inject] private NavigationManager _navigation { get; set; } = null!;
        /// <summary>
        /// Route or parent value giving the user to fetch. It is read only once, in
        /// OnInitializedAsync.
        /// </summary>
        [Parameter] public int Id { get; set; }
        private IEnumerable<UsuarioAuxiliaryData>? DataStatus { get; set; } = null;
        private IEnumerable<UsuarioAuxiliaryData>? DataPerfil { get; set; } = null;
        private IEnumerable<SegurancaRoleOutputDTO>? DataSegurancaRole { get; set; } = null;
        private IEnumerable<EmpresaLojaOutputDTO>? DataLoja { get; set; } = null;
        private IEnumerable<MercadologicoOutputDTO>? DataMercadologico { get; set; } = null;
        /// <summary>
        /// Grid instances that the DataBound handlers query for row indexes and that the select
        /// handlers read the selected records from.
        /// </summary>
        private SfGrid<SegurancaRoleOutputDTO> GridSegurancaRole;
        private SfGrid<MercadologicoOutputDTO> GridMercadologico;
        /// <summary>
        /// Current selections. They stay null until a row event or the store callback sets them,
        /// which ValidarCustom treats the same as an empty selection.
        /// </summary>
        private List<SegurancaRoleOutputDTO> SelectedSegurancaRole { get; set; }
        private List<EmpresaLojaOutputDTO> SelectedLoja { get; set; }
        private List<MercadologicoOutputDTO> SelectedMercadologico { get; set; }
        /// <summary>
        /// Set to true while loading or saving, and reset in finally blocks so it clears even when
        /// an exception was caught.
        /// </summary>
        private bool progressBar = false;
        private Pelrifen.Domain.Entities.Usuario usuario = new();

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Status and profile options come from static helpers with no API call, so they
                // are set even if every request below fails.
                progressBar = true;

                DataStatus = UsuarioAuxiliaryData.Status();
                DataPerfil = UsuarioAuxiliaryData.Perfil();

                // The three lookup requests are handled one after another and on their own. A
                // failed one shows a toast with its status code and leaves its list null, but
                // loading continues.
                var apiResponseSegurancaRole = await _segurancaRoleApiService.GetAsync();
                if (apiResponseSegurancaRole.IsSuccess)
                {
                    DataSegurancaRole = apiResponseSegurancaRole.Value;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {apiResponseSegurancaRole.StatusCode}", apiResponseSegurancaRole.Message, Conversion.CodeInToastLevel(apiResponseSegurancaRole.StatusCode));
                }

                var apiResponseEmpresas = await _empresaApiService.GetAsync("A,I", false);
                if (apiResponseEmpresas.IsSuccess)
                {
                    DataLoja = apiResponseEmpresas.Value;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {apiResponseEmpresas.StatusCode}", apiResponseEmpresas.Message, Conversion.CodeInToastLevel(apiResponseEmpresas.StatusCode));
                }

                var apiResponseMercadologico = await _mercadologicoApiService.GetAsync("A,I", 0);
                if (apiResponseMercadologico.IsSuccess)
                {
                    DataMercadologico = apiResponseMercadologico.Value;
                }
                else
                {
                    _notificationAppService.ShowToast($"Status Code: {apiResponseMercadologico.StatusCode}", apiResponseMercadologico.Message, Conversion.CodeInToastLevel(apiResponseMercadologico.StatusCode));
                }

                var apiResponse = await _usuarioApiService.GetAsync(Id);
                // When the user fetch is not a success, no toast is shown and usuario keeps the
                // defaults from new().
                if (apiResponse.IsSuccess)
                {
                    // Fields are copied one by one into the existing usuario instance rather than
                    // replacing it, so the form stays bound to the same object.
                    usuario.Id = apiResponse.Value!.Id;
                    usuario.Status = apiResponse.Value.Status;
                    usuario.Sds = apiResponse.Value.Sds;
                    usuario.Nome = apiResponse.Value.Nome;
                    usuario.Login = apiResponse.Value.Login;
                    usuario.Celular = apiResponse.Value.Celular;
                    usuario.Senha = apiResponse.Value.Senha;
                    // The confirmation field is seeded with the stored password so the two fields
                    // match as soon as the form opens.
                    usuario.ConfirmaSenha = apiResponse.Value.Senha;
                    usuario.AlterarConfiguracao = apiResponse.Value.AlterarConfiguracao;
                    usuario.ReceberNotificacao = apiResponse.Value.ReceberNotificacao;
                    usuario.Perfil = apiResponse.Value.Perfil;
                    usuario.EmpresaId = apiResponse.Value.EmpresaId;
                    usuario.LojaId = apiResponse.Value.LojaId;
                    usuario.DataAtivo = apiResponse.Value.DataAtivo;
                    usuario.LastUpdate = apiResponse.Value.LastUpdate;
                    usuario.UsuarioRoles = apiResponse.Value.UsuarioRoles;
                    usuario.UsuarioMercadologicos = apiResponse.Value.UsuarioMercadologicos;
                    // Only the LojaId of each saved company link is kept here, as the initial
                    // store selection.
                    SelectingLoja = apiResponse.Value.UsuarioEmpresas.Select(x => x.LojaId).ToList();
                }
            }
            catch (Exception exception)
            {
                _notificationAppService.ShowToast("Erro", $"{exception.Message}<br>{exception.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Danger);
            }
            finally
            {
                progressBar = false;
            }
        }

        private async Task DataBoundSegurancaRole(object args)
        {
            // Each saved RoleId is mapped to its row index in the bound grid, and then all of
            // those rows are selected in a single call.
            var selectIndex = new List<int>();
            foreach (var permissoes in usuario.UsuarioRoles)
            {
                selectIndex.Add(await GridSegurancaRole.GetRowIndexByPrimaryKeyAsync(permissoes.RoleId));
            }
            // The collection is emptied once its ids have been turned into indexes. A later
            // DataBound event therefore selects no rows, and ValidarCustom rebuilds the collection
            // from the grid selection anyway.
            usuario.UsuarioRoles.Clear();
            await GridSegurancaRole.SelectRowsAsync(selectIndex.ToArray());
        }

        private async Task GetSelectedSegurancaRole(RowSelectEventArgs<SegurancaRoleOutputDTO> args)
        {
            // Select and deselect both re-read the whole selection from the grid instead of adding
            // or removing the single row in args.
            SelectedSegurancaRole = await GridSegurancaRole.GetSelectedRecordsAsync();
        }

        private async Task GetDeselectedSegurancaRole(RowDeselectEventArgs<SegurancaRoleOutputDTO> args)
        {
            SelectedSegurancaRole = await GridSegurancaRole.GetSelectedRecordsAsync();
        }

        private void OnSelectedLoja(List<EmpresaLojaOutputDTO> empresaLojaOutputDto)
        {
            // The store component passes its full current list, which replaces the previous one.
            SelectedLoja = empresaLojaOutputDto;
        }

        private async Task DataBoundMercadologico(object args)
        {
            // Same preselection pattern as the role grid, keyed by MercadologicoId.
            var selectIndex = new List<int>();
            foreach (var mercadologico in usuario.UsuarioMercadologicos)
            {
                selectIndex.Add(await GridMercadologico.GetRowIndexByPrimaryKeyAsync(mercadologico.MercadologicoId));

            }
            usuario.UsuarioMercadologicos.Clear();
            await GridMercadologico.SelectRowsAsync(selectIndex.ToArray());
        }

        private async Task GetSelectedMercadologico(RowSelectEventArgs<MercadologicoOutputDTO> args)
        {
            SelectedMercadologico = await GridMercadologico.GetSelectedRecordsAsync();
        }

        private async Task GetDeselectedMercadologico(RowDeselectEventArgs<MercadologicoOutputDTO> args)
        {
            SelectedMercadologico = await GridMercadologico.GetSelectedRecordsAsync();
        }

        /// <summary>
        /// Starts as an empty list so the page has a non-null store selection before the user
        /// loads.
        /// </summary>
        private List<int> SelectingLoja { get; set; } = [];
        /// <summary>
        /// Because the calls on this reference are null-conditional, an unassigned validator only
        /// hides the messages. Validation still returns false.
        /// </summary>
        private CustomValidation customValidation;
        private bool ValidarCustom()
        {
            try
            {
                // Messages from the previous attempt are cleared first so only the current errors
                // are shown.
                customValidation?.ClearErrors();
                var errors = new Dictionary<string, List<string>>();

                // Role rules: at least one role is required, and a role with Id 1 may not be
                // combined with others. For example, {1} passes and {3, 5} passes, but {1, 3}
                // fails.
                if (SelectedSegurancaRole == null || SelectedSegurancaRole.Count == 0)
                {
                    errors.Add("UsuarioRoles", new List<string> { "Selecione as Permissões de Acesso." });
                }
                else if (SelectedSegurancaRole.Count > 1)
                {
                    if (SelectedSegurancaRole.Any(x => x.Id == 1))
                    {
                        errors.Add("UsuarioRoles", new List<string> { "Seleção das Permissões de Acesso, inválida." });
                    }
                }

                // A store is required, while mercadologico is optional. Each error key is added at
                // most once, so the dictionary never gets duplicate keys.
                if (SelectedLoja == null || SelectedLoja.Count == 0)
                {
                    errors.Add("UsuarioEmpresas", new List<string> { "Selecione uma Loja." });
                }

                //Se houver erros de validção Custom
                if (errors.Any())
                {
                    customValidation?.DisplayErrors(errors);
                }
                else
                {
                    // All three link collections are cleared and refilled from the current
                    // selections, so the PUT carries exactly what is selected now, with usuario.Id
                    // as UsuarioId on every link.
                    usuario.UsuarioRoles.Clear();
                    usuario.UsuarioEmpresas.Clear();
                    usuario.UsuarioMercadologicos.Clear();

                    //Monta o Post Role
                    foreach (var permissao in SelectedSegurancaRole)
                    {
                        //Cadastro de Acesso
                        usuario.UsuarioRoles.Add(new()
                        {
                            UsuarioId = usuario.Id,
                            RoleId = permissao.Id
                        });
                    }

                    //Cadastro de empresas
                    foreach (var loja in SelectedLoja)
                    {
                        // Each selected store yields one link holding both its Id, as EmpresaId,
                        // and its LojaId.
                        usuario.UsuarioEmpresas.Add(new()
                        {
                            UsuarioId = usuario.Id,
                            EmpresaId = loja.Id,
                            LojaId = loja.LojaId
                        });
                    }

                    //Cadastro de Mercadológico
                    if (SelectedMercadologico != null && SelectedMercadologico.Count > 0)
                    {
                        foreach (var mercadologico in SelectedMercadologico)
                        {
                            usuario.UsuarioMercadologicos.Add(new()
                            {
                                UsuarioId = usuario.Id,
                                EmpresaId = mercadologico.EmpresaId,
                                MercadologicoId = mercadologico.Id
                            });
                        }
                    }

                    // A true return value is reached only when there are no errors and the
                    // collections are rebuilt. Any error or caught exception falls through to
                    // false.
                    usuario.LastUpdate = DateTime.UtcNow;
                    return true;
                }
            }
            catch (Exception exception)
            {
                _notificationAppService.ShowToast("Erro", $"{exception.Message}<br>{exception.InnerException}<br><b>Evento:</b> ValidarCustom", EToastLevel.Danger);
            }
            return false;
        }

        private async Task BtSalvarClick()
        {
            try
            {
                progressBar = true;
                // The PUT is sent only after ValidarCustom has filled the link collections.
                // Calling PutAsync without it would send the collections as DataBound left them.
                if (ValidarCustom())
                {
                    usuario.LastUpdate = DateTime.UtcNow;
                    var apiResponse = await _usuarioApiService.PutAsync(usuario);
                    if (apiResponse.IsSuccess)
                    {
                        _notificationAppService.ShowToast("Sucesso", apiResponse.Message, EToastLevel.Response);
                        // On success the page navigates back to the user list. On failure it stays
                        // open with the user's edits still in place.
                        _navigation.NavigateTo("/Usuario");
                    }
                    else
                    {
                        // The toast title comes from the status code, falling back to an empty
                        // string when CodeInTitle returns null.
                        _notificationAppService.ShowToast(Conversion.CodeInTitle(apiResponse.StatusCode) ?? "", apiResponse.Message, Conversion.CodeInToastLevel(apiResponse.StatusCode));
                    }
                }
            }
            catch (Exception exception)
            {
                _notificationAppService.ShowToast("Erro", $"{exception.Message}<br>{exception.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Danger);
            }
            finally
            {
                progressBar = false;
            }
        }
    }
}
