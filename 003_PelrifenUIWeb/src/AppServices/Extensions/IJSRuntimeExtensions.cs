/*
 * Wraps the browser's Web Storage API as IJSRuntime extension methods, each a single asynchronous
 * JS interop call to a global function path such as localStorage.setItem. localStorage outlives
 * the browser session, while sessionStorage lasts only for the tab. The getters yield null for a
 * missing key, since getItem returns null, and AuthorizeProvider relies on that null.
 */
using Microsoft.JSInterop;

namespace Pelrifen.UI.Web.AppServices.Extensions;

public static class IJSRuntimeExtensions
{
    public static ValueTask<object> SetInLocalStorage(this IJSRuntime js, string key, string content)
    {
        return js.InvokeAsync<object>("localStorage.setItem", key, content);
    }

    public static ValueTask<string> GetFromLocalStorage(this IJSRuntime js, string key)
    {
        return js.InvokeAsync<string>("localStorage.getItem", key);
    }

    public static ValueTask<object> RemoveItemLocalStorage(this IJSRuntime js, string key)
    {
        return js.InvokeAsync<object>("localStorage.removeItem", key);
    }

    public static ValueTask<object> SetInSessionStorage(this IJSRuntime js, string key, string content)
    {
        return js.InvokeAsync<object>("sessionStorage.setItem", key, content);
    }

    public static ValueTask<string> GetFromSessionStorage(this IJSRuntime js, string key)
    {
        return js.InvokeAsync<string>("sessionStorage.getItem", key);
    }

    public static ValueTask<object> RemoveItemSessionStorage(this IJSRuntime js, string key)
    {
        return js.InvokeAsync<object>("sessionStorage.removeItem", key);
    }

    /// <summary>
    /// Empties every sessionStorage key for the origin, not only keys this code set.
    /// </summary>
    public static ValueTask<object> ClearSessionStorage(this IJSRuntime js)
    {
        return js.InvokeAsync<object>("sessionStorage.clear");
    }
}
