/*
 * Shows a list of MercadologicoOutputDTO items in a Syncfusion grid whose render tree is built by
 * hand, with row selection and an optional checkbox column. Each time data binds, the ids in
 * OnSelecting are matched against the hidden Id primary key and those rows are selected, so the
 * parent can preselect rows. After each select or deselect, the grid's whole current selection is
 * read back and sent to the parent through OnSelected. The event handlers work through the Grid
 * reference captured during rendering.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelrifen.Domain.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;

namespace Pelrifen.UI.Web.Components
{
    public class SelectedMercadologico : ComponentBase
    {
        [Parameter]
        [EditorRequired]
        public IEnumerable<MercadologicoOutputDTO> Data {get;set;}
        [Parameter] 
        public bool MultiSelect { get; set; } = true;
        [Parameter]
        [EditorRequired]
        public string Height { get; set; }
        /// <summary>
        /// Ids matched against the Id primary key column, not MercadologicoId; each one is turned
        /// into a row index when data binds.
        /// </summary>
        [Parameter]
        [EditorRequired]
        public List<int> OnSelecting { get; set; }
        [Parameter]
        [EditorRequired]
        public EventCallback<List<MercadologicoOutputDTO>> OnSelected { get; set; }

        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it is null until the grid has
        /// rendered once.
        /// </summary>
        private SfGrid<MercadologicoOutputDTO> Grid { get; set; }    
        /// <summary>
        /// CheckBox by default; OnInitialized sets it to None when MultiSelect is false, and the
        /// column is then also hidden by its Visible parameter.
        /// </summary>
        private Syncfusion.Blazor.Grids.ColumnType TypeCheck {get;set;}= Syncfusion.Blazor.Grids.ColumnType.CheckBox;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers must stay fixed for each source position, because Blazor compares
            // them between renders to decide what changed.
            builder.OpenComponent<SfGrid<MercadologicoOutputDTO>>(0);
            builder.AddComponentParameter(1, "DataSource", Data);
            builder.AddComponentParameter(2, "Height", Height);
            builder.AddComponentParameter(3, "Width", "100%");
            builder.AddComponentParameter(4, "AllowGrouping", false);
            builder.AddComponentParameter(5, "AllowPaging", true);
            builder.AddComponentParameter(6, "AllowSelection", true);
            builder.AddComponentParameter(7, "AllowSorting", true);
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridSelectionSettings>(9);
                gridContent.AddComponentParameter(10, "Mode", SelectionMode.Row);
                // Multiple selection is set whatever MultiSelect is; MultiSelect only changes the
                // checkbox column.
                gridContent.AddComponentParameter(11, "Type", SelectionType.Multiple);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridEvents<MercadologicoOutputDTO>>(12);
                gridContent.AddComponentParameter(13, "DataBound", EventCallback.Factory.Create<object>(this, DataBound));
                gridContent.AddComponentParameter(14, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<MercadologicoOutputDTO>>(this, RowSelected));
                gridContent.AddComponentParameter(15, "RowDeselected", EventCallback.Factory.Create<RowDeselectEventArgs<MercadologicoOutputDTO>>(this, RowDeselected));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(16);
                gridContent.AddComponentParameter(17, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(18);
                    // Hidden key column; GetRowIndexByPrimaryKeyAsync in DataBound needs it to
                    // find rows by Id.
                    columns.AddComponentParameter(19, "Field", nameof(MercadologicoOutputDTO.Id));
                    columns.AddComponentParameter(20, "IsPrimaryKey", true);
                    columns.AddComponentParameter(21, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(22);
                    columns.AddComponentParameter(23, "Type", TypeCheck);
                    columns.AddComponentParameter(24, "Width", "50");
                    columns.AddComponentParameter(25, "Visible", MultiSelect);
                    columns.AddComponentParameter(26, "HeaderTextAlign", TextAlign.Center);
                    columns.AddComponentParameter(27, "TextAlign", TextAlign.Center);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(28);
                    columns.AddComponentParameter(29, "Field", nameof(MercadologicoOutputDTO.MercadologicoId));
                    columns.AddComponentParameter(30, "HeaderText", "Id");
                    columns.AddComponentParameter(31, "Width", "100");
                    columns.AddComponentParameter(32, "HeaderTextAlign", TextAlign.Center);
                    columns.AddComponentParameter(33, "TextAlign", TextAlign.Center);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(34);
                    columns.AddComponentParameter(35, "Field", nameof(MercadologicoOutputDTO.Descricao));
                    columns.AddComponentParameter(36, "HeaderText", "Descrição");
                    columns.AddComponentParameter(37, "Width", "300");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(38);
                    columns.AddComponentParameter(39, "Field", nameof(MercadologicoOutputDTO.Nivel));
                    columns.AddComponentParameter(40, "HeaderText", "Nível");
                    columns.AddComponentParameter(41, "Width", "50");
                    // Pads the level to two digits, so level 3 is shown as 03.
                    columns.AddComponentParameter(42, "Format", "d2");
                    columns.AddComponentParameter(43, "HeaderTextAlign", TextAlign.Center);
                    columns.AddComponentParameter(44, "TextAlign", TextAlign.Center);
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(45, component => Grid = (SfGrid<MercadologicoOutputDTO>)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs once, so a later change to MultiSelect does not reset TypeCheck, while the column's
        /// Visible value is read again on every render.
        /// </summary>
        protected override void OnInitialized()
        {
            if (!MultiSelect)
            { 
                TypeCheck = Syncfusion.Blazor.Grids.ColumnType.None;
            }
        }

        /// <summary>
        /// If OnSelecting holds [5, 9], each id is turned into a row index in order, one awaited
        /// call at a time, and then all the indexes are selected in one call. An empty list leaves
        /// the grid's selection unchanged.
        /// </summary>
        private async Task DataBound(object args)
        {
            if (OnSelecting.Count() > 0)
            {
                List<int> selectIndex = new List<int>();
                foreach (var item in OnSelecting)
                {                                           
                    selectIndex.Add(await this.Grid.GetRowIndexByPrimaryKeyAsync(item));
                }
                // Selecting rows here raises RowSelected, so the parent is also told about the
                // preselected rows.
                await this.Grid.SelectRowsAsync(selectIndex.ToArray());
            }                                                
        }

        public async Task RowSelected(RowSelectEventArgs<MercadologicoOutputDTO> args)
        {        
            // The whole current selection is read from the grid instead of only the row in args,
            // so the parent always gets the full list.
            List<MercadologicoOutputDTO> out_selected = await Grid.GetSelectedRecordsAsync();        
            await OnSelected.InvokeAsync(out_selected);
        }

        /// <summary>
        /// Mirrors RowSelected so that after a row is removed the parent gets the remaining
        /// selection, which may be an empty list.
        /// </summary>
        public async Task RowDeselected(RowDeselectEventArgs<MercadologicoOutputDTO> args)
        {
            List<MercadologicoOutputDTO> out_selected = await Grid.GetSelectedRecordsAsync();        
            await OnSelected.InvokeAsync(out_selected);
        }
    }
}
