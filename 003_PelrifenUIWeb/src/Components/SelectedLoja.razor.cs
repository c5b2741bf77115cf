/*
 * Renders a Syncfusion grid of stores from the Data parameter, built through RenderTreeBuilder
 * calls, and reports the current row selection back to the parent. BuildRenderTree opens the grid
 * and hands its content to BuildGridContent, which adds selection, filter and event settings and
 * delegates the column list to BuildColumns. OnInitialized loads the status lookup and picks the
 * checkbox column type before the first render. Once data is bound, rows whose LojaId is listed in
 * OnSelecting are selected, and each select or deselect event sends the grid's full selected list
 * through OnSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Pelrifen.Domain.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.DropDowns;
using Pelrifen.Domain.Data;
using Pelrifen.UI.Web.Utils;

namespace Pelrifen.UI.Web.Components;

/// <summary>
/// Este componente exibe uma grid com a lista de lojas.
/// </summary>
public class SelectedLoja : ComponentBase
{

    [Parameter, EditorRequired]
    public IEnumerable<EmpresaLojaOutputDTO> Data { get; set; }
    [Parameter, EditorRequired]
    public string Height { get; set; }
    /// <summary>
    /// LojaId values to select whenever the grid binds its data; they are matched against the
    /// hidden primary key column.
    /// </summary>
    [Parameter, EditorRequired]
    public List<int> OnSelecting { get; set; }
    /// <summary>
    /// Invoked with the complete current selection, not only the row that changed.
    /// </summary>
    [Parameter, EditorRequired]
    public EventCallback<List<EmpresaLojaOutputDTO>> OnSelected { get; set; }
    [Parameter]
    public bool MultiSelect { get; set; } = true;
    [Parameter]
    public bool VisibleEstado { get; set; } = true;
    [Parameter]
    public bool VisibleMunicipio { get; set; } = true;
    [Parameter]
    public bool VisibleBairro { get; set; } = true;
    /// <summary>
    /// Value that the Status column's initial Equal filter compares against, so the grid opens
    /// showing only rows whose Status matches it.
    /// </summary>
    private string defaultFilter { get; set; } = "A";
    /// <summary>
    /// Set by the reference capture in BuildRenderTree and null until the grid has rendered; the
    /// event handlers below depend on it being set.
    /// </summary>
    private SfGrid<EmpresaLojaOutputDTO> Grid { get; set; }
    /// <summary>
    /// Starts as CheckBox and is switched to None in OnInitialized when MultiSelect is false.
    /// </summary>
    private ColumnType TypeCheck { get; set; } = ColumnType.CheckBox;
    private IEnumerable<EmpresaAuxiliaryData> DataStatus { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are literal constants, unique across all three render methods, so
        // Blazor's diff can match frames between renders; keep them fixed when editing.
        builder.OpenComponent<SfGrid<EmpresaLojaOutputDTO>>(0);
        builder.AddAttribute(1, "ID", "targetGrid");
        builder.AddAttribute(2, "DataSource", Data);
        builder.AddAttribute(3, "Height", Height);
        builder.AddAttribute(4, "Width", "100%");
        builder.AddAttribute(5, "AllowPaging", false);
        builder.AddAttribute(6, "AllowSorting", true);
        builder.AddAttribute(7, "AllowFiltering", true);
        builder.AddAttribute(8, "AllowSelection", true);
        builder.AddAttribute(9, "AllowResizing", true);
        // Passing the method as a RenderFragment makes the settings and columns render as children
        // of the grid.
        builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildGridContent);
        // The reference capture has to follow every attribute of the component and come before
        // CloseComponent.
        builder.AddComponentReferenceCapture(111, value => Grid = (SfGrid<EmpresaLojaOutputDTO>)value);
        builder.CloseComponent();
    }

    private void BuildGridContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridSelectionSettings>(11);
        builder.AddAttribute(12, "Mode", SelectionMode.Row);
        // Type stays Multiple whatever MultiSelect holds; MultiSelect only changes the checkbox
        // column's type and visibility.
        builder.AddAttribute(13, "Type", SelectionType.Multiple);
        builder.CloseComponent();

        builder.OpenComponent<GridFilterSettings>(15);
        builder.AddAttribute(16, "Type", FilterType.Menu);
        // Declares one filter that is active from the first render, so the grid is already
        // narrowed by Status before the user opens a filter menu.
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(filterSettings =>
        {
            filterSettings.OpenComponent<GridFilterColumns>(18);
            filterSettings.AddAttribute(19, "ChildContent", (RenderFragment)(filterColumns =>
            {
                filterColumns.OpenComponent<GridFilterColumn>(20);
                filterColumns.AddAttribute(21, "Field", "Status");
                filterColumns.AddAttribute(22, "MatchCase", false);
                filterColumns.AddAttribute(23, "Operator", Syncfusion.Blazor.Operator.Equal);
                filterColumns.AddAttribute(24, "Predicate", "and");
                filterColumns.AddAttribute(25, "Value", (object)defaultFilter);
                filterColumns.CloseComponent();
            }));
            filterSettings.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<EmpresaLojaOutputDTO>>(27);
        // Creating callbacks with this as receiver makes the component re-render after each
        // handler completes.
        builder.AddAttribute(28, "DataBound", EventCallback.Factory.Create<object>(this, DataBound));
        builder.AddAttribute(29, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<EmpresaLojaOutputDTO>>(this, RowSelected));
        builder.AddAttribute(30, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<EmpresaLojaOutputDTO>>(this, RowDeselected));
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(32);
        builder.AddAttribute(33, "ChildContent", (RenderFragment)BuildColumns);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(34);
        // Hidden key column; DataBound resolves OnSelecting ids to row indexes through it.
        builder.AddAttribute(35, "Field", "LojaId");
        builder.AddAttribute(36, "IsPrimaryKey", true);
        builder.AddAttribute(37, "Visible", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(39);
        // Has no Field, so it only carries the row selection checkboxes.
        builder.AddAttribute(40, "Type", TypeCheck);
        builder.AddAttribute(41, "Width", "50");
        builder.AddAttribute(42, "Visible", MultiSelect);
        builder.AddAttribute(43, "HeaderTextAlign", TextAlign.Center);
        builder.AddAttribute(44, "TextAlign", TextAlign.Center);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(46);
        builder.AddAttribute(47, "Field", "NumeroLoja");
        builder.AddAttribute(48, "HeaderText", "Loja");
        builder.AddAttribute(49, "Width", "60");
        builder.AddAttribute(50, "HeaderTextAlign", TextAlign.Center);
        builder.AddAttribute(51, "TextAlign", TextAlign.Center);
        builder.AddAttribute(52, "AllowFiltering", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(54);
        builder.AddAttribute(55, "Field", "Tipo");
        builder.AddAttribute(56, "HeaderText", "Tipo");
        builder.AddAttribute(57, "Width", "55");
        builder.AddAttribute(58, "HeaderTextAlign", TextAlign.Center);
        builder.AddAttribute(59, "TextAlign", TextAlign.Center);
        builder.AddAttribute(60, "AllowFiltering", false);
        // Casts the row context to the DTO and renders the markup returned by
        // MarkupHtml.TipoLojaIcon instead of the raw Tipo value.
        builder.AddAttribute(61, "Template", (RenderFragment<object>)(context => tipo =>
            tipo.AddContent(62, MarkupHtml.TipoLojaIcon((context as EmpresaLojaOutputDTO).Tipo, false))));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(64);
        builder.AddAttribute(65, "Field", "Status");
        builder.AddAttribute(66, "HeaderText", "Status");
        builder.AddAttribute(67, "Width", "90");
        builder.AddAttribute(68, "Template", (RenderFragment<object>)(contextLoja => status =>
            status.AddContent(69, MarkupHtml.StatusIcon((contextLoja as EmpresaLojaOutputDTO).Status))));
        // Replaces the default menu filter input for Status with a dropdown filled from
        // DataStatus.
        builder.AddAttribute(70, "FilterTemplate", (RenderFragment<object>)(context => filter =>
        {
            var predicate = context as PredicateModel<string>;
            filter.OpenComponent<SfDropDownList<string, EmpresaAuxiliaryData>>(71);
            filter.AddAttribute(72, "Placeholder", "Status");
            filter.AddAttribute(73, "ID", "Status");
            filter.AddAttribute(74, "DataSource", DataStatus);
            // Value, ValueChanged and ValueExpression together act as a two-way binding to
            // predicate.Value, so the chosen item becomes the filter value.
            filter.AddAttribute(75, "Value", predicate.Value);
            filter.AddAttribute(76, "ValueChanged", EventCallback.Factory.Create<string>(this, value => predicate.Value = value));
            filter.AddAttribute(77, "ValueExpression", (Expression<Func<string>>)(() => predicate.Value));
            filter.AddAttribute(78, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(79);
                // The item's Id is stored in the predicate while Descricao is the text shown.
                fields.AddAttribute(80, "Value", "Id");
                fields.AddAttribute(81, "Text", "Descricao");
                fields.CloseComponent();
            }));
            filter.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(83);
        builder.AddAttribute(84, "Field", "NomeFantasia");
        builder.AddAttribute(85, "HeaderText", "Nome Fantasia");
        builder.AddAttribute(86, "Width", "180");
        builder.AddAttribute(87, "AllowFiltering", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(89);
        builder.AddAttribute(90, "Field", "Estado");
        builder.AddAttribute(91, "HeaderText", "UF");
        builder.AddAttribute(92, "Width", "40");
        builder.AddAttribute(93, "HeaderTextAlign", TextAlign.Center);
        builder.AddAttribute(94, "TextAlign", TextAlign.Center);
        builder.AddAttribute(95, "Visible", VisibleEstado);
        builder.AddAttribute(96, "AllowFiltering", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(98);
        builder.AddAttribute(99, "Field", "Municipio");
        builder.AddAttribute(100, "HeaderText", "Municipio");
        builder.AddAttribute(101, "Width", "200");
        builder.AddAttribute(102, "AllowFiltering", false);
        builder.AddAttribute(103, "Visible", VisibleMunicipio);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(105);
        builder.AddAttribute(106, "Field", "Bairro");
        builder.AddAttribute(107, "HeaderText", "Bairro");
        builder.AddAttribute(108, "Width", "200");
        builder.AddAttribute(109, "AllowFiltering", false);
        builder.AddAttribute(110, "Visible", VisibleBairro);
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // Loaded once here, before the first render, because the Status filter dropdown reads it.
        this.DataStatus = EmpresaAuxiliaryData.Status();
        if (!MultiSelect)
            TypeCheck = ColumnType.None;
    }
    private async Task DataBound(object args)
    {
        // With an empty list nothing is selected in code and the grid keeps its current selection.
        if (this.OnSelecting.Count() > 0)
        {
            List<int> selectIndex = new List<int>();
            foreach (var item in this.OnSelecting)
            {
                // One awaited lookup per id, kept in OnSelecting order; for example [12, 7] might
                // resolve to [3, 0], which SelectRowsAsync then selects together.
                selectIndex.Add(await this.Grid.GetRowIndexByPrimaryKeyAsync(item));
            }
            await this.Grid.SelectRowsAsync(selectIndex.ToArray());
        }
    }
    public async Task RowSelected(RowSelectEventArgs<EmpresaLojaOutputDTO> args)
    {
        // Reads the selection from the grid rather than from args, so the parent always gets the
        // whole set of selected rows.
        var selectedRecords = await this.Grid.GetSelectedRecordsAsync(); // Get the selected records from Grid.
        await this.OnSelected.InvokeAsync(selectedRecords);
    }

    public async Task RowDeselected(RowDeselectEventArgs<EmpresaLojaOutputDTO> args)
    {
        // Same as RowSelected, so after a deselect the parent receives whatever rows are still
        // selected.
        var selectedRecords = await this.Grid.GetSelectedRecordsAsync(); // Get the selected records from Grid.
        await this.OnSelected.InvokeAsync(selectedRecords);
    }
}
