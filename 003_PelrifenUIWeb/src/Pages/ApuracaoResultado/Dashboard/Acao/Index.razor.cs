/*
 * Blazor page at /Dashboard/Acao that lists dashboard action records in a grid and edits the one
 * the user selects. OnInitializedAsync loads the list through IDashboardApiService into Data,
 * which feeds the grid. Selecting a row fetches that record's detail and copies it into the
 * dashboardAcao form model and into the DashboardAcaoItemDto collection shown beside the grid.
 * Salvar sends dashboardAcao back with PutAsync, while the grid's command buttons either open a
 * report URL in a new window or, after the confirmation dialog, delete the row and prune it from
 * Data. SelectedDataItem is the shared state linking these steps: row selection and the delete
 * command set it, deselection clears it, and the Salvar button is disabled while it is null.
 */
#pragma warning disable 1591

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Dashboard.Acao
{
    using System = global::System;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.Components.WebAssembly.Http;
    using Microsoft.Extensions.Configuration;
    using Microsoft.JSInterop;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.CircularGauge;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Navigations;
    using static Microsoft.AspNetCore.Components.Web.RenderMode;
    using global::Pelrifen.Domain.Dtos;
    using global::Pelrifen.Domain.Entities;
    using global::Pelrifen.Domain.Enums;
    using global::Infrastructure.Services.ApiClient.Interface;
    using global::Pelrifen.Domain.Utils;
    using global::Pelrifen.UI.Web.AppServices.Services;
    using global::Pelrifen.UI.Web.Providers;
    using global::Pelrifen.UI.Web.Utils;
    /// <summary>
    /// Access needs an authenticated user in at least one of the comma-separated roles; a user
    /// holding any single one of Admin, Apuracao or ApuracaoEditar is admitted.
    /// </summary>
    [global::Microsoft.AspNetCore.Authorization.AuthorizeAttribute(Roles = "Admin, Apuracao, ApuracaoEditar")]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/Dashboard/Acao")]
    public class Index : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Builds the page UI in this order: breadcrumb, progress bar, delete dialog, toolbar, a
        /// two-column layout with the grid on the left and the editor card on the right, and a
        /// style block. The integer passed to each builder call is a fixed frame position that the
        /// renderer uses to diff one render against the next. These numbers must stay unique and
        /// unchanged between renders, or the diff will pair the wrong frames.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Static breadcrumb text with no bindings, so it is emitted as one markup frame that
            // never changes between renders.
            __builder.AddMarkupContent(0, "<div class=\"breadcrumb-page\"><span>Dashboard | <b>Ações</b></span></div>\n\n");
            // Exibir follows the progressBar field. OnInitializedAsync and BtSalvarClick set that
            // field to true before their service call and back to false in a finally block, so the
            // bar also hides after an exception.
            __builder.OpenComponent<global::Pelrifen.UI.Web.Components.ProgressBar>(1);
            __builder.AddComponentParameter(2, "Exibir", (
#nullable restore
#line 9 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                         progressBar

#line default
#line hidden
#nullable disable
            ))
                ;
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\n\n");
            // Delete confirmation dialog. It stays hidden until OnCommandClicked calls
            // DgExcluir.Exibir for the BtExcluir command. Both of its buttons end by calling
            // Ocultar: directly on cancel, or in the finally block of the confirm handler.
            __builder.OpenComponent<global::Pelrifen.UI.Web.Components.DialogBox>(4);
            // Alert type, with the fixed title and the question text set in ChildContent below.
            __builder.AddComponentParameter(5, "Tipo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Pelrifen.Domain.Enums.EDialogBoxType>(
#nullable restore
#line 12 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                     EDialogBoxType.Alert

#line default
#line hidden
#nullable disable
            ));
            __builder.AddComponentParameter(6, "Titulo", "Atenção!");
            // Cancel only hides the dialog. SelectedDataItem keeps the row the delete command
            // stored, so the Salvar button stays enabled.
            __builder.AddComponentParameter(7, "OnCancelarClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
#nullable restore
#line 14 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                          BtExcluirCancelarClick

#line default
#line hidden
#nullable disable
            )));
            // Confirm runs the actual delete against SelectedDataItem.Id, which OnCommandClicked
            // stored just before opening the dialog.
            __builder.AddComponentParameter(8, "OnConfirmarClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
#nullable restore
#line 15 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                           BtExcluirConfirmarClick

#line default
#line hidden
#nullable disable
            )));
            __builder.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(10, "<div>Confirma exclusão?</div>");
            }
            ));
            // Stores the rendered dialog instance in DgExcluir. The reference is assigned only
            // once the component has rendered, so DgExcluir is null before the first render
            // finishes. Every click handler runs after that point.
            __builder.AddComponentReferenceCapture(11, (__value) => {
#nullable restore
#line 13 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                       DgExcluir = (global::Pelrifen.UI.Web.Components.DialogBox)__value;

#line default
#line hidden
#nullable disable
            }
            );
            __builder.CloseComponent();
            __builder.AddMarkupContent(12, "\n\n");
            // Toolbar row above the content, with a back button on the left and a help button
            // aligned right.
            __builder.OpenElement(13, "div");
            __builder.AddAttribute(14, "class", "toolbar-container");
            __builder.OpenComponent<global::Syncfusion.Blazor.Navigations.SfToolbar>(15);
            __builder.AddComponentParameter(16, "Width", "100%");
            __builder.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Syncfusion.Blazor.Navigations.ToolbarItems>(18);
                __builder2.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Navigations.ToolbarItem>(20);
                    __builder3.AddComponentParameter(21, "TooltipText", "Voltar");
                    __builder3.AddAttribute(22, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Syncfusion.Blazor.Buttons.SfButton>(23);
                        __builder4.AddComponentParameter(24, "CssClass", "e-outline e-custom");
                        __builder4.AddComponentParameter(25, "IconCss", "bar bar-voltar");
                        // history.go(-1) is called through JS interop, so Voltar moves back one
                        // entry in the browser history rather than going to a fixed route. The
                        // Cancelar button in the editor footer does the same.
                        __builder4.AddComponentParameter(26, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 25 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                                                                                 () => _js.InvokeVoidAsync("history.go", -1)

#line default
#line hidden
#nullable disable
                        )));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(27, "            \n            ");
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Navigations.ToolbarItem>(28);
                    __builder3.AddComponentParameter(29, "TooltipText", "Ajuda");
                    // ItemAlign.Right pushes the help button to the far end of the toolbar,
                    // opposite Voltar.
                    __builder3.AddComponentParameter(30, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Navigations.ItemAlign>(global::Syncfusion.Blazor.Navigations.ItemAlign.Right));
                    __builder3.AddAttribute(31, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Syncfusion.Blazor.Buttons.SfButton>(32);
                        __builder4.AddComponentParameter(33, "CssClass", "e-outline e-custom");
                        __builder4.AddComponentParameter(34, "IconCss", "bar bar-ajuda");
                        // Opens this dashboard's help page through window.open, leaving the
                        // current page where it is.
                        __builder4.AddComponentParameter(35, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 35 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                                                                                 () => _js.InvokeVoidAsync("window.open", "https://help.example/?docs=dashboard-acoes")

#line default
#line hidden
#nullable disable
                        )));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(36, "\n\n");
            // Bootstrap layout. Each column is col-12 below the lg breakpoint and col-lg-6 from it
            // up, so the grid and the editor card stack on narrow screens and sit side by side on
            // wider ones.
            __builder.OpenElement(37, "div");
            __builder.AddAttribute(38, "class", "container-fluid");
            __builder.OpenElement(39, "div");
            __builder.AddAttribute(40, "class", "row");
            __builder.OpenElement(41, "div");
            __builder.AddAttribute(42, "class", "col-12 col-lg-6 mb-2");
            // Plain wrapper div around the grid, with no attributes.
            __builder.OpenElement(43, 
#nullable restore
#line 41 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
              "div"

#line default
#line hidden
#nullable disable
            );
            // Grid of DashboardAcaoOutputDTO rows bound to Data. It is built through
            // TypeInference.CreateSfGrid_0 so the row type is inferred from Data. The values that
            // follow set, in order: height (viewport minus 220px), full width, sorting off, then
            // text wrap, resizing, filtering and paging on, then a boolean for Toolbar. The
            // closing lambda stores the grid in the Grid field.
            __Blazor.Pelrifen.UI.Web.Pages.ApuracaoResultado.Dashboard.Acao.Index.TypeInference.CreateSfGrid_0<global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO>(__builder, 44, 45, 
#nullable restore
#line 42 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                       Data

#line default
#line hidden
#nullable disable
            , 46, "calc(100vh - 220px) !important", 47, "100%", 48, 
#nullable restore
#line 44 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                  false

#line default
#line hidden
#nullable disable
            , 49, 
#nullable restore
#line 45 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                         true

#line default
#line hidden
#nullable disable
            , 50, 
#nullable restore
#line 46 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                             true

#line default
#line hidden
#nullable disable
            , 51, 
#nullable restore
#line 47 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
          true

#line default
#line hidden
#nullable disable
            , 52, 
#nullable restore
#line 48 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                   true

#line default
#line hidden
#nullable disable
            , 53, 
#nullable restore
#line 49 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
         true

#line default
#line hidden
#nullable disable
            , 54, (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Syncfusion.Blazor.Grids.GridSelectionSettings>(55);
                // Row selection with a single selection type: RowSelected and RowDeselected drive
                // loading and clearing the editor (the grid raises them only in Row or Both mode).
                __builder2.AddComponentParameter(56, "Mode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Grids.SelectionMode>(global::Syncfusion.Blazor.Grids.SelectionMode.Row));
                __builder2.AddComponentParameter(57, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Grids.SelectionType>(global::Syncfusion.Blazor.Grids.SelectionType.Single));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(58, "\n                    ");
                // Grid-wide default filter UI is the menu popup. Columns below override the
                // operator or the filter type where needed.
                __builder2.OpenComponent<global::Syncfusion.Blazor.Grids.GridFilterSettings>(59);
                __builder2.AddComponentParameter(60, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Grids.FilterType>(global::Syncfusion.Blazor.Grids.FilterType.Menu));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(61, "\n                    ");
                // Routes grid events into this component: command button clicks go to
                // OnCommandClicked, and selection changes go to GridRowSelect and GridRowDeselect.
                __builder2.OpenComponent<global::Syncfusion.Blazor.Grids.GridEvents<global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO>>(62);
                __builder2.AddComponentParameter(63, "CommandClicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Syncfusion.Blazor.Grids.CommandClickEventArgs<global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Syncfusion.Blazor.Grids.CommandClickEventArgs<global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO>>(this, 
#nullable restore
#line 54 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                      OnCommandClicked

#line default
#line hidden
#nullable disable
                )));
                // Each time a row becomes selected, GridRowSelect runs. It sets SelectedDataItem
                // and fetches the detail record for the editor.
                __builder2.AddComponentParameter(64, "RowSelected", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Syncfusion.Blazor.Grids.RowSelectEventArgs<global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Syncfusion.Blazor.Grids.RowSelectEventArgs<global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO>>(this, 
#nullable restore
#line 56 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                 GridRowSelect

#line default
#line hidden
#nullable disable
                )));
                // Deselecting the current row resets the editor to an empty DashboardAcao and
                // clears the analysis list.
                __builder2.AddComponentParameter(65, "RowDeselected", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Syncfusion.Blazor.Grids.RowDeselectEventArgs<global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Syncfusion.Blazor.Grids.RowDeselectEventArgs<global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO>>(this, 
#nullable restore
#line 57 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                   GridRowDeselect

#line default
#line hidden
#nullable disable
                )));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(66, "\n                    ");
                __builder2.OpenComponent<global::Syncfusion.Blazor.Grids.GridTemplates>(67);
                // Shown in place of rows when the data source has no records, with the same
                // wording the list box uses for its empty state.
                __builder2.AddAttribute(68, "EmptyRecordTemplate", (Microsoft.AspNetCore.Components.RenderFragment<global::Syncfusion.Blazor.Grids.EmptyRecordTemplateContext>)((context) => (__builder3) => {
                    __builder3.AddMarkupContent(69, "<div class=\"grid-no-data\">Não há dados para exibir</div>");
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(70, "\n                    ");
                __builder2.OpenComponent<global::Syncfusion.Blazor.Grids.GridColumns>(71);
                __builder2.AddAttribute(72, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Command column with no Field, so it shows no data value and only raises
                    // CommandClicked for its two buttons.
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Grids.GridColumn>(73);
                    __builder3.AddComponentParameter(74, "HeaderText", "...");
                    __builder3.AddComponentParameter(75, "TextAlign", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Grids.TextAlign>(global::Syncfusion.Blazor.Grids.TextAlign.Center));
                    __builder3.AddComponentParameter(76, "Width", "100");
                    __builder3.AddAttribute(77, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Syncfusion.Blazor.Grids.GridCommandColumns>(78);
                        __builder4.AddAttribute(79, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Syncfusion.Blazor.Grids.GridCommandColumn>(80);
                            // This ID string is the key OnCommandClicked compares against.
                            // Renaming it here without changing the handler leaves the button with
                            // no action.
                            __builder5.AddComponentParameter(81, "ID", "BtImprimir");
                            __builder5.AddComponentParameter(82, "ButtonOption", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Grids.CommandButtonOptions>(new global::Syncfusion.Blazor.Grids.CommandButtonOptions() { CssClass = "e-outline e-custom", IconCss = "icon-grid icon-grid-bt-imprimir" }));
                            __builder5.AddComponentParameter(83, "Title", "Imprimir");
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(84, "\n                                ");
                            __builder5.OpenComponent<global::Syncfusion.Blazor.Grids.GridCommandColumn>(85);
                            // Matched as BtExcluir in OnCommandClicked, which opens the
                            // confirmation dialog rather than deleting straight away.
                            __builder5.AddComponentParameter(86, "ID", "BtExcluir");
                            __builder5.AddComponentParameter(87, "ButtonOption", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Grids.CommandButtonOptions>(new global::Syncfusion.Blazor.Grids.CommandButtonOptions() { CssClass = "e-outline e-custom", IconCss = "icon-grid icon-grid-bt-excluir" }));
                            __builder5.AddComponentParameter(88, "Title", "Excluir");
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(89, "\n                        ");
                    // Id column, marked as the grid's primary key.
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Grids.GridColumn>(90);
                    __builder3.AddComponentParameter(91, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(nameof(global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO.Id)));
                    __builder3.AddComponentParameter(92, "IsPrimaryKey", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(true));
                    __builder3.AddComponentParameter(93, "HeaderText", "ID");
                    // Format d4 pads the integer to at least four digits. For example, Id 7 shows
                    // as 0007, while Id 12345 stays 12345.
                    __builder3.AddComponentParameter(94, "Format", "d4");
                    __builder3.AddComponentParameter(95, "Width", "50");
                    __builder3.AddComponentParameter(96, "HeaderTextAlign", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Grids.TextAlign>(global::Syncfusion.Blazor.Grids.TextAlign.Center));
                    __builder3.AddComponentParameter(97, "TextAlign", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Grids.TextAlign>(global::Syncfusion.Blazor.Grids.TextAlign.Center));
                    // Filtering is switched off for this column alone; the grid-wide
                    // AllowFiltering stays on for the rest.
                    __builder3.AddComponentParameter(98, "AllowFiltering", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(false));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(99, "            \n                        ");
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Grids.GridColumn>(100);
                    __builder3.AddComponentParameter(101, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(nameof(global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO.Lojas)));
                    __builder3.AddComponentParameter(102, "HeaderText", "Loja(s)");
                    __builder3.AddComponentParameter(103, "Width", "100");
                    // Menu filter using Contains. A value typed in the popup matches any row whose
                    // Lojas text includes it anywhere, so 02 matches both 02 and 102.
                    __builder3.AddComponentParameter(104, "FilterSettings", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Grids.FilterSettings>(new global::Syncfusion.Blazor.Grids.FilterSettings() { Operator = global::Syncfusion.Blazor.Operator.Contains, Type = global::Syncfusion.Blazor.Grids.FilterType.Menu }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(105, "\n                        ");
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Grids.GridColumn>(106);
                    __builder3.AddComponentParameter(107, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(nameof(global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO.Periodo)));
                    __builder3.AddComponentParameter(108, "HeaderText", "Período");
                    __builder3.AddComponentParameter(109, "Width", "150");
                    // Same Contains menu filter as the Loja(s) column, applied to the Período
                    // text.
                    __builder3.AddComponentParameter(110, "FilterSettings", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Grids.FilterSettings>(new global::Syncfusion.Blazor.Grids.FilterSettings() { Operator = global::Syncfusion.Blazor.Operator.Contains, Type = global::Syncfusion.Blazor.Grids.FilterType.Menu }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(111, "\n                        ");
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Grids.GridColumn>(112);
                    __builder3.AddComponentParameter(113, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(nameof(global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO.UsuarioNome)));
                    __builder3.AddComponentParameter(114, "HeaderText", "Usuário");
                    __builder3.AddComponentParameter(115, "Width", "150");
                    // The CheckBox filter type offers the column's values as a checklist to tick,
                    // instead of a typed condition like the other columns.
                    __builder3.AddComponentParameter(116, "FilterSettings", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Grids.FilterSettings>(new global::Syncfusion.Blazor.Grids.FilterSettings() { Operator = global::Syncfusion.Blazor.Operator.Contains, Type = global::Syncfusion.Blazor.Grids.FilterType.CheckBox }));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(117, "\n                    ");
                // Footer aggregate that counts rows by Id. Format d2 pads the count to two digits,
                // so 5 rows show as 05 and 123 rows show as 123.
                __builder2.OpenComponent<global::Syncfusion.Blazor.Grids.GridAggregates>(118);
                __builder2.AddAttribute(119, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Grids.GridAggregate>(120);
                    __builder3.AddAttribute(121, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Syncfusion.Blazor.Grids.GridAggregateColumns>(122);
                        __builder4.AddAttribute(123, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Syncfusion.Blazor.Grids.GridAggregateColumn>(124);
                            __builder5.AddComponentParameter(125, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(nameof(global::Pelrifen.Domain.Dtos.DashboardAcaoOutputDTO.Id)));
                            __builder5.AddComponentParameter(126, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Grids.AggregateType>(global::Syncfusion.Blazor.Grids.AggregateType.Count));
                            __builder5.AddComponentParameter(127, "Format", "d2");
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ), 128, (
#nullable restore
#line 43 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                    ( _grid) => { Grid = _grid; }

#line default
#line hidden
#nullable disable
            ));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(129, "\n        ");
            // Right-hand column: a card with the selected record's analyses and editable action
            // text, plus Salvar and Cancelar in its footer.
            __builder.OpenElement(130, "div");
            __builder.AddAttribute(131, "class", "col-12 col-lg-6 mb-2");
            __builder.OpenElement(132, "div");
            __builder.AddAttribute(133, "class", "card");
            __builder.AddMarkupContent(134, "<div class=\"card-header\">\n                    Editar\n                </div>\n                ");
            __builder.OpenElement(135, "div");
            __builder.AddAttribute(136, "class", "card-body");
            __builder.AddMarkupContent(137, "<span>Análises:</span>\n                    ");
            // List box of DashboardAcaoItemDTO items with a string[] value type. Its items come
            // from DashboardAcaoItemDto, which GridRowSelect refills and GridRowDeselect empties.
            __builder.OpenComponent<global::Syncfusion.Blazor.DropDowns.SfListBox<
#nullable restore
#line 73 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                          string[]

#line default
#line hidden
#nullable disable
            , 
#nullable restore
#line 74 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                          DashboardAcaoItemDTO

#line default
#line hidden
#nullable disable
            >>(138);
            // Bound to the same ObservableCollection instance for the page's whole lifetime. The
            // handlers change it with Clear and Add rather than assigning a new collection.
            __builder.AddComponentParameter(139, "DataSource", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IEnumerable<global::Pelrifen.Domain.Dtos.DashboardAcaoItemDTO>>(
#nullable restore
#line 72 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
              DashboardAcaoItemDto

#line default
#line hidden
#nullable disable
            ));
            __builder.AddComponentParameter(140, "CssClass", "e-template-listbox");
            __builder.AddComponentParameter(141, "Height", "200px");
            __builder.AddAttribute(142, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Syncfusion.Blazor.DropDowns.ListBoxFieldSettings>(143);
                // Maps each item's text field to its Descricao property.
                __builder2.AddComponentParameter(144, "Text", "Descricao");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(145, "\n                        ");
                __builder2.OpenComponent<global::Syncfusion.Blazor.DropDowns.ListBoxTemplates<global::Pelrifen.Domain.Dtos.DashboardAcaoItemDTO>>(146);
                // Shown when DashboardAcaoItemDto is empty. That is the case before any row is
                // selected, after a deselect, and when the selected record has no items.
                __builder2.AddAttribute(147, "NoRecordsTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(148, "<div class=\"grid-no-data\">Não há dados para exibir</div>");
                }
                ));
                // Item layout: an icon span whose CSS classes come from
                // MarkupHtml.DashboardAnaliseIcon applied to the item's Resultado string, followed
                // by the description text.
                __builder2.AddAttribute(149, "ItemTemplate", (Microsoft.AspNetCore.Components.RenderFragment<Pelrifen.Domain.Dtos.DashboardAcaoItemDTO>)((context) => (__builder3) => {
                    __builder3.OpenElement(150, "div");
                    __builder3.AddAttribute(151, "class", "list-wrapper");
                    __builder3.OpenElement(152, "span");
                    // The helper's result is converted with ToString and joined with me-2, a
                    // Bootstrap margin-end class that separates the icon from the text.
                    __builder3.AddAttribute(153, "class", 
#nullable restore
#line 84 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                MarkupHtml.DashboardAnaliseIcon(context.Resultado).ToString() + " me-2"

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(154, "\n                                    ");
                    __builder3.OpenElement(155, "span");
                    // AddContent writes Descricao as text, so any markup characters in a
                    // description are shown literally rather than interpreted as HTML.
                    __builder3.AddContent(156, 
#nullable restore
#line 87 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                         context.Descricao

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            // Stores the rendered list box in the ListBox field once it has rendered.
            __builder.AddComponentReferenceCapture(157, (__value) => {
#nullable restore
#line 72 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                  ListBox = (global::Syncfusion.Blazor.DropDowns.SfListBox<
#nullable restore
#line 73 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                          string[]

#line default
#line hidden
#nullable disable
            , 
#nullable restore
#line 74 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                          DashboardAcaoItemDTO

#line default
#line hidden
#nullable disable
>)__value;

#line default
#line hidden
#nullable disable
            }
            );
            __builder.CloseComponent();
            __builder.AddMarkupContent(158, "\n                    ");
            // Edit form over dashboardAcao. GridRowSelect mutates this same instance, so the form
            // keeps its EditContext. GridRowDeselect assigns a new instance, and EditForm then
            // creates a fresh EditContext for it, discarding any earlier validation state.
            __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.EditForm>(159);
            __builder.AddComponentParameter(160, "Model", (
#nullable restore
#line 93 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                        dashboardAcao

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(161, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
                // Runs DataAnnotations validation on the model through the form's EditContext. The
                // ValidationMessage components below display the results for Acoes and Observacao.
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(162);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(163, "\n\n                        ");
                // Multiline text box for the suggested actions, two-way bound to
                // dashboardAcao.Acoes, with a floating label.
                __builder2.OpenComponent<global::Syncfusion.Blazor.Inputs.SfTextBox>(164);
                __builder2.AddComponentParameter(165, "Multiline", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(
#nullable restore
#line 96 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                   true

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(166, "FloatLabelType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Inputs.FloatLabelType>(
#nullable restore
#line 96 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                                    FloatLabelType.Auto

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(167, "Placeholder", "Ações (sugeridas):");
                // Value, ValueChanged and ValueExpression together make the two-way binding. Value
                // supplies the text, ValueChanged writes each edit back to the model, and
                // ValueExpression tells the form which model field the input belongs to, for
                // validation.
                __builder2.AddComponentParameter(168, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(
#nullable restore
#line 97 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                          dashboardAcao.Acoes

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(169, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => dashboardAcao.Acoes = __value, 
#nullable restore
#line 97 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                                                                                                                     dashboardAcao.Acoes

#line default
#line hidden
#nullable disable
                ))));
                __builder2.AddComponentParameter(170, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>>(() => 
#nullable restore
#line 98 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                 dashboardAcao.Acoes

#line default
#line hidden
#nullable disable
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(171, "\n                        ");
                // Validation messages for dashboardAcao.Acoes. The helper infers its generic type,
                // string, from the lambda.
                __Blazor.Pelrifen.UI.Web.Pages.ApuracaoResultado.Dashboard.Acao.Index.TypeInference.CreateValidationMessage_1(__builder2, 172, 173, 
#nullable restore
#line 99 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                 () => dashboardAcao.Acoes

#line default
#line hidden
#nullable disable
                );
                __builder2.AddMarkupContent(174, "\n                        ");
                // Single-line text box for the observation, bound to dashboardAcao.Observacao the
                // same way as the Acoes box.
                __builder2.OpenComponent<global::Syncfusion.Blazor.Inputs.SfTextBox>(175);
                __builder2.AddComponentParameter(176, "FloatLabelType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Syncfusion.Blazor.Inputs.FloatLabelType>(
#nullable restore
#line 102 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                                   FloatLabelType.Auto

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(177, "Placeholder", "Observação:");
                __builder2.AddComponentParameter(178, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(
#nullable restore
#line 103 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                           dashboardAcao.Observacao

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(179, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => dashboardAcao.Observacao = __value, 
#nullable restore
#line 103 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                                                                                                                                   dashboardAcao.Observacao

#line default
#line hidden
#nullable disable
                ))));
                __builder2.AddComponentParameter(180, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>>(() => 
#nullable restore
#line 104 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                 dashboardAcao.Observacao

#line default
#line hidden
#nullable disable
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(181, "\n                        ");
                // Validation messages for dashboardAcao.Observacao, emitted through the second
                // inference helper.
                __Blazor.Pelrifen.UI.Web.Pages.ApuracaoResultado.Dashboard.Acao.Index.TypeInference.CreateValidationMessage_2(__builder2, 182, 183, 
#nullable restore
#line 105 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                 () => dashboardAcao.Observacao

#line default
#line hidden
#nullable disable
                );
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(184, "\n                ");
            __builder.OpenElement(185, "div");
            __builder.AddAttribute(186, "class", "card-footer");
            __builder.OpenElement(187, "div");
            // flex-row-reverse on this row pushes its single child div, which holds both buttons,
            // to the right edge of the footer.
            __builder.AddAttribute(188, "class", "row row-cols-auto d-flex flex-row-reverse");
            __builder.OpenElement(189, "div");
            __builder.OpenComponent<global::Syncfusion.Blazor.Buttons.SfButton>(190);
            __builder.AddComponentParameter(191, "CssClass", "e-primary");
            __builder.AddComponentParameter(192, "IconCss", "icon-btn icon-btn-salvar");
            // Salvar stays disabled while SelectedDataItem is null, that is, before any row is
            // selected and after a deselect. The BtExcluir command also sets SelectedDataItem, so
            // it enables the button too.
            __builder.AddComponentParameter(193, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(
#nullable restore
#line 115 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                            SelectedDataItem == null

#line default
#line hidden
#nullable disable
            ));
            __builder.AddComponentParameter(194, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 115 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                                                                                        BtSalvarClick

#line default
#line hidden
#nullable disable
            )));
            __builder.AddAttribute(195, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(196, "Salvar");
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(197, "\n                            ");
            __builder.OpenComponent<global::Syncfusion.Blazor.Buttons.SfButton>(198);
            __builder.AddComponentParameter(199, "CssClass", "e-secundary");
            __builder.AddComponentParameter(200, "IconCss", "icon-btn icon-btn-cancelar");
            // Cancelar does not reset the form. Like Voltar, it steps back one entry in the
            // browser history.
            __builder.AddComponentParameter(201, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 116 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
                                                                                                                () => _js.InvokeVoidAsync("history.go", -1)

#line default
#line hidden
#nullable disable
            )));
            __builder.AddAttribute(202, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(203, "Cancelar");
            }
            ));
            __builder.CloseComponent();
            // These closes unwind the open elements in reverse order: the button wrapper, the
            // footer row, card-footer, card, the right column, the layout row and container-fluid.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(204, "\n\n");
            // Page styles. List items in template list boxes get auto height and tighter padding,
            // so multi-line ItemTemplate content grows with its text instead of keeping a fixed
            // row height.
            __builder.AddMarkupContent(205, "<style>\n    /*.e-grid .e-row.e-altrow { \n        background-color: #f5f5f5; \n    }*/\n    .e-template-listbox .e-list-item {\n        line-height: 1.5 !important;\n        padding: 0 16px !important;\n    }\n    .list-wrapper {\n        height: inherit;\n        position: relative;\n        padding: 2px 2px 2px 2px;\n    }\n    .e-listbox-container .e-list-item {\n        height: auto !important;\n    }    \n</style>");
        }
        #pragma warning restore 1998
        #nullable restore
#line 134 "G:\Pelrifen\Pelrifen.UI.Web\Pages\ApuracaoResultado\Dashboard\Acao\Index.razor"
 
    /// <summary>
    /// Grid, DgExcluir and ListBox are filled by reference captures during rendering, and stay null
    /// until the first render completes.
    /// </summary>
    private SfGrid<DashboardAcaoOutputDTO> Grid;
    private global::Pelrifen.UI.Web.Components.DialogBox DgExcluir;
    private SfListBox<string[], DashboardAcaoItemDTO> ListBox;
    /// <summary>
    /// Feeds the ProgressBar's Exibir parameter; true while a load or a save call is in progress.
    /// </summary>
    private bool progressBar;

    /// <summary>
    /// The framework fills these injected services before OnInitializedAsync runs.
    /// </summary>
    [Inject] private IDashboardApiService _dashboardApiService { get; set; }
    [Inject] private NotificationAppService _notificationAppService { get; set; }
    [Inject] private AuthorizeProvider _authorizeProvider { get; set; }
    [Inject] private NavigationManager _navigation { get; set; }
    [Inject] private IConfiguration _configuration { get; set; }
    [Inject] private IJSRuntime _js { get; set; }

    /// <summary>
    /// Rows for the grid. Data stays null until GetAcaoAsync succeeds, and is a List so a deleted
    /// row can be removed in place with RemoveAll.
    /// </summary>
    private List<DashboardAcaoOutputDTO> Data { get; set; }
    /// <summary>
    /// The row that the editor and the delete flow act on. GridRowSelect and the BtExcluir command
    /// set it, and only GridRowDeselect clears it.
    /// </summary>
    private DashboardAcaoOutputDTO SelectedDataItem { get; set; }
    /// <summary>
    /// Model edited by the form and sent by BtSalvarClick. GridRowSelect copies its Id, EmpresaId,
    /// Acoes and Observacao into it.
    /// </summary>
    private DashboardAcao dashboardAcao = new DashboardAcao();
    /// <summary>
    /// Analysis items shown in the list box, rebuilt for each selected row.
    /// </summary>
    private ObservableCollection<DashboardAcaoItemDTO> DashboardAcaoItemDto { get; set; } = new ObservableCollection<DashboardAcaoItemDTO>();
    /// <summary>
    /// Loads all action records once, when the page initializes. Setting progressBar first lets the
    /// bar appear during the await, because the component renders when this method first yields and
    /// again when it completes.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            progressBar = true;

            var response = await _dashboardApiService.GetAcaoAsync();
            // On failure, the toast title comes from Conversion.CodeInTitle for the status code,
            // or is empty when that returns null. The level comes from
            // Conversion.CodeInToastLevel. Data then stays null.
            if (response.IsSuccess)
                Data = response.Value.ToList();
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? string.Empty, response.Message, Conversion.CodeInToastLevel(response.StatusCode));
        }
        catch (Exception ex)
        {
            // A thrown error becomes an error toast combining the message with the inner
            // exception, which interpolates as empty when there is none. The Evento suffix names
            // the handler that failed.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> OnInitialized", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }
    
    /// <summary>
    /// Dispatches grid command buttons by the ID of the clicked command column. The two checks are
    /// separate ifs, and any other ID does nothing.
    /// </summary>
    private async Task OnCommandClicked(Syncfusion.Blazor.Grids.CommandClickEventArgs<DashboardAcaoOutputDTO> args)
    {
        if (args.CommandColumn.ID == "BtImprimir")
        {
            // Print reads the report base address from the ReportUrl configuration key. The
            // company and user ids come from the first two items of the four-item tuple that
            // GetAuthenticatedUser returns.
            string ReportUrl = _configuration["ReportUrl"];
            (int empresaId, int usuarioId, _, _) = await _authorizeProvider.GetAuthenticatedUser();
            var report = "ACOES";
            // Example: row Id 12, empresaId 3 and usuarioId 45 give the query
            // ?report=ACOES&id=12&eid=3&uid=45, appended to ReportUrl and opened in a new browser
            // window.
            await _js.InvokeVoidAsync("window.open", $"{ReportUrl}?report={report}&id={args.RowData.Id}&eid={empresaId}&uid={usuarioId}");
        }
        if (args.CommandColumn.ID == "BtExcluir")
        {
            // Deletion is deferred: the row is remembered in SelectedDataItem and the dialog is
            // shown. BtExcluirConfirmarClick deletes only if the user confirms.
            SelectedDataItem = args.RowData;
            DgExcluir.Exibir();
        }
    }

    /// <summary>
    /// Loads the detail of the newly selected row into the editor model and the analysis list.
    /// </summary>
    private async Task GridRowSelect(RowSelectEventArgs<DashboardAcaoOutputDTO> Args)
    {
        // Assigned before the fetch, so Salvar becomes enabled as soon as a row is selected,
        // whatever the fetch result.
        SelectedDataItem = Args.Data;        
        // The overload taking an Id returns one record whose Value carries Id, Acoes, Observacao
        // and DashboardAcaoItens.
        var response = await _dashboardApiService.GetAcaoAsync(SelectedDataItem.Id);
        if (response.IsSuccess)
        {
            // EmpresaId is taken from the grid row, not the response. The other fields come from
            // the fetched record.
            dashboardAcao.EmpresaId = SelectedDataItem.EmpresaId;
            dashboardAcao.Id = response.Value.Id;
            dashboardAcao.Acoes = response.Value.Acoes;
            dashboardAcao.Observacao = response.Value.Observacao;
            // Clearing first means the list shows only the current row's items, not those left
            // from the row selected before.
            DashboardAcaoItemDto.Clear();
            foreach (DashboardAcaoItem item in response.Value.DashboardAcaoItens)
            {
                // Each DashboardAcaoItem becomes a display DTO. Resultado is converted to its
                // string form, which the list box template passes to
                // MarkupHtml.DashboardAnaliseIcon.
                DashboardAcaoItemDto.Add(new DashboardAcaoItemDTO() { Resultado = item.Resultado.ToString(), Descricao = item.Descricao });
            }
        }
        else
        {
            _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? string.Empty, response.Message, Conversion.CodeInToastLevel(response.StatusCode));
        }
    }

    /// <summary>
    /// Returns the editor to its empty state: no selected row, a fresh model and no analysis items.
    /// This also disables Salvar.
    /// </summary>
    private void GridRowDeselect(RowDeselectEventArgs<DashboardAcaoOutputDTO> Args)
    {
        SelectedDataItem = null;
        dashboardAcao = new DashboardAcao();
        DashboardAcaoItemDto.Clear();
    }
    
    /// <summary>
    /// Deletes the record remembered in SelectedDataItem, once the user confirms in the dialog.
    /// </summary>
    private async Task BtExcluirConfirmarClick()
    {
        try
        {
            var response = await _dashboardApiService.DeleteAsync(SelectedDataItem.Id);
            if (response.IsSuccess)
            {
                _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.Success);
                // Removing the row from Data and refreshing the grid updates the view without
                // reloading from the service. RemoveAll matches by Id, so every row with that Id
                // is dropped.
                Data.RemoveAll(x => x.Id == SelectedDataItem.Id);
                await Grid.Refresh();
            }
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? string.Empty, response.Message, Conversion.CodeInToastLevel(response.StatusCode));
        }
        catch (Exception ex)
        {
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtExcluirConfirmarClick", EToastLevel.Error);
        }
        finally
        {
            // Hiding in finally closes the dialog whether the delete succeeded, returned a failure
            // or threw.
            DgExcluir.Ocultar();
        }
    }

    /// <summary>
    /// Closes the dialog without deleting; Data and the grid stay as they were.
    /// </summary>
    private void BtExcluirCancelarClick()
    {
        DgExcluir.Ocultar();
    }

    /// <summary>
    /// Sends the current dashboardAcao, including the text edited in the form, to the service with
    /// PutAsync, showing the progress bar during the call.
    /// </summary>
    private async Task BtSalvarClick()
    {
        try
        {
            progressBar = true;

            var response = await _dashboardApiService.PutAsync(dashboardAcao);
            if (response.IsSuccess)
            {
                _notificationAppService.ShowToast("Sucesso", response.Message, EToastLevel.Success);
                // After a successful save, the grid is redrawn from Data as it stands; Data itself
                // is not reloaded.
                await Grid.Refresh();
            }
            else
                _notificationAppService.ShowToast(Conversion.CodeInTitle(response.StatusCode) ?? string.Empty, response.Message, Conversion.CodeInToastLevel(response.StatusCode));
        }
        catch (Exception ex)
        {
            // Same error toast pattern as the other handlers, tagged with BtSalvarClick.
            _notificationAppService.ShowToast("Erro", $"{ex.Message}<br>{ex.InnerException}<br><b>Evento:</b> BtSalvarClick", EToastLevel.Error);
        }
        finally
        {
            progressBar = false;
        }
    }

#line default
#line hidden
#nullable disable
    }
}
namespace __Blazor.Pelrifen.UI.Web.Pages.ApuracaoResultado.Dashboard.Acao.Index
{
    #line hidden
    /// <summary>
    /// Static helpers that emit generic components, so each component's type argument is inferred
    /// from the arguments passed in instead of being written out.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Opens an SfGrid&lt;T&gt; and sets each parameter from the matching sequence and value
        /// pair, then wires the reference capture. T comes from the data source; here it is
        /// DashboardAcaoOutputDTO, from Data.
        /// </summary>
        public static void CreateSfGrid_0<T>(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<T> __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.String __arg2, int __seq3, global::System.Boolean __arg3, int __seq4, global::System.Object __arg4, int __seq5, global::System.Object __arg5, int __seq6, global::System.Boolean __arg6, int __seq7, global::System.Boolean __arg7, int __seq8, global::System.Object __arg8, int __seq9, global::Microsoft.AspNetCore.Components.RenderFragment __arg9, int __seq10, global::System.Action<global::Syncfusion.Blazor.Grids.SfGrid<T>> __arg10)
        {
        __builder.OpenComponent<global::Syncfusion.Blazor.Grids.SfGrid<T>>(seq);
        __builder.AddComponentParameter(__seq0, "DataSource", __arg0);
        __builder.AddComponentParameter(__seq1, "Height", __arg1);
        __builder.AddComponentParameter(__seq2, "Width", __arg2);
        __builder.AddComponentParameter(__seq3, "AllowSorting", __arg3);
        __builder.AddComponentParameter(__seq4, "AllowTextWrap", __arg4);
        __builder.AddComponentParameter(__seq5, "AllowResizing", __arg5);
        __builder.AddComponentParameter(__seq6, "AllowFiltering", __arg6);
        __builder.AddComponentParameter(__seq7, "AllowPaging", __arg7);
        __builder.AddComponentParameter(__seq8, "Toolbar", __arg8);
        __builder.AddComponentParameter(__seq9, "ChildContent", __arg9);
        // The captured component is cast to SfGrid<T> and passed to the caller's callback, which
        // stores it in the Grid field used by Refresh.
        __builder.AddComponentReferenceCapture(__seq10, (__value) => {
        __arg10((global::Syncfusion.Blazor.Grids.SfGrid<T>)__value);
        }
        );
        __builder.CloseComponent();
        }
        /// <summary>
        /// Emits ValidationMessage&lt;T&gt; with For set to the given expression. For the Acoes
        /// box, T is string.
        /// </summary>
        public static void CreateValidationMessage_1<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0)
        {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.ValidationMessage<T>>(seq);
        __builder.AddComponentParameter(__seq0, nameof(global::Microsoft.AspNetCore.Components.Forms.ValidationMessage<T>.For), __arg0);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Identical to CreateValidationMessage_1; used for the Observacao message.
        /// </summary>
        public static void CreateValidationMessage_2<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0)
        {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.ValidationMessage<T>>(seq);
        __builder.AddComponentParameter(__seq0, nameof(global::Microsoft.AspNetCore.Components.Forms.ValidationMessage<T>.For), __arg0);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
