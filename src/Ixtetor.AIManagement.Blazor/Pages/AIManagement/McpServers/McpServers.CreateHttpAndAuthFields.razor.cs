/*
 * Builds the headers and authentication inputs of the MCP server create form in code with
 * RenderTreeBuilder, binding each input two-way to NewEntity. Each Build method emits a component
 * and passes another Build method as its ChildContent RenderFragment, so rendering goes from Field
 * and FieldLabel wrappers down to the actual inputs. Every input receives a Value, a ValueChanged
 * callback that points at a SetNewEntity setter, and a ValueExpression for the same property.
 * BuildAuthenticationFields reads NewEntity.AuthType on each render to decide which extra fields
 * exist. The API key box's masking and its eye icon both follow ShowCreateApiKeyPassword.
 */
using System;
using System.Linq.Expressions;
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.BlazoriseUI;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

public partial class McpServers : VcpCrudPageBase<IMcpServerAppService, McpServerDetailDto, McpServerDto, Guid, McpServerGetListInput, McpServerCreateInput, McpServerUpdateInput>
{
    /// <summary>
    /// Stores the endpoint text on NewEntity so the value is kept between renders of the create
    /// form.
    /// </summary>
    private void SetNewEntityEndpoint(string value)
    {
        NewEntity.Endpoint = value;
    }

    /// <summary>
    /// Emits the localized Headers label, then a Tooltip whose ChildContent is the memo input, so
    /// hovering the input shows the HeadersTooltip text.
    /// </summary>
    private void BuildHeadersFieldContent(RenderTreeBuilder builder)
    {
        // Sequence numbers are hard-coded literals that increase within each builder, which lets
        // the renderer's diff match frames between renders; keep them fixed and unique when
        // editing.
        builder.OpenComponent<FieldLabel>(331);
        builder.AddAttribute(332, "ChildContent", (RenderFragment)BuildHeadersLabelContent);
        builder.CloseComponent();
        builder.OpenComponent<Tooltip>(335);
        builder.AddComponentParameter(336, "Text", L["HeadersTooltip"].Value);
        builder.AddAttribute(337, "ChildContent", (RenderFragment)BuildHeadersInput);
        builder.CloseComponent();
    }

    private void BuildHeadersLabelContent(RenderTreeBuilder builder)
    {
        builder.AddContent(333, L["Headers"].Value);
    }

    private void BuildHeadersInput(RenderTreeBuilder builder)
    {
        // A three-row MemoInput holds the headers as one free-text string, and SetNewEntityHeaders
        // writes edits back.
        builder.OpenComponent<MemoInput>(338);
        builder.AddComponentParameter(339, "Rows", (int?)3);
        builder.AddComponentParameter(340, "Value", NewEntity.Headers);
        builder.AddComponentParameter(341, "ValueChanged", EventCallback.Factory.Create<string>(this, SetNewEntityHeaders));
        // The expression names NewEntity.Headers so the input can be tied to that exact property,
        // for example by validation.
        builder.AddComponentParameter(342, "ValueExpression", (Expression<Func<string>>)(() => NewEntity.Headers));
        builder.CloseComponent();
    }

    private void SetNewEntityHeaders(string value)
    {
        NewEntity.Headers = value;
    }

    /// <summary>
    /// The auth type select is always rendered, and the fields after it depend on the current
    /// AuthType value.
    /// </summary>
    private void BuildAuthenticationFields(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(347);
        builder.AddAttribute(348, "ChildContent", (RenderFragment)BuildAuthTypeFieldContent);
        builder.CloseComponent();
        // ApiKey and Bearer share the single secret field. With Custom selected, three fields
        // appear: the select, the header key and the header value. With None, or any other value,
        // only the select is shown.
        if (NewEntity.AuthType == McpServerAuthType.ApiKey || NewEntity.AuthType == McpServerAuthType.Bearer)
        {
            // Distinct sequence ranges for each branch keep the diff from confusing the API key
            // field with the custom header fields when the type changes.
            builder.OpenComponent<Field>(377);
            builder.AddAttribute(378, "ChildContent", (RenderFragment)BuildApiKeyFieldContent);
            builder.CloseComponent();
        }
        else if (NewEntity.AuthType == McpServerAuthType.Custom)
        {
            builder.OpenComponent<Field>(404);
            builder.AddAttribute(405, "ChildContent", (RenderFragment)BuildAuthHeaderKeyFieldContent);
            builder.CloseComponent();
            builder.OpenComponent<Field>(415);
            builder.AddAttribute(416, "ChildContent", (RenderFragment)BuildAuthHeaderValueFieldContent);
            builder.CloseComponent();
        }
    }

    private void BuildAuthTypeFieldContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(349);
        builder.AddAttribute(350, "ChildContent", (RenderFragment)BuildAuthTypeLabelContent);
        builder.CloseComponent();
        // The Select is generic over McpServerAuthType, so the chosen enum value goes straight to
        // SetNewEntityAuthType without string parsing.
        builder.OpenComponent<Select<McpServerAuthType>>(353);
        builder.AddComponentParameter(354, "Value", NewEntity.AuthType);
        builder.AddComponentParameter(355, "ValueChanged", EventCallback.Factory.Create<McpServerAuthType>(this, SetNewEntityAuthType));
        builder.AddComponentParameter(356, "ValueExpression", (Expression<Func<McpServerAuthType>>)(() => NewEntity.AuthType));
        builder.AddAttribute(357, "ChildContent", (RenderFragment)BuildAuthTypeItems);
        builder.CloseComponent();
    }

    private void BuildAuthTypeLabelContent(RenderTreeBuilder builder)
    {
        builder.AddContent(351, L["AuthType"].Value);
    }

    /// <summary>
    /// Changing AuthType here changes which fields BuildAuthenticationFields emits the next time
    /// the page renders.
    /// </summary>
    private void SetNewEntityAuthType(McpServerAuthType value)
    {
        NewEntity.AuthType = value;
    }

    /// <summary>
    /// Offers four options in a fixed order, and each label is looked up under the key "AuthType:"
    /// plus the member name.
    /// </summary>
    private void BuildAuthTypeItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SelectItem<McpServerAuthType>>(358);
        builder.AddComponentParameter(359, "Value", McpServerAuthType.None);
        builder.AddAttribute(360, "ChildContent", (RenderFragment)(itemBuilder => itemBuilder.AddContent(361, L["AuthType:None"].Value)));
        builder.CloseComponent();

        builder.OpenComponent<SelectItem<McpServerAuthType>>(363);
        builder.AddComponentParameter(364, "Value", McpServerAuthType.ApiKey);
        builder.AddAttribute(365, "ChildContent", (RenderFragment)(itemBuilder => itemBuilder.AddContent(366, L["AuthType:ApiKey"].Value)));
        builder.CloseComponent();

        builder.OpenComponent<SelectItem<McpServerAuthType>>(368);
        builder.AddComponentParameter(369, "Value", McpServerAuthType.Bearer);
        builder.AddAttribute(370, "ChildContent", (RenderFragment)(itemBuilder => itemBuilder.AddContent(371, L["AuthType:Bearer"].Value)));
        builder.CloseComponent();

        builder.OpenComponent<SelectItem<McpServerAuthType>>(373);
        builder.AddComponentParameter(374, "Value", McpServerAuthType.Custom);
        builder.AddAttribute(375, "ChildContent", (RenderFragment)(itemBuilder => itemBuilder.AddContent(376, L["AuthType:Custom"].Value)));
        builder.CloseComponent();
    }

    private void BuildApiKeyFieldContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(379);
        builder.AddAttribute(380, "ChildContent", (RenderFragment)BuildApiKeyLabelContent);
        builder.CloseComponent();
        // Addons groups the input and the toggle button side by side: the Body addon holds the
        // text box and the End addon holds the button.
        builder.OpenComponent<Addons>(383);
        builder.AddAttribute(384, "ChildContent", (RenderFragment)BuildApiKeyAddons);
        builder.CloseComponent();
    }

    private void BuildApiKeyLabelContent(RenderTreeBuilder builder)
    {
        builder.AddContent(381, L["ApiKey"].Value);
    }

    private void BuildApiKeyAddons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Addon>(385);
        builder.AddComponentParameter(386, "AddonType", AddonType.Body);
        builder.AddAttribute(387, "ChildContent", (RenderFragment)BuildApiKeyInput);
        builder.CloseComponent();
        builder.OpenComponent<Addon>(394);
        builder.AddComponentParameter(395, "AddonType", AddonType.End);
        builder.AddAttribute(396, "ChildContent", (RenderFragment)BuildApiKeyToggleButton);
        builder.CloseComponent();
    }

    private void BuildApiKeyInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TextInput>(388);
        // When ShowCreateApiKeyPassword is false, the Password role masks the key; when it is
        // true, the key shows as plain text.
        builder.AddComponentParameter(389, "Role", ShowCreateApiKeyPassword ? TextRole.Text : TextRole.Password);
        builder.AddComponentParameter(390, "Value", NewEntity.ApiKey);
        builder.AddComponentParameter(391, "ValueChanged", EventCallback.Factory.Create<string>(this, SetNewEntityApiKey));
        builder.AddComponentParameter(392, "ValueExpression", (Expression<Func<string>>)(() => NewEntity.ApiKey));
        builder.CloseComponent();
    }

    private void SetNewEntityApiKey(string value)
    {
        NewEntity.ApiKey = value;
    }

    /// <summary>
    /// Clicking runs ToggleCreateApiKeyPasswordVisibility, which controls both the input role and
    /// this icon.
    /// </summary>
    private void BuildApiKeyToggleButton(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(397);
        builder.AddComponentParameter(398, "Color", Color.Secondary);
        builder.AddComponentParameter(399, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleCreateApiKeyPasswordVisibility));
        // The type is set to Button so that a click only toggles visibility and does not act as a
        // submit button.
        builder.AddComponentParameter(400, "Type", ButtonType.Button);
        builder.AddAttribute(401, "ChildContent", (RenderFragment)(iconBuilder =>
        {
            iconBuilder.OpenComponent<Icon>(402);
            // Shows EyeSlash while the key is visible and Eye while it is masked, keeping the icon
            // in step with the input role.
            iconBuilder.AddComponentParameter(403, "Name", (object)(ShowCreateApiKeyPassword ? IconName.EyeSlash : IconName.Eye));
            iconBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
