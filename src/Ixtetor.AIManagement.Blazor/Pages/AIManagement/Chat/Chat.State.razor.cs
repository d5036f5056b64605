/*
 * Holds the Chat page's state: injected navigation and app services, the chat list with its
 * loading flag, and the fields behind a workspace edit modal, including provider and MCP server
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtetor.Vcp.BlazoriseUI;
using Ixtetor.AIManagement.Client.Blazor.Components;
using Ixtetor.AIManagement.Client.Blazor.Shared.Model;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Workspaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Ixtetor.AIManagement.Blazor.Pages.AIManagement.Chat
{
    public partial class Chat : AIManagementComponentBase
    {
        /// <summary>
        /// Starts as an empty list, so the breadcrumb can render before any items are added.
        /// </summary>
        protected List<BreadcrumbItem> BreadcrumbItems { get; set; } = new List<BreadcrumbItem>();

        // --- Injections ---
        [Inject] private NavigationManager NavigationManager { get; set; } = default!;
        [Inject] private IMcpServerAppService McpServerAppService { get; set; } = default!;
        [Inject] private Ixtetor.AIManagement.Workspaces.IWorkspaceAppService WorkspaceAppService { get; set; } = default!;

        // --- Chat State ---
        private List<ChatListItem> chatList = new List<ChatListItem>();
        /// <summary>
        /// Starts true, so the page counts as initializing until other code sets it to false.
        /// </summary>
        private bool isInitializingChat = true;

        // Edit modal state
        protected WorkspaceUpdateInput EditingEntity { get; set; } = new WorkspaceUpdateInput();
        /// <summary>
        /// "Basics" is the tab that is selected at first.
        /// </summary>
        protected string EditModalSelectedTab { get; set; } = "Basics";
        protected List<WorkspaceProviderDto> ProvidersData { get; set; } = new List<WorkspaceProviderDto>();
        protected List<EmbedderProviderDto> EmbedderProvidersData { get; set; } = new List<EmbedderProviderDto>();
        protected List<VectorStoreProviderDto> VectorStoreProvidersData { get; set; } = new List<VectorStoreProviderDto>();
        /// <summary>
        /// Starts empty rather than null, so reads before any edit begins get an empty string.
        /// </summary>
        private string editingChatName = string.Empty;

        /// <summary>
        /// Both MCP lists start empty, so markup can enumerate them before data loads.
        /// </summary>
        protected List<WorkspaceMcpServerDto> WorkspaceMcpServers { get; set; } = new List<WorkspaceMcpServerDto>();
        protected List<McpServerDto> AvailableMcpServers { get; set; } = new List<McpServerDto>();

        // --- Helpers ---

        private bool IsChatEditing(ChatListItem c) => c.Id == editingChatId;
    }
}
