// Stand-in for the Ixtetor.Vcp browser local storage service, written from the project's callers:
// string values under string keys, through the browser's localStorage (getItem/setItem/removeItem).
using Microsoft.JSInterop;

namespace Ixtetor.Vcp.AspNetCore.Components.Web;

public interface ILocalStorageService
{
    Task<string?> GetItemAsync(string key);

    Task SetItemAsync(string key, string value);

    Task RemoveItemAsync(string key);
}

public class LocalStorageService : ILocalStorageService
{
    protected IJSRuntime JsRuntime { get; }

    public LocalStorageService(IJSRuntime jsRuntime)
    {
        JsRuntime = jsRuntime;
    }

    public virtual Task<string?> GetItemAsync(string key) => JsRuntime.InvokeAsync<string?>("localStorage.getItem", key).AsTask();

    public virtual Task SetItemAsync(string key, string value) => JsRuntime.InvokeVoidAsync("localStorage.setItem", key, value).AsTask();

    public virtual Task RemoveItemAsync(string key) => JsRuntime.InvokeVoidAsync("localStorage.removeItem", key).AsTask();
}
