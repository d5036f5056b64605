// Stand-in for the Ixtetor.Vcp page header and toolbar, written from the project's callers:
// the page title, its breadcrumb and the toolbar's buttons.
using Ixtetor.Vcp.AspNetCore.Components.Web.Theming.PageToolbars;
using Ixtetor.Vcp.BlazoriseUI;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Ixtetor.Vcp.AspNetCore.Components.Web.Theming.PageToolbars
{
    public class PageToolbarItem
    {
        public string Text { get; init; } = string.Empty;
        public Func<Task> Clicked { get; init; } = () => Task.CompletedTask;
        public object? Icon { get; init; }
        public string? RequiredPolicyName { get; init; }
    }

    public class PageToolbar
    {
        public List<PageToolbarItem> Items { get; } = new();

        public PageToolbar AddButton(string text, Func<Task> clicked, object? icon = null, string? requiredPolicyName = null)
        {
            Items.Add(new PageToolbarItem { Text = text, Clicked = clicked, Icon = icon, RequiredPolicyName = requiredPolicyName });
            return this;
        }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Components.Web.Theming.Layout
{
    public class PageHeader : ComponentBase
    {
        [Inject]
        protected IAuthorizationService AuthorizationService { get; set; } = default!;

        [Parameter]
        public string? Title { get; set; }

        [Parameter]
        public List<BreadcrumbItem> BreadcrumbItems { get; set; } = new();

        [Parameter]
        public PageToolbar? Toolbar { get; set; }

        protected List<PageToolbarItem> VisibleToolbarItems { get; } = new();

        protected override async Task OnParametersSetAsync()
        {
            VisibleToolbarItems.Clear();
            foreach (var item in Toolbar?.Items ?? [])
            {
                if (item.RequiredPolicyName == null || await AuthorizationService.IsGrantedAsync(item.RequiredPolicyName))
                {
                    VisibleToolbarItems.Add(item);
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "page-header d-flex justify-content-between align-items-center mb-3");
            builder.OpenElement(2, "div");
            builder.OpenElement(3, "h1");
            builder.AddAttribute(4, "class", "h3");
            builder.AddContent(5, Title);
            builder.CloseElement();
            builder.OpenElement(6, "ol");
            builder.AddAttribute(7, "class", "breadcrumb mb-0");
            foreach (var item in BreadcrumbItems)
            {
                builder.OpenElement(8, "li");
                builder.AddAttribute(9, "class", "breadcrumb-item");
                if (item.Url != null)
                {
                    builder.OpenElement(10, "a");
                    builder.AddAttribute(11, "href", item.Url);
                    builder.AddContent(12, item.Text);
                    builder.CloseElement();
                }
                else
                {
                    builder.AddContent(13, item.Text);
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "page-toolbar");
            foreach (var item in VisibleToolbarItems)
            {
                builder.OpenComponent<Blazorise.Button>(16);
                builder.AddComponentParameter(17, "Color", Blazorise.Color.Primary);
                builder.AddComponentParameter(18, "Clicked", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, item.Clicked));
                builder.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
                {
                    if (item.Icon != null)
                    {
                        content.OpenComponent<Blazorise.Icon>(20);
                        content.AddComponentParameter(21, "Name", item.Icon);
                        content.AddComponentParameter(22, "Class", "me-1");
                        content.CloseComponent();
                    }

                    content.AddContent(23, item.Text);
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
