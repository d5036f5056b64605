/*
 * Blazor page that lists, creates, edits, deletes and connection-tests MCP server records, on top
 * of a generic CRUD base that supplies the app service, modals, validation references and
 * localizer. The create and edit modals share transport-dependent validation: a command is
 * required only for Stdio, an endpoint only for the other transports, and changing the transport
 * revalidates every field. A separate modal runs the service's connection test and shows either
 * its result or the caught exception message. Tool listings track expanded tool names in a set and
 * pretty-print parameter schemas as indented JSON.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Blazorise;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.AspNetCore.Components.Notifications;
using Ixtetor.Vcp.AspNetCore.Components.Web;
using Ixtetor.Vcp.AspNetCore.Components.Web.Theming.PageToolbars;
using Ixtetor.Vcp.BlazoriseUI;
using VcpCrudPageBase = Ixtetor.Vcp.BlazoriseUI.VcpCrudPageBase<
    Ixtetor.AIManagement.McpServers.IMcpServerAppService,
    Ixtetor.AIManagement.McpServers.McpServerDetailDto,
    Ixtetor.AIManagement.McpServers.McpServerDto,
    System.Guid,
    Ixtetor.AIManagement.McpServers.McpServerGetListInput,
    Ixtetor.AIManagement.McpServers.McpServerCreateInput,
    Ixtetor.AIManagement.McpServers.McpServerUpdateInput>;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.McpServers;

[Authorize("AIManagement.McpServers")]
[Route("/ai-management/mcp-servers")]
public partial class McpServers : VcpCrudPageBase
{
    /// <summary>
    /// Used here only to call the browser clipboard API in CopyToClipboardAsync.
    /// </summary>
    [Inject]
    protected IJSRuntime JsRuntime { get; set; } = default!;

    protected bool ShowCreateApiKeyPassword { get; set; }
    protected bool ShowEditApiKeyPassword { get; set; }
    protected Modal TestConnectionModal { get; set; } = default!;
    protected bool IsTestingConnection { get; set; }
    /// <summary>
    /// Null while a test is running or after the modal closes; otherwise the service's result or a
    /// failure built from a caught exception.
    /// </summary>
    protected McpServerTestConnectionResultDto? TestConnectionResult { get; set; }
    /// <summary>
    /// Set when a test starts and reset to Guid.Empty when the test modal is closed through
    /// CloseTestConnectionModalAsync.
    /// </summary>
    protected Guid TestingMcpServerId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    protected override ValueTask SetBreadcrumbItemsAsync()
    {
        BreadcrumbItems.Add(new BreadcrumbItem(L["Menu:AIManagement"]));
        BreadcrumbItems.Add(new BreadcrumbItem(L["Menu:McpServers"]));

        return base.SetBreadcrumbItemsAsync();
    }

    /// <summary>
    /// Clears earlier validation errors before replacing the input, so messages from a previous
    /// attempt do not show on the fresh form.
    /// </summary>
    protected override async Task OpenCreateModalAsync()
    {
        try
        {
            if (CreateValidationsRef != null)
            {
                await CreateValidationsRef.ClearAll();
            }

            // New servers start active with Stdio transport and no auth, so the command field is
            // the one required at first.
            NewEntity = new McpServerCreateInput
            {
                IsActive = true,
                TransportType = McpServerTransportType.Stdio,
                AuthType = McpServerAuthType.None
            };

            CreateModalSelectedTab = "BasicInformation";
            ShowCreateApiKeyPassword = false;

            // Re-renders before showing the modal so it opens bound to the new entity and the
            // first tab; any failure goes to HandleErrorAsync.
            await InvokeAsync(async () =>
            {
                StateHasChanged();
                if (CreateModal != null)
                {
                    await CreateModal.Show();
                }
            });
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected override async Task OpenEditModalAsync(McpServerDto entity)
    {
        try
        {
            if (EditValidationsRef != null)
            {
                await EditValidationsRef.ClearAll();
            }

            EditingEntityId = entity.Id;
            // Loads the full detail from the service rather than using the list row, then maps it
            // into the update input that the edit form binds to.
            var entityDetail = await AppService.GetAsync(EditingEntityId);
            EditingEntity = ObjectMapper.Map<McpServerDetailDto, McpServerUpdateInput>(entityDetail);

            EditModalSelectedTab = "BasicInformation";
            ShowEditApiKeyPassword = false;

            await InvokeAsync(async () =>
            {
                StateHasChanged();
                if (EditModal != null)
                {
                    await EditModal.Show();
                }
            });
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    protected override string GetDeleteConfirmationMessage(McpServerDto entity)
    {
        return L["AreYouSureYouWantToDeleteThisMcpServer", entity.Name];
    }

    protected virtual string GetTransportTypeDisplayName(McpServerTransportType transportType)
    {
        // Enum values without a localized label fall back to the enum member name.
        return transportType switch
        {
            McpServerTransportType.Stdio => L["TransportType:Stdio"],
            McpServerTransportType.Sse => L["TransportType:Sse"],
            McpServerTransportType.StreamableHttp => L["TransportType:StreamableHttp"],
            _ => transportType.ToString()
        };
    }

    protected static string FormatDateTime(DateTime dateTime)
    {
        // Converts to local time, then formats with the culture's short date and short time
        // pattern ("g"); an Unspecified-kind value is treated as UTC by ToLocalTime.
        return dateTime.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);
    }

    protected virtual void ToggleCreateApiKeyPasswordVisibility()
    {
        ShowCreateApiKeyPassword = !ShowCreateApiKeyPassword;
    }

    protected virtual void ToggleEditApiKeyPasswordVisibility()
    {
        ShowEditApiKeyPassword = !ShowEditApiKeyPassword;
    }

    [Inject]
    private VcpBlazorMessageLocalizerHelper<AIManagementResource> LH
    {
        get;
        set;
    } = default!;
    protected PageToolbar Toolbar { get; } = new PageToolbar();
    protected string CreateModalSelectedTab { get; set; } = "BasicInformation";
    protected string EditModalSelectedTab { get; set; } = "BasicInformation";
    /// <summary>
    /// Keyed by tool name, so two tools with the same name share one expanded state.
    /// </summary>
    protected HashSet<string> ExpandedToolParameters
    {
        get; set;
    } = [];
    protected virtual async Task OnCreateTransportTypeChanged(McpServerTransportType newTransportType)
    {
        NewEntity.TransportType = newTransportType;
        if (CreateValidationsRef != null)
        {
            // Command and endpoint validity depend on the transport type, so every field is
            // rechecked after it changes.
            await CreateValidationsRef.RevalidateAll();
        }
    }

    protected virtual async Task OnEditTransportTypeChanged(McpServerTransportType newTransportType)
    {
        EditingEntity.TransportType = newTransportType;
        if (EditValidationsRef != null)
        {
            await EditValidationsRef.RevalidateAll();
        }
    }

    protected virtual void OnCreateSelectedTabChanged(string tabName)
    {
        CreateModalSelectedTab = tabName;
    }

    protected virtual void OnEditSelectedTabChanged(string tabName)
    {
        EditModalSelectedTab = tabName;
    }

    protected virtual void ValidateCreateCommand(ValidatorEventArgs args)
    {
        ValidateCommandInput(args, NewEntity.TransportType);
    }

    protected virtual void ValidateCreateEndpoint(ValidatorEventArgs args)
    {
        ValidateEndpointInput(args, NewEntity.TransportType);
    }

    protected virtual void ValidateEditCommand(ValidatorEventArgs args)
    {
        ValidateCommandInput(args, EditingEntity.TransportType);
    }

    protected virtual void ValidateEditEndpoint(ValidatorEventArgs args)
    {
        ValidateEndpointInput(args, EditingEntity.TransportType);
    }

    /// <summary>
    /// Fails only for Stdio with a blank value; for example Stdio with "  " gives an error, while
    /// Sse with an empty command passes.
    /// </summary>
    protected virtual void ValidateCommandInput(ValidatorEventArgs args, McpServerTransportType transportType)
    {
        var isStdio = transportType == McpServerTransportType.Stdio;
        var isValueSet = !string.IsNullOrWhiteSpace(args.Value?.ToString());

        if (!isStdio || isValueSet)
        {
            args.Status = ValidationStatus.Success;
            return;
        }

        args.Status = ValidationStatus.Error;
        args.ErrorText = L["AIManagement:McpServerCommandRequired"];
    }

    protected virtual void ValidateEndpointInput(ValidatorEventArgs args, McpServerTransportType transportType)
    {
        // Mirror of the command check: the endpoint is required for every transport except Stdio,
        // so Stdio with an empty endpoint passes and StreamableHttp with one fails.
        var isNotStdio = transportType != McpServerTransportType.Stdio;
        var isValueSet = !string.IsNullOrWhiteSpace(args.Value?.ToString());

        if (!isNotStdio || isValueSet)
        {
            args.Status = ValidationStatus.Success;
            return;
        }

        args.Status = ValidationStatus.Error;
        args.ErrorText = L["AIManagement:McpServerEndpointRequired"];
    }

    /// <summary>
    /// Shows the modal in a testing state first, then awaits the service call and re-renders with
    /// its result, so the user sees progress while the test runs.
    /// </summary>
    protected virtual async Task OpenTestConnectionModalAsync(McpServerDto entity)
    {
        try
        {
            TestingMcpServerId = entity.Id;
            TestConnectionResult = null;
            IsTestingConnection = true;
            await InvokeAsync(async () =>
            {
                StateHasChanged();
                if (TestConnectionModal != null)
                {
                    await TestConnectionModal.Show();
                }
            });
            // Uses the stored id rather than the entity, which matches the id kept for the open
            // modal.
            TestConnectionResult = await AppService.TestConnectionAsync(TestingMcpServerId);
            IsTestingConnection = false;
            await InvokeAsync(StateHasChanged);
        }
        catch (Exception ex)
        {
            // Errors are shown inside the modal as a failed result with the exception message,
            // rather than through the page's general error handler.
            IsTestingConnection = false;
            TestConnectionResult = new McpServerTestConnectionResultDto
            {
                Success = false,
                ErrorMessage = ex.Message
            };
            await InvokeAsync(StateHasChanged);
        }
    }

    protected virtual async Task CloseTestConnectionModalAsync()
    {
        if (TestConnectionModal != null)
        {
            await TestConnectionModal.Hide();
        }
        TestConnectionResult = null;
        TestingMcpServerId = Guid.Empty;
        await InvokeAsync(StateHasChanged);
    }

    protected virtual Task ClosingTestConnectionModal(ModalClosingEventArgs eventArgs)
    {
        // Cancels closing only when Escape triggered it; other close reasons proceed.
        eventArgs.Cancel = eventArgs.CloseReason == CloseReason.EscapeClosing;

        return Task.CompletedTask;
    }

    protected virtual async Task CopyToClipboardAsync(string? text)
    {
        // Null or empty text is skipped without any notification.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        try
        {
            // Any exception from the interop call, such as a denied clipboard permission, is
            // reported through the error notification instead.
            await JsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", text);
            await Notify.Success(L["Copied"]);
        }
        catch
        {
            await Notify.Error(L["CopyFailed"]);
        }
    }

    /// <summary>
    /// Flips the expanded state for one tool; calling it twice returns to collapsed.
    /// </summary>
    protected virtual void ToggleToolParameters(string toolName)
    {
        if (ExpandedToolParameters.Contains(toolName))
        {
            ExpandedToolParameters.Remove(toolName);
        }
        else
        {
            ExpandedToolParameters.Add(toolName);
        }
    }

    protected virtual bool IsToolParametersExpanded(string toolName)
    {
        return ExpandedToolParameters.Contains(toolName);
    }

    protected virtual string FormatJsonSchema(string? jsonString)
    {
        // The literal string "null" counts as no schema, the same rule HasParametersSchema uses,
        // so both agree on when there is nothing to show.
        if (string.IsNullOrEmpty(jsonString) || jsonString == "null")
        {
            return string.Empty;
        }

        try
        {
            using var document = JsonDocument.Parse(jsonString);
            var options = new JsonSerializerOptions { WriteIndented = true };

            // Reserializes the parsed document with indentation, so {"a":1} becomes a multi-line
            // block; text that fails to parse is returned unchanged by the catch.
            return JsonSerializer.Serialize(document, options);
        }
        catch
        {
            return jsonString;
        }
    }

    protected virtual bool HasParametersSchema(McpServerToolDto tool)
    {
        // Used to decide whether a tool shows a parameters section at all.
        return !string.IsNullOrEmpty(tool.ParametersSchema) && tool.ParametersSchema != "null";
    }
}
