/*
 * Renders a single-select grid of HubProgressDTO rows with a linear progress bar below it. The
 * grid is bound directly to Data and has one column, whose cells are built by
 * Utils.MarkupHtml.TaskProgress. When Data has no rows, a fixed no-data message is shown instead.
 * The bar shows Value on a fixed 0 to 100 scale, so callers pass a percentage rather than a
 * fraction.
 */
using System.Collections.ObjectModel;
using Pelrifen.Domain.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.ProgressBar;

namespace Pelrifen.UI.Web.Components
{
    public class GridProgresso : ComponentBase
    {
        [Parameter, EditorRequired]
        public string Height { get; set; }
        [Parameter, EditorRequired]
        public double Value { get; set; }
        /// <summary>
        /// Defaults to an empty collection, so the grid has a non-null data source before the
        /// parent supplies one.
        /// </summary>
        [Parameter, EditorRequired]
        public ObservableCollection<HubProgressDTO> Data { get; set; } = [];

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<HubProgressDTO>>(0);
            builder.AddComponentParameter(1, "DataSource", Data);
            builder.AddComponentParameter(2, "Height", Height);
            builder.AddComponentParameter(3, "AllowSelection", true);
            builder.AddComponentParameter(4, "Width", "100%");
            // The grid is configured through nested settings components on the inner builder
            // rather than through markup: selection settings, then templates, then columns, each
            // opened and closed in turn.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridSelectionSettings>(6);
                gridContent.AddComponentParameter(7, "Mode", Syncfusion.Blazor.Grids.SelectionMode.Row);
                gridContent.AddComponentParameter(8, "Type", Syncfusion.Blazor.Grids.SelectionType.Single);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridTemplates>(9);
                // The template ignores its context and always renders the same message, so it
                // appears whenever DataSource has no rows.
                gridContent.AddComponentParameter(10, "EmptyRecordTemplate", (RenderFragment<EmptyRecordTemplateContext>)(context => empty =>
                {
                    empty.AddMarkupContent(11, "<div class=\"grid-no-data\">Nenhum processo executado</div>");
                }));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(12);
                gridContent.AddComponentParameter(13, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(14);
                    columns.AddComponentParameter(15, "HeaderText", "...");
                    columns.AddComponentParameter(16, "HeaderTextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    // Field binds the column to the Mensagem property, while the Template below
                    // replaces what is displayed in each cell.
                    columns.AddComponentParameter(17, "Field", "Mensagem");
                    columns.AddComponentParameter(18, "Width", "130");
                    columns.AddComponentParameter(19, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        // The row arrives as object and is cast with as, so a row of any other
                        // type reaches TaskProgress as null.
                        cell.AddContent(20, Utils.MarkupHtml.TaskProgress(context as HubProgressDTO));
                    }));
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            builder.CloseComponent();

            // The wrapper div is opened after the grid component is closed, so the bar renders as
            // a sibling below the grid rather than inside it.
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "bg-light rounded-2 text-center mt-2");
            builder.OpenComponent<SfProgressBar>(23);
            builder.AddComponentParameter(24, "Type", ProgressType.Linear);
            builder.AddComponentParameter(25, "TrackThickness", 24d);
            builder.AddComponentParameter(26, "ProgressThickness", 24d);
            builder.AddComponentParameter(27, "Role", ModeType.Buffer);
            builder.AddComponentParameter(28, "ShowProgressValue", true);
            builder.AddComponentParameter(29, "TrackColor", "#ccc");
            // Value is measured against Minimum 0 and Maximum 100, so a value of 37.5 fills a
            // little over a third of the track.
            builder.AddComponentParameter(30, "Value", Value);
            builder.AddComponentParameter(31, "Minimum", 0d);
            builder.AddComponentParameter(32, "Maximum", 100d);
            builder.AddComponentParameter(33, "Height", "50px");
            builder.AddComponentParameter(34, "Width", "100%");
            builder.AddComponentParameter(35, "ChildContent", (RenderFragment)(progress =>
            {
                progress.OpenComponent<ProgressBarLabelStyle>(36);
                progress.AddComponentParameter(37, "TextAlignment", TextAlignmentType.Center);
                progress.AddComponentParameter(38, "Color", "black");
                progress.AddComponentParameter(39, "FontWeight", "true");
                progress.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
