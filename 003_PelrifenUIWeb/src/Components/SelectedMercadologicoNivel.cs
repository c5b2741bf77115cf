/*
 * Shows one level of a five-level hierarchy of MercadologicoHierarquiaDTO rows in a Syncfusion
 * grid, and lets the user step down to a row's children or back up to its parent's level with two
 * command buttons. OnInitialized picks the starting level from FilterNivel and the
 * FilterMercadologico1..4 ids, and stores a filtered, sorted query in DataFiltro. BuildRenderTree
 * binds that query to the grid as its data source. OnCommandClicked later replaces DataFiltro with
 * a different level. Row select and deselect both read the grid's current selection through the
 * Grid reference captured during rendering and pass it to the OnSelected callback, so Data must be
 * set before initialization and Grid must be captured before any selection event.
 */
#pragma warning disable 1591

namespace Pelrifen.UI.Web.Components
{
    #line hidden
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using System.Net.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using System.Net.Http.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using System.ComponentModel.DataAnnotations;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using Microsoft.AspNetCore.Components.Forms;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using Microsoft.AspNetCore.Components.Routing;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using Microsoft.AspNetCore.Components.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using Microsoft.AspNetCore.Components.Web.Virtualization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using Microsoft.AspNetCore.Components.WebAssembly.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line 9 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using Microsoft.JSInterop;

#line default
#line hidden
#nullable disable
#nullable restore
#line 10 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using Pelrifen.UI.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 11 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using Pelrifen.UI.Web.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 12 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using System.Net.Http.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 13 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using System.Timers;

#line default
#line hidden
#nullable disable
#nullable restore
#line 14 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using Microsoft.AspNetCore.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 15 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 16 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using System.Net.Http.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 17 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 18 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/_Imports.razor"
using Microsoft.Extensions.Configuration;

#line default
#line hidden
#nullable disable
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.JSInterop;
    using Pelrifen.UI.Web;
    using Pelrifen.UI.Web.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Authorization;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Calendars;
    using Syncfusion.Blazor.Notifications;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.DataVizCommon;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Charts;
    using Syncfusion.Blazor.CircularGauge;
    using Syncfusion.Blazor.ProgressBar;
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.SplitButtons;
    using Syncfusion.Blazor.Grids;
    using System.Timers;
    using System.Linq.Expressions;
    using Syncfusion.XlsIO;
    using Syncfusion.PdfExport;
using Pelrifen.Domain.Dtos;


#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
using Syncfusion.Blazor.Grids;

#line default
#line hidden
#nullable disable
    public partial class SelectedMercadologicoNivel : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Builds one SfGrid and a style block. Each integer passed alongside a value is a fixed
        /// sequence number the renderer uses to match frames between renders, so each number must
        /// stay unique and unchanged for its position in the tree.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Arguments come in sequence/value pairs, mapped by position in CreateSfGrid_0:
            // DataFiltro is DataSource, Height is Height, "100%" is Width, then AllowFiltering
            // true, AllowResizing true, EnableHover true, EnableAutoFill false, EnableAltRow true
            // and AllowSelection true, followed by the child content at 10 and the reference
            // capture at 60.
            __Blazor.Pelrifen.UI.Web.Components.SelectedMercadologicoNivel.TypeInference.CreateSfGrid_0<MercadologicoHierarquiaDTO>(__builder, 0, 1, 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                DataFiltro

#line default
#line hidden
#nullable disable
            , 2, 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                  Height

#line default
#line hidden
#nullable disable
            , 3, 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                                       "100%"

#line default
#line hidden
#nullable disable
            , 4, 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                                                             true

#line default
#line hidden
#nullable disable
            , 5, 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                                                                                true

#line default
#line hidden
#nullable disable
            , 6, 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                                                                                                  true

#line default
#line hidden
#nullable disable
            , 7, 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                                                                                                                     false

#line default
#line hidden
#nullable disable
            , 8, 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                                                                                                                                       true

#line default
#line hidden
#nullable disable
            , 9, true, 10, (__builder2) => {
                // Pages the grid at 50 rows, so a level with 120 entries shows as three pages of
                // 50, 50 and 20.
                __builder2.OpenComponent<global::Syncfusion.Blazor.Grids.GridPageSettings>(10);
                __builder2.AddComponentParameter(11, "PageSize", (
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                          50

#line default
#line hidden
#nullable disable
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(12, "\n    ");
                // Row mode with Single type limits selection to one row at a time, which is what
                // RowSelected later reads back with GetSelectedRecordsAsync.
                __builder2.OpenComponent<global::Syncfusion.Blazor.Grids.GridSelectionSettings>(13);
                __builder2.AddComponentParameter(14, "Mode", (
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                       Syncfusion.Blazor.Grids.SelectionMode.Row

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(15, "Type", (
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                     Syncfusion.Blazor.Grids.SelectionType.Single

#line default
#line hidden
#nullable disable
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(16, "\n    ");
                // The three callbacks are created with this component as receiver. After each
                // handler finishes, the component re-renders, and that re-render is what pushes a
                // new DataFiltro from OnCommandClicked into the grid's DataSource.
                __builder2.OpenComponent<global::Syncfusion.Blazor.Grids.GridEvents<Pelrifen.Domain.Dtos.MercadologicoHierarquiaDTO>>(17);
                __builder2.AddComponentParameter(18, "RowSelected", 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                       EventCallback.Factory.Create<RowSelectEventArgs<MercadologicoHierarquiaDTO>>(this, RowSelected)

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(19, "RowDeselected", 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                                   EventCallback.Factory.Create<RowDeselectEventArgs<MercadologicoHierarquiaDTO>>(this, RowDeselected)

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(20, "CommandClicked", 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                                                                                                    EventCallback.Factory.Create<CommandClickEventArgs<MercadologicoHierarquiaDTO>>(this,OnCommandClicked)

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(21, "\n    ");
                // Column order here is display order: the command buttons, a hidden key, the
                // MercadologicoId shown under the header "Id", and the description.
                __builder2.OpenComponent<global::Syncfusion.Blazor.Grids.GridColumns>(22);
                __builder2.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Command column with filtering turned off, since it holds only the two
                    // navigation buttons and no field.
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Grids.GridColumn>(24);
                    __builder3.AddComponentParameter(25, "HeaderText", "#");
                    __builder3.AddComponentParameter(26, "TextAlign", 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                   Syncfusion.Blazor.Grids.TextAlign.Center

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddComponentParameter(27, "AllowFiltering", 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                           false

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddComponentParameter(28, "Width", "90");
                    __builder3.AddAttribute(29, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Syncfusion.Blazor.Grids.GridCommandColumns>(30);
                        __builder4.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Syncfusion.Blazor.Grids.GridCommandColumn>(32);
                            // The IDs "BtOpen" and "BtBack" are the exact strings OnCommandClicked
                            // compares against. Renaming either here without changing the handler
                            // makes that button do nothing.
                            __builder5.AddComponentParameter(33, "ID", "BtOpen");
                            __builder5.AddComponentParameter(34, "Title", "Próximo Nível");
                            __builder5.AddComponentParameter(35, "ButtonOption", 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                     new CommandButtonOptions() { CssClass = "e-outline e-custom", IconCss = "i-analytics-open"}

#line default
#line hidden
#nullable disable
                            );
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(36, "\n                ");
                            __builder5.OpenComponent<global::Syncfusion.Blazor.Grids.GridCommandColumn>(37);
                            __builder5.AddComponentParameter(38, "ID", "BtBack");
                            __builder5.AddComponentParameter(39, "Title", "Nível Anterior");
                            __builder5.AddComponentParameter(40, "ButtonOption", 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                     new CommandButtonOptions() { CssClass = "e-outline e-custom", IconCss = "i-analytics-back"}

#line default
#line hidden
#nullable disable
                            );
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(41, "\n        ");
                    // Hidden column marking Id as the primary key, which the grid uses to identify
                    // rows, for example when tracking the selected record.
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Grids.GridColumn>(42);
                    __builder3.AddComponentParameter(43, "Field", "Id");
                    __builder3.AddComponentParameter(44, "Visible", false);
                    __builder3.AddComponentParameter(45, "IsPrimaryKey", true);
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(46, "\n        ");
                    // Filters on this column and on Descricao use StartsWith, so typing 12 matches
                    // ids such as 12, 120 and 1234 but not 312.
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Grids.GridColumn>(47);
                    __builder3.AddComponentParameter(48, "Field", "MercadologicoId");
                    __builder3.AddComponentParameter(49, "HeaderText", "Id");
                    __builder3.AddComponentParameter(50, "Width", "120");
                    __builder3.AddComponentParameter(51, "HeaderTextAlign", 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                  Syncfusion.Blazor.Grids.TextAlign.Center

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddComponentParameter(52, "TextAlign", 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                                        Syncfusion.Blazor.Grids.TextAlign.Center

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddComponentParameter(53, "FilterSettings", 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                                                              new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.StartsWith }

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(54, "\n        ");
                    __builder3.OpenComponent<global::Syncfusion.Blazor.Grids.GridColumn>(55);
                    __builder3.AddComponentParameter(56, "Field", "Descricao");
                    __builder3.AddComponentParameter(57, "HeaderText", "Descrição");
                    __builder3.AddComponentParameter(58, "Width", "300");
                    __builder3.AddComponentParameter(59, "FilterSettings", 
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
                                                                                  new Syncfusion.Blazor.Grids.FilterSettings { Operator = Syncfusion.Blazor.Operator.StartsWith }

#line default
#line hidden
#nullable disable
                    );
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            , 60, (value) => {
#nullable restore
#line 1 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
               // Stores the grid instance once it is rendered. Grid stays null until then, and
               // RowSelected and RowDeselected call methods on it.
               Grid = value;

#line default
#line hidden
#nullable disable
            }
            );
            __builder.AddMarkupContent(61, "\n\n");
            // A plain style element, not scoped to this component, so the orange hover and
            // selection colours apply to every e-grid on the page while this component is shown.
            __builder.AddMarkupContent(62, "<style>\n    .e-grid .e-row:hover .e-rowcell {\n        background-color: orange !important;\n    }\n    .e-grid .e-rowcell.e-selectionbackground {\n        background-color: orange;\n    }\n</style>");
        }
        #pragma warning restore 1998
#nullable restore
#line 76 "/home/devuser/Pelrifen/src/Pelrifen.UI.Web/Components/SelectedMercadologicoNivel.razor"
       
    /// <summary>
    /// The full hierarchy at all levels. Every filter, at initialization and on each command click,
    /// is a query over this sequence, so a null value makes Where throw.
    /// </summary>
    [Parameter, EditorRequired]
    public IEnumerable<MercadologicoHierarquiaDTO> Data { get; set;}

    /// <summary>
    /// Passed straight to the grid's Height, as a CSS size string.
    /// </summary>
    [Parameter, EditorRequired]
    public string Height { get; set;}

    /// <summary>
    /// Ancestor ids used only by OnInitialized. FilterMercadologico1 applies when FilterNivel is 2
    /// to 5, FilterMercadologico2 when it is 3 to 5, and so on.
    /// </summary>
    [Parameter]
    public int FilterMercadologico1 { get; set;}
    [Parameter]
    public int FilterMercadologico2 { get; set;}

    [Parameter]
    public int FilterMercadologico3 { get; set;}

    [Parameter]
    public int FilterMercadologico4 { get; set;}

    /// <summary>
    /// Level shown first. 0 and 1 both show the top level, 2 to 5 show children of the given
    /// ancestors, and any other value leaves DataFiltro null.
    /// </summary>
    [Parameter]
    public int FilterNivel { get; set;}

    /// <summary>
    /// Receives the grid's selected records after every select or deselect. The list can be empty
    /// after a deselection.
    /// </summary>
    [Parameter, EditorRequired]
    public EventCallback<List<MercadologicoHierarquiaDTO>> OnSelected { get; set;}
    /// <summary>
    /// Reference to the rendered grid, set by the capture in BuildRenderTree.
    /// </summary>
    private SfGrid<MercadologicoHierarquiaDTO> Grid { get; set;}

    /// <summary>
    /// Holds an unevaluated LINQ query rather than a list. The grid enumerates it, and each
    /// enumeration runs the Where and OrderBy over Data again.
    /// </summary>
    private IEnumerable<MercadologicoHierarquiaDTO> DataFiltro { get; set;}
    /// <summary>
    /// Runs once per component instance. Later changes to FilterNivel or the filter ids do not
    /// rerun this switch, so after initialization only OnCommandClicked changes DataFiltro.
    /// </summary>
    protected override void OnInitialized()
    {

        switch (FilterNivel)
        {
            case  0:
            case  1:
                // The top level is sorted by Mercadologico1 here, while every other level,
                // including the top level reached through BtBack, is sorted by MercadologicoId.
                DataFiltro=Data.Where(x=>x.Nivel==1).OrderBy(x=>x.Mercadologico1);
                break;
            case  2:
                DataFiltro=Data.Where(x=>x.Mercadologico1==FilterMercadologico1 && x.Nivel==2).OrderBy(x=>x.MercadologicoId);
                break;
            case  3:
                // Example: FilterNivel 3, FilterMercadologico1 10 and FilterMercadologico2 4 keep
                // only Nivel 3 rows whose Mercadologico1 is 10 and Mercadologico2 is 4, ordered by
                // MercadologicoId.
                DataFiltro=Data.Where(x=>x.Mercadologico1==FilterMercadologico1 && x.Mercadologico2==FilterMercadologico2 && x.Nivel==3).OrderBy(x=>x.MercadologicoId);
                break;
            case  4:
                DataFiltro=Data.Where(x=>x.Mercadologico1==FilterMercadologico1 && x.Mercadologico2==FilterMercadologico2 && x.Mercadologico3==FilterMercadologico3 && x.Nivel==4).OrderBy(x=>x.MercadologicoId);
                break;
            case  5:
                DataFiltro=Data.Where(x=>x.Mercadologico1==FilterMercadologico1 && x.Mercadologico2==FilterMercadologico2 && x.Mercadologico3==FilterMercadologico3 && x.Mercadologico4==FilterMercadologico4 && x.Nivel==5).OrderBy(x=>x.MercadologicoId);
                break;
            // No assignment, so DataFiltro keeps its default of null and the grid receives a null
            // data source.
            default:
                break;
        }    
    }
    /// <summary>
    /// Moves the grid one level down or up relative to the clicked row. The separate ifs test the
    /// same unchanging RowData.Nivel, so at most one branch runs per click. A BtOpen click on a
    /// level 5 row and a BtBack click on a level 1 row match no branch and leave DataFiltro as it
    /// was.
    /// </summary>
    public void OnCommandClicked(CommandClickEventArgs<MercadologicoHierarquiaDTO> args)
    {
        if (args.CommandColumn.ID == "BtOpen")
        {
            // Each BtOpen branch first checks that Data holds any row at the next level anywhere,
            // not only children of this row. If a row has no children while others do, the grid is
            // set to an empty list.
            if (args.RowData.Nivel==1)
            {
                if (Data.Where(x=>x.Nivel==2).Count()>0)
                {
                    // Children are found by matching the clicked row's own ancestor ids. A level 1
                    // row with Mercadologico1 10 opens every Nivel 2 row whose Mercadologico1 is
                    // 10.
                    DataFiltro=Data.Where(x=>x.Mercadologico1==args.RowData.Mercadologico1 && x.Nivel==2).OrderBy(x=>x.MercadologicoId);
                }
            }
            if (args.RowData.Nivel==2)
            {
                if (Data.Where(x=>x.Nivel==3).Count()>0)
                {
                    // A level 2 row carries its own id in Mercadologico2. Its children are the
                    // Nivel 3 rows that share both its Mercadologico1 and Mercadologico2.
                    DataFiltro=Data.Where(x=>x.Mercadologico1==args.RowData.Mercadologico1 && x.Mercadologico2==args.RowData.Mercadologico2 && x.Nivel==3).OrderBy(x=>x.MercadologicoId);
                }
                  
            }
            if (args.RowData.Nivel==3)
            {
                if (Data.Where(x=>x.Nivel==4).Count()>0)
                {
                    DataFiltro=Data.Where(x=>x.Mercadologico1==args.RowData.Mercadologico1 && x.Mercadologico2==args.RowData.Mercadologico2 && x.Mercadologico3==args.RowData.Mercadologico3 && x.Nivel==4).OrderBy(x=>x.MercadologicoId);
                }
                  
            }
            if (args.RowData.Nivel==4)
            {
                if (Data.Where(x=>x.Nivel==5).Count()>0)
                {
                    DataFiltro=Data.Where(x=>x.Mercadologico1==args.RowData.Mercadologico1 && x.Mercadologico2==args.RowData.Mercadologico2 && x.Mercadologico3==args.RowData.Mercadologico3 && x.Mercadologico4==args.RowData.Mercadologico4 && x.Nivel==5).OrderBy(x=>x.MercadologicoId);
                }
                  
            }
        }
        // BtBack shows the level above the clicked row, namely the siblings of its parent, by
        // matching one fewer ancestor id than the row's own level.
        if (args.CommandColumn.ID == "BtBack")
        {
            if (args.RowData.Nivel==2)
            {
                // From level 2 the parent level is the whole top level, so no id is matched.
                DataFiltro=Data.Where(x=>x.Nivel==1).OrderBy(x=>x.MercadologicoId);
            }    
            if (args.RowData.Nivel==3)
            {
                // Example: a Nivel 3 row with Mercadologico1 10 and Mercadologico2 4 goes back to
                // all Nivel 2 rows with Mercadologico1 10. Its parent, id 4, is one of them.
                DataFiltro=Data.Where(x=>x.Mercadologico1==args.RowData.Mercadologico1 && x.Nivel==2).OrderBy(x=>x.MercadologicoId);
            }
            if (args.RowData.Nivel==4)
            {
                DataFiltro=Data.Where(x=>x.Mercadologico1==args.RowData.Mercadologico1 && x.Mercadologico2==args.RowData.Mercadologico2 && x.Nivel==3).OrderBy(x=>x.MercadologicoId);
            }
            if (args.RowData.Nivel==5)
            {
                DataFiltro=Data.Where(x=>x.Mercadologico1==args.RowData.Mercadologico1 && x.Mercadologico2==args.RowData.Mercadologico2 && x.Mercadologico3==args.RowData.Mercadologico3 && x.Nivel==4).OrderBy(x=>x.MercadologicoId);
            }
        }
    }      
          
    /// <summary>
    /// Ignores the event arguments and asks the grid for its full current selection, so OnSelected
    /// always gets a list, of at most one row under single selection.
    /// </summary>
    public async Task RowSelected(RowSelectEventArgs<MercadologicoHierarquiaDTO> args)
    {
        var selRow = await this.Grid.GetSelectedRecordsAsync();
        await this.OnSelected.InvokeAsync(selRow);
    }
    /// <summary>
    /// Mirrors RowSelected so the parent is told about the selection after a row is cleared. The
    /// list it receives is then normally empty.
    /// </summary>
    public async Task RowDeselected(RowDeselectEventArgs<MercadologicoHierarquiaDTO> args)
    {                      
        var selRow = await this.Grid.GetSelectedRecordsAsync();
        await this.OnSelected.InvokeAsync(selRow);
    }

#line default
#line hidden
#nullable disable
    }
}
namespace __Blazor.Pelrifen.UI.Web.Components.SelectedMercadologicoNivel
{
    #line hidden
    /// <summary>
    /// Helper whose generic parameter lets the grid's row type TValue be fixed from the call site,
    /// instead of being spelled out in the markup.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Each __seqN is paired with __argN, and attributes are added in that order under the grid
        /// frame opened at seq. The values arrive as object and are handed to the grid by attribute
        /// name.
        /// </summary>
        public static void CreateSfGrid_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.Object __arg2, int __seq3, global::System.Object __arg3, int __seq4, global::System.Object __arg4, int __seq5, global::System.Object __arg5, int __seq6, global::System.Object __arg6, int __seq7, global::System.Object __arg7, int __seq8, global::System.Object __arg8, int __seq9, global::Microsoft.AspNetCore.Components.RenderFragment __arg9, int __seq10, global::System.Action<global::Syncfusion.Blazor.Grids.SfGrid<TValue>> __arg10)
        {
        __builder.OpenComponent<global::Syncfusion.Blazor.Grids.SfGrid<TValue>>(seq);
        __builder.AddAttribute(__seq0, "DataSource", __arg0);
        __builder.AddAttribute(__seq1, "Height", __arg1);
        __builder.AddAttribute(__seq2, "Width", __arg2);
        __builder.AddAttribute(__seq3, "AllowFiltering", __arg3);
        __builder.AddAttribute(__seq4, "AllowResizing", __arg4);
        __builder.AddAttribute(__seq5, "EnableHover", __arg5);
        __builder.AddAttribute(__seq6, "EnableAutoFill", __arg6);
        __builder.AddAttribute(__seq7, "EnableAltRow", __arg7);
        __builder.AddAttribute(__seq8, "AllowSelection", __arg8);
        __builder.AddAttribute(__seq9, "ChildContent", __arg9);
        // Casts the captured component to SfGrid of TValue and passes it to the callback. In this
        // component, that callback assigns Grid.
        __builder.AddComponentReferenceCapture(__seq10, (__value) => {
__arg10((global::Syncfusion.Blazor.Grids.SfGrid<TValue>)__value);
        }
        );
        // Closes the grid frame opened at seq, after all attributes, child content and the
        // reference capture have been added, as the builder requires.
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
