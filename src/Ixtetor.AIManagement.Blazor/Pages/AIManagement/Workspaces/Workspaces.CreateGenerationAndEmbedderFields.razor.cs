/*
 * Builds, by hand with RenderTreeBuilder, the create-form fields for a workspace's temperature,
 * system prompt and embedder settings, each bound two-way to a property of NewEntity. Every field
 * follows one pattern: a render method opens a Field (or Validation) wrapper whose ChildContent
 * delegate renders a FieldLabel with text from L and an input whose Value, ValueChanged setter and
 * ValueExpression all point at the same NewEntity property. RenderNewEmbedderSettings heads the
 * embedder group: an info Alert, then four Validation wrappers sharing LH.Localize for messages.
 * The provider select lists an empty placeholder followed by one option per EmbedderProvidersData
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Blazorise;
using Blazorise.DataGrid;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Ixtetor.Vcp.ObjectMapping;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.AspNetCore.Components.Web;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces;

public partial class Workspaces : VcpCrudPageBase<
        IWorkspaceAppService,
        WorkspaceDetailDto,
        WorkspaceDto,
        Guid,
        WorkspaceGetListInput,
        WorkspaceCreateInput,
        WorkspaceUpdateInput>
{
    /// <summary>
    /// Renders the inside of the temperature field and is handed to an outer wrapper as a delegate.
    /// The numeric input shows two decimals and each step changes the value by 0.1, for example 0.7
    /// to 0.8.
    /// </summary>
    private void RenderNewTemperatureFieldContent(RenderTreeBuilder builder)
    {
        // The integer arguments are render-tree sequence numbers that Blazor uses when diffing
        // renders, so each call site keeps its own fixed number and edits should not renumber
        // existing ones.
        builder.OpenComponent<FieldLabel>(345);
        builder.AddAttribute(346, "ChildContent", (RenderFragment)RenderNewTemperatureLabel);
        builder.CloseComponent();
        builder.OpenComponent<NumericInput<float?>>(349);
        builder.AddComponentParameter(350, "Decimals", 2);
        builder.AddComponentParameter(351, "Step", (decimal?)0.1m);
        builder.AddComponentParameter(352, "Value", NewEntity.Temperature);
        // ValueChanged writes back through SetNewTemperature. ValueExpression names the same
        // property so validation can link messages to it, so both must refer to
        // NewEntity.Temperature.
        builder.AddComponentParameter(353, "ValueChanged", EventCallback.Factory.Create<float?>(this, SetNewTemperature));
        builder.AddComponentParameter(354, "ValueExpression", (Expression<Func<float?>>)(() => NewEntity.Temperature));
        // The Feedback slot shows this input's validation errors through the shared
        // BuildValidationErrorFeedback fragment.
        builder.AddAttribute(355, "Feedback", (RenderFragment)BuildValidationErrorFeedback);
        builder.CloseComponent();
    }

    private void RenderNewTemperatureLabel(RenderTreeBuilder builder)
    {
        builder.AddContent(347, L["Temperature"].Value);
    }

    /// <summary>
    /// Setter for the two-way binding. Because the callback was created with this as receiver, the
    /// page re-renders after it runs, so assigning the property is enough.
    /// </summary>
    private void SetNewTemperature(float? value)
    {
        NewEntity.Temperature = value;
    }

    private void RenderNewSystemPromptField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(361);
        builder.AddAttribute(362, "ChildContent", (RenderFragment)RenderNewSystemPromptFieldContent);
        builder.CloseComponent();
    }

    private void RenderNewSystemPromptFieldContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(363);
        builder.AddAttribute(364, "ChildContent", (RenderFragment)RenderNewSystemPromptLabel);
        builder.CloseComponent();
        builder.OpenComponent<MemoInput>(367);
        // A five-row multiline box, since a system prompt is usually longer than one line.
        builder.AddComponentParameter(368, "Rows", (int?)5);
        builder.AddComponentParameter(369, "Value", NewEntity.SystemPrompt);
        builder.AddComponentParameter(370, "ValueChanged", EventCallback.Factory.Create<string>(this, SetNewSystemPrompt));
        builder.AddComponentParameter(371, "ValueExpression", (Expression<Func<string>>)(() => NewEntity.SystemPrompt));
        builder.AddAttribute(372, "Feedback", (RenderFragment)BuildValidationErrorFeedback);
        builder.CloseComponent();
    }

    private void RenderNewSystemPromptLabel(RenderTreeBuilder builder)
    {
        builder.AddContent(365, L["SystemPrompt"].Value);
    }

    private void SetNewSystemPrompt(string value)
    {
        NewEntity.SystemPrompt = value;
    }

    /// <summary>
    /// Each Validation gets LH.Localize as its MessageLocalizer so its messages are translated
    /// through the same helper. The blocks render in this order on the form, after the info alert.
    /// </summary>
    private void RenderNewEmbedderSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Alert>(378);
        builder.AddComponentParameter(379, "Color", Color.Info);
        builder.AddComponentParameter(380, "Visible", true);
        builder.AddAttribute(381, "ChildContent", (RenderFragment)RenderEmbedderTooltip);
        builder.CloseComponent();

        builder.OpenComponent<Validation>(386);
        builder.AddComponentParameter(387, "MessageLocalizer", new Func<string, IEnumerable<string>, string>(LH.Localize));
        builder.AddAttribute(388, "ChildContent", (RenderFragment)RenderNewEmbedderProviderField);
        builder.CloseComponent();

        builder.OpenComponent<Validation>(411);
        builder.AddComponentParameter(412, "MessageLocalizer", new Func<string, IEnumerable<string>, string>(LH.Localize));
        builder.AddAttribute(413, "ChildContent", (RenderFragment)RenderNewEmbedderModelNameField);
        builder.CloseComponent();

        builder.OpenComponent<Validation>(427);
        builder.AddComponentParameter(428, "MessageLocalizer", new Func<string, IEnumerable<string>, string>(LH.Localize));
        builder.AddAttribute(429, "ChildContent", (RenderFragment)RenderNewEmbedderApiBaseUrlField);
        builder.CloseComponent();

        builder.OpenComponent<Validation>(443);
        builder.AddComponentParameter(444, "MessageLocalizer", new Func<string, IEnumerable<string>, string>(LH.Localize));
        builder.AddAttribute(445, "ChildContent", (RenderFragment)RenderNewEmbedderApiKeyField);
        builder.CloseComponent();
    }

    private void RenderEmbedderTooltip(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AlertMessage>(382);
        // The alert text is built inline. It only reads L, so the lambda captures no per-render
        // state.
        builder.AddAttribute(383, "ChildContent", (RenderFragment)(messageBuilder =>
        {
            messageBuilder.AddContent(384, L["EmbedderTooltip"].Value);
        }));
        builder.CloseComponent();
    }

    private void RenderNewEmbedderProviderField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(389);
        builder.AddAttribute(390, "ChildContent", (RenderFragment)RenderNewEmbedderProviderFieldContent);
        builder.CloseComponent();
    }

    private void RenderNewEmbedderProviderFieldContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(391);
        builder.AddAttribute(392, "ChildContent", (RenderFragment)RenderNewEmbedderProviderLabel);
        builder.CloseComponent();
        builder.OpenComponent<Select<string>>(395);
        builder.AddComponentParameter(396, "Value", NewEntity.EmbedderProvider);
        builder.AddComponentParameter(397, "ValueChanged", EventCallback.Factory.Create<string>(this, SetNewEmbedderProvider));
        builder.AddComponentParameter(398, "ValueExpression", (Expression<Func<string>>)(() => NewEntity.EmbedderProvider));
        builder.AddAttribute(399, "ChildContent", (RenderFragment)RenderEmbedderProviderOptions);
        builder.CloseComponent();
    }

    private void RenderNewEmbedderProviderLabel(RenderTreeBuilder builder)
    {
        builder.AddContent(393, L["EmbedderProvider"].Value);
    }

    private void SetNewEmbedderProvider(string value)
    {
        NewEntity.EmbedderProvider = value;
    }

    /// <summary>
    /// The first option uses an empty string as its value, acting as the no-choice placeholder. Its
    /// label is the localized word for Select framed by dashes, so an EmbedderProvider equal to the
    /// empty string shows this entry.
    /// </summary>
    private void RenderEmbedderProviderOptions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SelectItem<string>>(400);
        builder.AddComponentParameter(401, "Value", string.Empty);
        builder.AddAttribute(402, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.AddContent(403, "-- ");
            itemBuilder.AddContent(404, L["Select"].Value);
            itemBuilder.AddContent(405, " --");
        }));
        builder.CloseComponent();

        // Adds one option per entry, with Provider as the bound value and DisplayName as the
        // visible text. Repeating the same sequence numbers inside a loop is allowed, and an empty
        // EmbedderProvidersData leaves only the placeholder.
        foreach (var provider in EmbedderProvidersData)
        {
            builder.OpenComponent<SelectItem<string>>(406);
            builder.AddComponentParameter(407, "Value", provider.Provider);
            builder.AddAttribute(408, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                // The lambda captures the loop variable. C# foreach gives each iteration its own
                // variable, so each option keeps its own display name.
                itemBuilder.AddContent(409, provider.DisplayName);
            }));
            builder.CloseComponent();
        }
    }

    private void RenderNewEmbedderModelNameField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(414);
        builder.AddAttribute(415, "ChildContent", (RenderFragment)RenderNewEmbedderModelNameFieldContent);
        builder.CloseComponent();
    }

    private void RenderNewEmbedderModelNameFieldContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(416);
        builder.AddAttribute(417, "ChildContent", (RenderFragment)RenderNewEmbedderModelNameLabel);
        builder.CloseComponent();
        // A single-line text input for the model name, bound and validated the same way as the
        // other fields.
        builder.OpenComponent<TextInput>(420);
        builder.AddComponentParameter(421, "Value", NewEntity.EmbedderModelName);
        builder.AddComponentParameter(422, "ValueChanged", EventCallback.Factory.Create<string>(this, SetNewEmbedderModelName));
        builder.AddComponentParameter(423, "ValueExpression", (Expression<Func<string>>)(() => NewEntity.EmbedderModelName));
        builder.AddAttribute(424, "Feedback", (RenderFragment)BuildValidationErrorFeedback);
        builder.CloseComponent();
    }

    private void RenderNewEmbedderModelNameLabel(RenderTreeBuilder builder)
    {
        builder.AddContent(418, L["EmbedderModelName"].Value);
    }

    private void SetNewEmbedderModelName(string value)
    {
        NewEntity.EmbedderModelName = value;
    }

    /// <summary>
    /// Wraps the API base URL content in a Field. The label and input come from the delegated
    /// content method.
    /// </summary>
    private void RenderNewEmbedderApiBaseUrlField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(430);
        builder.AddAttribute(431, "ChildContent", (RenderFragment)RenderNewEmbedderApiBaseUrlFieldContent);
        builder.CloseComponent();
    }
}
