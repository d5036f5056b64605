/*
 * Builds the MCP server administration page's render tree by hand: a header with a toolbar, a
 * search card, the list card, and the create, edit and test-connection modals. The page works on
 * its CRUD base's state. Entities and TotalCount fill the grid, NewEntity backs the create form
 * and EditingEntity the edit form. The captured component references (modals, grid, validations)
 * let the page's methods open, close and validate those components. Most fields go through a few
 * shared builders that take a base sequence number and add fixed offsets to it, so each caller
 * reserves a block of numbers. The edit form shows different tabs for stdio and HTTP servers.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazorise;
using Blazorise.DataGrid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.AspNetCore.Components.Web.Theming.Layout;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.BlazoriseUI.Components;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

// The page's markup and the builders that the other partial files call.
public partial class McpServers : VcpCrudPageBase<IMcpServerAppService, McpServerDetailDto, McpServerDto, Guid, McpServerGetListInput, McpServerCreateInput, McpServerUpdateInput>
{
    /// <summary>
    /// Adds the New button before the base adds its own items; clicking it opens the create modal.
    /// </summary>
    protected override ValueTask SetToolbarItemsAsync()
    {
        Toolbar.AddButton(L["NewMcpServer"], OpenCreateModalAsync, IconName.Add);
        return base.SetToolbarItemsAsync();
    }

    /// <summary>
    /// The sequence numbers jump between sections (4, 38, 108, 446, 834) to leave room for the
    /// nested builders. Blazor diffs by these numbers, so each must stay fixed for its place in the
    /// code.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The header shows the localized title, the breadcrumbs, and the toolbar filled by
        // SetToolbarItemsAsync.
        builder.OpenComponent<PageHeader>(0);
        builder.AddComponentParameter(1, "Title", (string)L["McpServers"]);
        builder.AddComponentParameter(2, "BreadcrumbItems", BreadcrumbItems);
        builder.AddComponentParameter(3, "Toolbar", Toolbar);
        builder.CloseComponent();

        builder.OpenComponent<Card>(4);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardBody>(6);
            card.AddAttribute(7, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<Form>(8);
                body.AddAttribute(9, "ChildContent", (RenderFragment)(form =>
                {
                    // The filter input and the search button are joined as addons: the input fills
                    // the body and the button sits at the end.
                    form.OpenComponent<Addons>(10);
                    form.AddAttribute(11, "ChildContent", (RenderFragment)(addons =>
                    {
                        addons.OpenComponent<Addon>(12);
                        addons.AddComponentParameter(13, "AddonType", AddonType.Body);
                        // The filter input itself comes from BuildFilterInput.
                        addons.AddAttribute(14, "ChildContent", (RenderFragment)BuildFilterInput);
                        addons.CloseComponent();
                        addons.OpenComponent<Addon>(28);
                        addons.AddComponentParameter(29, "AddonType", AddonType.End);
                        addons.AddAttribute(30, "ChildContent", (RenderFragment)(addon =>
                        {
                            addon.OpenComponent<Button>(31);
                            addon.AddComponentParameter(32, "Color", Color.Primary);
                            addon.AddComponentParameter(33, "Type", ButtonType.Submit);
                            // Creating the callback with this as receiver makes the page re-render
                            // after SearchEntitiesAsync completes.
                            addon.AddComponentParameter(34, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, SearchEntitiesAsync));
                            addon.AddAttribute(35, "ChildContent", (RenderFragment)(button =>
                            {
                                button.OpenComponent<Icon>(36);
                                button.AddComponentParameter(37, "Name", (object)IconName.Search);
                                button.CloseComponent();
                            }));
                            addon.CloseComponent();
                        }));
                        addons.CloseComponent();
                    }));
                    form.CloseComponent();
                }));
                body.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Card>(38);
        // The list card's body comes from BuildListCardBody.
        builder.AddAttribute(39, "ChildContent", (RenderFragment)BuildListCardBody);
        builder.CloseComponent();

        builder.OpenComponent<Modal>(108);
        builder.AddAttribute(109, "ChildContent", (RenderFragment)BuildCreateModalContent);
        // The captured reference is what the create modal's open and close methods act on; it is
        // set once the modal has rendered.
        builder.AddComponentReferenceCapture(110, value => CreateModal = (Modal)value);
        builder.CloseComponent();

        builder.OpenComponent<Modal>(446);
        builder.AddAttribute(447, "ChildContent", (RenderFragment)BuildEditModalContent);
        builder.AddComponentReferenceCapture(448, value => EditModal = (Modal)value);
        builder.CloseComponent();

        builder.OpenComponent<Modal>(834);
        // ClosingTestConnectionModal runs whenever this modal closes, whatever closes it.
        builder.AddComponentParameter(835, "Closing", new Func<ModalClosingEventArgs, Task>(ClosingTestConnectionModal));
        builder.AddAttribute(836, "ChildContent", (RenderFragment)RenderTestConnectionModalContent);
        // CaptureTestConnectionModal receives the modal instance for the test-connection methods.
        builder.AddComponentReferenceCapture(977, CaptureTestConnectionModal);
        builder.CloseComponent();
    }

    private void BuildListCardBodyContent(RenderTreeBuilder builder)
    {
        // The grid shows Entities, the current page, while TotalItems tells the pager how many
        // servers exist in all.
        builder.OpenComponent<DataGrid<McpServerDto>>(43);
        builder.AddComponentParameter(44, "Data", Entities);
        // Paging in the grid raises ReadData, which calls OnDataGridReadAsync to load the
        // requested page.
        builder.AddComponentParameter(45, "ReadData", EventCallback.Factory.Create<DataGridReadDataEventArgs<McpServerDto>>(this, OnDataGridReadAsync));
        builder.AddComponentParameter(46, "TotalItems", TotalCount);
        builder.AddComponentParameter(47, "ShowPager", true);
        builder.AddComponentParameter(48, "PageSize", PageSize);
        builder.AddComponentParameter(49, "CurrentPage", CurrentPage);
        builder.AddComponentParameter(50, "Responsive", true);
        builder.AddAttribute(51, "DataGridColumns", (RenderFragment)BuildDataGridColumns);
        // The captured grid reference lets the page's methods reach the grid after it has
        // rendered.
        builder.AddComponentReferenceCapture(52, value => DataGridRef = (DataGrid<McpServerDto>)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the action menu of one grid row; every callback captures context.Item, the server
    /// shown in that row.
    /// </summary>
    private void BuildEntityActions(RenderTreeBuilder builder, CellDisplayContext<McpServerDto> context)
    {
        builder.OpenComponent<EntityActions<McpServerDto>>(55);
        builder.AddComponentParameter(56, "EntityActionsColumn", EntityActionsColumn);
        builder.AddAttribute(57, "ChildContent", (RenderFragment)(actions =>
        {
            actions.OpenComponent<EntityAction<McpServerDto>>(58);
            actions.AddComponentParameter(59, "Text", (string)L["Edit"]);
            // Edit and Delete follow the page's permissions, while Test connection is always
            // shown.
            actions.AddComponentParameter(60, "Visible", HasUpdatePermission);
            actions.AddComponentParameter(61, "Clicked", EventCallback.Factory.Create(this, () => OpenEditModalAsync(context.Item)));
            actions.CloseComponent();
            actions.OpenComponent<EntityAction<McpServerDto>>(62);
            actions.AddComponentParameter(63, "Text", (string)L["TestConnection"]);
            actions.AddComponentParameter(64, "Clicked", EventCallback.Factory.Create(this, () => OpenTestConnectionModalAsync(context.Item)));
            actions.CloseComponent();
            actions.OpenComponent<EntityAction<McpServerDto>>(65);
            actions.AddComponentParameter(66, "Text", (string)L["Delete"]);
            actions.AddComponentParameter(67, "Visible", HasDeletePermission);
            actions.AddComponentParameter(68, "Clicked", EventCallback.Factory.Create(this, () => DeleteEntityAsync(context.Item)));
            // The confirmation text is fetched through the Func, built for the row being deleted.
            actions.AddComponentParameter(69, "ConfirmationMessage", new Func<string>(() => GetDeleteConfirmationMessage(context.Item)));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Places the title text first, then a close button that calls CloseCreateModalAsync.
    /// </summary>
    private void BuildCreateModalHeaderContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalTitle>(120);
        builder.AddAttribute(121, "ChildContent", (RenderFragment)BuildCreateModalTitleText);
        builder.CloseComponent();
        builder.OpenComponent<CloseButton>(124);
        builder.AddComponentParameter(125, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseCreateModalAsync));
        builder.CloseComponent();
    }

    private void CaptureCreateValidationsRef(object value)
    {
        // The cast throws if the captured component is not a Validations.
        CreateValidationsRef = (Validations)value;
    }

    private void BuildValidationErrorFeedback(RenderTreeBuilder builder)
    {
        // Shows the message of the enclosing Validation under its input.
        builder.OpenComponent<ValidationError>(173);
        builder.CloseComponent();
    }

    private void RenderCreateCommandField(RenderTreeBuilder builder)
    {
        // Base 249 reserves 249 to 256 for the required field, and the next field starts at 263.
        BuildRequiredTextField(builder, 249, L["Command"], NewEntity.Command, value => NewEntity.Command = value, () => NewEntity.Command);
    }

    private void RenderCreateArgumentsField(RenderTreeBuilder builder)
    {
        // With a tooltip, BuildInputField uses offsets up to +10, so base 263 spans 263 to 273 and
        // the next base, 277, stays clear.
        BuildTextField(builder, 263, L["Arguments"], L["ArgumentsTooltip"], NewEntity.Arguments, value => NewEntity.Arguments = value, () => NewEntity.Arguments);
    }

    private void RenderCreateWorkingDirectoryField(RenderTreeBuilder builder)
    {
        // With no tooltip the input is added directly at 277+7 = 284, and 285 to 287 stay unused
        // before the next base, 288.
        BuildTextField(builder, 277, L["WorkingDirectory"], null, NewEntity.WorkingDirectory, value => NewEntity.WorkingDirectory = value, () => NewEntity.WorkingDirectory);
    }

    private void RenderCreateEnvironmentVariablesField(RenderTreeBuilder builder)
    {
        // A multiline memo input bound to NewEntity.EnvironmentVariables, with its own tooltip.
        BuildMemoField(builder, 288, L["EnvironmentVariables"], L["EnvironmentVariablesTooltip"], NewEntity.EnvironmentVariables, value => NewEntity.EnvironmentVariables = value, () => NewEntity.EnvironmentVariables);
    }

    private void BuildHttpConfigurationFields(RenderTreeBuilder builder)
    {
        // An always-visible info alert placed above the HTTP fields, at base 303.
        BuildHttpHelp(builder, 303);
        builder.OpenComponent<Validation>(308);
        builder.AddComponentParameter(309, "MessageLocalizer", new Func<string, IEnumerable<string>, string>(LH.Localize));
        // ValidateCreateEndpoint decides whether the endpoint is valid, and LH.Localize turns its
        // message keys into text.
        builder.AddComponentParameter(310, "Validator", new Action<ValidatorEventArgs>(ValidateCreateEndpoint));
        builder.AddAttribute(311, "ChildContent", (RenderFragment)(validation =>
        {
            // The endpoint's setter is SetNewEntityEndpoint rather than a plain assignment, so
            // that method runs on every change of the field.
            validation.OpenComponent<Field>(312);
            validation.AddAttribute(313, "ChildContent", (RenderFragment)(field =>
                BuildRequiredTextField(field, 314, L["Endpoint"], NewEntity.Endpoint, SetNewEntityEndpoint, () => NewEntity.Endpoint)));
            validation.CloseComponent();
        }));
        builder.CloseComponent();
        builder.OpenComponent<Field>(329);
        // The headers input comes from BuildHeadersFieldContent.
        builder.AddAttribute(330, "ChildContent", (RenderFragment)BuildHeadersFieldContent);
        builder.CloseComponent();
    }

    private void BuildAuthHeaderKeyFieldContent(RenderTreeBuilder builder)
    {
        // Header name and value use bases 406 and 417, which are 11 apart: the full span of
        // BuildInputField, including its tooltip branch.
        BuildTextField(builder, 406, L["CustomAuthHeaderName"], null, NewEntity.CustomAuthHeaderName, value => NewEntity.CustomAuthHeaderName = value, () => NewEntity.CustomAuthHeaderName);
    }

    private void BuildAuthHeaderValueFieldContent(RenderTreeBuilder builder)
    {
        BuildTextField(builder, 417, L["CustomAuthHeaderValue"], null, NewEntity.CustomAuthHeaderValue, value => NewEntity.CustomAuthHeaderValue = value, () => NewEntity.CustomAuthHeaderValue);
    }

    private void BuildCreateModalFooterContent(RenderTreeBuilder builder)
    {
        // Cancel closes the create modal and Save runs CreateEntityAsync; base 428 spans 428 to
        // 438.
        BuildModalFooterButtons(builder, 428, CloseCreateModalAsync, CreateEntityAsync);
    }

    private void BuildEditModalContent(RenderTreeBuilder builder)
    {
        // The shared modal frame takes the title, the close action, the body builder and a footer
        // builder; the footer starts at base 464 and saves through UpdateEntityAsync.
        FormModalRendering.BuildFormModalContent(builder, this, L["Edit"], CloseEditModalAsync, BuildEditValidations,
            footer => BuildModalFooterButtons(footer, 464, CloseEditModalAsync, UpdateEntityAsync));
    }

    private void BuildEditValidations(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Validations>(480);
        builder.AddComponentParameter(481, "Model", EditingEntity);
        // Fields are not validated when the modal opens, only later as the user edits or saves.
        builder.AddComponentParameter(482, "ValidateOnLoad", false);
        builder.AddAttribute(483, "ChildContent", (RenderFragment)(validations =>
        {
            validations.OpenComponent<Tabs>(484);
            // SelectedTab and its change callback keep the chosen tab in EditModalSelectedTab
            // across re-renders.
            validations.AddComponentParameter(485, "SelectedTab", EditModalSelectedTab);
            validations.AddComponentParameter(486, "SelectedTabChanged", EventCallback.Factory.Create<string>(this, OnEditSelectedTabChanged));
            validations.AddAttribute(487, "Items", (RenderFragment)BuildEditTabItems);
            validations.AddAttribute(488, "Content", (RenderFragment)BuildEditTabPanels);
            validations.CloseComponent();
        }));
        // Captured so the page can run these validations later.
        builder.AddComponentReferenceCapture(489, value => EditValidationsRef = (Validations)value);
        builder.CloseComponent();
    }

    private void BuildEditTabItems(RenderTreeBuilder builder)
    {
        // Tab bases 490, 494, 498 and 502 step by four, which is the span of BuildTab.
        BuildTab(builder, 490, "BasicInformation");
        // A stdio server gets the stdio tab, and any other transport gets the HTTP and
        // Authentication tabs. BuildEditTabPanels branches on the same test, and each tab name
        // must equal its panel name.
        if (EditingEntity.TransportType == McpServerTransportType.Stdio)
        {
            BuildTab(builder, 494, "StdioConfiguration");
        }
        else
        {
            BuildTab(builder, 498, "HttpConfiguration");
            BuildTab(builder, 502, "Authentication");
        }
    }

    private void BuildEditTabPanels(RenderTreeBuilder builder)
    {
        // Panel names repeat the tab names, which is what pairs each tab with its content.
        FormModalRendering.BuildTabPanel(builder, "BasicInformation", BuildEditBasicInformationFields);
        if (EditingEntity.TransportType == McpServerTransportType.Stdio)
        {
            FormModalRendering.BuildTabPanel(builder, "StdioConfiguration", BuildEditStdioConfigurationFields);
        }
        else
        {
            FormModalRendering.BuildTabPanel(builder, "HttpConfiguration", BuildEditHttpConfigurationFields);
            FormModalRendering.BuildTabPanel(builder, "Authentication", BuildEditAuthenticationFields);
        }
    }

    private void BuildEditBasicInformationFields(RenderTreeBuilder builder)
    {
        // The Name field sits in a Validation that uses the shared localizer.
        builder.OpenComponent<Validation>(520);
        builder.AddComponentParameter(521, "MessageLocalizer", new Func<string, IEnumerable<string>, string>(LH.Localize));
        builder.AddAttribute(522, "ChildContent", (RenderFragment)(validation =>
        {
            validation.OpenComponent<Field>(523);
            validation.AddAttribute(524, "ChildContent", (RenderFragment)(field =>
                BuildRequiredTextField(field, 525, L["Name"], EditingEntity.Name, value => EditingEntity.Name = value, () => EditingEntity.Name)));
            validation.CloseComponent();
        }));
        builder.CloseComponent();
        builder.OpenComponent<Field>(540);
        builder.AddAttribute(541, "ChildContent", (RenderFragment)(field =>
            BuildTextField(field, 542, L["DisplayName"], null, EditingEntity.DisplayName, value => EditingEntity.DisplayName = value, () => EditingEntity.DisplayName)));
        builder.CloseComponent();
        builder.OpenComponent<Field>(555);
        builder.AddAttribute(556, "ChildContent", (RenderFragment)(field =>
            BuildMemoField(field, 557, L["Description"], null, EditingEntity.Description, value => EditingEntity.Description = value, () => EditingEntity.Description)));
        builder.CloseComponent();
        builder.OpenComponent<Field>(570);
        builder.AddAttribute(571, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<FieldLabel>(572);
            // The asterisk marks the field as required, the same way BuildRequiredTextField marks
            // text fields.
            field.AddAttribute(573, "ChildContent", (RenderFragment)(label => label.AddContent(574, L["TransportType"] + " *")));
            field.CloseComponent();
            field.OpenComponent<Select<McpServerTransportType>>(575);
            field.AddComponentParameter(576, "Value", EditingEntity.TransportType);
            // Changing the transport calls OnEditTransportTypeChanged, and the re-render that
            // follows swaps the tabs to match the new type.
            field.AddComponentParameter(577, "ValueChanged", EventCallback.Factory.Create<McpServerTransportType>(this, OnEditTransportTypeChanged));
            field.AddAttribute(578, "ChildContent", (RenderFragment)(items =>
            {
                // Adds one item per enum value, so a new transport type shows up without changes
                // here. All items share sequence 579, which is allowed for frames emitted in a
                // loop.
                foreach (var transportType in Enum.GetValues<McpServerTransportType>())
                {
                    items.OpenComponent<SelectItem<McpServerTransportType>>(579);
                    items.AddComponentParameter(580, "Value", transportType);
                    items.AddAttribute(581, "ChildContent", (RenderFragment)(text => text.AddContent(582, GetTransportTypeDisplayName(transportType))));
                    items.CloseComponent();
                }
            }));
            field.CloseComponent();
        }));
        builder.CloseComponent();
        builder.OpenComponent<Field>(590);
        builder.AddAttribute(591, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<Check<bool>>(592);
            field.AddComponentParameter(593, "Value", EditingEntity.IsActive);
            // Writes straight into EditingEntity.IsActive, and ValueExpression names the same
            // property for validation.
            field.AddComponentParameter(594, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => EditingEntity.IsActive = value));
            field.AddComponentParameter(595, "ValueExpression", (Expression<Func<bool>>)(() => EditingEntity.IsActive));
            field.AddAttribute(596, "ChildContent", (RenderFragment)(label => label.AddContent(597, L["IsActive"])));
            field.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildEditStdioConfigurationFields(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Validation>(600);
        builder.AddComponentParameter(601, "MessageLocalizer", new Func<string, IEnumerable<string>, string>(LH.Localize));
        // ValidateEditCommand checks the command on edit; the asterisk that BuildRequiredTextField
        // adds is only label text.
        builder.AddComponentParameter(602, "Validator", new Action<ValidatorEventArgs>(ValidateEditCommand));
        builder.AddAttribute(603, "ChildContent", (RenderFragment)(validation =>
        {
            validation.OpenComponent<Field>(604);
            validation.AddAttribute(605, "ChildContent", (RenderFragment)(field =>
                BuildRequiredTextField(field, 606, L["Command"], EditingEntity.Command, value => EditingEntity.Command = value, () => EditingEntity.Command)));
            validation.CloseComponent();
        }));
        builder.CloseComponent();
        builder.OpenComponent<Field>(620);
        builder.AddAttribute(621, "ChildContent", (RenderFragment)(field =>
            BuildTextField(field, 622, L["Arguments"], L["ArgumentsTooltip"], EditingEntity.Arguments, value => EditingEntity.Arguments = value, () => EditingEntity.Arguments)));
        builder.CloseComponent();
        builder.OpenComponent<Field>(635);
        builder.AddAttribute(636, "ChildContent", (RenderFragment)(field =>
            BuildTextField(field, 637, L["WorkingDirectory"], null, EditingEntity.WorkingDirectory, value => EditingEntity.WorkingDirectory = value, () => EditingEntity.WorkingDirectory)));
        builder.CloseComponent();
        builder.OpenComponent<Field>(650);
        builder.AddAttribute(651, "ChildContent", (RenderFragment)(field =>
            BuildMemoField(field, 652, L["EnvironmentVariables"], L["EnvironmentVariablesTooltip"], EditingEntity.EnvironmentVariables, value => EditingEntity.EnvironmentVariables = value, () => EditingEntity.EnvironmentVariables)));
        builder.CloseComponent();
    }

    private void BuildEditHttpConfigurationFields(RenderTreeBuilder builder)
    {
        // Same layout as the create form's HTTP fields, but bound to EditingEntity.
        BuildHttpHelp(builder, 665);
        builder.OpenComponent<Validation>(670);
        builder.AddComponentParameter(671, "MessageLocalizer", new Func<string, IEnumerable<string>, string>(LH.Localize));
        builder.AddComponentParameter(672, "Validator", new Action<ValidatorEventArgs>(ValidateEditEndpoint));
        builder.AddAttribute(673, "ChildContent", (RenderFragment)(validation =>
        {
            // SetEditingEndpoint handles endpoint changes for the edit form, as
            // SetNewEntityEndpoint does for the create form.
            validation.OpenComponent<Field>(674);
            validation.AddAttribute(675, "ChildContent", (RenderFragment)(field =>
                BuildRequiredTextField(field, 676, L["Endpoint"], EditingEntity.Endpoint, SetEditingEndpoint, () => EditingEntity.Endpoint)));
            validation.CloseComponent();
        }));
        builder.CloseComponent();
        builder.OpenComponent<Field>(682);
        // The edit form's headers input comes from BuildEditHeadersField.
        builder.AddAttribute(683, "ChildContent", (RenderFragment)BuildEditHeadersField);
        builder.CloseComponent();
    }

    /// <summary>
    /// Toggles whether the API key input shows its text. The icon is an eye while the key is hidden
    /// and a slashed eye while it is shown.
    /// </summary>
    private void BuildEditApiKeyToggleButton(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(759);
        builder.AddComponentParameter(760, "Color", Color.Secondary);
        builder.AddComponentParameter(761, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEditApiKeyPasswordVisibility));
        // Type Button keeps a click from submitting the surrounding form.
        builder.AddComponentParameter(762, "Type", ButtonType.Button);
        builder.AddAttribute(763, "ChildContent", (RenderFragment)(iconBuilder =>
        {
            iconBuilder.OpenComponent<Icon>(764);
            iconBuilder.AddComponentParameter(765, "Name", (object)(ShowEditApiKeyPassword ? IconName.EyeSlash : IconName.Eye));
            iconBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildEditCustomAuthHeaderNameField(RenderTreeBuilder builder)
    {
        BuildTextField(builder, 768, L["CustomAuthHeaderName"], null, EditingEntity.CustomAuthHeaderName, value => EditingEntity.CustomAuthHeaderName = value, () => EditingEntity.CustomAuthHeaderName);
    }

    private void BuildEditCustomAuthHeaderValueField(RenderTreeBuilder builder)
    {
        BuildTextField(builder, 779, L["CustomAuthHeaderValue"], null, EditingEntity.CustomAuthHeaderValue, value => EditingEntity.CustomAuthHeaderValue = value, () => EditingEntity.CustomAuthHeaderValue);
    }

    /// <summary>
    /// The name is both the key its panel is matched by and the localization key of its caption;
    /// the tab uses sequence to sequence+3.
    /// </summary>
    private void BuildTab(RenderTreeBuilder builder, int sequence, string name)
    {
        builder.OpenComponent<Tab>(sequence);
        builder.AddComponentParameter(sequence + 1, "Name", name);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 3, (string)L[name])));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence to sequence+6: four numbers at this level and three inside the alert's
    /// content.
    /// </summary>
    private void BuildHttpHelp(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenComponent<Alert>(sequence);
        builder.AddComponentParameter(sequence + 1, "Color", Color.Info);
        builder.AddComponentParameter(sequence + 2, "Visible", true);
        builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(alert =>
        {
            alert.OpenComponent<AlertMessage>(sequence + 4);
            alert.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(message => message.AddContent(sequence + 6, L["HttpTransportHelp"])));
            alert.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Appends " *" to the label, so "Command" becomes "Command *"; the star is only text, and
    /// checks come from validators. Uses offsets +0 to +7.
    /// </summary>
    private void BuildRequiredTextField(RenderTreeBuilder builder, int sequence, string label, string? value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenComponent<FieldLabel>(sequence);
        builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 2, label + " *")));
        builder.CloseComponent();
        builder.OpenComponent<TextInput>(sequence + 3);
        builder.AddComponentParameter(sequence + 4, "Value", value);
        builder.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(sequence + 6, "ValueExpression", valueExpression);
        // Feedback places the validation message under the input.
        builder.AddAttribute(sequence + 7, "Feedback", (RenderFragment)BuildValidationErrorFeedback);
        builder.CloseComponent();
    }

    private void BuildTextField(RenderTreeBuilder builder, int sequence, string label, string? tooltip, string? value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        // TextInput and MemoInput share BuildInputField; only the input component differs.
        BuildInputField<TextInput>(builder, sequence, label, tooltip, value, setValue, valueExpression);
    }

    private void BuildMemoField(RenderTreeBuilder builder, int sequence, string label, string? tooltip, string? value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        BuildInputField<MemoInput>(builder, sequence, label, tooltip, value, setValue, valueExpression);
    }

    /// <summary>
    /// Offsets are: label +0 to +2, input +3 to +6, then +7 when there is no tooltip or +8 to +10
    /// when there is. The two branches use different numbers, so Blazor sees a switch between them
    /// as a different frame.
    /// </summary>
    private void BuildInputField<TInput>(RenderTreeBuilder builder, int sequence, string label, string? tooltip, string? value, Action<string> setValue, Expression<Func<string>> valueExpression)
        where TInput : IComponent
    {
        builder.OpenComponent<FieldLabel>(sequence);
        builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 2, label)));
        builder.CloseComponent();
        // The input is built as a fragment so it can go either straight into the field or inside
        // the tooltip.
        RenderFragment input = content =>
        {
            content.OpenComponent<TInput>(sequence + 3);
            content.AddComponentParameter(sequence + 4, "Value", value);
            // Creating the callback with this as receiver re-renders the page after each value
            // change.
            content.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            content.AddComponentParameter(sequence + 6, "ValueExpression", valueExpression);
            content.CloseComponent();
        };
        if (tooltip == null)
        {
            builder.AddContent(sequence + 7, input);
            return;
        }

        builder.OpenComponent<Tooltip>(sequence + 8);
        builder.AddComponentParameter(sequence + 9, "Text", tooltip);
        builder.AddAttribute(sequence + 10, "ChildContent", input);
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence to sequence+10: Cancel takes +0 to +4 and Save takes +5 to +10.
    /// </summary>
    private void BuildModalFooterButtons(RenderTreeBuilder builder, int sequence, Func<Task> cancel, Func<Task> save)
    {
        builder.OpenComponent<Button>(sequence);
        builder.AddComponentParameter(sequence + 1, "Color", Color.Secondary);
        builder.AddComponentParameter(sequence + 2, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, cancel));
        builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 4, (string)L["Cancel"])));
        builder.CloseComponent();
        builder.OpenComponent<Button>(sequence + 5);
        builder.AddComponentParameter(sequence + 6, "Color", Color.Primary);
        // Save is the form's submit button, and its Clicked callback runs save.
        builder.AddComponentParameter(sequence + 7, "Type", ButtonType.Submit);
        builder.AddComponentParameter(sequence + 8, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, save));
        builder.AddAttribute(sequence + 9, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 10, (string)L["Save"])));
        builder.CloseComponent();
    }
}
