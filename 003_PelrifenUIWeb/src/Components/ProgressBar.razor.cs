using Microsoft.AspNetCore.Components;

namespace Pelrifen.UI.Web.Components;

public partial class ProgressBar
{
    #region Parameters

    /// <summary>
    /// Propriedade que informa se a barra deve exibir ou não
    /// </summary>
    [Parameter]
    public bool Exibir { get; set; }

    #endregion
}
