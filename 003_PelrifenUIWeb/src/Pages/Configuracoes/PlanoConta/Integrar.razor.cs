/*
 * Builds a Blazor page where the user sorts account types and free-text tags into two grids: rows
 * linked to chart-of-accounts entries and rows set aside as ignored. On load, DataVincular is
 * filled with general types, entry types, exit types and extra tags found on chart entries. Each
 * row then gets the PlanoContaId of the chart entry whose TagId or Tag lists it. Rows named in the
 * stored ignore record for this layout are moved into DataIgnorar. Grid commands move rows between
 * the two lists, and saving posts the ignore record, then a link record for each chart entry, and
 * then navigates away.
 */
using Pelrifen.Domain.Dtos;
using Infrastructure.Services.ApiClient.Interface;
using Pelrifen.UI.Web.AppServices.Services;
using Pelrifen.Domain.Enums;
using Pelrifen.Domain.Data;
using Pelrifen.Domain.Utils;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Pelrifen.Domain.Entities;

namespace Pelrifen.UI.Web.Pages.Configuracoes.PlanoConta
{
    public partial class Integrar
    {
        /// <summary>
        /// Grid references are refreshed by hand because DataVincular and DataIgnorar are changed
        /// in place.
        /// </summary>
        private SfGrid<PlanoContaVincularDTO> GridVincular;
        private SfGrid<PlanoContaVincularDTO> GridIgnorar;
        /// <summary>
        /// Set to true while loading and saving, and reset in each method's finally block so the
        /// indicator clears even after an error.
        /// </summary>
        private bool progressBar;
        [Parameter]
        public string Layout { get; set; }
        /// <summary>
        /// Derived from Layout: "E,A" shows "Gerencial" and any other value shows "Financeiro".
        /// </summary>
        private string DisplayLayout { get; set; }
        private SfComboBox<int?, PlanoContaListaVinculoOutputDTO> CbPlanoConta { get; set; }
        private IEnumerable<PlanoContaListaVinculoOutputDTO> DataPlanoConta { get; set; }
        private IEnumerable<TipoContaResultadoData> DataTipoConta { get; set; }
        private IEnumerable<TipoEntradaOutputDTO> DataTipoEntrada { get; set; }
        private IEnumerable<TipoSaidaOutputDTO> DataTipoSaida { get; set; }
        /// <summary>
        /// A row with Id greater than 0 is identified by that id; a row with Id 0 is identified by
        /// its Descricao when linking, ignoring and saving.
        /// </summary>
        private List<PlanoContaVincularDTO> DataVincular { get; set; } = new();
        private List<PlanoContaVincularDTO> DataIgnorar { get; set; } = new();
        private List<PlanoContaTiposDTO> DataPlanoContaTipos { get; set; } = new();
        /// <summary>
        /// Holds the ignore record loaded for this layout, with ids in TagId and descriptions in
        /// Tag.
        /// </summary>
        private OcorrenciaTag ocorrenciaTag = new();

        protected override async Task OnInitializedAsync()
        {
            try
            {
                progressBar = true;

                DisplayLayout = Layout == "E,A" ? "Gerencial" : "Financeiro";
                // One running counter numbers the rows of both lists, so every Item stays
                // distinct. For example, three general types get 1 to 3 and the first entry type
                // gets 4.
                int index = 1;

                // Keeps the types whose Layout is a substring of the parameter, so a Layout of
                // "E,A" keeps types laid out as "E" or "A".
                DataTipoConta = TipoContaResultadoData.Get().Where(x => Layout.Contains(x.Layout));

                foreach (var item in DataTipoConta)
                {
                    DataVincular.Add(new PlanoContaVincularDTO
                    {
                        Item = index++,
                        Id = item.Id,
                        Origem = "Tipo Geral",
                        Descricao = item.Descricao
                    });
                }

                var contetTipoEntrada = await _tipoEntradaApiService.GetAsync("A");

                if (contetTipoEntrada.IsSuccess)
                {
                    DataTipoEntrada = contetTipoEntrada.Value;

                    foreach (var item in DataTipoEntrada)
                    {
                        DataVincular.Add(new PlanoContaVincularDTO
                        {                            
                            Item = index++,
                            Id = item.Id,
                            Origem = "Tipo Entrada",
                            Descricao = item.Descricao
                        });
                    }
                }
                else
                    _notificationAppService.ShowToast($"Status Code: {contetTipoEntrada.StatusCode}", contetTipoEntrada.Message, Conversion.CodeInToastLevel(contetTipoEntrada.StatusCode));

                var contetTipoSaida = await _tipoSaidaApiService.GetAsync("A");                

                if (contetTipoSaida.IsSuccess)
                {
                    DataTipoSaida = contetTipoSaida.Value;

                    foreach (var item in DataTipoSaida)
                    {
                        // Exit types are given Id 0, so they are matched by description rather
                        // than by id.
                        DataVincular.Add(new PlanoContaVincularDTO
                        {
                            Item = index++,
                            Id = 0,
                            Origem = "Tipo Saída",
                            Descricao = item.Descricao
                        });
                    }
                }
                else
                    _notificationAppService.ShowToast($"Status Code: {contetTipoSaida.StatusCode}", contetTipoSaida.Message, Conversion.CodeInToastLevel(contetTipoSaida.StatusCode));

                // Chart and ignore data load only when both entry and exit types came back
                // non-empty; otherwise a warning toast is shown and the grids hold only the rows
                // built so far.
                if (DataTipoEntrada != null && DataTipoSaida != null && DataTipoEntrada.Count() > 0 && DataTipoSaida.Count() > 0)
                {
                    var contentPlanoConta = await _planoContaApiService.GetVinculoAsync("A", "A", Layout);

                    if (contentPlanoConta.IsSuccess)
                    {
                        DataPlanoConta = contentPlanoConta.Value.ToList();

                        // A tag from a chart entry is added as a new row only if no existing
                        // Descricao occurs inside it. For example, the tag "Aluguel Loja" is
                        // skipped when a row "Aluguel" already exists.
                        foreach (var itemTag in DataPlanoConta.Select(x => x.Tag))
                        {
                            foreach (var item in Conversion.StringToListString(itemTag))
                            {
                                if (!DataVincular.Any(x => item.Contains(x.Descricao)))
                                {
                                    DataVincular.Add(new PlanoContaVincularDTO
                                    {
                                        Item = index++,
                                        Id = 0,
                                        Origem = "Tipo Geral",
                                        Descricao = item
                                    });
                                }
                            }
                        }

                        // Links are assigned in two passes per chart entry: by id through TagId,
                        // then by exact description through Tag. A row listed by several entries
                        // keeps the Id of the last one.
                        foreach (var itemPlanoConta in DataPlanoConta)
                        {
                            foreach (var itemTagId in Conversion.StringToListIntPv(itemPlanoConta.TagId))
                            {
                                foreach (var item in DataVincular.Where(x => x.Id == itemTagId))
                                    item.PlanoContaId = itemPlanoConta.Id;
                            }

                            foreach (var itemTag in Conversion.StringToListString(itemPlanoConta.Tag))
                            {
                                foreach (var item in DataVincular.Where(x => x.Descricao == itemTag))
                                    item.PlanoContaId = itemPlanoConta.Id;
                            }
                        }
                    }
                    else
                        _notificationAppService.ShowToast($"Status Code: {contentPlanoConta.StatusCode}", contentPlanoConta.Message, Conversion.CodeInToastLevel(contentPlanoConta.StatusCode));

                    // The ignore record is requested with "E" for the "E,A" layout and "F" for any
                    // other layout.
                    var contentOcorrenciaTag = await _ocorrenciaTagApiService.GetAsync(Layout == "E,A" ? "E" : "F");

                    if (contentOcorrenciaTag.IsSuccess)
                    {
                        ocorrenciaTag = contentOcorrenciaTag.Value;

                        var itemTagId = Conversion.StringToListIntPv(ocorrenciaTag.TagId);
                        var itemTag = Conversion.StringToListString(ocorrenciaTag.Tag);

                        foreach (var item in itemTagId)
                        {
                            // Only rows with a positive Id can match a stored id. The first match
                            // is copied into DataIgnorar with a new Item number.
                            var getPlanoConta = DataVincular.Where(x => x.Id > 0 && x.Id == item).FirstOrDefault();

                            if(getPlanoConta != null)
                            {
                                DataIgnorar.Add(new PlanoContaVincularDTO
                                {
                                    Item = index++,
                                    Origem = getPlanoConta.Origem,
                                    Id = item,
                                    Descricao = getPlanoConta.Descricao,
                                });
                            }                            
                        }

                        foreach (var item in itemTag)
                        {
                            // Copies made here always carry Id 0, even if the matched row had an
                            // id.
                            var getPlanoConta = DataVincular.Where(x => x.Descricao == item).FirstOrDefault();

                            if (getPlanoConta != null)
                            {
                                DataIgnorar.Add(new PlanoContaVincularDTO
                                {
                                    Item = index++,
                                    Origem = getPlanoConta.Origem,
                                    Id = 0,
                                    Descricao = getPlanoConta.Descricao,
                                });
                            }
                        }

                        // Removal requires both Id and Descricao to match. As a result, a copy
                        // with Id 0 removes only the Id-0 rows with that description.
                        foreach (var item in DataIgnorar)
                        {
                            DataVincular.RemoveAll(x => x.Id == item.Id && x.Descricao == item.Descricao);
                        }

                        await GridIgnorar.Refresh();
                    }
                    else
                        _notificationAppService.ShowToast($"Status Code: {contentOcorrenciaTag.StatusCode}", contentOcorrenciaTag.Message, Conversion.CodeInToastLevel(contentOcorrenciaTag.StatusCode));
                }
                else
                    _notificationAppService.ShowToast("Atenção", "Tipo Entrada e Tipo Saída não localizado. (Complete a implantação via VR Sync.)", EToastLevel.Warning);
                // The finally block still runs after this return, so progressBar is cleared.
                return;
            }
            catch (Exception e)
            {
                // The toast shows the message, the inner exception and the event name, and loading
                // stops at the failing step.
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
            }
            finally
            {
                progressBar = false;
            }
        }

        /// <summary>
        /// Moves the clicked row object itself between the two lists, so its Item and PlanoContaId
        /// stay as they were. The Refresh calls are not awaited.
        /// </summary>
        public void OnCommandClicked(CommandClickEventArgs<PlanoContaVincularDTO> args)
        {
            if (args.CommandColumn.ID == "BtIgnorar")
            {
                DataIgnorar.Add(args.RowData);
                GridIgnorar.Refresh();
                DataVincular.Remove(args.RowData);
                GridVincular.Refresh();
            }

            if (args.CommandColumn.ID == "BtEstornar")
            {
                DataVincular.Add(args.RowData);
                GridVincular.Refresh();
                DataIgnorar.Remove(args.RowData);
                GridIgnorar.Refresh();
            }                      
        }        

        /// <summary>
        /// Replaces the combo box's own filtering with a case- and accent-insensitive "contains"
        /// match on Descricao over DataPlanoConta.
        /// </summary>
        private async Task OnFilter(FilteringEventArgs args)
        {
            args.PreventDefaultAction = true;

            var query = new Query().Where(new WhereFilter
            {
                Field = "Descricao",
                Operator = "contains",
                value = args.Text,
                IgnoreCase = true,
                IgnoreAccent = true
            });

            // Empty or null text falls back to an unfiltered query, which shows every chart entry
            // again.
            query = (!string.IsNullOrEmpty(args.Text) ? query : new Query());
            await CbPlanoConta.FilterAsync(DataPlanoConta, query);
        }

        /// <summary>
        /// Fails only when no row is linked and nothing is ignored, so a save with ignored rows
        /// alone still passes. Any exception shows a toast and returns false.
        /// </summary>
        private bool Validar()
        {
            try
            {
                if (!DataVincular.Any(x => x.PlanoContaId.HasValue) && DataIgnorar.Count == 0)
                {
                    _notificationAppService.ShowToast("Atenção", "Nenhum vínculo realizado no Plano de Conta", EToastLevel.Warning);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> Validar", EToastLevel.Error);
            }

            return false;
        }

        /// <summary>
        /// Runs after a successful Validar call: posts the ignore record, sends the links, then
        /// navigates. Navigation happens even when an API call returns failure, as long as no
        /// exception is thrown.
        /// </summary>
        private async void BtSalvarClick()
        {
            try
            {
                progressBar = true;

                if (Validar())
                {
                    #region Ignorar
                    if (DataIgnorar.Count > 0)
                    {
                        // Splits ignored rows into distinct positive ids and distinct descriptions
                        // of Id-0 rows. For example, rows (5, "A"), (5, "A") and (0, "B") give
                        // TagId [5] and Tag ["B"].
                        List<int> itemTagId = [.. DataIgnorar.Where(x => x.Id > 0).Select(x => x.Id).Distinct()];
                        List<string> itemTag = [.. DataIgnorar.Where(x => x.Id == 0).Select(x => x.Descricao).Distinct()];                                                

                        // Uses the same "E"/"F" layout code that loading used to fetch this
                        // record.
                        OcorrenciaTag oc = new()
                        {
                            Layout = Layout == "E,A" ? "E" : "F",
                            TagId = Conversion.ListIntToStringPv(itemTagId),
                            Tag = Conversion.ListStringToString(itemTag)
                        };

                        var response = await _ocorrenciaTagApiService.PostAsync(oc);

                        if (response.IsSuccess)
                        {
                            _notificationAppService.ShowToast("Sucesso", $"Contas Ignoradas, Atualizado com sucesso.", EToastLevel.Success);
                        }
                        else
                            _notificationAppService.ShowToast($"Status Code: {response.StatusCode}", response.Message, Conversion.CodeInToastLevel(response.StatusCode));
                    }
                    #endregion

                    #region Plano de Conta Vincular
                    if (DataVincular.Count() > 0)
                    {
                        List<PlanoContaVinculoDTO> DataPlanoContaVinculo = new();

                        // These lists are reused for each chart entry and cleared at the end of
                        // each pass, so one entry's tags do not carry into the next.
                        List<int> itemTagId = new();
                        List<string> itemTag = new();

                        foreach (var planoConta in DataPlanoConta)
                        {
                            foreach (var item in DataVincular.Where(x => x.PlanoContaId == planoConta.Id))
                            {
                                if (item.Id > 0) itemTagId.Add(item.Id);
                                if (item.Id == 0) itemTag.Add(item.Descricao);
                            }

                            // A chart entry with no linked rows is still sent, with empty TagId
                            // and Tag strings.
                            var setVincularTagId = itemTagId.Count == 0 ? string.Empty : Conversion.ListIntToStringPv(itemTagId);
                            var setVincularTag = itemTag.Count == 0 ? string.Empty : Conversion.ListStringToString(itemTag);

                            DataPlanoContaVinculo.Add(new()
                            {
                                Id = planoConta.Id,
                                Layout = planoConta.Layout,
                                TagId = setVincularTagId,
                                Tag = setVincularTag
                            });

                            itemTagId.Clear();
                            itemTag.Clear();
                        }

                        var response = await _planoContaApiService.PutVincularAsync(DataPlanoContaVinculo);                        

                        if (response.IsSuccess)
                        {
                            // The "d2" format pads the ignored count to two digits, so 5 shows as
                            // "05".
                            _notificationAppService.ShowToast("Sucesso", $"Plano de Contas, Atualizado com sucesso. ({DataIgnorar.Count:d2}) Conta(s) Ignorada(s).", EToastLevel.Success);
                        }
                        else
                            _notificationAppService.ShowToast($"Status Code: {response.StatusCode}", response.Message, Conversion.CodeInToastLevel(response.StatusCode));

                    }
                    #endregion

                    // Passes forceLoad false and replace false, so navigation stays inside the app
                    // and adds a history entry.
                    _navigation.NavigateTo("/PlanoConta", false, false);
                }
            }
            catch (Exception e)
            {
                _notificationAppService.ShowToast("Erro", $"{e.Message}<br>{e.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
            }
            finally 
            {
                // Clears the indicator whether saving succeeded, failed validation or threw.
                progressBar = false;
            }
        }
    }
}
