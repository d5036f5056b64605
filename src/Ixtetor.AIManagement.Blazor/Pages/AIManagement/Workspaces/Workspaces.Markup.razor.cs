/*
 * Holds the shared rendering helpers of the workspace page and the state behind its isolation-rule
 * editor. The create modal is built top down: BuildCreateModal hands the form content to
 * FormModalRendering, BuildCreateValidations wraps four named tabs in a Validations bound to
 * NewEntity, and each tab panel builds its fields through BuildValidatedField, BuildTextField,
 * BuildProviderSelect and the API key addon helpers; the edit side reuses the same helpers against
 * EditingEntity. The rule editor keeps EditingEntity.Rules and SelectedTags in step, and
 * SelectedTags is keyed by each rule's position, so any change that shifts positions rebuilds the
 * whole dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazorise;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.BlazoriseUI;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces;

// The builders and members that the other partial files and the markup call.
public partial class Workspaces : VcpCrudPageBase<IWorkspaceAppService, WorkspaceDetailDto, WorkspaceDto, Guid, WorkspaceGetListInput, WorkspaceCreateInput, WorkspaceUpdateInput>
{
    /// <summary>
    /// Used by GetDataSourceTagsAsync to read the data sources of the workspace being edited.
    /// </summary>
    [Inject]
    protected IWorkspaceDataSourceAppService WorkspaceDataSourceAppService { get; set; } = default!;

    /// <summary>
    /// Maps a rule's index in EditingEntity.Rules to a copy of that rule's DataSourceName entries.
    /// The values are separate lists, so every change to a rule must be copied back in, as
    /// ToggleTag and RemoveDataSourceAsync do.
    /// </summary>
    protected Dictionary<int, List<string>> SelectedTags { get; set; } = new();
    /// <summary>
    /// The distinct file names of the edited workspace's data sources, filled by
    /// GetDataSourceTagsAsync and offered as selectable tags.
    /// </summary>
    protected List<string> DataSourceTags { get; set; } = new();
    /// <summary>
    /// Counts the rules currently on EditingEntity; with three rules it reads 3 followed by the
    /// localized word for Rules.
    /// </summary>
    protected string RulesAddedText => $"{EditingEntity.Rules.Count} {L["Rules"]}";

    /// <summary>
    /// An empty ValidationError placed in the Feedback slot of several inputs, so the message shown
    /// comes from whatever validation encloses the input.
    /// </summary>
    private void BuildValidationErrorFeedback(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ValidationError>(0);
        builder.CloseComponent();
    }

    protected virtual Task CloseDuplicateModalAsync()
    {
        return DuplicateModal.Hide();
    }

    /// <summary>
    /// The footer buttons start at sequence 548, and the rendered Modal instance is handed to
    /// CaptureCreateModal.
    /// </summary>
    private void BuildCreateModal(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(200);
        builder.AddAttribute(201, "ChildContent", (RenderFragment)(modal => FormModalRendering.BuildFormModalContent(modal, this, L["NewWorkspace"], CloseCreateModalAsync,
            BuildCreateValidations, footer => BuildModalFooterButtons(footer, 548, CloseCreateModalAsync, CreateEntityAsync), ModalSize.Large)));
        builder.AddComponentReferenceCapture(569, CaptureCreateModal);
        builder.CloseComponent();
    }

    /// <summary>
    /// ValidateOnLoad is false, so an untouched form shows no errors when the modal opens. The tab
    /// names in the loop must match the panel names passed to BuildTabPanel exactly, because Tabs
    /// shows the panel whose name equals CreateModalSelectedTab.
    /// </summary>
    private void BuildCreateValidations(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Validations>(217);
        builder.AddComponentParameter(218, "Model", NewEntity);
        builder.AddComponentParameter(219, "ValidateOnLoad", false);
        builder.AddAttribute(220, "ChildContent", (RenderFragment)(validations =>
        {
            validations.OpenComponent<Tabs>(221);
            validations.AddComponentParameter(222, "SelectedTab", CreateModalSelectedTab);
            validations.AddComponentParameter(223, "SelectedTabChanged", EventCallback.Factory.Create<string>(this, value => CreateModalSelectedTab = value));
            validations.AddAttribute(224, "Items", (RenderFragment)(items =>
            {
                // Every tab reuses sequences 225 to 228, which is how frames from one line inside
                // a loop are numbered; the localized caption is looked up with the same key as the
                // tab name.
                foreach (var tab in new[] { "Basics", "AIProvider", "Embedder", "VectorStore" })
                {
                    items.OpenComponent<Tab>(225);
                    items.AddComponentParameter(226, "Name", tab);
                    items.AddAttribute(227, "ChildContent", (RenderFragment)(text => text.AddContent(228, (string)L[tab])));
                    items.CloseComponent();
                }
            }));
            validations.AddAttribute(229, "Content", (RenderFragment)(panels =>
            {
                FormModalRendering.BuildTabPanel(panels, "Basics", BuildCreateBasicsTabPanel);
                FormModalRendering.BuildTabPanel(panels, "AIProvider", BuildCreateAIProviderTabPanel);
                FormModalRendering.BuildTabPanel(panels, "Embedder", RenderNewEmbedderSettings);
                FormModalRendering.BuildTabPanel(panels, "VectorStore", BuildCreateVectorStoreTabPanel);
            }));
            validations.CloseComponent();
        }));
        // Stores the rendered Validations instance in CreateValidationsRef.
        builder.AddComponentReferenceCapture(242, value => CreateValidationsRef = (Validations)value);
        builder.CloseComponent();
    }

    private void BuildCreateBasicsTabPanel(RenderTreeBuilder builder)
    {
        // Name is wrapped in a Validation with no custom validator and its label gets a trailing
        // asterisk; Description is rendered with no Validation at all.
        BuildValidatedField(builder, 243, true, null, field => BuildTextField(field, L["Name"] + " *", NewEntity.Name, value => NewEntity.Name = value, () => NewEntity.Name));
        BuildValidatedField(builder, 246, false, null, field => BuildTextField(field, L["Description"], NewEntity.Description, value => NewEntity.Description = value, () => NewEntity.Description));
        builder.OpenComponent<Field>(249);
        builder.AddAttribute(250, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<Check<bool>>(251);
            field.AddComponentParameter(252, "Value", NewEntity.IsActive);
            field.AddComponentParameter(253, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => NewEntity.IsActive = value));
            field.AddComponentParameter(254, "ValueExpression", (Expression<Func<bool>>)(() => NewEntity.IsActive));
            field.AddAttribute(255, "ChildContent", (RenderFragment)(label => label.AddContent(256, L["IsActive"].Value)));
            field.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Fields appear in this order: info alert, provider select, base URL, model name, API key,
    /// temperature, system prompt. Provider and model name use ValidationRule.IsNotEmpty, so the
    /// select's empty placeholder value and a blank model name both fail; base URL and key have no
    /// validation.
    /// </summary>
    private void BuildCreateAIProviderTabPanel(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Alert>(257);
        builder.AddComponentParameter(258, "Color", Color.Info);
        builder.AddComponentParameter(259, "Visible", true);
        builder.AddAttribute(260, "ChildContent", (RenderFragment)RenderProviderTooltip);
        builder.CloseComponent();
        BuildValidatedField(builder, 261, true, ValidationRule.IsNotEmpty, field =>
            BuildProviderSelect(field, L["Provider"], NewEntity.Provider, value => NewEntity.Provider = value, ProvidersData, false));
        // The provider-field content methods are passed without their own Field wrappers, because
        // BuildValidatedField adds the Field; the sequence arguments reuse the numbers those
        // wrappers use.
        BuildValidatedField(builder, 264, false, null, RenderCreateApiBaseUrlFieldContent);
        BuildValidatedField(builder, 281, true, ValidationRule.IsNotEmpty, RenderCreateModelNameFieldContent);
        BuildValidatedField(builder, 299, false, null, RenderCreateApiKeyFieldContent);
        RenderNewTemperatureField(builder);
        RenderNewSystemPromptField(builder);
    }

    /// <summary>
    /// Embedder base URL for a new workspace, using the generic text field with the same label,
    /// input and feedback layout as the other fields.
    /// </summary>
    private void RenderNewEmbedderApiBaseUrlFieldContent(RenderTreeBuilder builder)
    {
        BuildTextField(builder, L["EmbedderApiBaseUrl"], NewEntity.EmbedderApiBaseUrl, value => NewEntity.EmbedderApiBaseUrl = value, () => NewEntity.EmbedderApiBaseUrl);
    }

    /// <summary>
    /// Embedder key on the create form: the shared label-and-addons helper bound to
    /// NewEntity.EmbedderApiKey, with its own visibility flag and handlers, and never disabled.
    /// </summary>
    private void RenderNewEmbedderApiKeyField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(446);
        builder.AddAttribute(447, "ChildContent", (RenderFragment)(field => BuildApiKeyLabelAndAddons(field, L["EmbedderApiKey"], NewEntity.EmbedderApiKey, value => NewEntity.EmbedderApiKey = value,
            () => NewEntity.EmbedderApiKey, ShowCreateEmbedderApiKeyPassword, ToggleCreateEmbedderApiKeyPasswordVisibility, CopyCreateEmbedderApiKeyToClipboardAsync, false)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Vector store part of the create form: an info alert starting at sequence 500, then an
    /// unvalidated provider select and the settings field from BuildCreateVectorStoreSettingsField.
    /// </summary>
    private void BuildCreateVectorStoreTabPanel(RenderTreeBuilder builder)
    {
        BuildVectorStoreAlert(builder, 500);
        BuildValidatedField(builder, 505, false, null, field =>
            BuildProviderSelect(field, L["VectorStoreProvider"], NewEntity.VectorStoreProvider, value => NewEntity.VectorStoreProvider = value, VectorStoreProvidersData, false));
        BuildValidatedField(builder, 508, false, null, BuildCreateVectorStoreSettingsField);
    }

    /// <summary>
    /// Modal title plus a close button whose click runs CloseEditModalAsync.
    /// </summary>
    private void BuildEditModalHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalTitle>(576);
        builder.AddAttribute(577, "ChildContent", (RenderFragment)BuildEditModalTitle);
        builder.CloseComponent();
        builder.OpenComponent<CloseButton>(580);
        builder.AddComponentParameter(581, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseEditModalAsync));
        builder.CloseComponent();
    }

    /// <summary>
    /// The footer buttons take sequences 1001 to 1009, and save is wired to UpdateEntityAsync.
    /// </summary>
    private void BuildEditModalFooter(RenderTreeBuilder builder)
    {
        BuildModalFooterButtons(builder, 1001, CloseEditModalAsync, UpdateEntityAsync);
    }

    /// <summary>
    /// Edit-side counterpart of the embedder key input, bound to EditingEntity and to the edit
    /// form's own visibility flag, toggle and copy handler.
    /// </summary>
    private void RenderEmbedderApiKeyAddons(RenderTreeBuilder builder)
    {
        BuildApiKeyInputAddons(builder, EditingEntity.EmbedderApiKey, value => EditingEntity.EmbedderApiKey = value, () => EditingEntity.EmbedderApiKey,
            ShowEditEmbedderApiKeyPassword, ToggleEditEmbedderApiKeyPasswordVisibility, CopyEditEmbedderApiKeyToClipboardAsync, false);
    }

    /// <summary>
    /// The settings field is built inline here: a four-row memo input bound to
    /// EditingEntity.VectorStoreSettings, with a placeholder showing the expected key=value form
    /// and a muted hint below it.
    /// </summary>
    private void BuildEditVectorStoreTabPanel(RenderTreeBuilder builder)
    {
        BuildVectorStoreAlert(builder, 938);
        BuildValidatedField(builder, 943, false, null, field =>
            BuildProviderSelect(field, L["VectorStoreProvider"], EditingEntity.VectorStoreProvider, value => EditingEntity.VectorStoreProvider = value, VectorStoreProvidersData, false));
        BuildValidatedField(builder, 946, false, null, field =>
        {
            field.OpenComponent<FieldLabel>(949);
            field.AddAttribute(950, "ChildContent", (RenderFragment)(label => label.AddContent(951, (string)L["VectorStoreSettings"])));
            field.CloseComponent();
            field.OpenComponent<MemoInput>(952);
            field.AddComponentParameter(953, "Rows", (int?)4);
            field.AddComponentParameter(954, "Placeholder", "Host=localhost;Database=postgres;Username=postgres;Password=...");
            field.AddComponentParameter(955, "Value", EditingEntity.VectorStoreSettings);
            field.AddComponentParameter(956, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingEntity.VectorStoreSettings = value));
            field.AddComponentParameter(957, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.VectorStoreSettings));
            field.CloseComponent();
            field.OpenComponent<Small>(958);
            field.AddComponentParameter(959, "Class", "form-text text-muted");
            field.AddAttribute(960, "ChildContent", (RenderFragment)(hint => hint.AddContent(961, (string)L["VectorStoreSettingsHint"])));
            field.CloseComponent();
        });
    }

    /// <summary>
    /// Uses seven consecutive sequence numbers, from the given sequence to sequence + 6, so callers
    /// must pick starting values that leave that range free.
    /// </summary>
    private void BuildVectorStoreAlert(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenComponent<Alert>(sequence);
        builder.AddComponentParameter(sequence + 1, "Color", Color.Info);
        builder.AddComponentParameter(sequence + 2, "Visible", true);
        builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(alert =>
        {
            alert.OpenComponent<AlertMessage>(sequence + 4);
            alert.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(message => message.AddContent(sequence + 6, (string)L["VectorStoreTooltip"])));
            alert.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequences are laid out from the given number: inside the fragment the Field takes sequence
    /// and sequence + 1, and the parent builder gets either the bare fragment at sequence + 2 or a
    /// Validation at sequence + 2 with its parameters at + 3 to + 5. When validated is false the
    /// validator argument is ignored; when it is true and the validator is null, the Validation
    /// gets no Validator parameter. Example: 261 with validated true gives a Validation at 263 with
    /// the Field at 261 inside it.
    /// </summary>
    private void BuildValidatedField(RenderTreeBuilder builder, int sequence, bool validated, Action<ValidatorEventArgs>? validator, RenderFragment fieldContent)
    {
        RenderFragment field = content =>
        {
            content.OpenComponent<Field>(sequence);
            content.AddAttribute(sequence + 1, "ChildContent", fieldContent);
            content.CloseComponent();
        };
        if (!validated)
        {
            builder.AddContent(sequence + 2, field);
            return;
        }

        builder.OpenComponent<Validation>(sequence + 2);
        builder.AddComponentParameter(sequence + 3, "MessageLocalizer", new Func<string, IEnumerable<string>, string>(LH.Localize));
        if (validator != null)
        {
            builder.AddComponentParameter(sequence + 4, "Validator", validator);
        }

        builder.AddAttribute(sequence + 5, "ChildContent", field);
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers restart at 0 because this runs inside a fresh RenderFragment from the
    /// caller, so they cannot clash with the caller's frames. The label is rendered exactly as
    /// given, so any required marker must already be part of it.
    /// </summary>
    private void BuildTextField(RenderTreeBuilder builder, string label, string? value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenComponent<FieldLabel>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(content => content.AddContent(2, label)));
        builder.CloseComponent();
        builder.OpenComponent<TextInput>(3);
        builder.AddComponentParameter(4, "Value", value);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(6, "ValueExpression", valueExpression);
        builder.AddAttribute(7, "Feedback", (RenderFragment)BuildValidationErrorFeedback);
        builder.CloseComponent();
    }

    /// <summary>
    /// A null current value is shown as an empty string, which is the placeholder item's value, so
    /// an unset provider selects the placeholder. Each provider adds an item whose value is its
    /// Provider code and whose text is its DisplayName; an empty list leaves only the placeholder.
    /// </summary>
    private void BuildProviderSelect<TProvider>(RenderTreeBuilder builder, string label, string? value, Action<string> setValue, List<TProvider> providers, bool disabled)
        where TProvider : WorkspaceProviderDto
    {
        builder.OpenComponent<FieldLabel>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(content => content.AddContent(2, label)));
        builder.CloseComponent();
        builder.OpenComponent<Select<string>>(3);
        builder.AddComponentParameter(4, "Disabled", disabled);
        builder.AddComponentParameter(5, "Value", value ?? string.Empty);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(items =>
        {
            // The placeholder item has an empty value and is added first, so it heads the list.
            __Blazor.Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces.Workspaces.TypeInference.CreateSelectItem_8(items, 8, 9, string.Empty, 10, text => text.AddContent(11, $"-- {L["Select"]} --"));
            foreach (var provider in providers)
            {
                __Blazor.Ixtetor.AIManagement.Blazor.Pages.AIManagement.Workspaces.Workspaces.TypeInference.CreateSelectItem_9(items, 12, 13, provider.Provider, 14, text => text.AddContent(15, provider.DisplayName));
            }
        }));
        builder.AddAttribute(16, "Feedback", (RenderFragment)RenderProviderFeedback);
        builder.CloseComponent();
    }

    /// <summary>
    /// Label plus an Addons group; the input and the buttons themselves come from
    /// BuildApiKeyInputAddons.
    /// </summary>
    private void BuildApiKeyLabelAndAddons(RenderTreeBuilder builder, string label, string? value, Action<string> setValue, Expression<Func<string>> valueExpression,
        bool shown, Action toggle, Func<Task> copy, bool disabled)
    {
        builder.OpenComponent<FieldLabel>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(content => content.AddContent(2, label)));
        builder.CloseComponent();
        builder.OpenComponent<Addons>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(addons => BuildApiKeyInputAddons(addons, value, setValue, valueExpression, shown, toggle, copy, disabled)));
        builder.CloseComponent();
    }

    /// <summary>
    /// The input sits in the body addon and is masked unless shown is true. The copy button is
    /// added only for a non-empty value and uses sequences 9 to 19, while the toggle uses 20 to 30,
    /// so the toggle's frames keep the same numbers whether or not the copy button is there. The
    /// disabled flag reaches the input and both buttons alike.
    /// </summary>
    private void BuildApiKeyInputAddons(RenderTreeBuilder builder, string? value, Action<string> setValue, Expression<Func<string>> valueExpression,
        bool shown, Action toggle, Func<Task> copy, bool disabled)
    {
        builder.OpenComponent<Addon>(0);
        builder.AddComponentParameter(1, "AddonType", AddonType.Body);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(addon =>
        {
            addon.OpenComponent<TextInput>(3);
            addon.AddComponentParameter(4, "Role", shown ? TextRole.Text : TextRole.Password);
            addon.AddComponentParameter(5, "Disabled", disabled);
            addon.AddComponentParameter(6, "Value", value);
            addon.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            addon.AddComponentParameter(8, "ValueExpression", valueExpression);
            addon.CloseComponent();
        }));
        builder.CloseComponent();
        if (!string.IsNullOrEmpty(value))
        {
            BuildIconButtonAddon(builder, 9, Color.Primary, IconName.Copy, EventCallback.Factory.Create<MouseEventArgs>(this, copy), disabled);
        }

        BuildIconButtonAddon(builder, 20, Color.Secondary, shown ? IconName.EyeSlash : IconName.Eye, EventCallback.Factory.Create<MouseEventArgs>(this, toggle), disabled);
    }

    /// <summary>
    /// Uses sequence through sequence + 10; ButtonType.Button keeps the click from submitting an
    /// enclosing form.
    /// </summary>
    private static void BuildIconButtonAddon(RenderTreeBuilder builder, int sequence, Color color, IconName icon, EventCallback<MouseEventArgs> clicked, bool disabled)
    {
        builder.OpenComponent<Addon>(sequence);
        builder.AddComponentParameter(sequence + 1, "AddonType", AddonType.End);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(addon =>
        {
            addon.OpenComponent<Button>(sequence + 3);
            addon.AddComponentParameter(sequence + 4, "Color", color);
            addon.AddComponentParameter(sequence + 5, "Clicked", clicked);
            addon.AddComponentParameter(sequence + 6, "Type", ButtonType.Button);
            addon.AddComponentParameter(sequence + 7, "Disabled", disabled);
            addon.AddAttribute(sequence + 8, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Icon>(sequence + 9);
                content.AddComponentParameter(sequence + 10, "Name", (object)icon);
                content.CloseComponent();
            }));
            addon.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Cancel takes sequence to sequence + 3 and save takes sequence + 4 to + 8. Save is a submit
    /// button and also has a Clicked handler, while cancel only calls its handler.
    /// </summary>
    private void BuildModalFooterButtons(RenderTreeBuilder builder, int sequence, Func<Task> cancel, Func<Task> save)
    {
        builder.OpenComponent<Button>(sequence);
        builder.AddComponentParameter(sequence + 1, "Color", Color.Secondary);
        builder.AddComponentParameter(sequence + 2, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
        builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)BuildCancelButtonText);
        builder.CloseComponent();
        builder.OpenComponent<Button>(sequence + 4);
        builder.AddComponentParameter(sequence + 5, "Color", Color.Primary);
        builder.AddComponentParameter(sequence + 6, "Type", ButtonType.Submit);
        builder.AddComponentParameter(sequence + 7, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, save));
        builder.AddAttribute(sequence + 8, "ChildContent", (RenderFragment)BuildSaveButtonText);
        builder.CloseComponent();
    }

    #region Isolation rules

    /// <summary>Loads the names of the edited workspace's data sources, the tags a rule can select.</summary>
    protected virtual async Task GetDataSourceTagsAsync()
    {
        // MaxResultCount caps the request at 1000 data sources, so file names past that count do
        // not become tags. Distinct drops repeated file names, and SelectedTags is rebuilt from
        // every rule, so each index gets a fresh copy of that rule's names.
        var dataSources = await WorkspaceDataSourceAppService.GetListByWorkspaceIdAsync(EditingEntityId, new WorkspaceDataSourceGetListInput { MaxResultCount = 1000 });
        DataSourceTags = dataSources.Items.Select(x => x.FileName).Distinct().ToList();
        SelectedTags = EditingEntity.Rules.Select((rule, i) => (rule, i)).ToDictionary(x => x.i, x => x.rule.DataSourceName.ToList());
    }

    /// <summary>
    /// The new rule gets no SelectedTags entry here; the indexer assignment in ToggleTag creates
    /// one the first time a tag is toggled for it.
    /// </summary>
    protected virtual void AddRule()
    {
        EditingEntity.Rules.Add(new WorkspaceIsolationRuleDto());
    }

    /// <summary>
    /// Removing a rule moves each later rule down one place, so SelectedTags is rebuilt rather than
    /// patched. With rules A, B, C and index 1 removed, C moves to 1 and the dictionary becomes 0
    /// to A's names and 1 to C's names; an out-of-range index throws from RemoveAt.
    /// </summary>
    protected virtual void RemoveRule(int index)
    {
        EditingEntity.Rules.RemoveAt(index);
        SelectedTags = EditingEntity.Rules.Select((rule, i) => (rule, i)).ToDictionary(x => x.i, x => x.rule.DataSourceName.ToList());
    }

    /// <summary>
    /// Remove returns false when the tag is absent, and only then is the tag added, so one call
    /// flips membership: with names [x], toggling x gives [] and toggling y gives [x, y].
    /// </summary>
    protected virtual void ToggleTag(string tag, int index)
    {
        var rule = EditingEntity.Rules[index];
        if (!rule.DataSourceName.Remove(tag))
        {
            rule.DataSourceName.Add(tag);
        }

        SelectedTags[index] = rule.DataSourceName.ToList();
    }

    protected virtual Task RemoveDataSourceAsync(string tag, int index)
    {
        EditingEntity.Rules[index].DataSourceName.Remove(tag);
        SelectedTags[index] = EditingEntity.Rules[index].DataSourceName.ToList();
        // Requests a re-render through InvokeAsync, so StateHasChanged runs on the component's
        // dispatcher and the removed tag disappears from the view.
        return InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// propertyName picks which rule field receives the value; a name matching none of the four
    /// cases leaves the rule unchanged, and a null value is stored as given.
    /// </summary>
    protected virtual void OnConditionChanged(string? value, int index, string propertyName)
    {
        var rule = EditingEntity.Rules[index];
        switch (propertyName)
        {
            case nameof(WorkspaceIsolationRuleDto.SourceCollectionCondition):
                rule.SourceCollectionCondition = value;
                break;
            case nameof(WorkspaceIsolationRuleDto.TargetCollectionCondition):
                rule.TargetCollectionCondition = value;
                break;
            case nameof(WorkspaceIsolationRuleDto.Tools):
                rule.Tools = value;
                break;
            case nameof(WorkspaceIsolationRuleDto.Purpose):
                rule.Purpose = value;
                break;
        }
    }

    #endregion
}
