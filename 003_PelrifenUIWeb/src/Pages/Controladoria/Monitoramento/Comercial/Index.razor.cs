/*
 * Declares the state of a routed Blazor page at /Monitoramento/Comercial that only users in the
 * Admin, Comercial or ComercialEditar roles may open: a DialogBox reference, an optional
 * CustomValidation reference, two boolean flags, and five decimal KPI fields.
 */
using Pelrifen.Api.Client;
using Pelrifen.Api.Client.AdmAPI;
using Pelrifen.Api.Client.ControladoriaAPI;
using Pelrifen.Domain.AdmAPI;
using Pelrifen.Domain.ControladoriaAPI;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Pages.Controladoria.Monitoramento.Frente;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Pelrifen.UI.Web.Pages.Relatorios.Adm.Loja;
using Pelrifen.UI.Web.Utils;
using static Pelrifen.UI.Web.Pages.Controladoria.Monitoramento.Frente.Index;
using Pelrifen.Domain;
using Syncfusion.Blazor.Data;
using Microsoft.AspNetCore.Components.Authorization;

namespace Pelrifen.UI.Web.Pages.Controladoria.Monitoramento.Comercial
{
    [Authorize(Roles = "Admin, Comercial, ComercialEditar")]
    [Route("/Monitoramento/Comercial")]
    public partial class Index : ComponentBase
    {
        #region Variaveis
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        private DialogBox DgFiltrar;
        private CustomValidation? customValidation;
        /// <summary>
        /// Both flags start false.
        /// </summary>
        private bool progressBar = false;
        private bool SetGroup = false;

        #region Kpis
        /// <summary>
        /// Decimal fields default to 0, so a KPI that has not been set reads as zero rather than as
        /// missing.
        /// </summary>
        private decimal orcadoVendaLiquida;
        private decimal orcadoValorContribuicao;
        private decimal realizadoVendaLiquida;
        private decimal realizadoValorContribuicao;
        private decimal quantidadeCupom;
        #endregion
        #endregion
    }
}
