using System.Resources;

namespace Pelrifen.UI.Web.Resources;

/// <summary>
/// pt-BR texts of the Syncfusion components (SfResources.resx), read by Utils/SyncfusionLocalizer.
/// </summary>
public static class SfResources
{
    public static ResourceManager ResourceManager { get; } = new("Pelrifen.UI.Web.Resources.SfResources", typeof(SfResources).Assembly);
}
