/*
 * Turns a conversation into an answer from the chat model of a named, active workspace, either as
 * one text or as a stream of text pieces. Both entry points follow the same order. They find the
 * workspace, build an OpenAI chat client wrapped in function invocation, and build the messages
 * (system prompt, retrieved context, then the conversation). Then they connect to the workspace's
 * enabled MCP servers to gather tools. The MCP clients opened for one call go into a list that the
 * entry point owns, and its finally block disposes them once the answer or the stream ends; the
 * chat client is disposed by its using declaration.
 */
using System.ClientModel;
using System.Runtime.CompilerServices;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.AIManagement.Workspaces;
using Microsoft.Extensions.AI;
using Microsoft.Extensions.Logging;
using ModelContextProtocol.Client;
using OpenAI;

namespace Ixtetor.AIManagement.ChatMessages;

/// <summary>
/// Answers with the workspace's chat model: its system prompt first, then the context chunks of its data
/// sources (see <see cref="GetContextChunksAsync"/>), then the conversation; the tools of its enabled MCP
/// server connections are offered and called by the function invocation of the chat client.
/// </summary>
public class ChatCompletionAppService : IChatCompletionAppService
{
    protected AIManagementStore Store { get; }
    protected McpServerClientFactory McpServerClientFactory { get; }
    protected ILogger<ChatCompletionAppService> Logger { get; }
    protected WorkspaceVectorStore VectorStore { get; }

    public ChatCompletionAppService(AIManagementStore store, McpServerClientFactory mcpServerClientFactory, ILogger<ChatCompletionAppService> logger, WorkspaceVectorStore vectorStore)
    {
        Store = store;
        McpServerClientFactory = mcpServerClientFactory;
        Logger = logger;
        VectorStore = vectorStore;
    }

    public virtual async Task<ChatCompletionResultDto> CompleteAsync(ChatCompletionInput input)
    {
        // Throws before anything is created when no workspace has the name or the workspace is
        // inactive.
        var workspace = FindWorkspace(input.WorkspaceName);
        using var chatClient = CreateChatClient(workspace);
        // Built before the try block because nothing needs disposing yet; on this path it runs
        // with no cancellation token.
        var messages = await CreateMessagesAsync(workspace, input, default);
        // Filled by CreateOptionsAsync as each server connects, so even a client whose tool
        // listing failed is disposed in the finally block.
        var mcpClients = new List<McpClient>();
        try
        {
            var options = await CreateOptionsAsync(workspace, mcpClients, default);
            // With tools offered, the function invocation layer runs the tool calls the model asks
            // for and sends the results back to the model before this response returns.
            var response = await chatClient.GetResponseAsync(messages, options);
            return new ChatCompletionResultDto { Content = response.Text };
        }
        finally
        {
            await DisposeAsync(mcpClients);
        }
    }

    public virtual async IAsyncEnumerable<string> StreamAsync(ChatCompletionInput input, [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        var workspace = FindWorkspace(input.WorkspaceName);
        using var chatClient = CreateChatClient(workspace);
        var messages = await CreateMessagesAsync(workspace, input, cancellationToken);
        var mcpClients = new List<McpClient>();
        try
        {
            var options = await CreateOptionsAsync(workspace, mcpClients, cancellationToken);
            // The finally block runs when the consumer finishes or abandons the enumeration, so
            // the MCP clients stay open while the stream is read and are disposed afterwards.
            await foreach (var update in chatClient.GetStreamingResponseAsync(messages, options, cancellationToken))
            {
                // Updates that carry only tool calls or other non-text content have empty text and
                // are skipped, so callers receive only non-empty pieces.
                if (!string.IsNullOrEmpty(update.Text))
                {
                    yield return update.Text;
                }
            }
        }
        finally
        {
            await DisposeAsync(mcpClients);
        }
    }

    /// <summary>
    /// The chunks of the workspace's indexed data sources closest to the question, found through the workspace's
    /// embedder and vector store (none when the search fails); they are given to the model as one system message
    /// after the system prompt.
    /// </summary>
    protected virtual async Task<IReadOnlyList<string>> GetContextChunksAsync(WorkspaceDetailDto workspace, string question, CancellationToken cancellationToken)
    {
        // Any failure of the embedding or the search is logged and turned into an empty list, so
        // the answer is still produced, just without context.
        try
        {
            return await VectorStore.SearchAsync(workspace, question, cancellationToken: cancellationToken);
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, "The data sources of workspace {Workspace} could not be searched.", workspace.Name);
            return [];
        }
    }

    protected virtual WorkspaceDetailDto FindWorkspace(string name)
    {
        // WorkspaceAppService keeps names unique, so the first match is the only one; the
        // comparison is exact and case-sensitive.
        var workspace = Store.Workspaces.Values.FirstOrDefault(w => w.Name == name)
                        ?? throw new KeyNotFoundException($"There is no workspace named {name}.");
        return workspace.IsActive ? workspace : throw new InvalidOperationException($"The workspace {name} is not active.");
    }

    protected virtual IChatClient CreateChatClient(WorkspaceDetailDto workspace)
    {
        // Only the exact, case-sensitive value of WorkspaceAppService.OpenAIProvider passes; a
        // base URL lets any compatible server stand behind it.
        if (workspace.Provider != WorkspaceAppService.OpenAIProvider)
        {
            throw new NotSupportedException($"The chat provider \"{workspace.Provider}\" of the workspace {workspace.Name} is not supported; use {WorkspaceAppService.OpenAIProvider} (or any OpenAI-compatible endpoint).");
        }

        if (string.IsNullOrWhiteSpace(workspace.ModelName))
        {
            throw new InvalidOperationException($"The workspace {workspace.Name} has no model name.");
        }

        var clientOptions = new OpenAIClientOptions();
        // Without a base URL the OpenAI client keeps its default endpoint; a malformed URL makes
        // the Uri constructor throw here.
        if (!string.IsNullOrWhiteSpace(workspace.ApiBaseUrl))
        {
            clientOptions.Endpoint = new Uri(workspace.ApiBaseUrl);
        }

        // An empty key is replaced by the literal "none", so an endpoint that needs no key still
        // gets a non-empty credential.
        var client = new OpenAIClient(new ApiKeyCredential(string.IsNullOrEmpty(workspace.ApiKey) ? "none" : workspace.ApiKey), clientOptions)
            .GetChatClient(workspace.ModelName)
            .AsIChatClient();
        // Tool calls requested by the model run through InvokeToolAsync instead of the default
        // invoker.
        return new ChatClientBuilder(client).UseFunctionInvocation(configure: f => f.FunctionInvoker = InvokeToolAsync).Build();
    }

    /// <summary>Calls a tool; text results (as MCP tools give them) go to the model as plain text, not as serialized content objects.</summary>
    protected virtual async ValueTask<object?> InvokeToolAsync(FunctionInvocationContext context, CancellationToken cancellationToken)
    {
        // Example: a tool that returns two text contents "a" and "b" gives the string "a\nb". An
        // empty content list passes All and gives an empty string. Any other result, such as one
        // holding an image, is returned unchanged.
        var result = await context.Function.InvokeAsync(context.Arguments, cancellationToken);
        return result switch
        {
            TextContent text => text.Text,
            IEnumerable<AIContent> contents when contents.All(c => c is TextContent) => string.Join("\n", contents.Cast<TextContent>().Select(c => c.Text)),
            _ => result
        };
    }

    protected virtual async Task<List<ChatMessage>> CreateMessagesAsync(WorkspaceDetailDto workspace, ChatCompletionInput input, CancellationToken cancellationToken)
    {
        var messages = new List<ChatMessage>();
        if (!string.IsNullOrWhiteSpace(workspace.SystemPrompt))
        {
            messages.Add(new ChatMessage(ChatRole.System, workspace.SystemPrompt));
        }

        // The question for the context search is the newest user message; with no user message it
        // is the empty string.
        var question = input.Messages.LastOrDefault(m => m.Role == ChatMessageDto.UserRole)?.Content ?? string.Empty;
        var chunks = await GetContextChunksAsync(workspace, question, cancellationToken);
        if (chunks.Count > 0)
        {
            // Example: chunks "A" and "B" become one system message, "Use this context to
            // answer:\nA\n\nB", placed after the system prompt and before the conversation.
            messages.Add(new ChatMessage(ChatRole.System, "Use this context to answer:\n" + string.Join("\n\n", chunks)));
        }

        // Any role other than "assistant", unknown ones included, is sent as a user message; the
        // conversation keeps its order.
        messages.AddRange(input.Messages.Select(m => new ChatMessage(m.Role == ChatMessageDto.AssistantRole ? ChatRole.Assistant : ChatRole.User, m.Content)));
        return messages;
    }

    /// <summary>Temperature and the tools of the enabled MCP server connections; the connected clients are added to mcpClients.</summary>
    protected virtual async Task<ChatOptions> CreateOptionsAsync(WorkspaceDetailDto workspace, List<McpClient> mcpClients, CancellationToken cancellationToken)
    {
        var tools = new List<AITool>();
        // A connection is skipped when it is disabled, when its server no longer exists, or when
        // that server is inactive.
        foreach (var connection in Store.WorkspaceMcpServers.Values.Where(c => c.WorkspaceId == workspace.Id && c.IsEnabled))
        {
            if (!Store.McpServers.TryGetValue(connection.McpServerId, out var server) || !server.IsActive)
            {
                continue;
            }

            try
            {
                // The linked source ends after 30 seconds or when the caller cancels, which bounds
                // both connecting to and listing the tools of this one server.
                using var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                timeout.CancelAfter(TimeSpan.FromSeconds(30));
                var client = await McpServerClientFactory.CreateAsync(server, timeout.Token);
                // Added before the tools are listed, so the caller still disposes the client if
                // the listing fails or times out.
                mcpClients.Add(client);
                var serverTools = await client.ListToolsAsync(cancellationToken: timeout.Token);
                // An empty ToolNames list means every tool of the server; otherwise only tools
                // whose names are listed, compared exactly.
                tools.AddRange(serverTools.Where(t => connection.ToolNames.Count == 0 || connection.ToolNames.Contains(t.Name)));
            }
            catch (Exception exception) when (!cancellationToken.IsCancellationRequested)
            {
                // Reached only when the caller has not cancelled, so a timeout or connection
                // failure drops just this server's tools, while the caller's own cancellation
                // propagates.
                Logger.LogWarning(exception, "The tools of the MCP server {McpServer} are left out: it could not be reached.", server.Name);
            }
        }

        // Tools stays null when nothing was gathered, so the request offers no tools at all.
        return new ChatOptions { Temperature = workspace.Temperature, Tools = tools.Count > 0 ? tools : null };
    }

    private static async Task DisposeAsync(List<McpClient> mcpClients)
    {
        foreach (var client in mcpClients)
        {
            // Clients are disposed one after another, in the order they connected.
            await client.DisposeAsync();
        }
    }
}
