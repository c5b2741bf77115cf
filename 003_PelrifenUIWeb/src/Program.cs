/*
 * Boots the Blazor WebAssembly client: it mounts App and HeadOutlet, registers the API clients,
 * app services, hub state, authorization and Syncfusion with its localizer, then runs the host.
 */
using Infrastructure.Extensions;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Pelrifen.Domain.Utils;
using Pelrifen.UI.Web;
using Pelrifen.UI.Web.AppServices.Extensions;
using Pelrifen.UI.Web.Providers;
using Pelrifen.UI.Web.Utils;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// One HttpClient per scope, shared by the API clients and the AuthorizeProvider that sets its bearer header.
builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.Configuration["ApiBaseAddress"] ?? builder.HostEnvironment.BaseAddress) });
builder.Services.AddApiClientServices();
builder.Services.AddServicesExtensions();
builder.Services.AddSingleton<HubClientState>();

builder.Services.AddScoped<AuthorizeProvider>();
// Both registrations resolve to the same scoped AuthorizeProvider, so a state change it makes is
// seen by the authentication system and by code that uses IAuthorizeProvider.
builder.Services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<AuthorizeProvider>());
builder.Services.AddScoped<IAuthorizeProvider>(sp => sp.GetRequiredService<AuthorizeProvider>());
builder.Services.AddAuthorizationCore();

builder.Services.AddSyncfusionBlazor();
builder.Services.AddSingleton(typeof(ISyncfusionStringLocalizer), typeof(SyncfusionLocalizer));

await builder.Build().RunAsync();
