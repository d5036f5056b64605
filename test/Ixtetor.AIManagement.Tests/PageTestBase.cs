using Bunit;
using Ixtetor.Vcp.BlazoriseUI.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace Ixtetor.AIManagement.Tests;

// Renders the module's pages with the host's services, beside the host layout's message and notification alerts.
public abstract class PageTestBase : BunitContext
{
    /// <summary>
    /// Confirmations and toasts render in these alerts, not in the page markup, so tests look for
    /// them here.
    /// </summary>
    protected IRenderedComponent<UiMessageAlert> Messages { get; }
    protected IRenderedComponent<UiNotificationAlert> Notifications { get; }

    static PageTestBase()
    {
        // The stand-in servers and PostgreSQL answer slower on a loaded machine.
        DefaultWaitTimeout = TimeSpan.FromSeconds(15);
    }

    protected PageTestBase(params string[] deniedPermissions)
    {
        // In loose mode, JS calls that were not set up return defaults instead of throwing.
        JSInterop.Mode = JSRuntimeMode.Loose;
        HostContext.AddHostServices(Services, deniedPermissions);
        // Rendered after the services are added, so the alerts share the page's services.
        Messages = Render<UiMessageAlert>();
        Notifications = Render<UiNotificationAlert>();
    }

    /// <summary>Clicks the element (with that text) as soon as an asynchronous render has shown it.</summary>
    protected static void ClickWhenShown<TComponent>(IRenderedComponent<TComponent> cut, string selector, string? text = null) where TComponent : IComponent
    {
        AngleSharp.Dom.IElement? element = null;
        // Retries until exactly one matching element exists. Several matches keep failing until
        // the timeout.
        cut.WaitForAssertion(() => element = Assert.Single(cut.FindAll(selector), e => text == null || e.TextContent.Trim() == text));
        element!.Click();
    }

    protected T Service<T>() where T : notnull => Services.GetRequiredService<T>();

    protected void Confirm()
    {
        // The confirm button only appears after an asynchronous render.
        Messages.WaitForElement(".ui-message-confirm");
        Messages.Find(".ui-message-confirm").Click();
    }


    /// <summary>The repository's root, where the stand-in programs are built.</summary>
    public static string RepositoryRoot
    {
        get
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            // Stops at the first ancestor holding the solution file. If none has it, Parent
            // becomes null at the root and the loop throws.
            while (!File.Exists(Path.Combine(directory.FullName, "Ixtetor.AIManagement.sln")))
            {
                directory = directory.Parent!;
            }

            return directory.FullName;
        }
    }

    public static string StandInPath(string name) => Path.Combine(RepositoryRoot, "stubs", name, "bin", "Debug", "net10.0", name + ".dll");
}
