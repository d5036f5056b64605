/*
 * Renders the workspace chat page: a header, a row of navigation and workspace action buttons, and
 * a two-column row with the chat history list on the left and the chat pane on the right. Users
 * who may update a loaded workspace also get three modals: one edits workspace settings across
 * four tabs, one lists connected MCP servers, and one picks a server to connect. Nearly everything
 * shown comes from fields and properties of this component, such as the chat list, the current and
 * editing chat ids, loading flags, the entity being edited and both MCP server lists. Buttons,
 * rows and inputs send their events back to this component's methods. The page changes state
 * (loading spinners, inline renaming, tab switching, server selection) when those handlers change
 * fields and the component re-renders. The modals, the rename box and the chat component are
 * captured into references that other methods use, and each reference is set only after a render
 * that actually produced it.
 */
using Blazorise;
using Blazorise.DataGrid;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtetor.AIManagement.Client.Blazor.Shared.Model;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Permissions;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.Application.Dtos;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.PermissionManagement.Blazor;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Chat;

public partial class Chat
{
    /// <summary>
    /// Emits the whole page in one pass on every render. The integer passed with each frame is its
    /// sequence number, which the diff uses to match old and new frames, so each call site keeps
    /// one fixed value. Loops reuse the same numbers for every item, and the diff then pairs items
    /// by position unless a key is set, which is why the chat rows and the rename box below are
    /// keyed by chat id. The TypeCheck wrappers only fix the static type of an argument and pass
    /// the value through unchanged.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The page header comes first. Its title comes from GetPageTitle() and its trail from
        // BreadcrumbItems, both read on every render, so a change to either appears only after the
        // component re-renders. A null BreadcrumbItems is handed to the header component as is.
        __builder.OpenComponent<Ixtetor.Vcp.AspNetCore.Components.Web.Theming.Layout.PageHeader>(0);
        __builder.AddComponentParameter(1, "Title", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.GetPageTitle()));
        __builder.AddComponentParameter(2, "BreadcrumbItems", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Ixtetor.Vcp.BlazoriseUI.BreadcrumbItem>>(this.BreadcrumbItems));
        __builder.CloseComponent();
        __builder.AddMarkupContent(3, "\r\n\r\n");
        // Page-level CSS. The history card and the card inside the chat pane are both fixed at 75%
        // of the viewport height, and the history card body scrolls vertically once the chat list
        // grows past that. The last rule targets a .card below an element with class
        // chat-client-chat inside the pane, so it takes effect only if the nested chat component's
        // own markup carries that class.
        __builder.AddMarkupContent(4, "<style>\r\n    .ai-management-chat-history {\r\n        height: 75vh;\r\n    }\r\n\r\n    .ai-management-chat-history .card-body {\r\n        overflow-y: auto;\r\n    }\r\n\r\n    .ai-management-chat-pane .chat-client-chat .card {\r\n        height: 75vh;\r\n    }\r\n </style>\r\n\r\n");
        // First row: one full-width column holding a flex strip of small outline buttons, aligned
        // to the top left and spaced with a gap. The back button is always present, and the other
        // buttons depend on permissions and on a loaded workspace.
        __builder.OpenComponent<global::Blazorise.Row>(5);
        __builder.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::Blazorise.Column>(7);
            __builder2.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenElement(9, "div");
                __builder3.AddAttribute(10, "class", "d-flex gap-2 align-items-start");
                __builder3.OpenComponent<global::Blazorise.Button>(11);
                __builder3.AddComponentParameter(12, "Class", (object)"btn-outline-secondary");
                __builder3.AddComponentParameter(13, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::Blazorise.Size>>(global::Blazorise.Size.Small));
                // The back button is rendered with no condition and calls NavigateBackAsync. The
                // callback is bound to this component, so under the default component event
                // handling the page re-renders once the returned task completes. That re-render
                // only matters if navigation leaves the page in place.
                __builder3.AddComponentParameter(14, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.NavigateBackAsync))));
                __builder3.AddAttribute(15, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<global::Blazorise.Icon>(16);
                    __builder4.AddComponentParameter(17, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(global::Blazorise.IconName.ArrowLeft));
                    __builder4.CloseComponent();
                    __builder4.AddContent(18, " ");
                    __builder4.AddContent(19, (string)this.L["BackToWorkspaces"]);
                }
                ));
                __builder3.CloseComponent();
                // Settings and MCP servers need both HasUpdatePermission and a non-null Workspace.
                // While Workspace is null, for example before it has been loaded, neither button
                // appears. The modals these buttons open are rendered further down under the same
                // two conditions, so a visible button always has its modal in the tree.
                if (this.HasUpdatePermission && this.Workspace != null)
                {
                    __builder3.OpenComponent<global::Blazorise.Button>(20);
                    __builder3.AddComponentParameter(21, "Class", (object)"btn-outline-secondary");
                    __builder3.AddComponentParameter(22, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::Blazorise.Size>>(global::Blazorise.Size.Small));
                    // OpenSettingsAsync opens the workspace edit modal. It works through the
                    // EditModal reference, which is assigned only after the modal block at the end
                    // of this method has rendered once.
                    __builder3.AddComponentParameter(23, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.OpenSettingsAsync))));
                    __builder3.AddAttribute(24, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Blazorise.Icon>(25);
                        __builder4.AddComponentParameter(26, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(global::Blazorise.IconName.Settings));
                        __builder4.CloseComponent();
                        __builder4.AddContent(27, " ");
                        __builder4.AddContent(28, (string)this.L["Settings"]);
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(29, "\r\n                ");
                    __builder3.OpenComponent<global::Blazorise.Button>(30);
                    __builder3.AddComponentParameter(31, "Class", (object)"btn-outline-secondary");
                    __builder3.AddComponentParameter(32, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::Blazorise.Size>>(global::Blazorise.Size.Small));
                    // OpenMcpServerConnectionModalAsync opens the connected-servers modal,
                    // rendered below under the same permission and workspace test as this button.
                    // That modal holds the Add MCP server button, which in turn leads to the
                    // picker modal.
                    __builder3.AddComponentParameter(33, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.OpenMcpServerConnectionModalAsync))));
                    __builder3.AddAttribute(34, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Blazorise.Icon>(35);
                        __builder4.AddComponentParameter(36, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(global::Blazorise.IconName.Server));
                        __builder4.CloseComponent();
                        __builder4.AddContent(37, " ");
                        __builder4.AddContent(38, (string)this.L["McpServers"]);
                    }
                    ));
                    __builder3.CloseComponent();
                }
                // The data sources button has its own gate, HasDataSourcesPermission, which is
                // independent of the update permission. A user may see this button without
                // Settings and MCP servers, or those two without this one, but a non-null
                // Workspace is required in both cases.
                if (this.HasDataSourcesPermission && this.Workspace != null)
                {
                    __builder3.OpenComponent<global::Blazorise.Button>(39);
                    __builder3.AddComponentParameter(40, "Class", (object)"btn-outline-secondary");
                    __builder3.AddComponentParameter(41, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::Blazorise.Size>>(global::Blazorise.Size.Small));
                    // ManageDataSourcesAsync handles the click. None of the three modals in this
                    // markup is tied to this button, so everything the button does goes through
                    // that method.
                    __builder3.AddComponentParameter(42, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.ManageDataSourcesAsync))));
                    __builder3.AddAttribute(43, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Blazorise.Icon>(44);
                        __builder4.AddComponentParameter(45, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(global::Blazorise.IconName.Database));
                        __builder4.CloseComponent();
                        __builder4.AddContent(46, " ");
                        __builder4.AddContent(47, (string)this.L["ManageDataSources"]);
                    }
                    ));
                    __builder3.CloseComponent();
                }
                __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(48, "\r\n\r\n");
        // Second row, spaced from the button strip by a top margin of size 4. It holds the chat
        // history column and the chat pane column side by side on wide screens.
        __builder.OpenComponent<global::Blazorise.Row>(49);
        __builder.AddComponentParameter(50, "Margin", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentSpacing>((global::Blazorise.IFluentSpacing)((global::Blazorise.IFluentSpacingFromSide)global::Blazorise.Margin.Is4).FromTop));
        __builder.AddAttribute(51, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::Blazorise.Column>(52);
            // History column: 4 of 12 grid columns on desktop and all 12 on tablet. The pane
            // column uses 8 on desktop, so the two fill exactly 12 and sit side by side. On tablet
            // both are 12 wide, and the pane wraps below the list.
            __builder2.AddComponentParameter(53, "ColumnSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentColumn>((global::Blazorise.IFluentColumn)((global::Blazorise.IFluentColumnOnBreakpoint)((global::Blazorise.IFluentColumnOnBreakpoint)global::Blazorise.ColumnSize.Is4).OnDesktop.Is12).OnTablet));
            __builder2.AddAttribute(54, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<global::Blazorise.Card>(55);
                // This class ties the card to the 75vh height and scrolling-body rules in the
                // style block at the top, so renaming it detaches the card from those rules.
                __builder3.AddComponentParameter(56, "Class", (object)"ai-management-chat-history");
                __builder3.AddAttribute(57, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<global::Blazorise.CardHeader>(58);
                    __builder4.AddAttribute(59, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.OpenComponent<global::Blazorise.Div>(60);
                        __builder5.AddComponentParameter(61, "Display", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentDisplay>((global::Blazorise.IFluentDisplay)global::Blazorise.Display.Flex));
                        // The header is a flex row with space-between and vertically centred
                        // items. The Chats title is pushed to the left edge and the New chat
                        // button to the right, whatever the widths of either.
                        __builder5.AddComponentParameter(62, "Flex", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentFlex>((global::Blazorise.IFluentFlex)((global::Blazorise.IFluentFlexAlignItems)global::Blazorise.Flex.JustifyContent.Between).AlignItems.Center));
                        __builder5.AddAttribute(63, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                            __builder6.OpenComponent<global::Blazorise.Span>(64);
                            __builder6.AddAttribute(65, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                __builder7.OpenComponent<global::Blazorise.Strong>(66);
                                __builder7.AddAttribute(67, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.AddContent(68, this.L["ChatPlayground:Chats"]);
                                }
                                ));
                                __builder7.CloseComponent();
                            }
                            ));
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(69, "\r\n                    ");
                            __builder6.OpenComponent<global::Blazorise.Button>(70);
                            __builder6.AddComponentParameter(71, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Success));
                            __builder6.AddComponentParameter(72, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::Blazorise.Size>>(global::Blazorise.Size.Small));
                            // CreateNewChatAsync runs on click. The rows below are rebuilt from
                            // GetChatsReversed() on every render, so the new chat appears on the
                            // re-render after the handler finishes, provided the handler has added
                            // it to the collection that method reads.
                            __builder6.AddComponentParameter(73, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.CreateNewChatAsync))));
                            // Title sets the button's tooltip from the same key as its visible
                            // text, so both show the same wording.
                            __builder6.AddComponentParameter(74, "Title", (object)this.L["ChatPlayground:NewChat"]);
                            __builder6.AddAttribute(75, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                __builder7.OpenComponent<global::Blazorise.Icon>(76);
                                __builder7.AddComponentParameter(77, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(global::Blazorise.IconName.Add));
                                __builder7.CloseComponent();
                                __builder7.AddContent(78, " ");
                                __builder7.AddContent(79, this.L["ChatPlayground:NewChat"]);
                            }
                            ));
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(80, "\r\n            ");
                    __builder4.OpenComponent<global::Blazorise.CardBody>(81);
                    __builder4.AddAttribute(82, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        // The list body has three states. A spinner row appears while
                        // isInitializingChat is true. Otherwise there is one row per chat,
                        // followed by an empty-state row when chatList holds nothing.
                        __builder5.OpenComponent<global::Blazorise.ListGroup>(83);
                        __builder5.AddAttribute(84, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                            // While the chat is initializing, the spinner row replaces the whole
                            // list. No chat row can then be clicked, renamed or deleted until the
                            // flag is cleared and the component re-renders.
                            if (this.isInitializingChat)
                            {
                                __builder6.OpenComponent<global::Blazorise.ListGroupItem>(85);
                                __builder6.AddAttribute(86, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenComponent<global::Blazorise.Div>(87);
                                    __builder7.AddComponentParameter(88, "Display", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentDisplay>((global::Blazorise.IFluentDisplay)global::Blazorise.Display.Flex));
                                    // The flex container centres the spinner and its text on both
                                    // axes, with vertical padding and muted text so the row reads
                                    // as a status line rather than an entry.
                                    __builder7.AddComponentParameter(89, "Flex", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentFlex>((global::Blazorise.IFluentFlex)((global::Blazorise.IFluentFlexJustifyContent)global::Blazorise.Flex.AlignItems.Center).JustifyContent.Center));
                                    __builder7.AddComponentParameter(90, "Class", (object)"py-4 gap-2 text-muted");
                                    __builder7.AddAttribute(91, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.OpenElement(92, "span");
                                        // A plain span with Bootstrap's small spinner-border
                                        // class. The spinning is done entirely by CSS, so this
                                        // needs no state or timer of its own.
                                        __builder8.AddAttribute(93, "class", "spinner-border spinner-border-sm");
                                        __builder8.CloseElement();
                                        __builder8.AddMarkupContent(94, "\r\n                                ");
                                        __builder8.OpenComponent<global::Blazorise.Span>(95);
                                        __builder8.AddAttribute(96, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.AddContent(97, (string)this.L["Loading"]);
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            else
                            {
                                // Rows appear in the order GetChatsReversed() returns.
                                // Highlighting, selection, renaming and deletion all work by chat
                                // Id, so none of them depends on that order.
                                foreach (var chat in this.GetChatsReversed())
                                {
                                    // A row is active when its Id equals currentChatId exactly. If
                                    // currentChatId is null or matches no row, nothing is
                                    // highlighted. The same currentChatId is passed as
                                    // ConversationId to the chat pane, so the highlighted row and
                                    // the open conversation always come from one value.
                                    bool isActive = chat.Id == this.currentChatId;
                                    __builder6.OpenComponent<global::Blazorise.ListGroupItem>(98);
                                    // The Active parameter and the extra active class are both
                                    // driven by the same flag. A row therefore gets the highlight
                                    // through both or through neither. For example, currentChatId
                                    // "b" with rows "a" and "b" highlights only row "b".
                                    __builder6.AddComponentParameter(99, "Active", (object)isActive);
                                    // An inline cursor style marks the whole row as clickable,
                                    // since the click handler sits on the row itself rather than
                                    // on a button.
                                    __builder6.AddComponentParameter(100, "Style", (object)"cursor:pointer;");
                                    __builder6.AddComponentParameter(101, "Class", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(isActive ? "active" : ""));
                                    // Clicking anywhere in the row selects that chat. The lambda
                                    // captures the loop variable chat, and a C# foreach variable
                                    // is new on each iteration, so each row passes its own Id to
                                    // SelectChatAsync rather than the Id of the last row rendered.
                                    __builder6.AddComponentParameter(102, "onclick", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, () => this.SelectChatAsync(chat.Id)));
                                    __builder6.AddAttribute(103, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<global::Blazorise.Div>(104);
                                        __builder7.AddComponentParameter(105, "Display", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentDisplay>((global::Blazorise.IFluentDisplay)global::Blazorise.Display.Flex));
                                        // Inside each row, a flex line places the name, or the
                                        // rename box, on the left and the rename and delete
                                        // buttons on the right, centred vertically.
                                        __builder7.AddComponentParameter(106, "Flex", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentFlex>((global::Blazorise.IFluentFlex)((global::Blazorise.IFluentFlexAlignItems)global::Blazorise.Flex.JustifyContent.Between).AlignItems.Center));
                                        __builder7.AddAttribute(107, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            // At most one row is in edit mode: the one whose Id
                                            // equals editingChatId. Because of the emptiness
                                            // check, a null or empty editingChatId keeps every row
                                            // in display mode, even a chat whose Id is itself
                                            // empty. Setting editingChatId to a row's Id and
                                            // re-rendering swaps that row's name span for a text
                                            // box.
                                            if (!string.IsNullOrEmpty(this.editingChatId) && this.editingChatId == chat.Id)
                                            {
                                                __builder8.OpenComponent<global::Blazorise.TextInput>(108);
                                                __builder8.AddComponentParameter(109, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::Blazorise.Size>>(global::Blazorise.Size.Small));
                                                // When the rename box loses focus, SaveChatNameAsync
                                                // runs. Clicking anywhere outside the box therefore
                                                // goes through the save path, not a separate cancel
                                                // path.
                                                __builder8.AddComponentParameter(110, "Blur", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.FocusEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.FocusEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.SaveChatNameAsync))));
                                                // Both KeyPress and KeyDown are wired, and each
                                                // passes the row's chat.Id along with the key event.
                                                // Which keys confirm or abandon the rename is
                                                // decided in HandleChatNameKeyPress and
                                                // HandleChatNameKeyDown, not in this markup.
                                                __builder8.AddComponentParameter(111, "KeyPress", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>((object)this, (global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs e) => this.HandleChatNameKeyPress(e, chat.Id))));
                                                __builder8.AddComponentParameter(112, "KeyDown", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>((object)this, (global::Microsoft.AspNetCore.Components.Web.KeyboardEventArgs e) => this.HandleChatNameKeyDown(e, chat.Id))));
                                                // Stops clicks inside the rename box from bubbling
                                                // up to the row's onclick, so clicking to place the
                                                // caret does not run SelectChatAsync for this row
                                                // while the user is typing.
                                                global::Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder8, 113, "onclick", true);
                                                __builder8.AddComponentParameter(114, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.editingChatName));
                                                // Value and ValueChanged form a two-way binding:
                                                // every change writes the current text into
                                                // editingChatName, where SaveChatNameAsync and the
                                                // key handlers can read it. The field is shared by
                                                // all rows, which fits the single-row edit mode
                                                // above, since only one box exists at a time.
                                                __builder8.AddComponentParameter(115, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.editingChatName = __value, this.editingChatName))));
                                                // ValueExpression names the bound field for
                                                // components that need a field identifier. It does
                                                // not change the value read or written.
                                                __builder8.AddComponentParameter(116, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.editingChatName));
                                                // Keying the rename box by chat.Id gives it a new
                                                // identity whenever edit mode moves to a different
                                                // row. The diff then creates a fresh input instead
                                                // of reusing the previous row's instance with its
                                                // internal state.
                                                __builder8.SetKey((object)(chat.Id));
                                                // editingTextInputRef is assigned after the box
                                                // renders, so it is null until some row has first
                                                // entered edit mode. When the box leaves the tree,
                                                // the capture does not reset the field, so it can
                                                // still point at an instance that is no longer
                                                // rendered. Code using it should check that editing
                                                // is actually in progress.
                                                __builder8.AddComponentReferenceCapture(117, __value => this.editingTextInputRef = (global::Blazorise.TextInput)__value);
                                                __builder8.CloseComponent();
                                            }
                                            else
                                            {
                                                __builder8.OpenComponent<global::Blazorise.Span>(118);
                                                // Grow 1 lets the name take all the free width in
                                                // the flex line, which pushes the button group to
                                                // the right edge regardless of how long the name is.
                                                __builder8.AddComponentParameter(119, "Flex", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentFlex>((global::Blazorise.IFluentFlex)global::Blazorise.Flex.Grow.Is1));
                                                // user-select:none stops the double-click that
                                                // starts renaming from also selecting the text of
                                                // the name.
                                                __builder8.AddComponentParameter(120, "Style", (object)"user-select:none;");
                                                __builder8.AddComponentParameter(121, "Title", (object)"Double-click to rename");
                                                // Double-clicking the name calls
                                                // StartEditingChatNameAsync with the row's Id and
                                                // its current Name as the starting text. The browser
                                                // delivers two plain clicks before a dblclick, and
                                                // this span does not stop propagation, so the row's
                                                // SelectChatAsync also runs for this chat before
                                                // renaming starts.
                                                __builder8.AddComponentParameter(122, "ondblclick", (object)global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, () => this.StartEditingChatNameAsync(chat.Id, chat.Name)));
                                                __builder8.AddAttribute(123, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                    __builder9.AddContent(124, chat.Name);
                                                }
                                                ));
                                                __builder8.CloseComponent();
                                            }
                                            __builder8.OpenComponent<global::Blazorise.Div>(125);
                                            __builder8.AddComponentParameter(126, "Display", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentDisplay>((global::Blazorise.IFluentDisplay)global::Blazorise.Display.Flex));
                                            // The rename and delete buttons sit in their own flex
                                            // group with a small gap, separate from the name so
                                            // the Grow setting above cannot squeeze them.
                                            __builder8.AddComponentParameter(127, "Gap", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentGap>((global::Blazorise.IFluentGap)global::Blazorise.Gap.Is1));
                                            __builder8.AddAttribute(128, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<global::Blazorise.Button>(129);
                                                __builder9.AddComponentParameter(130, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Light));
                                                __builder9.AddComponentParameter(131, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::Blazorise.Size>>(global::Blazorise.Size.Small));
                                                __builder9.AddComponentParameter(132, "Outline", (object)true);
                                                __builder9.AddComponentParameter(133, "Border", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentBorder>((global::Blazorise.IFluentBorder)global::Blazorise.Border.Is0));
                                                __builder9.AddComponentParameter(134, "Padding", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentSpacing>((global::Blazorise.IFluentSpacing)global::Blazorise.Padding.Is1));
                                                // A light outline style with no border and minimal
                                                // padding makes these look like bare icons. The
                                                // primary text colour marks rename as the ordinary
                                                // action, next to the danger-coloured delete.
                                                __builder9.AddComponentParameter(135, "TextColor", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.TextColor>(global::Blazorise.TextColor.Primary));
                                                __builder9.AddComponentParameter(136, "Title", (object)"Rename");
                                                // The rename button calls the same
                                                // StartEditingChatNameAsync as double-clicking the
                                                // name, with the Id and Name captured when this row
                                                // was rendered. Its tooltip is a fixed string, like
                                                // the one on the name span.
                                                __builder9.AddComponentParameter(137, "Clicked", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, () => this.StartEditingChatNameAsync(chat.Id, chat.Name))));
                                                // Stops the click from reaching the row's onclick,
                                                // so pressing rename starts editing without also
                                                // running SelectChatAsync.
                                                global::Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder9, 138, "onclick", true);
                                                __builder9.AddAttribute(139, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                    __builder10.OpenComponent<global::Blazorise.Icon>(140);
                                                    __builder10.AddComponentParameter(141, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(global::Blazorise.IconName.Edit));
                                                    __builder10.CloseComponent();
                                                }
                                                ));
                                                __builder9.CloseComponent();
                                                __builder9.AddMarkupContent(142, "\r\n                                        ");
                                                __builder9.OpenComponent<global::Blazorise.Button>(143);
                                                __builder9.AddComponentParameter(144, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Light));
                                                __builder9.AddComponentParameter(145, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::Blazorise.Size>>(global::Blazorise.Size.Small));
                                                __builder9.AddComponentParameter(146, "Outline", (object)true);
                                                __builder9.AddComponentParameter(147, "Border", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentBorder>((global::Blazorise.IFluentBorder)global::Blazorise.Border.Is0));
                                                __builder9.AddComponentParameter(148, "Padding", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentSpacing>((global::Blazorise.IFluentSpacing)global::Blazorise.Padding.Is1));
                                                // Danger text colour marks delete as the destructive
                                                // action in the pair.
                                                __builder9.AddComponentParameter(149, "TextColor", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.TextColor>(global::Blazorise.TextColor.Danger));
                                                __builder9.AddComponentParameter(150, "Title", (object)"Delete");
                                                // DeleteChatAsync receives only the row's Id. The
                                                // row disappears on the next render once
                                                // GetChatsReversed() no longer yields that chat. The
                                                // empty-state row below is judged from chatList, so
                                                // deleting the last chat shows it only if chatList
                                                // is empty too.
                                                __builder9.AddComponentParameter(151, "Clicked", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, () => this.DeleteChatAsync(chat.Id))));
                                                // As with rename, propagation is stopped, so
                                                // clicking delete does not first select the chat
                                                // being removed.
                                                global::Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder9, 152, "onclick", true);
                                                __builder9.AddAttribute(153, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                    __builder10.OpenComponent<global::Blazorise.Icon>(154);
                                                    __builder10.AddComponentParameter(155, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(global::Blazorise.IconName.Trash));
                                                    __builder10.CloseComponent();
                                                }
                                                ));
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    // Keying each row by chat.Id keeps rows matched to their chats
                                    // across renders when the order changes or a chat is removed,
                                    // instead of pairing them by position. Blazor throws when two
                                    // siblings share a key, so every chat Id in the list must be
                                    // unique, or rendering fails.
                                    __builder6.SetKey((object)(chat.Id));
                                    __builder6.CloseComponent();
                                }
                                // The empty-state row is decided from chatList directly, while the
                                // rows above come from GetChatsReversed(). Enumerable.Any throws
                                // ArgumentNullException on a null source, so chatList must be set
                                // before any render that reaches this branch, which means any
                                // render where isInitializingChat is false.
                                if (!global::System.Linq.Enumerable.Any<ChatListItem>((global::System.Collections.Generic.IEnumerable<ChatListItem>)chatList))
                                {
                                    __builder6.OpenComponent<global::Blazorise.ListGroupItem>(156);
                                    // Muted text sets this row apart from real chats. It has no
                                    // click handler and no key, and it appears only when chatList
                                    // is empty.
                                    __builder6.AddComponentParameter(157, "TextColor", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.TextColor>(global::Blazorise.TextColor.Muted));
                                    __builder6.AddAttribute(158, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddContent(159, (string)this.L["AIChat:NoChats"]);
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                            }
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(160, "\r\n    ");
            __builder2.OpenComponent<global::Blazorise.Column>(161);
            // Pane column: 8 of 12 on desktop, next to the 4-wide history column, and all 12 on
            // tablet, where it wraps below the list.
            __builder2.AddComponentParameter(162, "ColumnSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentColumn>((global::Blazorise.IFluentColumn)((global::Blazorise.IFluentColumnOnBreakpoint)((global::Blazorise.IFluentColumnOnBreakpoint)global::Blazorise.ColumnSize.Is8).OnDesktop.Is12).OnTablet));
            __builder2.AddAttribute(163, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // The pane has three outcomes. A loaded Workspace with initialization in progress
                // shows a spinner card. A loaded Workspace otherwise shows the chat component. A
                // null Workspace leaves the column empty. The history list's spinner ignores
                // Workspace, so with no workspace and the flag set, only the left column shows
                // loading.
                if (this.Workspace != null && this.isInitializingChat)
                {
                    __builder3.OpenComponent<global::Blazorise.Card>(164);
                    // This spinner card carries the pane class itself, so the rule for
                    // .chat-client-chat .card inside the pane does not match it, and it keeps its
                    // natural height rather than 75vh.
                    __builder3.AddComponentParameter(165, "Class", (object)"ai-management-chat-pane");
                    __builder3.AddAttribute(166, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Blazorise.CardBody>(167);
                        __builder4.AddAttribute(168, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Blazorise.Div>(169);
                            __builder5.AddComponentParameter(170, "Display", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentDisplay>((global::Blazorise.IFluentDisplay)global::Blazorise.Display.Flex));
                            __builder5.AddComponentParameter(171, "Flex", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentFlex>((global::Blazorise.IFluentFlex)((global::Blazorise.IFluentFlexJustifyContent)global::Blazorise.Flex.AlignItems.Center).JustifyContent.Center));
                            __builder5.AddComponentParameter(172, "Class", (object)"py-5 gap-2 text-muted");
                            __builder5.AddAttribute(173, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenElement(174, "span");
                                // text-primary tints this spinner, unlike the muted one in the
                                // history list, and the larger padding gives the empty pane some
                                // height while loading.
                                __builder6.AddAttribute(175, "class", "spinner-border spinner-border-sm text-primary");
                                __builder6.CloseElement();
                                __builder6.AddMarkupContent(177, "\r\n                        ");
                                __builder6.OpenComponent<global::Blazorise.Span>(178);
                                __builder6.AddAttribute(179, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(180, (string)this.L["Loading"]);
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                else if (this.Workspace != null)
                {
                    // A plain div with the pane class wraps the chat component, so the style
                    // block's height rule for cards inside .chat-client-chat can reach the chat
                    // card if the component renders that class.
                    __builder3.OpenElement(181, "div");
                    __builder3.AddAttribute(182, "class", "ai-management-chat-pane");
                    __builder3.OpenComponent<global::Ixtetor.AIManagement.Client.Blazor.Components.ChatClientChat>(183);
                    // The chat component receives WorkspaceName and currentChatId as
                    // ConversationId. Selecting another chat changes currentChatId, and the
                    // component gets the new ConversationId as a parameter on the following
                    // render. What it does with the change is decided inside the component.
                    __builder3.AddComponentParameter(184, "WorkspaceName", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.WorkspaceName));
                    __builder3.AddComponentParameter(185, "ConversationId", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.currentChatId));
                    // The streaming checkbox is shown and streaming starts switched on. Both are
                    // constants here, so streaming can only be turned off through that checkbox,
                    // and the choice is not stored in any field of this page.
                    __builder3.AddComponentParameter(186, "ShowStreamCheckbox", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.AddComponentParameter(187, "UseStreaming", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    // The title is built on each render from the AIChat text, a spaced hyphen and
                    // WorkspaceName. For a workspace named Sales it ends in " - Sales". A null
                    // WorkspaceName leaves the title ending in the hyphen and a space.
                    __builder3.AddComponentParameter(188, "Title", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>($"{this.L["AIChat"]} - {this.WorkspaceName}"));
                    // HandleFirstMessageSent is registered as the OnFirstMessage callback and
                    // receives the component's FirstMessageEventArgs. Like the other callbacks, it
                    // is bound to this page, so the page re-renders after the handler's task
                    // completes.
                    __builder3.AddComponentParameter(189, "OnFirstMessage", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Ixtetor.AIManagement.Client.Blazor.Components.ChatClientChat.FirstMessageEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Ixtetor.AIManagement.Client.Blazor.Components.ChatClientChat.FirstMessageEventArgs>((object)this, new global::System.Func<global::Ixtetor.AIManagement.Client.Blazor.Components.ChatClientChat.FirstMessageEventArgs, global::System.Threading.Tasks.Task>(this.HandleFirstMessageSent))));
                    // chatComponentRef is assigned only when this branch renders. During
                    // initialization, or with no workspace, it is either null or still points to
                    // the instance from an earlier render. Callers should not assume it matches
                    // what is on screen.
                    __builder3.AddComponentReferenceCapture(190, __value => this.chatComponentRef = (global::Ixtetor.AIManagement.Client.Blazor.Components.ChatClientChat)__value);
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }
            }
            ));
            __builder2.CloseComponent();
        }
            ));
        __builder.CloseComponent();
        // Everything from here on (the edit modal and both MCP server modals) is rendered only for
        // users with update permission and a loaded workspace. Their references, EditModal,
        // McpServerConnectionModal and SelectMcpServerModal, stay unset until a render where both
        // conditions hold, matching the gate on the buttons that open them.
        if (this.Workspace != null && this.HasUpdatePermission)
        {
            __builder.OpenComponent<global::Blazorise.Modal>(191);
            // ClosingEditModal is handed the Blazorise closing event for this modal, so it runs
            // however the close starts. The close button and Cancel reach it through
            // CloseEditModalAsync.
            __builder.AddComponentParameter(192, "Closing", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Func<global::Blazorise.ModalClosingEventArgs, global::System.Threading.Tasks.Task>>(this.ClosingEditModal));
            __builder.AddComponentParameter(193, "Centered", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            // Default width, unlike the Large size used by the two MCP server modals further down.
            __builder.AddComponentParameter(194, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.ModalSize>(global::Blazorise.ModalSize.Default));
            __builder.AddAttribute(195, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Blazorise.ModalContent>(196);
                __builder2.AddAttribute(197, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The header, body and footer all sit inside one Form, so the Save button's
                    // Submit type applies to these fields. HTML implicit submission lets Enter in
                    // a single-line input activate that button, while Enter in the memo fields
                    // inserts a line break.
                    __builder3.OpenComponent<global::Blazorise.Form>(198);
                    __builder3.AddAttribute(199, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Blazorise.ModalHeader>(200);
                        __builder4.AddAttribute(201, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Blazorise.ModalTitle>(202);
                            __builder5.AddAttribute(203, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(204, (string)this.L["EditWorkspace"]);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(205, "\r\n                    ");
                            __builder5.OpenComponent<global::Blazorise.CloseButton>(206);
                            // The header's close button shares CloseEditModalAsync with the
                            // footer's Cancel button, so both ways of dismissing run the same
                            // code.
                            __builder5.AddComponentParameter(207, "Clicked", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.CloseEditModalAsync))));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(208, "\r\n                ");
                        __builder4.OpenComponent<global::Blazorise.ModalBody>(209);
                        __builder4.AddAttribute(210, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Blazorise.Validations>(211);
                            // Validations runs over EditingEntity, and every field below reads
                            // EditingEntity members directly. EditingEntity must therefore be
                            // non-null whenever this modal's content renders. ValidateOnLoad false
                            // keeps errors hidden when the modal first shows, until validation is
                            // triggered.
                            __builder5.AddComponentParameter(212, "Model", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(this.EditingEntity));
                            __builder5.AddComponentParameter(213, "ValidateOnLoad", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                            __builder5.AddAttribute(214, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<global::Blazorise.Tabs>(215);
                                // The selected tab is two-way bound to EditModalSelectedTab. Tab
                                // names are plain strings that must match the TabPanel names below
                                // exactly (Basics, AIProvider, Embedder, VectorStore). If
                                // EditModalSelectedTab matches none of them, no tab is selected.
                                __builder6.AddComponentParameter(216, "SelectedTab", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditModalSelectedTab));
                                __builder6.AddComponentParameter(217, "SelectedTabChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditModalSelectedTab = __value, this.EditModalSelectedTab))));
                                __builder6.AddAttribute(218, "Items", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenComponent<global::Blazorise.Tab>(219);
                                    __builder7.AddComponentParameter(220, "Name", (object)"Basics");
                                    __builder7.AddAttribute(221, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.AddContent(222, (string)this.L["Basics"]);
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(223, "\r\n                            ");
                                    __builder7.OpenComponent<global::Blazorise.Tab>(224);
                                    __builder7.AddComponentParameter(225, "Name", (object)"AIProvider");
                                    __builder7.AddAttribute(226, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.AddContent(227, (string)this.L["AIProvider"]);
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(228, "\r\n                            ");
                                    __builder7.OpenComponent<global::Blazorise.Tab>(229);
                                    __builder7.AddComponentParameter(230, "Name", (object)"Embedder");
                                    __builder7.AddAttribute(231, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.AddContent(232, (string)this.L["Embedder"]);
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(233, "\r\n                            ");
                                    __builder7.OpenComponent<global::Blazorise.Tab>(234);
                                    __builder7.AddComponentParameter(235, "Name", (object)"VectorStore");
                                    __builder7.AddAttribute(236, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.AddContent(237, (string)this.L["VectorStore"]);
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                }
                                ));
                                __builder6.AddAttribute(238, "Content", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenComponent<global::Blazorise.TabPanel>(239);
                                    // Basics panel: name, description and the active flag. The
                                    // Name field's asterisk is only label text; this Validation
                                    // sets no Validator parameter, unlike the switched rules on
                                    // the AI provider tab.
                                    __builder7.AddComponentParameter(240, "Name", (object)"Basics");
                                    __builder7.AddAttribute(241, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.OpenComponent<global::Blazorise.Validation>(242);
                                        __builder8.AddAttribute(243, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(244);
                                            __builder9.AddAttribute(245, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(246);
                                                __builder10.AddAttribute(247, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(248, (string)this.L["Name"]);
                                                    __builder11.AddContent(249, " *");
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(250, "\r\n                                            ");
                                                __builder10.OpenComponent<global::Blazorise.TextInput>(251);
                                                __builder10.AddComponentParameter(252, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.Name));
                                                // Each change writes straight into
                                                // EditingEntity.Name. Edits therefore exist on
                                                // EditingEntity as soon as they are typed, before
                                                // Save. Whether Cancel undoes them depends on how
                                                // EditingEntity is reset, not on this binding.
                                                __builder10.AddComponentParameter(253, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.Name = __value, this.EditingEntity.Name))));
                                                __builder10.AddComponentParameter(254, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.Name));
                                                // The Feedback slot places the Validation's error
                                                // message under the input. No custom text is given,
                                                // so the message comes from the validation itself.
                                                __builder10.AddAttribute(255, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<global::Blazorise.ValidationError>(256);
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(257, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Validation>(258);
                                        __builder8.AddAttribute(259, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(260);
                                            __builder9.AddAttribute(261, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(262);
                                                __builder10.AddAttribute(263, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(264, (string)this.L["Description"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(265, "\r\n                                            ");
                                                __builder10.OpenComponent<global::Blazorise.TextInput>(266);
                                                __builder10.AddComponentParameter(267, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.Description));
                                                // Description is bound like Name, with no label
                                                // marker. This Validation also sets no Validator
                                                // parameter.
                                                __builder10.AddComponentParameter(268, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.Description = __value, this.EditingEntity.Description))));
                                                __builder10.AddComponentParameter(269, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.Description));
                                                __builder10.AddAttribute(270, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<global::Blazorise.ValidationError>(271);
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(272, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Field>(273);
                                        __builder8.AddAttribute(274, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Check<bool>>(275);
                                            // IsActive is a two-way bound checkbox with no
                                            // Validation wrapper, so it never shows an error. Its
                                            // value is written to EditingEntity as soon as it is
                                            // toggled.
                                            __builder9.AddComponentParameter(276, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.EditingEntity.IsActive));
                                            __builder9.AddComponentParameter(277, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<bool>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object)this, __value => this.EditingEntity.IsActive = __value, this.EditingEntity.IsActive))));
                                            __builder9.AddComponentParameter(278, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<bool>>>(() => this.EditingEntity.IsActive));
                                            __builder9.AddAttribute(279, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.AddContent(280, (string)this.L["IsActive"]);
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(281, "\r\n                                ");
                                    __builder7.OpenComponent<global::Blazorise.TabPanel>(282);
                                    __builder7.AddComponentParameter(283, "Name", (object)"AIProvider");
                                    __builder7.AddAttribute(284, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        // The override checkbox appears only for system
                                        // workspaces. A null EditingEntityDto or an IsSystem of
                                        // false hides it, because the lifted comparison null ==
                                        // true gives false.
                                        if (this.EditingEntityDto?.IsSystem == true)
                                        {
                                            __builder8.OpenComponent<global::Blazorise.Field>(285);
                                            __builder8.AddAttribute(286, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                __builder9.OpenComponent<global::Blazorise.Check<bool>>(287);
                                                __builder9.AddComponentParameter(288, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.EditingEntity.OverrideSystemConfiguration));
                                                // Value is read from
                                                // EditingEntity.OverrideSystemConfiguration, but
                                                // changes go to OnOverrideSystemConfigurationChanged
                                                // instead of a direct assignment, and no
                                                // ValueExpression is given. The box shows the new
                                                // state only if that handler writes the value back,
                                                // since the next render reads the property again.
                                                __builder9.AddComponentParameter(289, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<bool>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, new global::System.Func<bool, global::System.Threading.Tasks.Task>(this.OnOverrideSystemConfigurationChanged))));
                                                __builder9.AddAttribute(290, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                    __builder10.AddContent(291, (string)this.L["OverrideSystemConfiguration"]);
                                                }
                                                ));
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                        }
                                        __builder8.OpenComponent<global::Blazorise.Alert>(292);
                                        __builder8.AddComponentParameter(293, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Info));
                                        // Visible is fixed to true, so this info alert always
                                        // shows at the top of the tab. It explains the provider
                                        // settings below.
                                        __builder8.AddComponentParameter(294, "Visible", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                        __builder8.AddAttribute(295, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.AlertMessage>(296);
                                            __builder9.AddAttribute(297, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.AddContent(298, (string)this.L["ProviderTooltip"]);
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(299, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Validation>(300);
                                        // The Provider rule is chosen on each render. While
                                        // IsProviderFieldDisabled is true, the field is not
                                        // validated; otherwise it must be non-empty. For example,
                                        // with the flag false and the empty first option still
                                        // selected, IsNotEmpty fails and the required message
                                        // below appears.
                                        __builder8.AddComponentParameter(301, "Validator", (object)(this.IsProviderFieldDisabled ? (global::System.Action<global::Blazorise.ValidatorEventArgs>)global::Blazorise.ValidationRule.None : (global::System.Action<global::Blazorise.ValidatorEventArgs>)global::Blazorise.ValidationRule.IsNotEmpty));
                                        __builder8.AddAttribute(302, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(303);
                                            __builder9.AddAttribute(304, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(305);
                                                __builder10.AddAttribute(306, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(307, (string)this.L["Provider"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(308, "\r\n                                            ");
                                                __builder10.OpenComponent<global::Blazorise.Select<string>>(309);
                                                // Disabled uses the same flag as the validator
                                                // choice, so a locked select is never also reported
                                                // as required.
                                                __builder10.AddComponentParameter(310, "Disabled", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.IsProviderFieldDisabled));
                                                __builder10.AddComponentParameter(311, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.Provider));
                                                __builder10.AddComponentParameter(312, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.Provider = __value, this.EditingEntity.Provider))));
                                                __builder10.AddComponentParameter(313, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.Provider));
                                                __builder10.AddAttribute(314, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    // The first option has an empty-string value and
                                                    // shows the Provider label as its text. An empty
                                                    // Provider selects it, and IsNotEmpty rejects it
                                                    // while the field is enabled.
                                                    global::__Blazor.Ixtetor.AIManagement.Blazor.Pages.AIManagement.Chat.Chat.TypeInference.CreateSelectItem_0<string>(__builder11, 315, 316, true, 317, global::System.String.Empty, 318, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                        __builder12.AddContent(319, (string)this.L["Provider"]);
                                                    }
                                                    ));
                                                    // One option per ProvidersData entry, valued by its
                                                    // Provider key and labelled with DisplayName. For
                                                    // example, two entries give three options, counting
                                                    // the empty one. A Provider value that matches none
                                                    // of the keys corresponds to no option.
                                                    foreach (var provider in this.ProvidersData)
                                                    {
                                                        global::__Blazor.Ixtetor.AIManagement.Blazor.Pages.AIManagement.Chat.Chat.TypeInference.CreateSelectItem_1<string>(__builder11, 320, 321, provider.Provider, 322, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                            __builder12.AddContent(323, provider.DisplayName);
                                                        }
                                                        ));
                                                    }
                                                }
                                                ));
                                                __builder10.AddAttribute(324, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<global::Blazorise.ValidationError>(325);
                                                    __builder11.AddAttribute(326, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                        // The feedback text is the required-field message
                                                        // key, with the Provider label as the argument that
                                                        // fills its {0} placeholder.
                                                        __builder12.AddContent(327, (string)this.L["The {0} field is required.", this.L["Provider"]]);
                                                    }
                                                    ));
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(328, "\r\n                                    ");
                                        // ApiBaseUrl has a Validation but no Validator parameter.
                                        // Unlike Provider and ModelName, its requirement is not
                                        // switched by IsProviderFieldDisabled here, although the
                                        // input is disabled by that flag.
                                        __builder8.OpenComponent<global::Blazorise.Validation>(329);
                                        __builder8.AddAttribute(330, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(331);
                                            __builder9.AddAttribute(332, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(333);
                                                __builder10.AddAttribute(334, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(335, (string)this.L["ApiBaseUrl"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(336, "\r\n                                            ");
                                                __builder10.OpenComponent<global::Blazorise.TextInput>(337);
                                                // Locked by IsProviderFieldDisabled like the other
                                                // provider fields. A disabled input still shows the
                                                // current EditingEntity.ApiBaseUrl.
                                                __builder10.AddComponentParameter(338, "Disabled", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.IsProviderFieldDisabled));
                                                __builder10.AddComponentParameter(339, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.ApiBaseUrl));
                                                __builder10.AddComponentParameter(340, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.ApiBaseUrl = __value, this.EditingEntity.ApiBaseUrl))));
                                                __builder10.AddComponentParameter(341, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.ApiBaseUrl));
                                                __builder10.AddAttribute(342, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<global::Blazorise.ValidationError>(343);
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(344, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Validation>(345);
                                        // ModelName uses the same switch as Provider: it is not
                                        // validated while the provider fields are disabled and
                                        // must be non-empty otherwise.
                                        __builder8.AddComponentParameter(346, "Validator", (object)(this.IsProviderFieldDisabled ? (global::System.Action<global::Blazorise.ValidatorEventArgs>)global::Blazorise.ValidationRule.None : (global::System.Action<global::Blazorise.ValidatorEventArgs>)global::Blazorise.ValidationRule.IsNotEmpty));
                                        __builder8.AddAttribute(347, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(348);
                                            __builder9.AddAttribute(349, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(350);
                                                __builder10.AddAttribute(351, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(352, (string)this.L["ModelName"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(353, "\r\n                                            ");
                                                __builder10.OpenComponent<global::Blazorise.TextInput>(354);
                                                __builder10.AddComponentParameter(355, "Disabled", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.IsProviderFieldDisabled));
                                                __builder10.AddComponentParameter(356, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.ModelName));
                                                __builder10.AddComponentParameter(357, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.ModelName = __value, this.EditingEntity.ModelName))));
                                                __builder10.AddComponentParameter(358, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.ModelName));
                                                __builder10.AddAttribute(359, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<global::Blazorise.ValidationError>(360);
                                                    __builder11.AddAttribute(361, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                        // The feedback message fills the required-field
                                                        // placeholder with the ModelName label, matching the
                                                        // IsNotEmpty rule chosen above.
                                                        __builder12.AddContent(362, (string)this.L["The {0} field is required.", this.L["ModelName"]]);
                                                    }
                                                    ));
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(363, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Validation>(364);
                                        __builder8.AddAttribute(365, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(366);
                                            __builder9.AddAttribute(367, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(368);
                                                __builder10.AddAttribute(369, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(370, (string)this.L["ApiKey"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(371, "\r\n                                            ");
                                                // The API key uses an addon group. The input is the
                                                // body, followed by an optional copy button and an
                                                // always-present visibility toggle at the end.
                                                __builder10.OpenComponent<global::Blazorise.Addons>(372);
                                                __builder10.AddAttribute(373, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<global::Blazorise.Addon>(374);
                                                    __builder11.AddComponentParameter(375, "AddonType", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.AddonType>(global::Blazorise.AddonType.Body));
                                                    __builder11.AddAttribute(376, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                        __builder12.OpenComponent<global::Blazorise.TextInput>(377);
                                                        // The key is masked by default. The input is a
                                                        // password field until ShowEditApiKeyPassword
                                                        // becomes true, and then it shows plain text. The
                                                        // flag is shared only with the toggle icon below.
                                                        __builder12.AddComponentParameter(378, "Role", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.TextRole>(this.ShowEditApiKeyPassword ? global::Blazorise.TextRole.Text : global::Blazorise.TextRole.Password));
                                                        __builder12.AddComponentParameter(379, "Disabled", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.IsProviderFieldDisabled));
                                                        __builder12.AddComponentParameter(380, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.ApiKey));
                                                        __builder12.AddComponentParameter(381, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.ApiKey = __value, this.EditingEntity.ApiKey))));
                                                        __builder12.AddComponentParameter(382, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.ApiKey));
                                                        __builder12.AddAttribute(383, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder13) => {
                                                            __builder13.OpenComponent<global::Blazorise.ValidationError>(384);
                                                            __builder13.CloseComponent();
                                                        }
                                                        ));
                                                        __builder12.CloseComponent();
                                                    }
                                                    ));
                                                    __builder11.CloseComponent();
                                                    // The copy button is added only when an API key is
                                                    // present, so a null or empty key never offers
                                                    // copying. Typing the first character makes it
                                                    // appear on the next render.
                                                    if (!string.IsNullOrEmpty(this.EditingEntity.ApiKey))
                                                    {
                                                        __builder11.OpenComponent<global::Blazorise.Addon>(385);
                                                        __builder11.AddComponentParameter(386, "AddonType", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.AddonType>(global::Blazorise.AddonType.End));
                                                        __builder11.AddAttribute(387, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                            __builder12.OpenComponent<global::Blazorise.Button>(388);
                                                            __builder12.AddComponentParameter(389, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Primary));
                                                            __builder12.AddComponentParameter(390, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.CopyEditApiKeyToClipboardAsync))));
                                                            // Type Button keeps this button inside the form from
                                                            // acting as a submit button, so copying never
                                                            // triggers UpdateEntityAsync.
                                                            __builder12.AddComponentParameter(391, "Type", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.ButtonType>(global::Blazorise.ButtonType.Button));
                                                            // Locked together with the key field whenever
                                                            // IsProviderFieldDisabled is true.
                                                            __builder12.AddComponentParameter(392, "Disabled", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.IsProviderFieldDisabled));
                                                            __builder12.AddAttribute(393, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder13) => {
                                                                __builder13.OpenComponent<global::Blazorise.Icon>(394);
                                                                __builder13.AddComponentParameter(395, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(global::Blazorise.IconName.Copy));
                                                                __builder13.CloseComponent();
                                                            }
                                                            ));
                                                            __builder12.CloseComponent();
                                                        }
                                                        ));
                                                        __builder11.CloseComponent();
                                                    }
                                                    __builder11.OpenComponent<global::Blazorise.Addon>(396);
                                                    __builder11.AddComponentParameter(397, "AddonType", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.AddonType>(global::Blazorise.AddonType.End));
                                                    __builder11.AddAttribute(398, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                        __builder12.OpenComponent<global::Blazorise.Button>(399);
                                                        __builder12.AddComponentParameter(400, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Secondary));
                                                        // The visibility toggle is always present, even with
                                                        // an empty key. It runs the synchronous
                                                        // ToggleEditApiKeyPasswordVisibility, and it also
                                                        // uses Type Button so it cannot submit the form.
                                                        __builder12.AddComponentParameter(401, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Action(this.ToggleEditApiKeyPasswordVisibility))));
                                                        __builder12.AddComponentParameter(402, "Type", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.ButtonType>(global::Blazorise.ButtonType.Button));
                                                        __builder12.AddComponentParameter(403, "Disabled", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.IsProviderFieldDisabled));
                                                        __builder12.AddAttribute(404, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder13) => {
                                                            __builder13.OpenComponent<global::Blazorise.Icon>(405);
                                                            // The icon reflects the current state: Hide while
                                                            // the key is shown as text, and Show while it is
                                                            // masked.
                                                            __builder13.AddComponentParameter(406, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(this.ShowEditApiKeyPassword ? global::Blazorise.IconName.Hide : global::Blazorise.IconName.Show));
                                                            __builder13.CloseComponent();
                                                        }
                                                        ));
                                                        __builder12.CloseComponent();
                                                    }
                                                    ));
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(407, "\r\n                                    ");
                                        // A divider separates the connection settings above from
                                        // the model settings below, temperature and system prompt.
                                        __builder8.OpenComponent<global::Blazorise.Divider>(408);
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(409, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Validation>(410);
                                        __builder8.AddAttribute(411, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(412);
                                            __builder9.AddAttribute(413, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(414);
                                                __builder10.AddAttribute(415, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(416, (string)this.L["Temperature"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(417, "\r\n                                            ");
                                                // Temperature is a nullable float, so clearing the
                                                // box stores null rather than zero. Two decimals are
                                                // shown and each step is 0.1; for example, one step
                                                // up from 0.70 gives 0.80. This input carries no
                                                // Disabled parameter.
                                                __builder10.OpenComponent<global::Blazorise.NumericInput<global::System.Nullable<float>>>(418);
                                                __builder10.AddComponentParameter(419, "Decimals", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                                                __builder10.AddComponentParameter(420, "Step", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<decimal>>(0.1m));
                                                __builder10.AddComponentParameter(421, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<float>>(this.EditingEntity.Temperature));
                                                __builder10.AddComponentParameter(422, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Nullable<float>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<float>>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.Nullable<float>>((object)this, __value => this.EditingEntity.Temperature = __value, this.EditingEntity.Temperature))));
                                                __builder10.AddComponentParameter(423, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.Nullable<float>>>>(() => this.EditingEntity.Temperature));
                                                __builder10.AddAttribute(424, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<global::Blazorise.ValidationError>(425);
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(426, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Validation>(427);
                                        __builder8.AddAttribute(428, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(429);
                                            __builder9.AddAttribute(430, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(431);
                                                __builder10.AddAttribute(432, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(433, (string)this.L["SystemPrompt"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(434, "\r\n                                            ");
                                                __builder10.OpenComponent<global::Blazorise.MemoInput>(435);
                                                // The system prompt is a five-row memo with no
                                                // Validator parameter and no Disabled parameter, so
                                                // it stays editable whatever IsProviderFieldDisabled
                                                // says.
                                                __builder10.AddComponentParameter(436, "Rows", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<int>>(5));
                                                __builder10.AddComponentParameter(437, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.SystemPrompt));
                                                __builder10.AddComponentParameter(438, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.SystemPrompt = __value, this.EditingEntity.SystemPrompt))));
                                                __builder10.AddComponentParameter(439, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.SystemPrompt));
                                                __builder10.AddAttribute(440, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<global::Blazorise.ValidationError>(441);
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(442, "\r\n                                ");
                                    __builder7.OpenComponent<global::Blazorise.TabPanel>(443);
                                    __builder7.AddComponentParameter(444, "Name", (object)"Embedder");
                                    __builder7.AddAttribute(445, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.OpenComponent<global::Blazorise.Alert>(446);
                                        __builder8.AddComponentParameter(447, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Info));
                                        // A fixed info alert heads the embedder tab and explains
                                        // the settings that follow.
                                        __builder8.AddComponentParameter(448, "Visible", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                        __builder8.AddAttribute(449, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.AlertMessage>(450);
                                            __builder9.AddAttribute(451, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.AddContent(452, (string)this.L["EmbedderTooltip"]);
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(453, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Validation>(454);
                                        __builder8.AddAttribute(455, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(456);
                                            __builder9.AddAttribute(457, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(458);
                                                __builder10.AddAttribute(459, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(460, (string)this.L["EmbedderProvider"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(461, "\r\n                                            ");
                                                // The embedder provider select has no Disabled
                                                // parameter and no Validator. It stays editable for
                                                // system workspaces and may be left on the empty
                                                // first option without an error.
                                                __builder10.OpenComponent<global::Blazorise.Select<string>>(462);
                                                __builder10.AddComponentParameter(463, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.EmbedderProvider));
                                                __builder10.AddComponentParameter(464, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.EmbedderProvider = __value, this.EditingEntity.EmbedderProvider))));
                                                __builder10.AddComponentParameter(465, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.EmbedderProvider));
                                                __builder10.AddAttribute(466, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    // The first option has an empty-string value and
                                                    // reads "-- ", then the Select text, then " --".
                                                    // Choosing it sets EmbedderProvider to an empty
                                                    // string, not null.
                                                    global::__Blazor.Ixtetor.AIManagement.Blazor.Pages.AIManagement.Chat.Chat.TypeInference.CreateSelectItem_2<string>(__builder11, 467, 468, global::System.String.Empty, 469, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                        __builder12.AddContent(470, "-- ");
                                                        __builder12.AddContent(471, (string)this.L["Select"]);
                                                        __builder12.AddContent(472, " --");
                                                    }
                                                    ));
                                                    // Options come from EmbedderProvidersData, valued by
                                                    // Provider and labelled with DisplayName, in that
                                                    // collection's own order.
                                                    foreach (var provider in this.EmbedderProvidersData)
                                                    {
                                                        global::__Blazor.Ixtetor.AIManagement.Blazor.Pages.AIManagement.Chat.Chat.TypeInference.CreateSelectItem_3<string>(__builder11, 473, 474, provider.Provider, 475, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                            __builder12.AddContent(476, provider.DisplayName);
                                                        }
                                                        ));
                                                    }
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(477, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Validation>(478);
                                        __builder8.AddAttribute(479, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(480);
                                            __builder9.AddAttribute(481, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(482);
                                                __builder10.AddAttribute(483, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(484, (string)this.L["EmbedderModelName"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(485, "\r\n                                            ");
                                                // The embedder model name is free text bound
                                                // straight into EditingEntity, with no rule and no
                                                // lock.
                                                __builder10.OpenComponent<global::Blazorise.TextInput>(486);
                                                __builder10.AddComponentParameter(487, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.EmbedderModelName));
                                                __builder10.AddComponentParameter(488, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.EmbedderModelName = __value, this.EditingEntity.EmbedderModelName))));
                                                __builder10.AddComponentParameter(489, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.EmbedderModelName));
                                                __builder10.AddAttribute(490, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<global::Blazorise.ValidationError>(491);
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(492, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Validation>(493);
                                        __builder8.AddAttribute(494, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(495);
                                            __builder9.AddAttribute(496, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(497);
                                                __builder10.AddAttribute(498, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(499, (string)this.L["EmbedderApiBaseUrl"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(500, "\r\n                                            ");
                                                // The embedder base URL is bound the same way,
                                                // independent of the main provider's ApiBaseUrl.
                                                __builder10.OpenComponent<global::Blazorise.TextInput>(501);
                                                __builder10.AddComponentParameter(502, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.EmbedderApiBaseUrl));
                                                __builder10.AddComponentParameter(503, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.EmbedderApiBaseUrl = __value, this.EditingEntity.EmbedderApiBaseUrl))));
                                                __builder10.AddComponentParameter(504, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.EmbedderApiBaseUrl));
                                                __builder10.AddAttribute(505, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<global::Blazorise.ValidationError>(506);
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(507, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Validation>(508);
                                        __builder8.AddAttribute(509, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(510);
                                            __builder9.AddAttribute(511, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(512);
                                                __builder10.AddAttribute(513, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(514, (string)this.L["EmbedderApiKey"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(515, "\r\n                                            ");
                                                // Same addon layout as the main API key, but driven
                                                // by its own ShowEditEmbedderApiKeyPassword flag, so
                                                // the two keys are revealed independently.
                                                __builder10.OpenComponent<global::Blazorise.Addons>(516);
                                                __builder10.AddAttribute(517, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<global::Blazorise.Addon>(518);
                                                    __builder11.AddComponentParameter(519, "AddonType", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.AddonType>(global::Blazorise.AddonType.Body));
                                                    __builder11.AddAttribute(520, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                        __builder12.OpenComponent<global::Blazorise.TextInput>(521);
                                                        // Masked until ShowEditEmbedderApiKeyPassword is
                                                        // true. Unlike the main key input, this one has no
                                                        // Disabled parameter.
                                                        __builder12.AddComponentParameter(522, "Role", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.TextRole>(this.ShowEditEmbedderApiKeyPassword ? global::Blazorise.TextRole.Text : global::Blazorise.TextRole.Password));
                                                        __builder12.AddComponentParameter(523, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.EmbedderApiKey));
                                                        __builder12.AddComponentParameter(524, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.EmbedderApiKey = __value, this.EditingEntity.EmbedderApiKey))));
                                                        __builder12.AddComponentParameter(525, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.EmbedderApiKey));
                                                        __builder12.AddAttribute(526, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder13) => {
                                                            __builder13.OpenComponent<global::Blazorise.ValidationError>(527);
                                                            __builder13.CloseComponent();
                                                        }
                                                        ));
                                                        __builder12.CloseComponent();
                                                    }
                                                    ));
                                                    __builder11.CloseComponent();
                                                    // The copy button appears only for a non-empty
                                                    // embedder key. It carries no Disabled parameter, so
                                                    // it remains usable whatever the provider-field lock
                                                    // says.
                                                    if (!string.IsNullOrEmpty(this.EditingEntity.EmbedderApiKey))
                                                    {
                                                        __builder11.OpenComponent<global::Blazorise.Addon>(528);
                                                        __builder11.AddComponentParameter(529, "AddonType", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.AddonType>(global::Blazorise.AddonType.End));
                                                        __builder11.AddAttribute(530, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                            __builder12.OpenComponent<global::Blazorise.Button>(531);
                                                            __builder12.AddComponentParameter(532, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Primary));
                                                            __builder12.AddComponentParameter(533, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.CopyEditEmbedderApiKeyToClipboardAsync))));
                                                            // Type Button stops the copy click from submitting
                                                            // the surrounding form.
                                                            __builder12.AddComponentParameter(534, "Type", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.ButtonType>(global::Blazorise.ButtonType.Button));
                                                            __builder12.AddAttribute(535, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder13) => {
                                                                __builder13.OpenComponent<global::Blazorise.Icon>(536);
                                                                __builder13.AddComponentParameter(537, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(global::Blazorise.IconName.Copy));
                                                                __builder13.CloseComponent();
                                                            }
                                                            ));
                                                            __builder12.CloseComponent();
                                                        }
                                                        ));
                                                        __builder11.CloseComponent();
                                                    }
                                                    __builder11.OpenComponent<global::Blazorise.Addon>(538);
                                                    __builder11.AddComponentParameter(539, "AddonType", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.AddonType>(global::Blazorise.AddonType.End));
                                                    __builder11.AddAttribute(540, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                        __builder12.OpenComponent<global::Blazorise.Button>(541);
                                                        __builder12.AddComponentParameter(542, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Secondary));
                                                        // The embedder toggle calls its own synchronous
                                                        // handler and flips only the embedder flag. The icon
                                                        // follows that flag as for the main key.
                                                        __builder12.AddComponentParameter(543, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Action(this.ToggleEditEmbedderApiKeyPasswordVisibility))));
                                                        __builder12.AddComponentParameter(544, "Type", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.ButtonType>(global::Blazorise.ButtonType.Button));
                                                        __builder12.AddAttribute(545, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder13) => {
                                                            __builder13.OpenComponent<global::Blazorise.Icon>(546);
                                                            __builder13.AddComponentParameter(547, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(this.ShowEditEmbedderApiKeyPassword ? global::Blazorise.IconName.Hide : global::Blazorise.IconName.Show));
                                                            __builder13.CloseComponent();
                                                        }
                                                        ));
                                                        __builder12.CloseComponent();
                                                    }
                                                    ));
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(548, "\r\n                                ");
                                    __builder7.OpenComponent<global::Blazorise.TabPanel>(549);
                                    __builder7.AddComponentParameter(550, "Name", (object)"VectorStore");
                                    __builder7.AddAttribute(551, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.OpenComponent<global::Blazorise.Alert>(552);
                                        __builder8.AddComponentParameter(553, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Info));
                                        // A fixed info alert heads the vector store tab and
                                        // explains the settings that follow.
                                        __builder8.AddComponentParameter(554, "Visible", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                        __builder8.AddAttribute(555, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.AlertMessage>(556);
                                            __builder9.AddAttribute(557, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.AddContent(558, (string)this.L["VectorStoreTooltip"]);
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(559, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Validation>(560);
                                        __builder8.AddAttribute(561, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(562);
                                            __builder9.AddAttribute(563, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(564);
                                                __builder10.AddAttribute(565, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(566, (string)this.L["VectorStoreProvider"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(567, "\r\n                                            ");
                                                __builder10.OpenComponent<global::Blazorise.Select<string>>(568);
                                                // The vector store provider is locked for system
                                                // workspaces by the IsSystem test itself, not by
                                                // IsProviderFieldDisabled. Toggling the override
                                                // checkbox does not change this condition. A null
                                                // EditingEntityDto leaves the select enabled.
                                                __builder10.AddComponentParameter(569, "Disabled", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.EditingEntityDto?.IsSystem == true));
                                                __builder10.AddComponentParameter(570, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.VectorStoreProvider));
                                                __builder10.AddComponentParameter(571, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.VectorStoreProvider = __value, this.EditingEntity.VectorStoreProvider))));
                                                __builder10.AddComponentParameter(572, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.VectorStoreProvider));
                                                __builder10.AddAttribute(573, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    // The first option has an empty-string value with
                                                    // the same "-- Select --" style as the embedder
                                                    // list. Selecting it puts the empty string into
                                                    // VectorStoreProvider, which the settings rule below
                                                    // treats as no provider.
                                                    global::__Blazor.Ixtetor.AIManagement.Blazor.Pages.AIManagement.Chat.Chat.TypeInference.CreateSelectItem_4<string>(__builder11, 574, 575, global::System.String.Empty, 576, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                        __builder12.AddContent(577, "-- ");
                                                        __builder12.AddContent(578, (string)this.L["Select"]);
                                                        __builder12.AddContent(579, " --");
                                                    }
                                                    ));
                                                    // One option per VectorStoreProvidersData entry,
                                                    // keyed by Provider and labelled with DisplayName.
                                                    foreach (var provider in this.VectorStoreProvidersData)
                                                    {
                                                        global::__Blazor.Ixtetor.AIManagement.Blazor.Pages.AIManagement.Chat.Chat.TypeInference.CreateSelectItem_5<string>(__builder11, 580, 581, provider.Provider, 582, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                            __builder12.AddContent(583, provider.DisplayName);
                                                        }
                                                        ));
                                                    }
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(584, "\r\n                                    ");
                                        __builder8.OpenComponent<global::Blazorise.Validation>(585);
                                        // Settings are required only once a vector store provider
                                        // is chosen. A null, empty or whitespace provider selects
                                        // ValidationRule.None, and any other value selects
                                        // IsNotEmpty. For example, empty provider with empty
                                        // settings passes, while a chosen provider with empty
                                        // settings fails with the message below. The rule is
                                        // recomputed on the render after each provider change.
                                        __builder8.AddComponentParameter(586, "Validator", (object)(string.IsNullOrWhiteSpace(this.EditingEntity.VectorStoreProvider) ? (global::System.Action<global::Blazorise.ValidatorEventArgs>)global::Blazorise.ValidationRule.None : (global::System.Action<global::Blazorise.ValidatorEventArgs>)global::Blazorise.ValidationRule.IsNotEmpty));
                                        __builder8.AddAttribute(587, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<global::Blazorise.Field>(588);
                                            __builder9.AddAttribute(589, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<global::Blazorise.FieldLabel>(590);
                                                __builder10.AddAttribute(591, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.AddContent(592, (string)this.L["VectorStoreSettings"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(593, "\r\n                                            ");
                                                __builder10.OpenComponent<global::Blazorise.MemoInput>(594);
                                                __builder10.AddComponentParameter(595, "Rows", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<int>>(4));
                                                // A four-row memo. The placeholder only shows the
                                                // shape of a connection-style settings string and is
                                                // never stored; an untouched field keeps whatever
                                                // VectorStoreSettings already holds.
                                                __builder10.AddComponentParameter(596, "Placeholder", (object)"Host=localhost;Database=postgres;Username=postgres;Password=...");
                                                __builder10.AddComponentParameter(597, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.EditingEntity.VectorStoreSettings));
                                                __builder10.AddComponentParameter(598, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, __value => this.EditingEntity.VectorStoreSettings = __value, this.EditingEntity.VectorStoreSettings))));
                                                __builder10.AddComponentParameter(599, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<string>>>(() => this.EditingEntity.VectorStoreSettings));
                                                __builder10.AddAttribute(600, "Feedback", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<global::Blazorise.ValidationError>(601);
                                                    __builder11.AddAttribute(602, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder12) => {
                                                        // The required message fills its placeholder with
                                                        // the VectorStoreSettings label. It appears only
                                                        // when the provider-dependent rule above is
                                                        // IsNotEmpty.
                                                        __builder12.AddContent(603, (string)this.L["The {0} field is required.", this.L["VectorStoreSettings"]]);
                                                    }
                                                    ));
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                                __builder10.AddMarkupContent(604, "\r\n                                            ");
                                                __builder10.OpenComponent<global::Blazorise.Small>(605);
                                                __builder10.AddComponentParameter(606, "Class", (object)"form-text text-muted");
                                                __builder10.AddAttribute(607, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    // A muted hint line under the memo, shown in every
                                                    // state, gives extra guidance on the expected
                                                    // settings format.
                                                    __builder11.AddContent(608, (string)this.L["VectorStoreSettingsHint"]);
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            // EditValidationsRef gives other methods access to this Validations
                            // instance. Like the modal reference, it stays unset until the modal
                            // content has rendered at least once.
                            __builder5.AddComponentReferenceCapture(609, __value => this.EditValidationsRef = (global::Blazorise.Validations)__value);
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(610, "\r\n                ");
                        __builder4.OpenComponent<global::Blazorise.ModalFooter>(611);
                        __builder4.AddAttribute(612, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Blazorise.Button>(613);
                            __builder5.AddComponentParameter(614, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Secondary));
                            // Cancel calls the same CloseEditModalAsync as the header's close
                            // button.
                            __builder5.AddComponentParameter(615, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.CloseEditModalAsync))));
                            __builder5.AddAttribute(616, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(617, (string)this.L["Cancel"]);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(618, "\r\n                    ");
                            __builder5.OpenComponent<global::Blazorise.Button>(619);
                            __builder5.AddComponentParameter(620, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Primary));
                            __builder5.AddComponentParameter(621, "Type", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.ButtonType>(global::Blazorise.ButtonType.Submit));
                            __builder5.AddComponentParameter(622, "PreventDefaultOnSubmit", (object)true);
                            // Save is a Submit button, so implicit submission from the form
                            // reaches it. PreventDefaultOnSubmit stops the browser's native form
                            // post, which would otherwise reload the page. UpdateEntityAsync does
                            // the saving from the Clicked callback.
                            __builder5.AddComponentParameter(623, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.UpdateEntityAsync))));
                            __builder5.AddAttribute(624, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(625, (string)this.L["Save"]);
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            // EditModal is captured here, which is what OpenSettingsAsync and the close handlers
            // need. It remains null for users who never satisfy the permission and workspace test.
            __builder.AddComponentReferenceCapture(626, __value => this.EditModal = (global::Blazorise.Modal)__value);
            __builder.CloseComponent();

            __builder.OpenComponent<global::Blazorise.Modal>(627);
            // Connected-servers modal. ClosingMcpServerConnectionModal receives the closing event
            // however the close starts, and both the header close button and the footer button
            // call CloseMcpServerConnectionModalAsync.
            __builder.AddComponentParameter(628, "Closing", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Func<global::Blazorise.ModalClosingEventArgs, global::System.Threading.Tasks.Task>>(this.ClosingMcpServerConnectionModal));
            __builder.AddComponentParameter(629, "Centered", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(630, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.ModalSize>(global::Blazorise.ModalSize.Large));
            __builder.AddAttribute(631, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Blazorise.ModalContent>(632);
                __builder2.AddAttribute(633, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Blazorise.ModalHeader>(634);
                    __builder3.AddAttribute(635, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Blazorise.ModalTitle>(636);
                        __builder4.AddAttribute(637, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The title text comes from GetMcpServerConnectionTitle() and is
                            // re-read on every render.
                            __builder5.AddContent(638, this.GetMcpServerConnectionTitle());
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(639, "\r\n                ");
                        __builder4.OpenComponent<global::Blazorise.CloseButton>(640);
                        __builder4.AddComponentParameter(641, "Clicked", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.CloseMcpServerConnectionModalAsync))));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(642, "\r\n            ");
                    __builder3.OpenComponent<global::Blazorise.ModalBody>(643);
                    __builder3.AddAttribute(644, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenElement(645, "div");
                        // A right-aligned strip above the list holds the only way to add a server
                        // from this modal.
                        __builder4.AddAttribute(646, "class", "d-flex justify-content-end align-items-center mb-3");
                        __builder4.OpenComponent<global::Blazorise.Button>(647);
                        __builder4.AddComponentParameter(648, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Primary));
                        __builder4.AddComponentParameter(649, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::Blazorise.Size>>(global::Blazorise.Size.Small));
                        // Adding a server goes through OpenSelectMcpServerModalAsync, which works
                        // with the picker modal rendered after this one. This modal contains no
                        // form, and the button is marked Type Button.
                        __builder4.AddComponentParameter(650, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.OpenSelectMcpServerModalAsync))));
                        __builder4.AddComponentParameter(651, "Type", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.ButtonType>(global::Blazorise.ButtonType.Button));
                        __builder4.AddAttribute(652, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Blazorise.Icon>(653);
                            __builder5.AddComponentParameter(654, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(global::Blazorise.IconName.Add));
                            __builder5.CloseComponent();
                            __builder5.AddContent(655, " ");
                            __builder5.AddContent(656, (string)this.L["AddMcpServer"]);
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(657, "\r\n                \r\n                ");
                        __builder4.OpenElement(658, "div");
                        __builder4.AddAttribute(659, "class", "border rounded p-3");
                        // The list box is at least 200px tall and at most 400px, and scrolls once
                        // its cards exceed that height.
                        __builder4.AddAttribute(660, "style", "min-height: 200px; max-height: 400px; overflow-y: auto;");
                        // WorkspaceMcpServers must be non-null, since Count is read directly. With
                        // zero entries, a single info alert replaces the card list.
                        if (this.WorkspaceMcpServers.Count == 0)
                        {
                            __builder4.OpenComponent<global::Blazorise.Alert>(661);
                            __builder4.AddComponentParameter(662, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Info));
                            __builder4.AddComponentParameter(663, "Visible", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder4.AddComponentParameter(664, "Margin", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentSpacing>((global::Blazorise.IFluentSpacing)global::Blazorise.Margin.Is0));
                            __builder4.AddAttribute(665, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<global::Blazorise.AlertMessage>(666);
                                __builder5.AddAttribute(667, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.AddContent(668, (string)this.L["NoMcpServersConnected"]);
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        else
                        {
                            __builder4.OpenElement(669, "div");
                            __builder4.AddAttribute(670, "class", "d-flex flex-column gap-3");
                            // Each entry exposes its server through McpServer, whose members are
                            // read without checks, so McpServer must be non-null for every entry.
                            // No key is set on the cards, so they are matched by position across
                            // renders.
                            foreach (var mcpServer in this.WorkspaceMcpServers)
                            {
                                // The display name falls back to the server's Name when
                                // DisplayName is null or empty. For example, DisplayName "" with
                                // Name "files" shows "files".
                                string displayName = !string.IsNullOrEmpty(mcpServer.McpServer.DisplayName)
                                    ? mcpServer.McpServer.DisplayName
                                    : mcpServer.McpServer.Name;
                                // Maps the transport type to a Font Awesome icon class. Stdio
                                // gives a terminal icon, Sse a wifi icon and StreamableHttp a
                                // globe icon, and any other value falls back to fa-server.
                                var transportIcon = mcpServer.McpServer.TransportType switch
                                {
                                    McpServerTransportType.Stdio => "fa-terminal",
                                    McpServerTransportType.Sse => "fa-wifi",
                                    McpServerTransportType.StreamableHttp => "fa-globe",
                                    _ => "fa-server"
                                };
                                // Badge colours for the connected list: Dark for Stdio, Warning
                                // for Sse, Info for StreamableHttp and Secondary for anything
                                // else.
                                var transportBadgeColor = mcpServer.McpServer.TransportType switch
                                {
                                    McpServerTransportType.Stdio => Color.Dark,
                                    McpServerTransportType.Sse => Color.Warning,
                                    McpServerTransportType.StreamableHttp => Color.Info,
                                    _ => Color.Secondary
                                };
                                __builder4.OpenComponent<global::Blazorise.Card>(671);
                                __builder4.AddComponentParameter(672, "Shadow", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Shadow>(global::Blazorise.Shadow.Default));
                                __builder4.AddAttribute(673, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                    __builder5.OpenElement(674, "div");
                                    __builder5.AddAttribute(675, "class", "card-body p-3");
                                    __builder5.OpenElement(676, "div");
                                    __builder5.AddAttribute(677, "class", "d-flex align-items-center justify-content-between");
                                    __builder5.OpenElement(678, "div");
                                    __builder5.AddAttribute(679, "class", "d-flex align-items-center gap-3");
                                    __builder5.OpenElement(680, "div");
                                    // A 48px circle in the info colour holds the white transport
                                    // icon, which the flex settings centre inside it.
                                    __builder5.AddAttribute(681, "class", "bg-info rounded-circle d-flex align-items-center justify-content-center");
                                    __builder5.AddAttribute(682, "style", "width: 48px; height: 48px;");
                                    __builder5.OpenElement(683, "i");
                                    // The icon class is assembled from parts. For Stdio the
                                    // element gets "fa fa-terminal text-white".
                                    __builder5.AddAttribute(684, "class", "fa " + transportIcon + " text-white");
                                    __builder5.CloseElement();
                                    __builder5.CloseElement();
                                    __builder5.AddMarkupContent(685, "\r\n                                                ");
                                    __builder5.OpenElement(686, "div");
                                    __builder5.OpenElement(687, "div");
                                    __builder5.AddAttribute(688, "class", "d-flex align-items-center flex-wrap gap-2 mb-1");
                                    __builder5.OpenElement(689, "span");
                                    __builder5.AddAttribute(690, "class", "fw-semibold fs-5");
                                    __builder5.AddContent(691, displayName);
                                    __builder5.CloseElement();
                                    __builder5.AddMarkupContent(692, "\r\n                                                        ");
                                    __builder5.OpenElement(693, "span");
                                    // The badge class is "bg-" followed by the lower-cased string
                                    // form of the chosen Color. The badge colour therefore depends
                                    // on that string form matching a Bootstrap background suffix.
                                    __builder5.AddAttribute(694, "class", "badge bg-" + transportBadgeColor.ToString().ToLower());
                                    // The badge text comes from GetTransportTypeDisplayName for
                                    // the server's transport type, the same helper the picker
                                    // uses.
                                    __builder5.AddContent(695, GetTransportTypeDisplayName(mcpServer.McpServer.TransportType));
                                    __builder5.CloseElement();
                                    __builder5.CloseElement();
                                    __builder5.AddMarkupContent(696, "\r\n                                                    ");
                                    __builder5.OpenElement(697, "div");
                                    __builder5.AddAttribute(698, "class", "text-muted small font-monospace");
                                    // The server's Name always appears in monospace under the
                                    // heading, even when the heading already fell back to that
                                    // same Name.
                                    __builder5.AddContent(699, mcpServer.McpServer.Name);
                                    __builder5.CloseElement();
                                    __builder5.CloseElement();
                                    __builder5.CloseElement();
                                    __builder5.AddMarkupContent(700, "\r\n                                            ");
                                    __builder5.OpenElement(701, "button");
                                    __builder5.AddAttribute(702, "type", "button");
                                    __builder5.AddAttribute(703, "class", "btn btn-danger btn-sm");
                                    // Each Disconnect button removes its own entry. The lambda
                                    // captures this iteration's mcpServer and passes the whole
                                    // entry, not just an id, to RemoveMcpServerConnectionAsync. It
                                    // is a plain button element marked type button.
                                    __builder5.AddAttribute(704, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => this.RemoveMcpServerConnectionAsync(mcpServer)));
                                    __builder5.AddContent(705, (string)this.L["Disconnect"]);
                                    __builder5.CloseElement();
                                    __builder5.CloseElement();
                                    __builder5.CloseElement();
                                }
                                ));
                                __builder4.CloseComponent();
                            }
                            __builder4.CloseElement();
                        }
                        __builder4.CloseElement();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(765, "\r\n            ");
                    __builder3.OpenComponent<global::Blazorise.ModalFooter>(766);
                    __builder3.AddAttribute(767, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Blazorise.Button>(768);
                        __builder4.AddComponentParameter(769, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Secondary));
                        // The footer Close button shares CloseMcpServerConnectionModalAsync with
                        // the header's close button.
                        __builder4.AddComponentParameter(770, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.CloseMcpServerConnectionModalAsync))));
                        __builder4.AddAttribute(771, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(772, (string)this.L["Close"]);
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            // McpServerConnectionModal is captured here and is set only after a render that passed
            // the permission and workspace test.
            __builder.AddComponentReferenceCapture(773, __value => this.McpServerConnectionModal = (global::Blazorise.Modal)__value);
            __builder.CloseComponent();

            __builder.OpenComponent<global::Blazorise.Modal>(774);
            // Picker modal, Large like the connected list. ClosingSelectMcpServerModal receives
            // its closing event.
            __builder.AddComponentParameter(775, "Closing", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Func<global::Blazorise.ModalClosingEventArgs, global::System.Threading.Tasks.Task>>(this.ClosingSelectMcpServerModal));
            __builder.AddComponentParameter(776, "Centered", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(777, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.ModalSize>(global::Blazorise.ModalSize.Large));
            __builder.AddAttribute(778, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Blazorise.ModalContent>(779);
                __builder2.AddAttribute(780, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Blazorise.ModalHeader>(781);
                    __builder3.AddAttribute(782, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Blazorise.ModalTitle>(783);
                        __builder4.AddAttribute(784, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(785, (string)this.L["SelectMcpServer"]);
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(786, "\r\n                ");
                        __builder4.OpenComponent<global::Blazorise.CloseButton>(787);
                        // The header close button and the footer Cancel both call
                        // CloseSelectMcpServerModalAsync.
                        __builder4.AddComponentParameter(788, "Clicked", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.CloseSelectMcpServerModalAsync))));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(789, "\r\n            ");
                    __builder3.OpenComponent<global::Blazorise.ModalBody>(790);
                    __builder3.AddAttribute(791, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // This info alert always shows at the top of the picker, whether or not
                        // any servers are available.
                        __builder4.OpenComponent<global::Blazorise.Alert>(792);
                        __builder4.AddComponentParameter(793, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Info));
                        __builder4.AddComponentParameter(794, "Visible", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder4.AddAttribute(795, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Blazorise.AlertMessage>(796);
                            __builder5.AddAttribute(797, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(798, (string)this.L["SelectMcpServerDescription"]);
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        // AvailableMcpServers must be non-null. With no entries, the picker shows
                        // a message and a button that calls GoToMcpServersAsync instead of a list,
                        // and the Connect button below stays disabled unless something has already
                        // set SelectedMcpServerId.
                        if (this.AvailableMcpServers.Count == 0)
                        {
                            __builder4.OpenElement(799, "div");
                            __builder4.AddAttribute(800, "class", "text-center py-5");
                            __builder4.OpenElement(801, "p");
                            __builder4.AddAttribute(802, "class", "text-muted mb-3");
                            __builder4.AddContent(803, (string)this.L["NoMcpServersAvailable"]);
                            __builder4.CloseElement();
                            __builder4.AddMarkupContent(804, "\r\n                        ");
                            __builder4.OpenComponent<global::Blazorise.Button>(805);
                            __builder4.AddComponentParameter(806, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Primary));
                            __builder4.AddComponentParameter(807, "Outline", (object)true);
                            __builder4.AddComponentParameter(808, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::Blazorise.Size>>(global::Blazorise.Size.Small));
                            __builder4.AddComponentParameter(809, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.GoToMcpServersAsync))));
                            __builder4.AddComponentParameter(810, "Type", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.ButtonType>(global::Blazorise.ButtonType.Button));
                            __builder4.AddAttribute(811, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<global::Blazorise.Icon>(812);
                                __builder5.AddComponentParameter(813, "Name", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(global::Blazorise.IconName.Add));
                                // The small end margin separates the add icon from the button text
                                // that follows it.
                                __builder5.AddComponentParameter(814, "Margin", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.IFluentSpacing>((global::Blazorise.IFluentSpacing)((global::Blazorise.IFluentSpacingFromSide)global::Blazorise.Margin.Is1).FromEnd));
                                __builder5.CloseComponent();
                                __builder5.AddContent(815, " ");
                                __builder5.AddContent(816, (string)this.L["NewMcpServer"]);
                            }
                            ));
                            __builder4.CloseComponent();
                            __builder4.CloseElement();
                        }
                        else
                        {
                            // When servers are available, the same description key also appears as
                            // a muted paragraph directly above the list.
                            __builder4.OpenElement(817, "p");
                            __builder4.AddAttribute(818, "class", "text-muted mb-3");
                            __builder4.AddContent(819, (string)this.L["SelectMcpServerDescription"]);
                            __builder4.CloseElement();
                            __builder4.AddMarkupContent(820, "\r\n                    ");
                            __builder4.OpenElement(821, "div");
                            __builder4.AddAttribute(822, "class", "list-group overflow-auto");
                            // The list scrolls once it grows past 400px, and overflow-auto on the
                            // list-group allows that.
                            __builder4.AddAttribute(823, "style", "max-height: 400px;");
                            foreach (var mcpServer in this.AvailableMcpServers)
                            {
                                // Same icon mapping as the connected list, so a server shows the
                                // same icon in both modals.
                                var transportIcon = mcpServer.TransportType switch
                                {
                                    McpServerTransportType.Stdio => "fa-terminal",
                                    McpServerTransportType.Sse => "fa-wifi",
                                    McpServerTransportType.StreamableHttp => "fa-globe",
                                    _ => "fa-server"
                                };
                                // The picker uses its own badge class strings rather than a Color.
                                // Stdio gives bg-info, Sse gives bg-warning with text-dark,
                                // StreamableHttp gives bg-success, and anything else gives
                                // bg-secondary. These are independent of the colours in the
                                // connected list.
                                var transportBadgeClass = mcpServer.TransportType switch
                                {
                                    McpServerTransportType.Stdio => "bg-info",
                                    McpServerTransportType.Sse => "bg-warning text-dark",
                                    McpServerTransportType.StreamableHttp => "bg-success",
                                    _ => "bg-secondary"
                                };
                                // Same fallback as the connected list with the condition reversed:
                                // an empty or null DisplayName shows Name.
                                string displayName = string.IsNullOrEmpty(mcpServer.DisplayName) ? mcpServer.Name : mcpServer.DisplayName;
                                __builder4.OpenElement(824, "a");
                                __builder4.AddAttribute(825, "href", "#");
                                // The link gets the active class when its Id equals
                                // SelectedMcpServerId. For example, with two servers and the
                                // second one selected, only the second link is highlighted and
                                // only its radio is checked.
                                __builder4.AddAttribute(826, "class", "list-group-item list-group-item-action d-flex align-items-center " + (this.SelectedMcpServerId == mcpServer.Id ? "active" : string.Empty));
                                // preventDefault on the link's click stops the browser from
                                // following href "#", which would otherwise change the URL
                                // fragment while the user is only picking a server.
                                global::Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventPreventDefaultAttribute(__builder4, 827, "onclick", true);
                                // A single click selects this server through SelectMcpServer. The
                                // lambda captures this iteration's mcpServer, so each link passes
                                // its own server.
                                __builder4.AddAttribute(828, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => this.SelectMcpServer(mcpServer)));
                                // Double-clicking connects directly through ConnectMcpServerAsync.
                                // The browser delivers two clicks before the dblclick, so
                                // SelectMcpServer has already run for the same server by then.
                                __builder4.AddAttribute(829, "ondblclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => this.ConnectMcpServerAsync(mcpServer)));
                                __builder4.OpenElement(830, "div");
                                __builder4.AddAttribute(831, "class", "bg-primary rounded-circle d-flex align-items-center justify-content-center flex-shrink-0 me-3");
                                __builder4.AddAttribute(832, "style", "width: 48px; height: 48px;");
                                __builder4.OpenElement(833, "i");
                                __builder4.AddAttribute(834, "class", "fa " + transportIcon + " text-white");
                                __builder4.CloseElement();
                                __builder4.CloseElement();
                                __builder4.AddMarkupContent(835, "\r\n                                ");
                                __builder4.OpenElement(836, "div");
                                __builder4.AddAttribute(837, "class", "flex-grow-1 overflow-hidden");
                                __builder4.OpenElement(838, "div");
                                __builder4.AddAttribute(839, "class", "d-flex align-items-center flex-wrap gap-2 mb-1");
                                __builder4.OpenElement(840, "span");
                                __builder4.AddAttribute(841, "class", "fw-semibold");
                                __builder4.AddContent(842, displayName);
                                __builder4.CloseElement();
                                __builder4.AddMarkupContent(843, "\r\n                                        ");
                                __builder4.OpenElement(844, "span");
                                __builder4.AddAttribute(845, "class", "badge " + transportBadgeClass);
                                __builder4.AddContent(846, GetTransportTypeDisplayName(mcpServer.TransportType));
                                __builder4.CloseElement();
                                __builder4.CloseElement();
                                __builder4.AddMarkupContent(847, "\r\n                                    ");
                                __builder4.OpenElement(848, "div");
                                __builder4.AddAttribute(849, "class", "text-muted small font-monospace");
                                __builder4.AddContent(850, mcpServer.Name);
                                __builder4.CloseElement();
                                // A description line appears only when Description is non-empty.
                                // It is truncated to one line, and the overflow-hidden wrapper
                                // keeps long text from widening the row.
                                if (!string.IsNullOrEmpty(mcpServer.Description))
                                {
                                    __builder4.OpenElement(851, "div");
                                    __builder4.AddAttribute(852, "class", "text-muted small text-truncate");
                                    __builder4.AddContent(853, mcpServer.Description);
                                    __builder4.CloseElement();
                                }
                                __builder4.CloseElement();
                                __builder4.AddMarkupContent(854, "\r\n                                ");
                                __builder4.OpenElement(855, "div");
                                __builder4.AddAttribute(856, "class", "form-check ms-3 flex-shrink-0");
                                __builder4.OpenElement(857, "input");
                                __builder4.AddAttribute(858, "class", "form-check-input");
                                __builder4.AddAttribute(859, "type", "radio");
                                __builder4.AddAttribute(860, "name", "mcpServer");
                                // The radio has no handler of its own, and its checked state comes
                                // only from SelectedMcpServerId. A click on it bubbles to the
                                // surrounding link's onclick, and all radios share the name
                                // mcpServer, so at most one appears checked.
                                __builder4.AddAttribute(861, "checked", this.SelectedMcpServerId == mcpServer.Id);
                                __builder4.AddAttribute(862, "style", "width: 1.25rem; height: 1.25rem;");
                                __builder4.CloseElement();
                                __builder4.CloseElement();
                                __builder4.CloseElement();
                            }
                            __builder4.CloseElement();
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(863, "\r\n            ");
                    __builder3.OpenComponent<global::Blazorise.ModalFooter>(864);
                    __builder3.AddAttribute(865, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Blazorise.Button>(866);
                        // Cancel closes the picker through CloseSelectMcpServerModalAsync without
                        // connecting anything.
                        __builder4.AddComponentParameter(867, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Secondary));
                        __builder4.AddComponentParameter(868, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(this.CloseSelectMcpServerModalAsync))));
                        __builder4.AddAttribute(869, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(870, (string)this.L["Cancel"]);
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(871, "\r\n                ");
                        __builder4.OpenComponent<global::Blazorise.Button>(872);
                        __builder4.AddComponentParameter(873, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Blazorise.Color>(global::Blazorise.Color.Primary));
                        // Connect calls ConnectSelectedMcpServerAsync with no arguments. The only
                        // guard in this markup is the Disabled test on SelectedMcpServerId and
                        // IsConnectingMcpServer.
                        __builder4.AddComponentParameter(874, "Clicked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new global::System.Func<global::System.Threading.Tasks.Task>(() => this.ConnectSelectedMcpServerAsync()))));
                        // Disabled while nothing is selected (Guid.Empty) or while a connection is
                        // in progress, so a second click cannot start another connect before
                        // IsConnectingMcpServer clears. When the picker opens with Guid.Empty the
                        // button is disabled, and it enables once SelectedMcpServerId holds a
                        // server's Id.
                        __builder4.AddComponentParameter(875, "Disabled", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.SelectedMcpServerId == global::System.Guid.Empty || this.IsConnectingMcpServer));
                        __builder4.AddComponentParameter(876, "Loading", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.IsConnectingMcpServer));
                        __builder4.AddAttribute(877, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The label follows IsConnectingMcpServer, showing Connecting during
                            // the attempt and Connect otherwise, next to the Loading indicator
                            // driven by the same flag.
                            if (this.IsConnectingMcpServer)
                            {
                                __builder5.AddContent(878, (string)this.L["Connecting"]);
                            }
                            else
                            {
                                __builder5.AddContent(879, (string)this.L["Connect"]);
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            // SelectMcpServerModal is captured last. OpenSelectMcpServerModalAsync and the close
            // handlers rely on it, and it stays unset until a render in which the permission and
            // workspace test held.
            __builder.AddComponentReferenceCapture(880, __value => this.SelectMcpServerModal = (global::Blazorise.Modal)__value);
            __builder.CloseComponent();
        }
    }
}
