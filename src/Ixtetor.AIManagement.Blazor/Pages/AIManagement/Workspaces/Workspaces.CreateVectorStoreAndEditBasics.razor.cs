/*
 * Builds Blazor render trees by hand for the workspace CRUD page, using Blazorise components. One
 * part covers the create modal's vector store settings field, the button captions and the create
 * modal reference. The other builds the edit modal: a form whose body is a tab strip inside a
 * Validations container bound to EditingEntity. Most pieces are passed as RenderFragment delegates
 * and nested inside one another. Inputs write back through ValueChanged callbacks into NewEntity
 * or EditingEntity. The selected tab is kept in EditModalSelectedTab, and the Validations instance
 * is kept in EditValidationsRef.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Blazorise;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.BlazoriseUI;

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
    /// Emits three sibling components: a label, a four-row memo input two-way bound to
    /// NewEntity.VectorStoreSettings, and a muted hint line. The placeholder is display text only
    /// and is never written into the entity, so an untouched field stays at whatever NewEntity
    /// already held.
    /// </summary>
    private void BuildCreateVectorStoreSettingsField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(527);
        builder.AddAttribute(528, "ChildContent", (RenderFragment)BuildCreateVectorStoreSettingsLabel);
        builder.CloseComponent();
        builder.OpenComponent<MemoInput>(531);
        builder.AddAttribute(532, "Rows", (int?)4);
        builder.AddAttribute(533, "Placeholder", "Host=localhost;Database=postgres;Username=postgres;Password=...");
        // Value, ValueChanged and ValueExpression work as a set. Value feeds the current text in,
        // the callback carries edits out, and the expression identifies the bound property to the
        // surrounding validation.
        builder.AddAttribute(534, "Value", NewEntity.VectorStoreSettings);
        // Creating the callback with this as receiver makes Blazor re-render this page after
        // SetCreateVectorStoreSettings runs, so the input and any feedback show the new value.
        builder.AddAttribute(535, "ValueChanged", EventCallback.Factory.Create<string>(this, SetCreateVectorStoreSettings));
        builder.AddAttribute(536, "ValueExpression", (Expression<Func<string>>)(() => NewEntity.VectorStoreSettings));
        // The feedback fragment carries a fixed required-field message instead of leaving
        // ValidationError empty, as the edit inputs below do.
        builder.AddAttribute(537, "Feedback", (RenderFragment)BuildCreateVectorStoreSettingsFeedback);
        builder.CloseComponent();
        builder.OpenComponent<Small>(542);
        builder.AddAttribute(543, "Class", "form-text text-muted");
        builder.AddAttribute(544, "ChildContent", (RenderFragment)BuildCreateVectorStoreSettingsHint);
        builder.CloseComponent();
    }

    private void BuildCreateVectorStoreSettingsLabel(RenderTreeBuilder builder)
    {
        builder.AddContent(529, (string)L["VectorStoreSettings"]);
    }

    private void SetCreateVectorStoreSettings(string value)
    {
        // Invoked for each value change from the memo input and stores the text as given, with no
        // trimming or checks, so clearing the box stores an empty string.
        NewEntity.VectorStoreSettings = value;
    }

    private void BuildCreateVectorStoreSettingsFeedback(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ValidationError>(538);
        builder.AddAttribute(539, "ChildContent", (RenderFragment)(errorBuilder =>
        {
            errorBuilder.AddContent(540, (string)L["The {0} field is required.", L["VectorStoreSettings"]]);
        }));
        builder.CloseComponent();
    }

    private void BuildCreateVectorStoreSettingsHint(RenderTreeBuilder builder)
    {
        builder.AddContent(545, (string)L["VectorStoreSettingsHint"]);
    }

    /// <summary>
    /// Supplies only the caption text for a button; the button itself and its click handling are
    /// built by whichever code passes this fragment.
    /// </summary>
    private void BuildCancelButtonText(RenderTreeBuilder builder)
    {
        builder.AddContent(554, (string)L["Cancel"]);
    }

    private void BuildSaveButtonText(RenderTreeBuilder builder)
    {
        builder.AddContent(562, (string)L["Save"]);
    }

    /// <summary>
    /// Component reference capture: Blazor hands over the rendered instance after rendering, so
    /// CreateModal is unset until the modal has rendered once. The cast throws if the captured
    /// component is not a Modal.
    /// </summary>
    private void CaptureCreateModal(object value)
    {
        CreateModal = (Modal)value;
    }

    /// <summary>
    /// Nesting is ModalContent, then Form, then header, body and footer. The body puts the tab
    /// strip inside Validations, so every field in any tab panel belongs to one validation
    /// container.
    /// </summary>
    private void BuildEditModalContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalContent>(570);
        builder.AddAttribute(571, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.OpenComponent<Form>(572);
            contentBuilder.AddAttribute(573, "ChildContent", (RenderFragment)(formBuilder =>
            {
                formBuilder.OpenComponent<ModalHeader>(574);
                formBuilder.AddAttribute(575, "ChildContent", (RenderFragment)BuildEditModalHeader);
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ModalBody>(583);
                formBuilder.AddAttribute(584, "ChildContent", (RenderFragment)(bodyBuilder =>
                {
                    bodyBuilder.OpenComponent<Validations>(585);
                    // The model is read from EditingEntity at each render, so assigning a new
                    // object to EditingEntity makes the next render validate against that object.
                    bodyBuilder.AddAttribute(586, "Model", (object)EditingEntity);
                    // With ValidateOnLoad false, opening the modal shows no errors until
                    // validation is triggered.
                    bodyBuilder.AddAttribute(587, "ValidateOnLoad", false);
                    bodyBuilder.AddAttribute(588, "ChildContent", (RenderFragment)(validationsBuilder =>
                    {
                        validationsBuilder.OpenComponent<Tabs>(589);
                        // The selected tab is two-way bound through EditModalSelectedTab, so the
                        // chosen tab survives re-renders; the change handler only stores the new
                        // name.
                        validationsBuilder.AddAttribute(590, "SelectedTab", EditModalSelectedTab);
                        validationsBuilder.AddAttribute(591, "SelectedTabChanged", EventCallback.Factory.Create<string>(this, value =>
                        {
                            EditModalSelectedTab = value;
                        }));
                        // Items holds the tab headers and Content holds the panels. A header and
                        // its panel are paired by the same Name string, for example Basics with
                        // Basics, so renaming one side alone leaves a tab with no matching panel.
                        validationsBuilder.AddAttribute(592, "Items", (RenderFragment)(itemsBuilder =>
                        {
                            itemsBuilder.OpenComponent<Tab>(593);
                            itemsBuilder.AddAttribute(594, "Name", "Basics");
                            itemsBuilder.AddAttribute(595, "ChildContent", (RenderFragment)(tabBuilder =>
                            {
                                tabBuilder.AddContent(596, (string)L["Basics"]);
                            }));
                            itemsBuilder.CloseComponent();
                            itemsBuilder.OpenComponent<Tab>(598);
                            itemsBuilder.AddAttribute(599, "Name", "AIProvider");
                            itemsBuilder.AddAttribute(600, "ChildContent", (RenderFragment)(tabBuilder =>
                            {
                                tabBuilder.AddContent(601, (string)L["AIProvider"]);
                            }));
                            itemsBuilder.CloseComponent();
                            itemsBuilder.OpenComponent<Tab>(603);
                            itemsBuilder.AddAttribute(604, "Name", "Embedder");
                            itemsBuilder.AddAttribute(605, "ChildContent", (RenderFragment)(tabBuilder =>
                            {
                                tabBuilder.AddContent(606, (string)L["Embedder"]);
                            }));
                            itemsBuilder.CloseComponent();
                            itemsBuilder.OpenComponent<Tab>(608);
                            itemsBuilder.AddAttribute(609, "Name", "VectorStore");
                            itemsBuilder.AddAttribute(610, "ChildContent", (RenderFragment)(tabBuilder =>
                            {
                                tabBuilder.AddContent(611, (string)L["VectorStore"]);
                            }));
                            itemsBuilder.CloseComponent();
                            itemsBuilder.OpenComponent<Tab>(611);
                            itemsBuilder.AddAttribute(611, "Name", "IsolationRuleSet");
                            itemsBuilder.AddAttribute(611, "ChildContent", (RenderFragment)(tabBuilder => tabBuilder.AddContent(611, (string)L["IsolationRuleSet"])));
                            itemsBuilder.CloseComponent();
                        }));
                        validationsBuilder.AddAttribute(612, "Content", (RenderFragment)(panelsBuilder =>
                        {
                            panelsBuilder.OpenComponent<TabPanel>(613);
                            panelsBuilder.AddAttribute(614, "Name", "Basics");
                            // Panels get method groups as fragments, so their content is built
                            // only when the panel itself renders.
                            panelsBuilder.AddAttribute(615, "ChildContent", (RenderFragment)BuildEditBasicsTabPanel);
                            panelsBuilder.CloseComponent();
                            panelsBuilder.OpenComponent<TabPanel>(658);
                            panelsBuilder.AddAttribute(659, "Name", "AIProvider");
                            panelsBuilder.AddAttribute(660, "ChildContent", (RenderFragment)RenderProviderSettings);
                            panelsBuilder.CloseComponent();
                            panelsBuilder.OpenComponent<TabPanel>(825);
                            panelsBuilder.AddAttribute(826, "Name", "Embedder");
                            panelsBuilder.AddAttribute(827, "ChildContent", (RenderFragment)RenderEmbedderSettings);
                            panelsBuilder.CloseComponent();
                            panelsBuilder.OpenComponent<TabPanel>(935);
                            panelsBuilder.AddAttribute(936, "Name", "VectorStore");
                            panelsBuilder.AddAttribute(937, "ChildContent", (RenderFragment)BuildEditVectorStoreTabPanel);
                            panelsBuilder.CloseComponent();
                            panelsBuilder.OpenComponent<TabPanel>(996);
                            panelsBuilder.AddAttribute(996, "Name", "IsolationRuleSet");
                            // Here RenderIsolationRuleSetTab is called while the panels are built,
                            // and its result is passed as the panel content instead of a method
                            // group.
                            panelsBuilder.AddAttribute(996, "ChildContent", RenderIsolationRuleSetTab());
                            panelsBuilder.CloseComponent();
                        }));
                        validationsBuilder.CloseComponent();
                    }));
                    // Stores the Validations instance in EditValidationsRef so other page code can
                    // reach the whole edit form's validation. Like any reference capture, it is
                    // set only after render.
                    bodyBuilder.AddComponentReferenceCapture(997, value => EditValidationsRef = (Validations)value);
                    bodyBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ModalFooter>(999);
                // The footer is built by BuildEditModalFooter, placed after the body inside the
                // same Form.
                formBuilder.AddAttribute(1000, "ChildContent", (RenderFragment)BuildEditModalFooter);
                formBuilder.CloseComponent();
            }));
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildEditModalTitle(RenderTreeBuilder builder)
    {
        builder.AddContent(578, (string)L["EditWorkspace"]);
    }

    /// <summary>
    /// Name and Description are each wrapped in their own Validation, and both get the same
    /// message-localizer delegate. The IsActive check sits in a plain Field with no Validation
    /// around it, so it shows no validation messages.
    /// </summary>
    private void BuildEditBasicsTabPanel(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Validation>(616);
        // A new delegate wrapping LH.Localize is created on every render of this panel.
        builder.AddAttribute(617, "MessageLocalizer", new Func<string, IEnumerable<string>, string>(LH.Localize));
        builder.AddAttribute(618, "ChildContent", (RenderFragment)BuildEditNameValidation);
        builder.CloseComponent();
        builder.OpenComponent<Validation>(633);
        builder.AddAttribute(634, "MessageLocalizer", new Func<string, IEnumerable<string>, string>(LH.Localize));
        builder.AddAttribute(635, "ChildContent", (RenderFragment)BuildEditDescriptionValidation);
        builder.CloseComponent();
        builder.OpenComponent<Field>(649);
        builder.AddAttribute(650, "ChildContent", (RenderFragment)RenderIsActiveCheck);
        builder.CloseComponent();
    }

    /// <summary>
    /// The Field sits inside the Validation from BuildEditBasicsTabPanel, which lets that
    /// Validation find the TextInput and its ValueExpression.
    /// </summary>
    private void BuildEditNameValidation(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(619);
        builder.AddAttribute(620, "ChildContent", (RenderFragment)BuildEditNameField);
        builder.CloseComponent();
    }

    private void BuildEditNameField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(621);
        builder.AddAttribute(622, "ChildContent", (RenderFragment)BuildEditNameLabel);
        builder.CloseComponent();
        builder.OpenComponent<TextInput>(626);
        builder.AddAttribute(627, "Value", EditingEntity.Name);
        // Edits flow through SetEditName into EditingEntity.Name, and the this receiver triggers a
        // re-render of the page.
        builder.AddAttribute(628, "ValueChanged", EventCallback.Factory.Create<string>(this, SetEditName));
        builder.AddAttribute(629, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.Name));
        // The ValidationError has no child content, so the message it shows comes from the
        // validation result rather than fixed text as in the create field.
        builder.AddAttribute(630, "Feedback", (RenderFragment)(feedbackBuilder =>
        {
            feedbackBuilder.OpenComponent<ValidationError>(631);
            feedbackBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildEditNameLabel(RenderTreeBuilder builder)
    {
        builder.AddContent(623, (string)L["Name"]);
        // The asterisk is appended as separate text after the label and only marks the field
        // visually; nothing in this markup enforces it.
        builder.AddContent(624, " *");
    }

    private void SetEditName(string value)
    {
        // Writes straight into the entity being edited, so the change applies as soon as the user
        // types, before any save.
        EditingEntity.Name = value;
    }

    private void BuildEditDescriptionValidation(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(636);
        builder.AddAttribute(637, "ChildContent", (RenderFragment)BuildEditDescriptionField);
        builder.CloseComponent();
    }

    /// <summary>
    /// Same layout as the Name field: label, bound TextInput, and an empty ValidationError as
    /// feedback. Here the label comes from RenderDescriptionLabel, and edits go through
    /// SetDescription.
    /// </summary>
    private void BuildEditDescriptionField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(638);
        builder.AddAttribute(639, "ChildContent", (RenderFragment)RenderDescriptionLabel);
        builder.CloseComponent();
        builder.OpenComponent<TextInput>(642);
        builder.AddAttribute(643, "Value", EditingEntity.Description);
        builder.AddAttribute(644, "ValueChanged", EventCallback.Factory.Create<string>(this, SetDescription));
        builder.AddAttribute(645, "ValueExpression", (Expression<Func<string>>)(() => EditingEntity.Description));
        builder.AddAttribute(646, "Feedback", (RenderFragment)(feedbackBuilder =>
        {
            feedbackBuilder.OpenComponent<ValidationError>(647);
            feedbackBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
