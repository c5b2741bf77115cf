/*
 * Lets the user resolve pending occurrences for one layout, either by assigning each a
 * chart-of-accounts entry or by marking it ignored. OnInitializedAsync loads the account options
 * and the occurrence rows, numbering each row. Command buttons move a row between DataVincular and
 * DataIgnorar, and the combo box filters accounts by description. BtSalvarClick validates the rows
 * and then saves the ignored rows and the linked rows as two separate sequences of API calls. It
 * then navigates back to the data-entry list. The Layout route value chooses the codes sent to
 * every call: "Gerencial" gives "E" and any other value gives "F".
 */
#nullable disable
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.UI.Web.Utils;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.EntradaDado;

[Authorize(Roles = "Admin, ApuracaoEditar")]
[Route("/EntradaDado/Ocorrencia/{Layout}")]
public partial class Ocorrencia
{
    [Inject] private IOcorrenciaTagApiService _ocorrenciaTagApiService { get; set; }
    [Inject] private IPlanoContaApiService _planoContaApiService { get; set; }
    [Inject] private IEntradaDadoApiService _entradaDadoApiService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    /// <summary>
    /// Taken from the route. Only the exact string "Gerencial" selects the "E" codes ("E" and
    /// "E,A"); any other value, including a misspelled one, selects "F".
    /// </summary>
    [Parameter] public string Layout { get; set; }


    /// <summary>
    /// OnFilter uses this reference to run custom filtering against DataPlanoConta.
    /// </summary>
    private SfComboBox<int?, PlanoContaEntradaDadoOutputDTO> CbPlanoConta { get; set; }
    /// <summary>
    /// Stays null if the account load fails, while OnFilter and the save's Layout lookup still read
    /// it.
    /// </summary>
    private List<PlanoContaEntradaDadoOutputDTO> DataPlanoConta { get; set; }
    /// <summary>
    /// A row is held in only one of these two lists at a time. Both start empty so Validar and the
    /// save still run when the load fails.
    /// </summary>
    private List<OcorrenciaCorrigirOutputDTO> DataVincular { get; set; } = new List<OcorrenciaCorrigirOutputDTO>();
    private List<OcorrenciaCorrigirOutputDTO> DataIgnorar { get; set; } = new List<OcorrenciaCorrigirOutputDTO>();
    /// <summary>
    /// Set to true during loading and saving, and reset in each finally block.
    /// </summary>
    private bool progressBar;
    private SfGrid<OcorrenciaCorrigirOutputDTO> GridVincular;
    private SfGrid<OcorrenciaCorrigirOutputDTO> GridIgnorar;


    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;

            //DataPlanoConta
            ApiResponseDTO<ICollection<PlanoContaEntradaDadoOutputDTO>> responsePc = await _planoContaApiService.GetEntradaDadoAsync("A","A", Layout == "Gerencial" ? "E,A": "F,A");
            // If this call fails, only a toast is shown and the occurrence load still goes ahead.
            if (responsePc.IsSuccess)
                DataPlanoConta = responsePc.Value.OrderBy(x=>x.Descricao).ToList();
            else
                _notificationAppService.ShowToast($"Status Code: {responsePc.StatusCode}", responsePc.Message, Conversion.CodeInToastLevel(responsePc.StatusCode));

            //Ocorrencias
            ApiResponseDTO<ICollection<OcorrenciaCorrigirOutputDTO>> response = await _entradaDadoApiService.GetOcorrenciaCorrigirAsync(Layout == "Gerencial" ? "E" : "F");

            if (response.IsSuccess)
            {
                DataVincular = response.Value.ToList();
                // Numbers rows from 1 in API order; for example, three rows get Item values 1, 2
                // and 3. Item is later copied into the linked DTOs.
                int item = 1;
                foreach (OcorrenciaCorrigirOutputDTO linha in DataVincular)
                    linha.Item = item++;
                // Returning skips the error toast below, but the finally block still clears
                // progressBar.
                return;
            }

            // Reached only when the occurrence call fails. A null title becomes an empty string.
            _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? "", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized", Domain.Enums.EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }
    public void OnCommandClicked(CommandClickEventArgs<OcorrenciaCorrigirOutputDTO> args)
    {
        // Adds the clicked row object to the ignored list, removes it from the linked list and
        // refreshes both grids so they redraw from the changed lists.
        if (args.CommandColumn.ID == "BtIgnorar")
        {
            DataIgnorar.Add(args.RowData);
            GridIgnorar.Refresh();
            DataVincular.Remove(args.RowData);
            GridVincular.Refresh();
        }

        // Reverses the ignore action by moving the row back to the linked list.
        if (args.CommandColumn.ID == "BtEstornar")
        {
            DataVincular.Add(args.RowData);
            GridVincular.Refresh();
            DataIgnorar.Remove(args.RowData);
            GridIgnorar.Refresh();
        }
    }

    private async Task OnFilter(FilteringEventArgs args)
    {
        // Turns off the combo's built-in filtering so that only the query below is applied.
        args.PreventDefaultAction = true;
        // Matches any account whose Descricao contains the typed text, ignoring case and accents.
        var predicate = new Query().Where(new WhereFilter() { Field = "Descricao", Operator = "contains", value = args.Text, IgnoreCase = true, IgnoreAccent = true });
        // Empty text uses an empty Query, which restores the full account list.
        predicate = !string.IsNullOrEmpty(args.Text) ? predicate : new Query();
        await CbPlanoConta.FilterAsync(DataPlanoConta, predicate);
    }

    private bool Validar()
    {
        try
        {
            // Saving needs at least one linked row with an account or at least one ignored row.
            // For example, with no ignored rows and no accounts chosen, the user gets a warning
            // and nothing is sent.
            if (!DataVincular.Any(x => x.PlanoContaId.HasValue) && DataIgnorar.Count == 0)
            {
                _notificationAppService.ShowToast("Atenção", "Nenhum vínculo realizado no Plano de Conta.", Domain.Enums.EToastLevel.Warning);
                return false;
            }

            return true;
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> Validar", Domain.Enums.EToastLevel.Error);
        }

        // Reached only after an exception in the check.
        return false;
    }
    /// <summary>
    /// As an async void handler, its exceptions cannot reach the caller, so every failure is
    /// handled here and shown as a toast.
    /// </summary>
    private async void BtSalvarClick()
    {
        try
        {
            progressBar = true;
            if (Validar())
            {
                //Ignorados
                if (DataIgnorar.Count > 0)
                {
                    OcorrenciaTag ocorrenciaTag = new();
                    // Rows with HistoricoId above 0 add their id, and rows with exactly 0 add
                    // their description. A row with a null HistoricoId fails both tests and adds
                    // neither.
                    List<int> tagsId = DataIgnorar.Where(x => x.HistoricoId > 0).Select(x => x.HistoricoId.Value).ToList();
                    List<string> tags = DataIgnorar.Where(x => x.HistoricoId == 0).Select(x => x.Descricao).ToList();

                    //TagsJa existentes no Layout
                    ApiResponseDTO<OcorrenciaTag> responseTo = await _ocorrenciaTagApiService.GetAsync(Layout == "Gerencial" ? "E" : "F");
                    if (responseTo.IsSuccess)
                    {
                        ocorrenciaTag = responseTo.Value;
                        List<int> tagsRes = Conversion.StringToListIntPv(ocorrenciaTag.TagId);
                        List<string> tagsRes2 = Conversion.StringToListString(ocorrenciaTag.Tag);
                        // The new entries come first and the stored ones follow. The merged lists
                        // are then written back as strings.
                        tagsId.AddRange(tagsRes);
                        tags.AddRange(tagsRes2);
                        ocorrenciaTag.TagId = Conversion.ListIntToStringPv(tagsId);
                        ocorrenciaTag.Tag = Conversion.ListStringToString(tags);
                    }
                    else
                    {
                        // Any failed fetch, not only a missing record, builds a fresh record
                        // holding only the new entries.
                        ocorrenciaTag.Layout = Layout == "Gerencial" ? "E" : "F";
                        ocorrenciaTag.TagId = Conversion.ListIntToStringPv(tagsId);
                        ocorrenciaTag.Tag = Conversion.ListStringToString(tags);
                    }

                    // Ignored occurrences are marked on the server only after this post succeeds.
                    ApiResponseDTO<bool> responseTc = await _ocorrenciaTagApiService.PostAsync(ocorrenciaTag);

                    if (responseTc.IsSuccess)
                    {
                        ApiResponseDTO<bool> response = await _entradaDadoApiService
                            .PutCorrigirIgnoradosAsync(Layout == "Gerencial" ? "E" : "F", DataIgnorar);

                        if (response.IsSuccess)
                        {
                            // The count is padded to two digits; for example, 3 becomes "03".
                            _notificationAppService.ShowToast("Sucesso", $"{response.Message} ({DataIgnorar.Count:d2}) Conta(s) Ignorada(s).", Domain.Enums.EToastLevel.Success);
                        }
                        else
                        {
                            _notificationAppService.ShowToast($"Status Code: {response.StatusCode}", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                        }
                    }
                    else
                    {
                        _notificationAppService.ShowToast($"Status Code: {responseTc.StatusCode}", responseTc.Message, Conversion.CodeInToastLevel(responseTc.StatusCode));
                    }
                }

                //Vinculados
                if (DataVincular.Where(x => x.PlanoContaId.HasValue).Count() > 0)
                {
                    // Holds copies of the rows that have an account. Layout comes from the
                    // matching DataPlanoConta entry, or null if none matches.
                    List<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto = new();
                    foreach (OcorrenciaCorrigirOutputDTO item in DataVincular.Where(x => x.PlanoContaId.HasValue))
                        ocorrenciaCorrigirDto.Add(new OcorrenciaCorrigirOutputDTO
                        {
                            Item = item.Item,
                            PlanoContaId = item.PlanoContaId,
                            Layout = DataPlanoConta.Where(x => x.Id == item.PlanoContaId).Select(x => x.Layout).FirstOrDefault(),
                            HistoricoId = item.HistoricoId,
                            Descricao = item.Descricao
                        });


                    //Vincular
                    ApiResponseDTO<ICollection<PlanoContaListaVinculoOutputDTO>> responsePc = await _planoContaApiService.GetVinculoAsync("A", "A", Layout == "Gerencial" ? "E,A" : "F,A");
                    if (responsePc.IsSuccess)
                    {
                        List<PlanoContaVinculoDTO> planoContaVinculoDTO = new();
                        // Only accounts chosen by at least one row are processed.
                        foreach (PlanoContaListaVinculoOutputDTO planoConta in responsePc.Value.Where(x => ocorrenciaCorrigirDto.Select(c => c.PlanoContaId).ToList().Contains(x.Id)))
                        {
                            bool AddVinculo = false;
                            List<int> cor = Conversion.StringToListIntPv(planoConta.TagId);
                            List<string> tag = Conversion.StringToListString(planoConta.Tag);
                            foreach (OcorrenciaCorrigirOutputDTO item in ocorrenciaCorrigirDto.Where(x => x.PlanoContaId == planoConta.Id))
                            {
                                // Uses the same split as the ignored rows. A null HistoricoId adds
                                // nothing but still marks the account for update.
                                if (item.HistoricoId > 0)
                                {
                                    cor.Add(item.HistoricoId.Value);
                                }
                                if (item.HistoricoId == 0)
                                {
                                    tag.Add(item.Descricao);
                                }
                                AddVinculo = true;
                            }

                            if (AddVinculo)
                            {
                                // The updated lists are serialized back to the string forms read
                                // by StringToListIntPv and StringToListString.
                                string corHtml = Conversion.ListIntToStringPv(cor);
                                string tagHtml = Conversion.ListStringToString(tag);

                                planoContaVinculoDTO.Add(new PlanoContaVinculoDTO
                                {
                                    Id = planoConta.Id,
                                    Layout = planoConta.Layout,
                                    TagId = corHtml, 
                                    Tag = tagHtml
                                });
                            }
                        }

                        // Sends all updated accounts in one call. Occurrences are marked as linked
                        // only if this call succeeds.
                        ApiResponseDTO<bool> responsePut = await _planoContaApiService.PutVincularAsync(planoContaVinculoDTO);

                        if (responsePut.IsSuccess)
                        {
                            ApiResponseDTO<bool> response = await _entradaDadoApiService.PutCorrigirVinculadosAsync(ocorrenciaCorrigirDto);

                            if (response.IsSuccess)
                            {
                                // The count is every row that has an account, padded to two
                                // digits.
                                _notificationAppService.ShowToast("Sucesso", $"{response.Message} ({ocorrenciaCorrigirDto.Count:d2}) Conta(s) Vinculada(s).", Domain.Enums.EToastLevel.Success);
                            }
                            else
                            {
                                _notificationAppService.ShowToast($"Status Code: {response.StatusCode}", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                            }
                        }
                        else
                        {
                            _notificationAppService.ShowToast($"Status Code: {responsePut.StatusCode}", responsePut.Message, Conversion.CodeInToastLevel(responsePut.StatusCode));
                        }
                    }
                    else
                    {
                        _notificationAppService.ShowToast($"Status Code: {responsePc.StatusCode}", responsePc.Message, Conversion.CodeInToastLevel(responsePc.StatusCode));
                    }

                }

                // Runs once validation passes, even if a save above failed, so the user leaves the
                // page after seeing any error toasts.
                _navigation.NavigateTo($"/EntradaDado", false, false);
            }
        }
        catch (Exception e)
        {
            _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtSalvarClick", Domain.Enums.EToastLevel.Error);
        }
        finally
        {
            // Always clears the progress flag, including after a failed validation or an
            // exception.
            progressBar = false;
        }
    }
}
