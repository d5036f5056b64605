/*
 * Builds, in code rather than markup, the render trees for the MCP server page's search box, its
 * data grid columns and its "new server" modal. Each method is handed to Blazorise components as a
 * RenderFragment or template. The modal nests ModalContent, Form, header, body and footer. The
 * body puts a Validations component around a Tabs component, both bound to NewEntity, and
 * NewEntity.TransportType decides which tabs and panels appear. The search box reads
 * GetListInput.Filter and writes back to it through SetFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Blazorise;
using Blazorise.DataGrid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.Vcp.BlazoriseUI.Components;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

public partial class McpServers : VcpCrudPageBase<IMcpServerAppService, McpServerDetailDto, McpServerDto, Guid, McpServerGetListInput, McpServerCreateInput, McpServerUpdateInput>
{
    private void BuildFilterInput(RenderTreeBuilder builder)
    {
        // The integer passed to each builder call is a fixed sequence number for that place in the
        // tree; Blazor's diff matches frames across renders by these numbers, so each call site
        // needs its own constant.
        builder.OpenComponent<TextInput>(21);
        builder.AddComponentParameter(22, "Placeholder", (string)L["Search"]);
        builder.AddComponentParameter(23, "Class", "get-list-input-filter");
        builder.AddComponentParameter(24, "Autofocus", true);
        builder.AddComponentParameter(25, "Value", GetListInput.Filter);
        // Because the callback is created with this component as receiver, Blazor re-renders the
        // page after SetFilter runs, so the input shows the stored value.
        builder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, SetFilter));
        // Tells the input which property it is bound to, the same one read for Value and written
        // by SetFilter.
        builder.AddComponentParameter(27, "ValueExpression", (Expression<Func<string>>)(() => GetListInput.Filter));
        builder.CloseComponent();
    }

    private void SetFilter(string value)
    {
        // Only stores the text on the list input; nothing here reloads the grid.
        GetListInput.Filter = value;
    }

    private void BuildListCardBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardBody>(41);
        builder.AddAttribute(42, "ChildContent", (RenderFragment)BuildListCardBodyContent);
        builder.CloseComponent();
    }

    private void BuildDataGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataGridEntityActionsColumn<McpServerDto>>(53);
        builder.AddAttribute(54, "DisplayTemplate", (RenderFragment<CellDisplayContext<McpServerDto>>)BuildEntityActionsTemplate);
        // Stores the rendered actions column in EntityActionsColumn each time the instance is
        // created, so other code can reach it after rendering.
        builder.AddComponentReferenceCapture(72, value => EntityActionsColumn = (DataGridEntityActionsColumn<McpServerDto>)value);
        builder.CloseComponent();

        builder.OpenComponent<DataGridColumn<McpServerDto>>(74);
        builder.AddComponentParameter(75, "Field", "Name");
        builder.AddComponentParameter(76, "Caption", (string)L["Name"]);
        builder.CloseComponent();

        builder.OpenComponent<DataGridColumn<McpServerDto>>(78);
        builder.AddComponentParameter(79, "Field", "DisplayName");
        builder.AddComponentParameter(80, "Caption", (string)L["DisplayName"]);
        builder.CloseComponent();

        builder.OpenComponent<DataGridColumn<McpServerDto>>(82);
        builder.AddComponentParameter(83, "Field", "TransportType");
        builder.AddComponentParameter(84, "Caption", (string)L["TransportType"]);
        builder.AddAttribute(85, "DisplayTemplate", (RenderFragment<CellDisplayContext<McpServerDto>>)BuildTransportTypeTemplate);
        builder.CloseComponent();

        builder.OpenComponent<DataGridColumn<McpServerDto>>(88);
        builder.AddComponentParameter(89, "Field", "IsActive");
        builder.AddComponentParameter(90, "Caption", (string)L["IsActive"]);
        builder.AddAttribute(91, "DisplayTemplate", (RenderFragment<CellDisplayContext<McpServerDto>>)BuildIsActiveTemplate);
        builder.CloseComponent();

        builder.OpenComponent<DataGridColumn<McpServerDto>>(101);
        builder.AddComponentParameter(102, "Field", "CreationTime");
        // Makes the grid's first sort newest-first by creation time.
        builder.AddComponentParameter(103, "SortDirection", Blazorise.SortDirection.Descending);
        builder.AddComponentParameter(104, "Caption", (string)L["CreationTime"]);
        builder.AddAttribute(105, "DisplayTemplate", (RenderFragment<CellDisplayContext<McpServerDto>>)BuildCreationTimeTemplate);
        builder.CloseComponent();
    }

    private RenderFragment BuildEntityActionsTemplate(CellDisplayContext<McpServerDto> context)
    {
        // Wraps the per-row context so BuildEntityActions can render that row's actions.
        return builder => BuildEntityActions(builder, context);
    }

    private RenderFragment BuildTransportTypeTemplate(CellDisplayContext<McpServerDto> context)
    {
        // Shows the text returned for the item's TransportType instead of the raw enum value.
        return builder => builder.AddContent(86, GetTransportTypeDisplayName(context.Item.TransportType));
    }

    private RenderFragment BuildIsActiveTemplate(CellDisplayContext<McpServerDto> context)
    {
        return builder =>
        {
            // An active server gets a Success-coloured badge with the localized "Yes". An inactive
            // one gets a Danger-coloured badge with "No". Each branch has its own sequence
            // numbers, so switching state replaces the badge rather than patching it.
            if (context.Item.IsActive)
            {
                builder.OpenComponent<Badge>(92);
                builder.AddComponentParameter(93, "Color", Color.Success);
                builder.AddAttribute(94, "ChildContent", (RenderFragment)(content => content.AddContent(95, (string)L["Yes"])));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Badge>(96);
                builder.AddComponentParameter(97, "Color", Color.Danger);
                builder.AddAttribute(98, "ChildContent", (RenderFragment)(content => content.AddContent(99, (string)L["No"])));
                builder.CloseComponent();
            }
        };
    }

    private RenderFragment BuildCreationTimeTemplate(CellDisplayContext<McpServerDto> context)
    {
        // Shows the creation time through FormatDateTime rather than the default DateTime text.
        return builder => builder.AddContent(106, FormatDateTime(context.Item.CreationTime));
    }

    private void BuildCreateModalContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalContent>(114);
        builder.AddAttribute(115, "ChildContent", (RenderFragment)BuildCreateForm);
        builder.CloseComponent();
    }

    private void BuildCreateForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Form>(116);
        builder.AddAttribute(117, "ChildContent", (RenderFragment)BuildCreateFormContent);
        builder.CloseComponent();
    }

    private void BuildCreateFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalHeader>(118);
        builder.AddAttribute(119, "ChildContent", (RenderFragment)BuildCreateModalHeaderContent);
        builder.CloseComponent();

        builder.OpenComponent<ModalBody>(127);
        builder.AddAttribute(128, "ChildContent", (RenderFragment)BuildCreateValidations);
        builder.CloseComponent();

        // The footer's numbers (444, 445) sit well apart from the body's range, which runs up to
        // 442 in BuildCreateValidations.
        builder.OpenComponent<ModalFooter>(444);
        builder.AddAttribute(445, "ChildContent", (RenderFragment)BuildCreateModalFooterContent);
        builder.CloseComponent();
    }

    private void BuildCreateModalTitleText(RenderTreeBuilder builder)
    {
        // Title text is the localized "NewMcpServer" string.
        builder.AddContent(122, (string)L["NewMcpServer"]);
    }

    private void BuildCreateValidations(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Validations>(129);
        // The whole create form validates against NewEntity, so every field below edits and is
        // checked on that one object.
        builder.AddComponentParameter(130, "Model", NewEntity);
        // With false, no validation messages appear when the modal first opens.
        builder.AddComponentParameter(131, "ValidateOnLoad", false);
        builder.AddAttribute(132, "ChildContent", (RenderFragment)BuildCreateTabs);
        // Passes the rendered Validations instance to CaptureCreateValidationsRef, which lets
        // other code run validation on it.
        builder.AddComponentReferenceCapture(442, CaptureCreateValidationsRef);
        builder.CloseComponent();
    }

    private void BuildCreateTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Tabs>(133);
        // The active tab comes from CreateModalSelectedTab, and user tab clicks are reported to
        // OnCreateSelectedTabChanged.
        builder.AddComponentParameter(134, "SelectedTab", CreateModalSelectedTab);
        builder.AddComponentParameter(135, "SelectedTabChanged", EventCallback.Factory.Create<string>(this, OnCreateSelectedTabChanged));
        builder.AddAttribute(136, "Items", (RenderFragment)BuildCreateTabItems);
        builder.AddAttribute(154, "Content", (RenderFragment)BuildCreateTabPanels);
        builder.CloseComponent();
    }

    private void BuildCreateTabItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Tab>(137);
        builder.AddComponentParameter(138, "Name", "BasicInformation");
        builder.AddAttribute(139, "ChildContent", (RenderFragment)(content => content.AddContent(140, (string)L["BasicInformation"])));
        builder.CloseComponent();

        // A Stdio server gets two tabs, BasicInformation and StdioConfiguration. Any other
        // transport type gets three: BasicInformation, HttpConfiguration and Authentication.
        // Because NewEntity is read at render time, changing the transport type in the form
        // changes the tab set on the next render.
        if (NewEntity.TransportType == McpServerTransportType.Stdio)
        {
            builder.OpenComponent<Tab>(141);
            builder.AddComponentParameter(142, "Name", "StdioConfiguration");
            builder.AddAttribute(143, "ChildContent", (RenderFragment)(content => content.AddContent(144, (string)L["StdioConfiguration"])));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<Tab>(145);
            builder.AddComponentParameter(146, "Name", "HttpConfiguration");
            builder.AddAttribute(147, "ChildContent", (RenderFragment)(content => content.AddContent(148, (string)L["HttpConfiguration"])));
            builder.CloseComponent();

            builder.OpenComponent<Tab>(150);
            builder.AddComponentParameter(151, "Name", "Authentication");
            builder.AddAttribute(152, "ChildContent", (RenderFragment)(content => content.AddContent(153, (string)L["Authentication"])));
            builder.CloseComponent();
        }
    }

    private void BuildCreateTabPanels(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TabPanel>(155);
        builder.AddComponentParameter(156, "Name", "BasicInformation");
        builder.AddAttribute(157, "ChildContent", (RenderFragment)BuildBasicInformationFields);
        builder.CloseComponent();

        // Must branch the same way as BuildCreateTabItems, and each panel's Name must equal its
        // tab's Name; otherwise a tab would show no panel.
        if (NewEntity.TransportType == McpServerTransportType.Stdio)
        {
            builder.OpenComponent<TabPanel>(232);
            builder.AddComponentParameter(233, "Name", "StdioConfiguration");
            builder.AddAttribute(234, "ChildContent", (RenderFragment)RenderCreateStdioSettings);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<TabPanel>(300);
            builder.AddComponentParameter(301, "Name", "HttpConfiguration");
            builder.AddAttribute(302, "ChildContent", (RenderFragment)BuildHttpConfigurationFields);
            builder.CloseComponent();

            builder.OpenComponent<TabPanel>(344);
            builder.AddComponentParameter(345, "Name", "Authentication");
            builder.AddAttribute(346, "ChildContent", (RenderFragment)BuildAuthenticationFields);
            builder.CloseComponent();
        }
    }

    private void BuildBasicInformationFields(RenderTreeBuilder builder)
    {
        // The name field is the only field here inside a Validation component, so it alone shows
        // validation messages; the other fields are plain Field wrappers.
        builder.OpenComponent<Validation>(158);
        // Validation messages are passed through LH.Localize before they are shown.
        builder.AddComponentParameter(159, "MessageLocalizer", new Func<string, IEnumerable<string>, string>(LH.Localize));
        builder.AddAttribute(160, "ChildContent", (RenderFragment)BuildNameField);
        builder.CloseComponent();

        builder.OpenComponent<Field>(175);
        builder.AddAttribute(176, "ChildContent", (RenderFragment)RenderCreateDisplayNameField);
        builder.CloseComponent();

        builder.OpenComponent<Field>(186);
        builder.AddAttribute(187, "ChildContent", (RenderFragment)RenderCreateDescriptionField);
        builder.CloseComponent();

        builder.OpenComponent<Field>(198);
        builder.AddAttribute(199, "ChildContent", (RenderFragment)RenderCreateTransportTypeField);
        builder.CloseComponent();

        builder.OpenComponent<Field>(224);
        builder.AddAttribute(225, "ChildContent", (RenderFragment)RenderCreateIsActiveField);
        builder.CloseComponent();
    }

    private void BuildNameField(RenderTreeBuilder builder)
    {
        // Puts the name input inside a Field, so it gets the same field layout as the sibling
        // fields.
        builder.OpenComponent<Field>(161);
        builder.AddAttribute(162, "ChildContent", (RenderFragment)RenderCreateNameField);
        builder.CloseComponent();
    }
}
