/*
 * Builds the render tree for the create form of the MCP server page, covering the basic fields and
 * the stdio-specific settings. Each Render method takes a RenderTreeBuilder and emits a label and
 * an input. Each input binds to a property of NewEntity, so user edits land there directly. The
 * stdio section nests further fragments as ChildContent: help text, a validated command field, and
 * arguments, working directory and environment variable fields. Transport changes go through
 * OnCreateTransportTypeChanged instead of a direct assignment.
 */
using System;
using System.Linq.Expressions;
using Blazorise;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.BlazoriseUI;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

public partial class McpServers : VcpCrudPageBase<IMcpServerAppService, McpServerDetailDto, McpServerDto, System.Guid, McpServerGetListInput, McpServerCreateInput, McpServerUpdateInput>
{
    /// <summary>
    /// Renders the Name input. Its label appends an asterisk after the localized text, and the
    /// TextInput gets a Feedback fragment from BuildValidationErrorFeedback, so validation messages
    /// render with it.
    /// </summary>
    private void RenderCreateNameField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(163);
        // The ChildContent lambda receives its own builder, label, and content added to it belongs
        // inside the FieldLabel rather than the outer tree.
        builder.AddAttribute(164, "ChildContent", (RenderFragment)(label =>
        {
            label.AddContent(165, L["Name"]);
            label.AddContent(166, " *");
        }));
        builder.CloseComponent();
        // This whitespace markup only affects spacing between the label and input in the rendered
        // output.
        builder.AddMarkupContent(167, "\r\n                                        ");
        builder.OpenComponent<TextInput>(168);
        // Value, ValueChanged and ValueExpression together form a two-way binding. Value supplies
        // the current text, ValueChanged writes edits back to NewEntity.Name, and ValueExpression
        // names the bound member so validation can tie messages to it.
        builder.AddComponentParameter(169, "Value", NewEntity.Name);
        builder.AddComponentParameter(170, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewEntity.Name = value));
        builder.AddComponentParameter(171, "ValueExpression", (Expression<Func<string>>)(() => NewEntity.Name));
        builder.AddAttribute(172, "Feedback", (RenderFragment)BuildValidationErrorFeedback);
        builder.CloseComponent();
    }

    /// <summary>
    /// Same pattern as Name, but with no asterisk and no Feedback fragment.
    /// </summary>
    private void RenderCreateDisplayNameField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(177);
        builder.AddAttribute(178, "ChildContent", (RenderFragment)(label => label.AddContent(179, L["DisplayName"])));
        builder.CloseComponent();
        builder.AddMarkupContent(180, "\r\n                                    ");
        builder.OpenComponent<TextInput>(181);
        builder.AddComponentParameter(182, "Value", NewEntity.DisplayName);
        builder.AddComponentParameter(183, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewEntity.DisplayName = value));
        builder.AddComponentParameter(184, "ValueExpression", (Expression<Func<string>>)(() => NewEntity.DisplayName));
        builder.CloseComponent();
    }

    private void RenderCreateDescriptionField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(188);
        builder.AddAttribute(189, "ChildContent", (RenderFragment)(label => label.AddContent(190, L["Description"])));
        builder.CloseComponent();
        builder.AddMarkupContent(191, "\r\n                                    ");
        // MemoInput renders a multi-line text area, and Rows sets it to three lines high.
        builder.OpenComponent<MemoInput>(192);
        builder.AddComponentParameter(193, "Rows", (int?)3);
        builder.AddComponentParameter(194, "Value", NewEntity.Description);
        builder.AddComponentParameter(195, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewEntity.Description = value));
        builder.AddComponentParameter(196, "ValueExpression", (Expression<Func<string>>)(() => NewEntity.Description));
        builder.CloseComponent();
    }

    private void RenderCreateTransportTypeField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FieldLabel>(200);
        builder.AddAttribute(201, "ChildContent", (RenderFragment)(label =>
        {
            label.AddContent(202, L["TransportType"]);
            label.AddContent(203, " *");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(204, "\r\n                                    ");
        // The select is typed on McpServerTransportType, so each option's Value is an enum member
        // rather than a string.
        builder.OpenComponent<Select<McpServerTransportType>>(205);
        builder.AddComponentParameter(206, "Value", NewEntity.TransportType);
        // No ValueExpression is passed, and this code never assigns NewEntity.TransportType
        // itself; a selection reaches the entity only through OnCreateTransportTypeChanged.
        builder.AddComponentParameter(207, "ValueChanged", EventCallback.Factory.Create<McpServerTransportType>(this, OnCreateTransportTypeChanged));
        builder.AddAttribute(208, "ChildContent", (RenderFragment)(items =>
        {
            // Three options follow, one each for Stdio, Sse and StreamableHttp. Each caption is
            // localized with the key "TransportType:" plus the member name.
            items.OpenComponent<SelectItem<McpServerTransportType>>(209);
            items.AddComponentParameter(210, "Value", McpServerTransportType.Stdio);
            items.AddAttribute(211, "ChildContent", (RenderFragment)(text => text.AddContent(212, L["TransportType:Stdio"])));
            items.CloseComponent();
            items.AddMarkupContent(213, "\r\n                                        ");
            items.OpenComponent<SelectItem<McpServerTransportType>>(214);
            items.AddComponentParameter(215, "Value", McpServerTransportType.Sse);
            items.AddAttribute(216, "ChildContent", (RenderFragment)(text => text.AddContent(217, L["TransportType:Sse"])));
            items.CloseComponent();
            items.AddMarkupContent(218, "\r\n                                        ");
            items.OpenComponent<SelectItem<McpServerTransportType>>(219);
            items.AddComponentParameter(220, "Value", McpServerTransportType.StreamableHttp);
            items.AddAttribute(221, "ChildContent", (RenderFragment)(text => text.AddContent(222, L["TransportType:StreamableHttp"])));
            items.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderCreateIsActiveField(RenderTreeBuilder builder)
    {
        // The checkbox binds NewEntity.IsActive, and its label text is passed as ChildContent
        // instead of a separate FieldLabel.
        builder.OpenComponent<Check<bool>>(226);
        builder.AddComponentParameter(227, "Value", NewEntity.IsActive);
        builder.AddComponentParameter(228, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => NewEntity.IsActive = value));
        builder.AddComponentParameter(229, "ValueExpression", (Expression<Func<bool>>)(() => NewEntity.IsActive));
        builder.AddAttribute(230, "ChildContent", (RenderFragment)(label => label.AddContent(231, L["IsActive"])));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits the stdio section in a fixed order: an info alert, the validated Command field, then
    /// Arguments, WorkingDirectory and EnvironmentVariables, each wrapped in a Field.
    /// </summary>
    private void RenderCreateStdioSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Alert>(235);
        builder.AddComponentParameter(236, "Color", Color.Info);
        // Visible is the constant true, so the alert always shows whenever this section is
        // rendered.
        builder.AddComponentParameter(237, "Visible", true);
        builder.AddAttribute(238, "ChildContent", (RenderFragment)RenderStdioHelp);
        builder.CloseComponent();
        // Sequence numbers are fixed per call site so Blazor can match frames between renders.
        // Numbers used inside nested fragments are skipped here; for example, 239 to 241 belong to
        // RenderStdioHelp, so the outer sequence resumes at 242.
        builder.AddMarkupContent(242, "\r\n                                    ");
        builder.OpenComponent<Validation>(243);
        // LH.Localize translates validation message keys and their arguments into displayed text.
        builder.AddComponentParameter(244, "MessageLocalizer", new Func<string, System.Collections.Generic.IEnumerable<string>, string>(LH.Localize));
        // ValidateCreateCommand runs as the validator for everything inside this Validation, which
        // is the single Command field.
        builder.AddComponentParameter(245, "Validator", new Action<ValidatorEventArgs>(ValidateCreateCommand));
        builder.AddAttribute(246, "ChildContent", (RenderFragment)RenderCreateCommandValidation);
        builder.CloseComponent();
        builder.AddMarkupContent(260, "\r\n                                    ");
        builder.OpenComponent<Field>(261);
        builder.AddAttribute(262, "ChildContent", (RenderFragment)RenderCreateArgumentsField);
        builder.CloseComponent();
        builder.AddMarkupContent(274, "\r\n                                    ");
        builder.OpenComponent<Field>(275);
        builder.AddAttribute(276, "ChildContent", (RenderFragment)RenderCreateWorkingDirectoryField);
        builder.CloseComponent();
        builder.AddMarkupContent(285, "\r\n                                    ");
        builder.OpenComponent<Field>(286);
        builder.AddAttribute(287, "ChildContent", (RenderFragment)RenderCreateEnvironmentVariablesField);
        builder.CloseComponent();
    }

    /// <summary>
    /// Supplies the alert body: an AlertMessage holding the localized stdio transport help text.
    /// </summary>
    private void RenderStdioHelp(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AlertMessage>(239);
        builder.AddAttribute(240, "ChildContent", (RenderFragment)(message => message.AddContent(241, L["StdioTransportHelp"])));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps the command input, built by RenderCreateCommandField, in a Field so the Validation
    /// component's content is one field.
    /// </summary>
    private void RenderCreateCommandValidation(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Field>(247);
        builder.AddAttribute(248, "ChildContent", (RenderFragment)RenderCreateCommandField);
        builder.CloseComponent();
    }
}
