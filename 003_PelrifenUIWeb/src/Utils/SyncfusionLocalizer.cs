/*
 * Supplies Syncfusion Blazor components with translated interface strings by looking up each
 * requested key in the SfResources resource table.
 */
using Syncfusion.Blazor;
using System.Resources;


namespace Pelrifen.UI.Web.Utils
{
    public class SyncfusionLocalizer : ISyncfusionStringLocalizer
    {
        public string GetText(string key)
        {
            return ResourceManager.GetString(key);
        }

        public ResourceManager ResourceManager
        {
            get
            {
                return Resources.SfResources.ResourceManager;
            }
        }
    }
}
