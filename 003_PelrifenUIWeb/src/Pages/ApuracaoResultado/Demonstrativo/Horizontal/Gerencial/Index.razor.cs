/*
 * Declares page state for a route limited to the Admin, Apuracao and ApuracaoEditar roles: a
 * Syncfusion grid of DemonstrativoGerencialHorizontalDTO rows, a dialog, a validation component
 * and a progress flag.
 */
using Pelrifen.Api.Client;
using Pelrifen.Domain.Dtos;
using Pelrifen.UI.Web.Components;
using Pelrifen.UI.Web.Utils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Grids;

namespace Pelrifen.UI.Web.Pages.ApuracaoResultado.Demonstrativo.Horizontal.Gerencial;

[Authorize(Roles = "Admin, Apuracao, ApuracaoEditar")]
[Route("/Demonstrativo/Horizontal/Gerencial")]
public partial class Index
{
    /// <summary>
    /// The default! initializer lets these non-nullable fields stay null until something assigns
    /// them.
    /// </summary>
    SfGrid<DemonstrativoGerencialHorizontalDTO> Grid = default!;
    DialogBox DgFiltrar = default!;
    CustomValidation customValidation = default!;
    private bool progressBar = false;
}
