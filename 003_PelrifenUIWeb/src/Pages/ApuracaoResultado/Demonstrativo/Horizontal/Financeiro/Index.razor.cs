/*
 * Limits the page to the Admin, Apuracao and ApuracaoEditar roles and lets a tab change swap the
 * grid's rows for a supplied list.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Grids;
using System.Text.Json;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Demonstrativo.Horizontal.Financeiro
{
    [Authorize(Roles = "Admin, Apuracao, ApuracaoEditar")]
    public partial class Index
    {



        #region[load]
        public void ChangeTab(List<DemonstrativoFinanceiroHorizontalDTO> list)
        {           
            // Replaces the whole data source rather than merging, and StateHasChanged then
            // re-renders the grid.
            Grid.DataSource = list;
            StateHasChanged();
        }
        #endregion
    }
}
