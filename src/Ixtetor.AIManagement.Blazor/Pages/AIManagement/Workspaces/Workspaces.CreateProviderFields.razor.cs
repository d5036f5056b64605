/*
 * Builds, with RenderTreeBuilder calls, the create-form inputs of the workspace page's AI provider
 * tab: API base URL, model name, API key and the temperature field wrapper, all bound to
 * NewEntity. Each field has the same shape: an outer method opens a Blazorise Field, a content
 * method adds a FieldLabel and the input, a label method writes the localized caption, and a
 * setter copies the typed value back onto NewEntity. The API key input is split into addons so
 * that copy and show/hide buttons sit beside it, and ShowCreateApiKeyPassword decides whether the
 * key is masked. The tab panel builder also passes the content methods straight to
 * BuildValidatedField, which supplies its own Field and, where asked, a Validation wrapper.
 */
using System;
using System.Linq.Expressions;
using Blazorise;
using Blazorise.DataGrid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.AIManagement.Blazor;
using Ixtetor.Vcp.BlazoriseUI;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Authorization;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces
{
    public partial class Workspaces : VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
    {
        /// <summary>
        /// Wraps the base URL label and input in a Field. The numbers from 264 up are this field's
        /// fixed sequence numbers, which Blazor's diff uses to match frames between renders, so
        /// they must stay constant.
        /// </summary>
        private void RenderCreateApiBaseUrlField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Field>(264);
            builder.AddAttribute(265, "ChildContent", new RenderFragment(RenderCreateApiBaseUrlFieldContent));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the label, then the input; the whitespace markup only keeps the spacing between
        /// them. Value, ValueChanged and ValueExpression together form the two-way binding, and
        /// ValueExpression is what lets an enclosing Validations locate NewEntity.ApiBaseUrl.
        /// </summary>
        private void RenderCreateApiBaseUrlFieldContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FieldLabel>(266);
            builder.AddAttribute(267, "ChildContent", new RenderFragment(RenderCreateApiBaseUrlLabel));
            builder.CloseComponent();
            builder.AddMarkupContent(269, "\r\n                                        ");
            builder.OpenComponent<TextInput>(270);
            builder.AddComponentParameter(271, "Value", NewEntity.ApiBaseUrl);
            builder.AddComponentParameter(272, "ValueChanged", EventCallback.Factory.Create<string>(this, SetCreateApiBaseUrl));
            builder.AddComponentParameter(273, "ValueExpression", (Expression<Func<string>>)(() => NewEntity.ApiBaseUrl));
            // The feedback slot holds an empty ValidationError, so any message comes from the
            // validation around the field and not from text written here.
            builder.AddAttribute(274, "Feedback", new RenderFragment(BuildValidationErrorFeedback));
            builder.CloseComponent();
        }

        private void RenderCreateApiBaseUrlLabel(RenderTreeBuilder builder)
        {
            builder.AddContent(268, L["ApiBaseUrl"].Value);
        }

        /// <summary>
        /// Runs through ValueChanged on each edit and stores the string as typed, with no trimming
        /// or checks, so clearing the input leaves an empty string on NewEntity.
        /// </summary>
        private void SetCreateApiBaseUrl(string value)
        {
            NewEntity.ApiBaseUrl = value;
        }

        private void RenderCreateModelNameField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Field>(281);
            builder.AddAttribute(282, "ChildContent", new RenderFragment(RenderCreateModelNameFieldContent));
            builder.CloseComponent();
        }

        private void RenderCreateModelNameFieldContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FieldLabel>(283);
            builder.AddAttribute(284, "ChildContent", new RenderFragment(RenderCreateModelNameLabel));
            builder.CloseComponent();
            builder.AddMarkupContent(286, "\r\n                                        ");
            builder.OpenComponent<TextInput>(287);
            builder.AddComponentParameter(288, "Value", NewEntity.ModelName);
            builder.AddComponentParameter(289, "ValueChanged", EventCallback.Factory.Create<string>(this, SetCreateModelName));
            builder.AddComponentParameter(290, "ValueExpression", (Expression<Func<string>>)(() => NewEntity.ModelName));
            // Unlike the base URL, the model name carries its own required-field message, because
            // the tab panel wraps this content in a Validation using ValidationRule.IsNotEmpty; an
            // empty model name fails that rule and shows this text.
            builder.AddAttribute(291, "Feedback", new RenderFragment(RenderCreateModelNameFeedback));
            builder.CloseComponent();
        }

        private void RenderCreateModelNameLabel(RenderTreeBuilder builder)
        {
            builder.AddContent(285, L["ModelName"].Value);
        }

        private void SetCreateModelName(string value)
        {
            NewEntity.ModelName = value;
        }

        /// <summary>
        /// Fills the localized required-field template with the localized field name, so the
        /// sentence names ModelName in the current culture.
        /// </summary>
        private void RenderCreateModelNameFeedback(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidationError>(292);
            builder.AddAttribute(293, "ChildContent", new RenderFragment(errorBuilder =>
            {
                errorBuilder.AddContent(294, L["The {0} field is required.", L["ModelName"]].Value);
            }));
            builder.CloseComponent();
        }

        private void RenderCreateApiKeyField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Field>(299);
            builder.AddAttribute(300, "ChildContent", new RenderFragment(RenderCreateApiKeyFieldContent));
            builder.CloseComponent();
        }

        /// <summary>
        /// The key input and its buttons go inside one Addons group, so they render as a single
        /// joined control under the label.
        /// </summary>
        private void RenderCreateApiKeyFieldContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FieldLabel>(301);
            builder.AddAttribute(302, "ChildContent", new RenderFragment(RenderCreateApiKeyLabel));
            builder.CloseComponent();
            builder.AddMarkupContent(304, "\r\n                                        ");
            builder.OpenComponent<Addons>(305);
            builder.AddAttribute(306, "ChildContent", new RenderFragment(RenderCreateApiKeyAddons));
            builder.CloseComponent();
        }

        private void RenderCreateApiKeyLabel(RenderTreeBuilder builder)
        {
            builder.AddContent(303, L["ApiKey"].Value);
        }

        /// <summary>
        /// The input is always the first addon. The copy button is added only while
        /// NewEntity.ApiKey has text, so an empty key offers nothing to copy, and the show/hide
        /// button always comes last. Each addon has its own sequence block (307, 317, 327), so when
        /// the copy button appears or disappears between renders, the other addons keep their
        /// numbers.
        /// </summary>
        private void RenderCreateApiKeyAddons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Addon>(307);
            builder.AddComponentParameter(308, "AddonType", AddonType.Start);
            builder.AddAttribute(309, "ChildContent", new RenderFragment(RenderCreateApiKeyInput));
            builder.CloseComponent();
            if (!string.IsNullOrEmpty(NewEntity.ApiKey))
            {
                builder.OpenComponent<Addon>(317);
                builder.AddComponentParameter(318, "AddonType", AddonType.End);
                builder.AddAttribute(319, "ChildContent", new RenderFragment(RenderCreateApiKeyCopyButton));
                builder.CloseComponent();
            }
            builder.OpenComponent<Addon>(327);
            builder.AddComponentParameter(328, "AddonType", AddonType.End);
            builder.AddAttribute(329, "ChildContent", new RenderFragment(RenderCreateApiKeyVisibilityButton));
            builder.CloseComponent();
        }

        /// <summary>
        /// Role switches between Text and Password on ShowCreateApiKeyPassword, so the same input
        /// shows or masks the key without losing its value.
        /// </summary>
        private void RenderCreateApiKeyInput(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TextInput>(310);
            builder.AddComponentParameter(311, "Role", ShowCreateApiKeyPassword ? TextRole.Text : TextRole.Password);
            builder.AddComponentParameter(312, "Value", NewEntity.ApiKey);
            builder.AddComponentParameter(313, "ValueChanged", EventCallback.Factory.Create<string>(this, SetCreateApiKey));
            builder.AddComponentParameter(314, "ValueExpression", (Expression<Func<string>>)(() => NewEntity.ApiKey));
            builder.AddAttribute(315, "Feedback", new RenderFragment(BuildValidationErrorFeedback));
            builder.CloseComponent();
        }

        private void SetCreateApiKey(string value)
        {
            NewEntity.ApiKey = value;
        }

        /// <summary>
        /// ButtonType.Button keeps the click from submitting the surrounding form; the click runs
        /// CopyCreateApiKeyToClipboardAsync.
        /// </summary>
        private void RenderCreateApiKeyCopyButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Button>(320);
            builder.AddComponentParameter(321, "Color", Color.Primary);
            builder.AddComponentParameter(322, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CopyCreateApiKeyToClipboardAsync));
            builder.AddComponentParameter(323, "Type", ButtonType.Button);
            builder.AddAttribute(324, "ChildContent", new RenderFragment(iconBuilder =>
            {
                iconBuilder.OpenComponent<Icon>(325);
                iconBuilder.AddComponentParameter(326, "Name", (object)IconName.Copy);
                iconBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The icon follows the current state: while the key is shown it is EyeSlash, otherwise
        /// Eye. A click runs ToggleCreateApiKeyPasswordVisibility, and the next render changes both
        /// this icon and the input's role.
        /// </summary>
        private void RenderCreateApiKeyVisibilityButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Button>(330);
            builder.AddComponentParameter(331, "Color", Color.Secondary);
            builder.AddComponentParameter(332, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleCreateApiKeyPasswordVisibility));
            builder.AddComponentParameter(333, "Type", ButtonType.Button);
            builder.AddAttribute(334, "ChildContent", new RenderFragment(iconBuilder =>
            {
                iconBuilder.OpenComponent<Icon>(335);
                iconBuilder.AddComponentParameter(336, "Name", (object)(ShowCreateApiKeyPassword ? IconName.EyeSlash : IconName.Eye));
                iconBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Supplies only the Field wrapper for the temperature input; the label and input come from
        /// RenderNewTemperatureFieldContent, and the tab panel calls this method directly instead
        /// of going through BuildValidatedField.
        /// </summary>
        private void RenderNewTemperatureField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Field>(343);
            builder.AddAttribute(344, "ChildContent", new RenderFragment(RenderNewTemperatureFieldContent));
            builder.CloseComponent();
        }
    }
}
