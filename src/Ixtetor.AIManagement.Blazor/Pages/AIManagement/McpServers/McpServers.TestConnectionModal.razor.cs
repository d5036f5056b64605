/*
 * Builds the test-connection modal's content by hand with RenderTreeBuilder instead of markup, as
 * part of the McpServers CRUD page. A header holds a title and a close button, and a footer holds
 * a second close button; both buttons call CloseTestConnectionModalAsync. The body depends on
 * shared page state. While IsTestingConnection is true it shows a spinner. Otherwise it shows
 * TestConnectionResult as either a success panel listing tools or a failure panel with the error
 * message. Per-tool parameter panels open and close through ToggleToolParameters and
 * IsToolParametersExpanded, keyed by tool name.
 */
using System;
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.BlazoriseUI;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

public partial class McpServers : VcpCrudPageBase<
    IMcpServerAppService,
    McpServerDetailDto,
    McpServerDto,
    Guid,
    McpServerGetListInput,
    McpServerCreateInput,
    McpServerUpdateInput>
{
    /// <summary>
    /// Nests the header, body and footer renderers inside ModalContent. Each is passed as a method
    /// group cast to RenderFragment, so it runs whenever ModalContent renders its children and
    /// reads the page state at that moment.
    /// </summary>
    private void RenderTestConnectionModalContent(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals, one per call site. The renderer matches frames by
        // these numbers when diffing, so a new call needs its own unused constant, not a computed
        // value.
        builder.OpenComponent<ModalContent>(837);
        builder.AddAttribute(838, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<ModalHeader>(839);
            content.AddAttribute(840, "ChildContent", (RenderFragment)RenderTestConnectionModalHeader);
            content.CloseComponent();

            content.OpenComponent<ModalBody>(848);
            content.AddAttribute(849, "ChildContent", (RenderFragment)RenderTestConnectionModalBody);
            content.CloseComponent();

            content.OpenComponent<ModalFooter>(970);
            content.AddAttribute(971, "ChildContent", (RenderFragment)RenderTestConnectionModalFooter);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Casts the received object to Modal and stores it in TestConnectionModal. A value of any
    /// other type makes the cast throw, and null is stored as null.
    /// </summary>
    private void CaptureTestConnectionModal(object value)
    {
        TestConnectionModal = (Modal)value;
    }

    private void RenderTestConnectionModalHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalTitle>(841);
        // The title uses the same "AvailableTools" text as the tool-list heading in the success
        // panel.
        builder.AddAttribute(842, "ChildContent", (RenderFragment)(title => title.AddContent(843, L["AvailableTools"].Value)));
        builder.CloseComponent();

        builder.OpenComponent<CloseButton>(845);
        // The header's close button and the footer button share CloseTestConnectionModalAsync, so
        // closing behaves the same from either place.
        builder.AddAttribute(846, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseTestConnectionModalAsync));
        builder.CloseComponent();
    }

    private void RenderTestConnectionModalBody(RenderTreeBuilder builder)
    {
        // While a test runs, only the spinner and the "TestingConnection" text with a literal
        // "..." appended are drawn. The early return hides any result from an earlier test.
        if (IsTestingConnection)
        {
            builder.OpenElement(850, "div");
            builder.AddAttribute(851, "class", "text-center py-5");
            builder.OpenElement(852, "div");
            builder.AddAttribute(853, "class", "spinner-border text-primary");
            builder.AddAttribute(854, "style", "width: 3rem; height: 3rem;");
            builder.CloseElement();
            builder.OpenElement(856, "p");
            builder.AddAttribute(857, "class", "text-muted mt-3 mb-0");
            builder.AddContent(858, L["TestingConnection"].Value);
            builder.AddContent(859, "...");
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        var result = TestConnectionResult;
        // With no test running and no result yet, the body is left empty.
        if (result is null)
        {
            return;
        }

        if (result.Success)
        {
            RenderConnectionSucceeded(builder, result);
        }
        else
        {
            RenderConnectionFailed(builder, result);
        }
    }

    /// <summary>
    /// Draws three blocks in order: a success banner naming the server, a heading with a badge
    /// holding the tool count, then either a no-tools notice or a scrollable tool list.
    /// </summary>
    private void RenderConnectionSucceeded(RenderTreeBuilder builder, McpServerTestConnectionResultDto result)
    {
        builder.OpenElement(860, "div");
        builder.AddAttribute(861, "class", "d-flex align-items-center mb-4 p-3 rounded");
        builder.AddAttribute(862, "style", "background-color: rgba(var(--bs-success-rgb), 0.1);");
        builder.OpenComponent<Icon>(863);
        builder.AddAttribute(864, "Name", IconName.Check);
        builder.AddAttribute(865, "IconSize", IconSize.x2);
        builder.AddAttribute(866, "TextColor", TextColor.Success);
        builder.AddAttribute(867, "Class", "me-3");
        builder.CloseComponent();
        builder.OpenElement(869, "div");
        builder.OpenComponent<Heading>(870);
        builder.AddAttribute(871, "Size", HeadingSize.Is5);
        builder.AddAttribute(872, "Margin", Margin.Is1.FromBottom);
        builder.AddAttribute(873, "TextColor", TextColor.Success);
        builder.AddAttribute(874, "ChildContent", (RenderFragment)(heading => heading.AddContent(875, L["ConnectionSuccessful"].Value)));
        builder.CloseComponent();
        builder.OpenElement(877, "span");
        builder.AddAttribute(878, "class", "text-muted");
        // When DisplayName is null, ServerName is shown instead. An empty DisplayName is not null,
        // so it wins and shows nothing.
        builder.AddContent(879, result.DisplayName ?? result.ServerName);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(880, "div");
        builder.AddAttribute(881, "class", "mb-3");
        builder.OpenComponent<Heading>(882);
        builder.AddAttribute(883, "Size", HeadingSize.Is5);
        builder.AddAttribute(884, "Class", "d-flex align-items-center");
        builder.AddAttribute(885, "ChildContent", (RenderFragment)(heading =>
        {
            heading.OpenComponent<Icon>(886);
            heading.AddAttribute(887, "Name", IconName.Tool);
            heading.AddAttribute(888, "Class", "me-2");
            heading.AddAttribute(889, "TextColor", TextColor.Primary);
            heading.CloseComponent();
            heading.AddContent(891, L["AvailableTools"].Value);
            heading.OpenComponent<Badge>(893);
            heading.AddAttribute(894, "Color", Color.Primary);
            heading.AddAttribute(895, "Margin", Margin.Is2.FromStart);
            // The badge and the zero-count check below both read Tools.Count directly, so Tools
            // must be non-null when Success is true.
            heading.AddAttribute(896, "ChildContent", (RenderFragment)(badge => badge.AddContent(897, result.Tools.Count)));
            heading.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // With zero tools the method shows the notice and returns before the list container opens.
        // The badge above still shows 0.
        if (result.Tools.Count == 0)
        {
            builder.OpenElement(898, "div");
            builder.AddAttribute(899, "class", "text-center py-4 text-muted");
            builder.OpenComponent<Icon>(900);
            builder.AddAttribute(901, "Name", IconName.InfoCircle);
            builder.AddAttribute(902, "IconSize", IconSize.x2);
            builder.AddAttribute(903, "Class", "d-block mb-2");
            builder.CloseComponent();
            builder.OpenElement(905, "p");
            builder.AddAttribute(906, "class", "mb-0");
            builder.AddContent(907, L["NoToolsAvailable"].Value);
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(908, "div");
        builder.AddAttribute(909, "class", "list-group overflow-auto");
        // The list is capped at 400px high and scrolls past that, so long tool lists don't stretch
        // the modal.
        builder.AddAttribute(910, "style", "max-height: 400px;");
        // Tools render in list order into the same builder. No key is set, so between renders
        // entries are matched by position.
        foreach (var tool in result.Tools)
        {
            RenderTool(builder, tool);
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Draws one list-group item with three nested divs (item, flex row, text column), all closed
    /// at the end. The row holds a fixed 40px icon tile and a text column. The column holds the
    /// name in monospace, an optional description, and, when HasParametersSchema is true, a toggle
    /// button and the schema block.
    /// </summary>
    private void RenderTool(RenderTreeBuilder builder, McpServerToolDto tool)
    {
        builder.OpenElement(911, "div");
        builder.AddAttribute(912, "class", "list-group-item");
        builder.OpenElement(913, "div");
        builder.AddAttribute(914, "class", "d-flex align-items-start");

        builder.OpenElement(915, "div");
        builder.AddAttribute(916, "class", "bg-primary rounded d-flex align-items-center justify-content-center flex-shrink-0 me-3");
        builder.AddAttribute(917, "style", "width: 40px; height: 40px;");
        builder.OpenComponent<Icon>(918);
        builder.AddAttribute(919, "Name", IconName.Tool);
        builder.AddAttribute(920, "TextColor", TextColor.White);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(922, "div");
        builder.AddAttribute(923, "class", "flex-grow-1 overflow-hidden");
        builder.OpenElement(924, "div");
        builder.AddAttribute(925, "class", "fw-semibold font-monospace");
        builder.AddContent(926, tool.Name);
        builder.CloseElement();

        // A null or empty description adds no element at all, rather than an empty line.
        if (!string.IsNullOrEmpty(tool.Description))
        {
            builder.OpenElement(927, "div");
            builder.AddAttribute(928, "class", "text-muted small");
            builder.AddContent(929, tool.Description);
            builder.CloseElement();
        }

        if (HasParametersSchema(tool))
        {
            builder.OpenComponent<Button>(930);
            builder.AddAttribute(931, "Size", Size.Small);
            builder.AddAttribute(932, "Color", Color.Secondary);
            builder.AddAttribute(933, "Outline", true);
            builder.AddAttribute(934, "Margin", Margin.Is2.FromTop);
            builder.AddAttribute(935, "Type", ButtonType.Button);
            // The lambda captures this tool, so each button toggles its own entry. Both the toggle
            // and the expanded check pass only tool.Name, so nothing tells apart two tools that
            // share a name.
            builder.AddAttribute(936, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleToolParameters(tool.Name)));
            builder.AddAttribute(937, "ChildContent", (RenderFragment)(button =>
            {
                // The button label is rebuilt on each render: a chevron-up with "HideParameters"
                // when expanded, otherwise a chevron-down with "ViewParameters".
                if (IsToolParametersExpanded(tool.Name))
                {
                    button.OpenComponent<Icon>(938);
                    button.AddAttribute(939, "Name", IconName.ChevronUp);
                    button.AddAttribute(940, "Class", "me-1");
                    button.CloseComponent();
                    button.AddContent(941, L["HideParameters"].Value);
                }
                else
                {
                    button.OpenComponent<Icon>(942);
                    button.AddAttribute(943, "Name", IconName.ChevronDown);
                    button.AddAttribute(944, "Class", "me-1");
                    button.CloseComponent();
                    button.AddContent(945, L["ViewParameters"].Value);
                }
            }));
            builder.CloseComponent();

            // The schema block appears only while expanded. The text comes from FormatJsonSchema
            // and sits in a pre element capped at 200px, which scrolls.
            if (IsToolParametersExpanded(tool.Name))
            {
                builder.OpenElement(946, "pre");
                builder.AddAttribute(947, "class", "bg-light rounded p-3 mb-0 small overflow-auto mt-2");
                builder.AddAttribute(948, "style", "max-height: 200px;");
                builder.AddContent(949, FormatJsonSchema(tool.ParametersSchema));
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Draws a centred failure panel: a large danger icon, the "ConnectionFailed" heading and the
    /// result's ErrorMessage. AddContent adds the message as text, so any markup in it is shown
    /// literally, not parsed.
    /// </summary>
    private void RenderConnectionFailed(RenderTreeBuilder builder, McpServerTestConnectionResultDto result)
    {
        builder.OpenElement(950, "div");
        builder.AddAttribute(951, "class", "text-center py-5");
        builder.OpenElement(952, "div");
        builder.AddAttribute(953, "class", "mb-3");
        builder.OpenComponent<Icon>(954);
        builder.AddAttribute(955, "Name", IconName.XCircle);
        builder.AddAttribute(956, "IconSize", IconSize.x4);
        builder.AddAttribute(957, "TextColor", TextColor.Danger);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<Heading>(959);
        builder.AddAttribute(960, "Size", HeadingSize.Is4);
        builder.AddAttribute(961, "TextColor", TextColor.Danger);
        builder.AddAttribute(962, "Margin", Margin.Is2.FromBottom);
        builder.AddAttribute(963, "ChildContent", (RenderFragment)(heading => heading.AddContent(964, L["ConnectionFailed"].Value)));
        builder.CloseComponent();

        builder.OpenElement(966, "p");
        builder.AddAttribute(967, "class", "text-muted mb-0");
        builder.AddContent(968, result.ErrorMessage);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The footer holds only a secondary-coloured Close button wired to the same handler as the
    /// header's close button.
    /// </summary>
    private void RenderTestConnectionModalFooter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(972);
        builder.AddAttribute(973, "Color", Color.Secondary);
        builder.AddAttribute(974, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseTestConnectionModalAsync));
        builder.AddAttribute(975, "ChildContent", (RenderFragment)(footer => footer.AddContent(976, L["Close"].Value)));
        builder.CloseComponent();
    }
}
