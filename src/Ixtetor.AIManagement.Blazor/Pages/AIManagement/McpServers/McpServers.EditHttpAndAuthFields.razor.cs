/*
 * Builds the edit-modal fields for an MCP server's endpoint setter, custom headers and
 * authentication, using hand-written RenderTreeBuilder calls instead of Razor markup, as part of
 * the McpServers CRUD page. Each input binds to a property of EditingEntity through a Value,
 * ValueChanged and ValueExpression triple, and its setter writes the new value straight back.
 * BuildEditAuthenticationFields is the entry point for the auth section: it always renders the
 * auth-type selector, then shows either the shared key field or the two custom-header fields,
 * depending on the current AuthType. Because the setters run as EventCallbacks bound to this
 * component, each change re-renders the page, so picking a different auth type swaps the fields
 * shown below it.
 */
using System;
using System.Linq.Expressions;
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.AIManagement.McpServers;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

public partial class McpServers : VcpCrudPageBase<IMcpServerAppService, McpServerDetailDto, McpServerDto, Guid, McpServerGetListInput, McpServerCreateInput, McpServerUpdateInput>
{
    /// <summary>
    /// Writes the endpoint text into the entity being edited, with no trimming or validation.
    /// </summary>
    private void SetEditingEndpoint(string value)
    {
        EditingEntity.Endpoint = value;
    }

    /// <summary>
    /// Emits the label and then a Tooltip that wraps the headers input, so the tooltip text comes
    /// from the "HeadersTooltip" resource and shows on the input rather than on the label.
    /// </summary>
    private void BuildEditHeadersField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(684);
        builder.AddAttribute(685, "ChildContent", (RenderFragment)BuildEditHeadersLabel);
        builder.CloseComponent();
        builder.OpenComponent<Tooltip>(688);
        builder.AddComponentParameter(689, "Text", (string)L["HeadersTooltip"]);
        builder.AddAttribute(690, "ChildContent", (RenderFragment)BuildEditHeadersInput);
        builder.CloseComponent();
    }

    private void BuildEditHeadersLabel(RenderTreeBuilder builder)
    {
        builder.AddContent(686, (string)L["Headers"]);
    }

    /// <summary>
    /// Renders a three-row MemoInput bound to Headers, which is kept as one raw string.
    /// ValueExpression lets Blazorise link the input to that property for validation.
    /// </summary>
    private void BuildEditHeadersInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MemoInput>(691);
        builder.AddComponentParameter(692, "Rows", (int?)3);
        builder.AddComponentParameter(693, "Value", EditingEntity.Headers);
        builder.AddComponentParameter(694, "ValueChanged", EventCallback.Factory.Create<string>(this, SetEditingHeaders));
        builder.AddComponentParameter(695, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.Headers));
        builder.CloseComponent();
    }

    private void SetEditingHeaders(string value)
    {
        EditingEntity.Headers = value;
    }

    /// <summary>
    /// The sequence numbers 700, 730, 766 and 777 stay distinct across the branches, so the diff
    /// sees a switch from the key field to the custom-header pair as different frames, not as one
    /// reused Field. With AuthType None, only the selector is rendered.
    /// </summary>
    private void BuildEditAuthenticationFields(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(700);
        builder.AddAttribute(701, "ChildContent", (RenderFragment)BuildEditAuthTypeField);
        builder.CloseComponent();
        // ApiKey and Bearer both store their secret in the same ApiKey property and use the same
        // field. The return skips the Custom check, which cannot match in this branch anyway.
        if (EditingEntity.AuthType == McpServerAuthType.ApiKey || EditingEntity.AuthType == McpServerAuthType.Bearer)
        {
            builder.OpenComponent<Field>(730);
            builder.AddAttribute(731, "ChildContent", (RenderFragment)BuildEditApiKeyField);
            builder.CloseComponent();
            return;
        }
        if (EditingEntity.AuthType == McpServerAuthType.Custom)
        {
            builder.OpenComponent<Field>(766);
            builder.AddAttribute(767, "ChildContent", (RenderFragment)BuildEditCustomAuthHeaderNameField);
            builder.CloseComponent();
            builder.OpenComponent<Field>(777);
            builder.AddAttribute(778, "ChildContent", (RenderFragment)BuildEditCustomAuthHeaderValueField);
            builder.CloseComponent();
        }
    }

    private void BuildEditAuthTypeField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(702);
        builder.AddAttribute(703, "ChildContent", (RenderFragment)BuildEditAuthTypeLabel);
        builder.CloseComponent();
        // A typed Select over the enum, so ValueChanged hands SetEditingAuthType a
        // McpServerAuthType value and no string parsing is needed.
        builder.OpenComponent<Select<McpServerAuthType>>(706);
        builder.AddComponentParameter(707, "Value", EditingEntity.AuthType);
        builder.AddComponentParameter(708, "ValueChanged", EventCallback.Factory.Create<McpServerAuthType>(this, SetEditingAuthType));
        builder.AddComponentParameter(709, "ValueExpression", (Expression<Func<McpServerAuthType>>)(() => EditingEntity.AuthType));
        builder.AddAttribute(710, "ChildContent", (RenderFragment)BuildEditAuthTypeItems);
        builder.CloseComponent();
    }

    private void BuildEditAuthTypeLabel(RenderTreeBuilder builder)
    {
        builder.AddContent(704, (string)L["AuthType"]);
    }

    /// <summary>
    /// Creating this callback with this component as receiver makes the page re-render after the
    /// assignment, and that re-render is what runs the branch in BuildEditAuthenticationFields
    /// again.
    /// </summary>
    private void SetEditingAuthType(McpServerAuthType value)
    {
        EditingEntity.AuthType = value;
    }

    /// <summary>
    /// Offers four options, None, ApiKey, Bearer and Custom, with localized labels. An enum value
    /// not listed here could still be held in AuthType but would not be shown as an option.
    /// </summary>
    private void BuildEditAuthTypeItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SelectItem<McpServerAuthType>>(711);
        builder.AddComponentParameter(712, "Value", McpServerAuthType.None);
        builder.AddAttribute(713, "ChildContent", (RenderFragment)(itemBuilder => itemBuilder.AddContent(714, (string)L["AuthType:None"])));
        builder.CloseComponent();

        builder.OpenComponent<SelectItem<McpServerAuthType>>(716);
        builder.AddComponentParameter(717, "Value", McpServerAuthType.ApiKey);
        builder.AddAttribute(718, "ChildContent", (RenderFragment)(itemBuilder => itemBuilder.AddContent(719, (string)L["AuthType:ApiKey"])));
        builder.CloseComponent();

        builder.OpenComponent<SelectItem<McpServerAuthType>>(721);
        builder.AddComponentParameter(722, "Value", McpServerAuthType.Bearer);
        builder.AddAttribute(723, "ChildContent", (RenderFragment)(itemBuilder => itemBuilder.AddContent(724, (string)L["AuthType:Bearer"])));
        builder.CloseComponent();

        builder.OpenComponent<SelectItem<McpServerAuthType>>(726);
        builder.AddComponentParameter(727, "Value", McpServerAuthType.Custom);
        builder.AddAttribute(728, "ChildContent", (RenderFragment)(itemBuilder => itemBuilder.AddContent(729, (string)L["AuthType:Custom"])));
        builder.CloseComponent();
    }

    private void BuildEditApiKeyField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(732);
        builder.AddAttribute(733, "ChildContent", (RenderFragment)BuildEditApiKeyLabel);
        builder.CloseComponent();
        builder.OpenComponent<Addons>(736);
        builder.AddAttribute(737, "ChildContent", (RenderFragment)BuildEditApiKeyAddons);
        builder.CloseComponent();
    }

    private void BuildEditApiKeyLabel(RenderTreeBuilder builder)
    {
        builder.AddContent(734, (string)L["ApiKey"]);
    }

    /// <summary>
    /// Addon order sets the layout: the input body comes first, then the optional copy button, then
    /// the toggle button, which is always present.
    /// </summary>
    private void BuildEditApiKeyAddons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Addon>(738);
        builder.AddComponentParameter(739, "AddonType", AddonType.Body);
        builder.AddAttribute(740, "ChildContent", (RenderFragment)BuildEditApiKeyInput);
        builder.CloseComponent();
        // The copy button appears only once a key has been entered, so an empty or null key never
        // offers a copy action.
        if (!string.IsNullOrEmpty(EditingEntity.ApiKey))
        {
            builder.OpenComponent<Addon>(746);
            builder.AddComponentParameter(747, "AddonType", AddonType.End);
            builder.AddAttribute(748, "ChildContent", (RenderFragment)BuildEditApiKeyCopyButton);
            builder.CloseComponent();
        }
        builder.OpenComponent<Addon>(756);
        builder.AddComponentParameter(757, "AddonType", AddonType.End);
        builder.AddAttribute(758, "ChildContent", (RenderFragment)BuildEditApiKeyToggleButton);
        builder.CloseComponent();
    }

    private void BuildEditApiKeyInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TextInput>(741);
        // ShowEditApiKeyPassword switches the input between plain text and masked password
        // display. The toggle button rendered next to it is the one that flips it.
        builder.AddComponentParameter(742, "Role", ShowEditApiKeyPassword ? TextRole.Text : TextRole.Password);
        builder.AddComponentParameter(743, "Value", EditingEntity.ApiKey);
        builder.AddComponentParameter(744, "ValueChanged", EventCallback.Factory.Create<string>(this, SetEditingApiKey));
        builder.AddComponentParameter(745, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.ApiKey));
        builder.CloseComponent();
    }

    /// <summary>
    /// Stores the typed key. Since the copy button depends on this value being non-empty, the first
    /// character typed makes that button appear on the next render.
    /// </summary>
    private void SetEditingApiKey(string value)
    {
        EditingEntity.ApiKey = value;
    }

    private void BuildEditApiKeyCopyButton(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(749);
        builder.AddComponentParameter(750, "Color", Color.Primary);
        // The lambda reads EditingEntity.ApiKey when the click happens, not when the page renders,
        // so the copy uses the current value.
        builder.AddComponentParameter(751, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyToClipboardAsync(EditingEntity.ApiKey)));
        // Setting ButtonType.Button stops the click from submitting any enclosing form.
        builder.AddComponentParameter(752, "Type", ButtonType.Button);
        builder.AddAttribute(753, "ChildContent", (RenderFragment)(iconBuilder =>
        {
            iconBuilder.OpenComponent<Icon>(754);
            iconBuilder.AddComponentParameter(755, "Name", (object)IconName.Copy);
            iconBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
