/*
 * Builds and runs the web host. It registers the module tree starting at the host module,
 * interactive server-rendered Razor components, and the SignInStandIn handler as the default
 * authentication scheme. It then sets up the request pipeline and maps the App component.
 */
using Ixtetor.AIManagement.Blazor.Host;
using Ixtetor.Vcp.Modularity;
using Ixtetor.AIManagement.Blazor.Host.Components;
using Ixtetor.Vcp.AspNetCore.Components.Web.Theming.Routing;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddApplication<AIManagementBlazorHostModule>();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddAuthentication(SignInStandIn.SchemeName)
    .AddScheme<AuthenticationSchemeOptions, SignInStandIn>(SignInStandIn.SchemeName, null);

var app = builder.Build();

app.UseStaticFiles();
app.UseAuthentication();
app.UseAuthorization();
app.UseAntiforgery();

// Routes from the assemblies listed in VcpRouterOptions are added, so pages from the module
// assemblies can be reached as well as those of App.
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode()
    .AddAdditionalAssemblies(app.Services.GetRequiredService<IOptions<VcpRouterOptions>>().Value.AdditionalAssemblies.ToArray());

app.Run();
