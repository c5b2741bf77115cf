using Pelrifen.Domain.Commons;
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Dtos.DTOExcel;
using Pelrifen.Domain.Enum;
using Pelrifen.Domain.Extensions;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Extensions;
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
    [Route("/Demonstrativo/Horizontal/Financeiro")]
    public partial class Index
    {
        private SfGrid<DemonstrativoFinanceiroHorizontalDTO> Grid;
        private DialogBox DgFiltrar;
        private CustomValidation? customValidation;
        private bool progressBar;



        #region[load]
        /// <summary>
        /// Replaces the grid's rows with the given list and forces a re-render; Grid must already
        /// be bound, or this throws.
        /// </summary>
        public void ChangeTab(List<DemonstrativoFinanceiroHorizontalDTO> list)
        {           
            Grid.DataSource = list;
            StateHasChanged();
        }
        #endregion
    }
}
