/*
 * Builds the edit-form fields for model name, API key, temperature and system prompt by hand with
 * RenderTreeBuilder, as part of the Workspaces CRUD page. Each field is a Field component whose
 * content comes from a chain of small builder methods, each handing the next one to the renderer
 * as a RenderFragment. Inputs show values from EditingEntity and write changes back to it through
 * setter callbacks. The model name and API key controls are disabled whenever
 * IsProviderFieldDisabled is true, and the API key input and its eye icon also follow
 * ShowEditApiKeyPassword.
 */
using Ixtetor.AIManagement.Workspaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Linq.Expressions;
using Blazorise;
using Blazorise.DataGrid;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.AspNetCore.Components.Web.Theming;
using Ixtetor.Vcp.UI.Navigation;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.Authorization;
using Ixtetor.AIManagement;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces;

public partial class Workspaces : VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
{
    private void BuildModelNameFieldContent(RenderTreeBuilder builder)
    {
        // Every sequence number here is a fixed constant per call site, so the renderer can match
        // frames between renders; reusing or reordering them would make diffs treat components as
        // different ones.
        builder.OpenComponent<FieldLabel>(729);
        builder.AddAttribute(730, "ChildContent", (RenderFragment)BuildModelNameLabel);
        builder.CloseComponent();
        // Inserts only the whitespace that separates the label from the input.
        builder.AddMarkupContent(732, "\r\n                                        ");
        builder.OpenComponent<TextInput>(733);
        builder.AddComponentParameter(734, "Disabled", IsProviderFieldDisabled);
        builder.AddComponentParameter(735, "Value", EditingEntity.ModelName);
        // Typing raises ValueChanged, which calls SetModelName and so writes straight into
        // EditingEntity; the next render then reads the new value back through the Value
        // parameter.
        builder.AddComponentParameter(736, "ValueChanged", EventCallback.Factory.Create<string>(this, SetModelName));
        // Points at the same EditingEntity property, so the form's validation can attach its
        // messages to this input.
        builder.AddComponentParameter(737, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.ModelName));
        builder.AddAttribute(738, "Feedback", (RenderFragment)BuildModelNameFeedback);
        builder.CloseComponent();
    }

    private void BuildModelNameLabel(RenderTreeBuilder builder)
    {
        builder.AddContent(731, L["ModelName"].Value);
    }

    /// <summary>
    /// Only assigns the value; it does not trim it or check it.
    /// </summary>
    private void SetModelName(string value)
    {
        EditingEntity.ModelName = value;
    }

    private void BuildModelNameFeedback(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ValidationError>(739);
        builder.AddAttribute(740, "ChildContent", (RenderFragment)(content =>
        {
            // The localizer fills {0} with the localized ModelName text, so the required-field
            // message always names the field in the current language.
            content.AddContent(741, L["The {0} field is required.", L["ModelName"]].Value);
        }));
        builder.CloseComponent();
    }

    private void BuildApiKeyField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(746);
        builder.AddAttribute(747, "ChildContent", (RenderFragment)BuildApiKeyFieldContent);
        builder.CloseComponent();
    }

    private void BuildApiKeyFieldContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(748);
        builder.AddAttribute(749, "ChildContent", (RenderFragment)BuildApiKeyLabel);
        builder.CloseComponent();
        builder.AddMarkupContent(751, "\r\n                                        ");
        builder.OpenComponent<Addons>(752);
        builder.AddAttribute(753, "ChildContent", (RenderFragment)BuildApiKeyAddons);
        builder.CloseComponent();
    }

    private void BuildApiKeyLabel(RenderTreeBuilder builder)
    {
        builder.AddContent(750, L["ApiKey"].Value);
    }

    /// <summary>
    /// Lays out the input as the body addon, with up to two end addons after it: copy, then
    /// visibility toggle.
    /// </summary>
    private void BuildApiKeyAddons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Addon>(754);
        builder.AddComponentParameter(755, "AddonType", AddonType.Body);
        builder.AddAttribute(756, "ChildContent", (RenderFragment)BuildApiKeyInput);
        builder.CloseComponent();
        // The copy button is rendered only when a key is present, so an empty or null ApiKey
        // leaves just the input and the toggle; it has its own sequence numbers so the diff can
        // tell when it appears or disappears.
        if (!string.IsNullOrEmpty(EditingEntity.ApiKey))
        {
            builder.OpenComponent<Addon>(765);
            builder.AddComponentParameter(766, "AddonType", AddonType.End);
            builder.AddAttribute(767, "ChildContent", (RenderFragment)BuildCopyApiKeyButton);
            builder.CloseComponent();
        }
        builder.OpenComponent<Addon>(776);
        builder.AddComponentParameter(777, "AddonType", AddonType.End);
        builder.AddAttribute(778, "ChildContent", (RenderFragment)BuildToggleApiKeyVisibilityButton);
        builder.CloseComponent();
    }

    private void BuildApiKeyInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TextInput>(757);
        // Shows the key in plain text only while ShowEditApiKeyPassword is true and masks it
        // otherwise; the toggle button flips that flag.
        builder.AddComponentParameter(758, "Role", ShowEditApiKeyPassword ? TextRole.Text : TextRole.Password);
        builder.AddComponentParameter(759, "Disabled", IsProviderFieldDisabled);
        builder.AddComponentParameter(760, "Value", EditingEntity.ApiKey);
        builder.AddComponentParameter(761, "ValueChanged", EventCallback.Factory.Create<string>(this, SetApiKey));
        builder.AddComponentParameter(762, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.ApiKey));
        // Uses the shared validation feedback builder rather than a fixed required message like
        // the model name field.
        builder.AddAttribute(763, "Feedback", (RenderFragment)BuildValidationErrorFeedback);
        builder.CloseComponent();
    }

    private void SetApiKey(string value)
    {
        EditingEntity.ApiKey = value;
    }

    private void BuildCopyApiKeyButton(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(768);
        builder.AddComponentParameter(769, "Color", Color.Primary);
        // Type Button stops the click from submitting the surrounding form; the click only runs
        // the clipboard copy handler.
        builder.AddComponentParameter(770, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CopyEditApiKeyToClipboardAsync));
        builder.AddComponentParameter(771, "Type", ButtonType.Button);
        builder.AddComponentParameter(772, "Disabled", IsProviderFieldDisabled);
        builder.AddAttribute(773, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Icon>(774);
            content.AddComponentParameter(775, "Name", IconName.Copy);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildToggleApiKeyVisibilityButton(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(779);
        builder.AddComponentParameter(780, "Color", Color.Secondary);
        // Rendered in every case, whether or not a key has been entered.
        builder.AddComponentParameter(781, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEditApiKeyPasswordVisibility));
        builder.AddComponentParameter(782, "Type", ButtonType.Button);
        builder.AddComponentParameter(783, "Disabled", IsProviderFieldDisabled);
        builder.AddAttribute(784, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Icon>(785);
            // The icon follows the current state: a slashed eye while the key is visible, an open
            // eye while it is masked.
            content.AddComponentParameter(786, "Name", ShowEditApiKeyPassword ? IconName.EyeSlash : IconName.Eye);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildTemperatureField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(793);
        builder.AddAttribute(794, "ChildContent", (RenderFragment)BuildTemperatureFieldContent);
        builder.CloseComponent();
    }

    private void BuildTemperatureFieldContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(795);
        builder.AddAttribute(796, "ChildContent", (RenderFragment)BuildTemperatureLabel);
        builder.CloseComponent();
        builder.AddMarkupContent(798, "\r\n                                        ");
        // Typed as float?, so clearing the box stores null in EditingEntity.Temperature instead of
        // zero; this input is not disabled by IsProviderFieldDisabled.
        builder.OpenComponent<NumericInput<float?>>(799);
        builder.AddComponentParameter(800, "Decimals", 2);
        // Spin steps move the value by 0.1 and it displays with two decimals, for example 0.70
        // stepped up gives 0.80.
        builder.AddComponentParameter(801, "Step", (decimal?)0.1m);
        builder.AddComponentParameter(802, "Value", EditingEntity.Temperature);
        builder.AddComponentParameter(803, "ValueChanged", EventCallback.Factory.Create<float?>(this, SetTemperature));
        builder.AddComponentParameter(804, "ValueExpression", (Expression<Func<float?>>)(() => EditingEntity.Temperature));
        builder.AddAttribute(805, "Feedback", (RenderFragment)BuildValidationErrorFeedback);
        builder.CloseComponent();
    }

    private void BuildTemperatureLabel(RenderTreeBuilder builder)
    {
        builder.AddContent(797, L["Temperature"].Value);
    }

    private void SetTemperature(float? value)
    {
        EditingEntity.Temperature = value;
    }

    private void BuildSystemPromptField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(811);
        // Unlike the other fields, the content of this one comes from
        // RenderSystemPromptFieldContent.
        builder.AddAttribute(812, "ChildContent", (RenderFragment)RenderSystemPromptFieldContent);
        builder.CloseComponent();
    }
}
