/*
 * Builds part of the workspace edit form by hand with RenderTreeBuilder: the description label,
 * the active flag, and the provider settings block with provider, base URL, model, API key,
 * temperature and system prompt fields. The render methods hand each other to Blazorise components
 * as RenderFragment child content, so the nesting of the markup follows the call chain, for
 * example RenderProviderSettings to Validation to Field to FieldLabel plus input. Each input reads
 * its value from EditingEntity, and its ValueChanged callback writes back to the same object
 * through a small setter. IsProviderFieldDisabled decides both whether inputs are disabled and
 * whether the provider and model validators apply.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.Vcp.BlazoriseUI;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces
{
    public partial class Workspaces : VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
    {
        /// <summary>
        /// Passed elsewhere as a RenderFragment, so it only emits the localized text. The fixed
        /// sequence number lets Blazor's diff match this frame across renders.
        /// </summary>
        private void RenderDescriptionLabel(RenderTreeBuilder builder)
        {
            builder.AddContent(640, L["Description"].Value);
        }

        /// <summary>
        /// Target of the description input's ValueChanged callback. Writing straight to
        /// EditingEntity is what makes the binding two-way.
        /// </summary>
        private void SetDescription(string value)
        {
            EditingEntity.Description = value;
        }

        /// <summary>
        /// Binds the checkbox by hand: Value pushes the current flag in, and ValueChanged sends
        /// edits to SetIsActive. ValueExpression names the bound property so validation can attach
        /// to it.
        /// </summary>
        private void RenderIsActiveCheck(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Check<bool>>(651);
            builder.AddComponentParameter(652, "Value", EditingEntity.IsActive);
            builder.AddComponentParameter(653, "ValueChanged", EventCallback.Factory.Create<bool>(this, SetIsActive));
            builder.AddComponentParameter(654, "ValueExpression", (Expression<Func<bool>>)(() => EditingEntity.IsActive));
            builder.AddAttribute(655, "ChildContent", (RenderFragment)RenderIsActiveLabel);
            builder.CloseComponent();
        }

        private void SetIsActive(bool value)
        {
            EditingEntity.IsActive = value;
        }

        private void RenderIsActiveLabel(RenderTreeBuilder builder)
        {
            builder.AddContent(656, L["IsActive"].Value);
        }

        /// <summary>
        /// Emits the provider section in a fixed order: an optional override check, an info alert,
        /// four validated connection fields, a divider, then temperature and system prompt.
        /// </summary>
        private void RenderProviderSettings(RenderTreeBuilder builder)
        {
            // The null-conditional plus "== true" means a missing EditingEntityDto hides the
            // override check instead of throwing.
            if (EditingEntityDto?.IsSystem == true)
            {
                builder.OpenComponent<Field>(661);
                builder.AddAttribute(662, "ChildContent", (RenderFragment)RenderOverrideSystemConfigurationCheck);
                builder.CloseComponent();
            }

            builder.OpenComponent<Alert>(668);
            builder.AddComponentParameter(669, "Color", Color.Info);
            builder.AddComponentParameter(670, "Visible", true);
            builder.AddAttribute(671, "ChildContent", (RenderFragment)RenderProviderTooltip);
            builder.CloseComponent();

            // One localizer delegate is built per render and shared by every Validation below, so
            // all their messages go through LH.Localize.
            var messageLocalizer = new Func<string, IEnumerable<string>, string>(LH.Localize);
            // Chosen once and applied only to the provider and model fields. When those fields are
            // disabled, ValidationRule.None keeps an empty value from blocking the form; otherwise
            // ValidationRule.IsNotEmpty makes them required.
            Action<ValidatorEventArgs> providerFieldValidator = IsProviderFieldDisabled ? ValidationRule.None : ValidationRule.IsNotEmpty;

            // Whitespace only; it keeps the spacing between sibling components in the output.
            builder.AddMarkupContent(675, "\r\n                                ");
            builder.OpenComponent<Validation>(676);
            builder.AddComponentParameter(677, "MessageLocalizer", messageLocalizer);
            builder.AddComponentParameter(678, "Validator", providerFieldValidator);
            builder.AddAttribute(679, "ChildContent", (RenderFragment)RenderProviderField);
            builder.CloseComponent();

            // No Validator is passed here, so the base URL gets no rule from this method, unlike
            // the provider and model fields.
            builder.AddMarkupContent(705, "\r\n                                ");
            builder.OpenComponent<Validation>(706);
            builder.AddComponentParameter(707, "MessageLocalizer", messageLocalizer);
            builder.AddAttribute(708, "ChildContent", (RenderFragment)RenderApiBaseUrlField);
            builder.CloseComponent();

            builder.AddMarkupContent(722, "\r\n                                ");
            builder.OpenComponent<Validation>(723);
            builder.AddComponentParameter(724, "MessageLocalizer", messageLocalizer);
            builder.AddComponentParameter(725, "Validator", providerFieldValidator);
            builder.AddAttribute(726, "ChildContent", (RenderFragment)RenderModelField);
            builder.CloseComponent();

            builder.AddMarkupContent(742, "\r\n                                ");
            // The API key, temperature and system prompt fields come from Build methods. Like the
            // base URL, they get the localizer but no validator from here.
            builder.OpenComponent<Validation>(743);
            builder.AddComponentParameter(744, "MessageLocalizer", messageLocalizer);
            builder.AddAttribute(745, "ChildContent", (RenderFragment)BuildApiKeyField);
            builder.CloseComponent();

            builder.AddMarkupContent(787, "\r\n                                ");
            builder.OpenComponent<Divider>(788);
            builder.CloseComponent();

            builder.AddMarkupContent(789, "\r\n                                ");
            builder.OpenComponent<Validation>(790);
            builder.AddComponentParameter(791, "MessageLocalizer", messageLocalizer);
            builder.AddAttribute(792, "ChildContent", (RenderFragment)BuildTemperatureField);
            builder.CloseComponent();

            builder.AddMarkupContent(807, "\r\n                                ");
            builder.OpenComponent<Validation>(808);
            builder.AddComponentParameter(809, "MessageLocalizer", messageLocalizer);
            builder.AddAttribute(810, "ChildContent", (RenderFragment)BuildSystemPromptField);
            builder.CloseComponent();
        }

        /// <summary>
        /// Unlike IsActive, this check passes no ValueExpression, and its changes go to
        /// OnOverrideSystemConfigurationChanged rather than a plain setter. The label is an inline
        /// lambda because it is used only here.
        /// </summary>
        private void RenderOverrideSystemConfigurationCheck(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Check<bool>>(663);
            builder.AddComponentParameter(664, "Value", EditingEntity.OverrideSystemConfiguration);
            builder.AddComponentParameter(665, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnOverrideSystemConfigurationChanged));
            builder.AddAttribute(666, "ChildContent", (RenderFragment)(labelBuilder =>
            {
                labelBuilder.AddContent(667, L["OverrideSystemConfiguration"].Value);
            }));
            builder.CloseComponent();
        }

        private void RenderProviderTooltip(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AlertMessage>(672);
            builder.AddAttribute(673, "ChildContent", (RenderFragment)(messageBuilder =>
            {
                messageBuilder.AddContent(674, L["ProviderTooltip"].Value);
            }));
            builder.CloseComponent();
        }

        private void RenderProviderField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Field>(680);
            builder.AddAttribute(681, "ChildContent", (RenderFragment)RenderProviderFieldContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// The label and the select are siblings inside the Field. The Feedback fragment supplies
        /// the message the surrounding Validation shows when IsNotEmpty fails.
        /// </summary>
        private void RenderProviderFieldContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FieldLabel>(682);
            builder.AddAttribute(683, "ChildContent", (RenderFragment)RenderProviderLabel);
            builder.CloseComponent();
            builder.AddMarkupContent(685, "\r\n                                        ");
            builder.OpenComponent<Select<string>>(686);
            // Uses the same flag as the validator choice, so a disabled select is never also
            // required.
            builder.AddComponentParameter(687, "Disabled", IsProviderFieldDisabled);
            builder.AddComponentParameter(688, "Value", EditingEntity.Provider);
            builder.AddComponentParameter(689, "ValueChanged", EventCallback.Factory.Create<string>(this, SetProvider));
            builder.AddComponentParameter(690, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.Provider));
            builder.AddAttribute(691, "ChildContent", (RenderFragment)RenderProviderSelectItems);
            builder.AddAttribute(701, "Feedback", (RenderFragment)RenderProviderFeedback);
            builder.CloseComponent();
        }

        private void RenderProviderLabel(RenderTreeBuilder builder)
        {
            builder.AddContent(684, L["Provider"].Value);
        }

        private void SetProvider(string value)
        {
            EditingEntity.Provider = value;
        }

        private void RenderProviderSelectItems(RenderTreeBuilder builder)
        {
            // A disabled placeholder whose value is the empty string. While Provider is empty it
            // shows as the current choice, but the user can't pick it again, so once a real
            // provider is chosen the required check can only pass.
            builder.OpenComponent<SelectItem<string>>(692);
            builder.AddComponentParameter(693, "Disabled", true);
            builder.AddComponentParameter(694, "Value", string.Empty);
            builder.AddAttribute(695, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.AddContent(696, L["Provider"].Value);
            }));
            builder.CloseComponent();

            // One item per ProvidersData entry, with the value stored and DisplayName shown. All
            // iterations reuse sequence numbers 697 to 700, which Blazor allows inside a loop.
            foreach (var provider in ProvidersData)
            {
                builder.OpenComponent<SelectItem<string>>(697);
                builder.AddComponentParameter(698, "Value", provider.Provider);
                // The foreach variable is fresh on each pass, so every lambda shows its own
                // provider's DisplayName and not the last one's.
                builder.AddAttribute(699, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.AddContent(700, provider.DisplayName);
                }));
                builder.CloseComponent();
            }
        }

        private void RenderProviderFeedback(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ValidationError>(702);
            builder.AddAttribute(703, "ChildContent", (RenderFragment)(errorBuilder =>
            {
                // Formats the required message with the localized field name, so "{0}" becomes the
                // translated word for Provider.
                errorBuilder.AddContent(704, L["The {0} field is required.", L["Provider"]].Value);
            }));
            builder.CloseComponent();
        }

        private void RenderApiBaseUrlField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Field>(709);
            builder.AddAttribute(710, "ChildContent", (RenderFragment)RenderApiBaseUrlFieldContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Same structure as the provider field, except that error feedback comes from the shared
        /// BuildValidationErrorFeedback instead of a fixed "required" message.
        /// </summary>
        private void RenderApiBaseUrlFieldContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FieldLabel>(711);
            builder.AddAttribute(712, "ChildContent", (RenderFragment)RenderApiBaseUrlLabel);
            builder.CloseComponent();
            builder.AddMarkupContent(714, "\r\n                                        ");
            builder.OpenComponent<TextInput>(715);
            // Disabled together with the provider select, so all connection settings are locked or
            // unlocked as a group.
            builder.AddComponentParameter(716, "Disabled", IsProviderFieldDisabled);
            builder.AddComponentParameter(717, "Value", EditingEntity.ApiBaseUrl);
            builder.AddComponentParameter(718, "ValueChanged", EventCallback.Factory.Create<string>(this, SetApiBaseUrl));
            builder.AddComponentParameter(719, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.ApiBaseUrl));
            builder.AddAttribute(720, "Feedback", (RenderFragment)BuildValidationErrorFeedback);
            builder.CloseComponent();
        }

        private void RenderApiBaseUrlLabel(RenderTreeBuilder builder)
        {
            builder.AddContent(713, L["ApiBaseUrl"].Value);
        }

        private void SetApiBaseUrl(string value)
        {
            EditingEntity.ApiBaseUrl = value;
        }

        /// <summary>
        /// Wraps the model input in a Field. Its Validation parent in RenderProviderSettings
        /// applies the same conditional required rule as the provider.
        /// </summary>
        private void RenderModelField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Field>(727);
            builder.AddAttribute(728, "ChildContent", (RenderFragment)BuildModelNameFieldContent);
            builder.CloseComponent();
        }
    }
}
