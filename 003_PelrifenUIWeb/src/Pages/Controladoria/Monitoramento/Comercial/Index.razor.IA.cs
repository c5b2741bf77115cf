/*
 * Holds the page's store number and date bounds. Each date defaults to the calendar month that is
 * current when the component is created.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Infra;
using Pelrifen.UI.Web.Pages.Controladoria.Relatorios.Comparativa;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;

namespace Pelrifen.UI.Web.Pages.Controladoria.Monitoramento.Comercial;

public partial class Index : ComponentBase
{
    #region [ PROPRIEDADES ]  

    public int NumeroLoja { get; set; }

    /// <summary>
    /// The first day of the current month at midnight.
    /// </summary>
    public DateTime MonthStart { get; set; } = new(DateTime.Now.Year, DateTime.Now.Month, 1);
    /// <summary>
    /// DaysInMonth gives the last day, for example the 30th in April, at 00:00 rather than at the
    /// end of that day.
    /// </summary>
    public DateTime MonthEnd { get; set; } = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));

    /// <summary>
    /// Starts with the same current-month value as MonthStart until something assigns it.
    /// </summary>
    public DateTime LastMonthStart { get; set; } = new(DateTime.Now.Year, DateTime.Now.Month, 1);
    public DateTime LastMonthEnd { get; set; } = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));



    #endregion [ PROPRIEDADES ]  

    #region [ CONSTRUTOR ]  

    /// <summary>
    /// Property initialisers run as part of construction, so the default dates are fixed when the
    /// instance is created.
    /// </summary>
    public Index()
    {
    }

    #endregion [ CONSTRUTOR ]  

}
