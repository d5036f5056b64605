/*
 * Exercises the chat completion service end to end against the OpenAiStandIn process. The expected
 * texts show that it answers by echoing the last user message with the system prompt as "Context",
 * or with a tool result when a tool is called. Each test builds its own service provider through
 * HostContext.AddHostServices and creates workspaces and MCP servers through the app services. It
 * then asks IChatCompletionAppService for whole or streamed answers. One test changes tool
 * connections between calls to show which tools are offered, one checks that indexed data is
 * retrieved as context, and one checks the errors for unusable workspaces.
 */
using Ixtetor.AIManagement.ChatMessages;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.Vcp.Content;
using Ixtetor.AIManagement.Workspaces;
using Microsoft.Extensions.DependencyInjection;

namespace Ixtetor.AIManagement.Tests;

public class ChatCompletionAppServiceTests
{
    [Fact]
    public async Task Tools_of_the_enabled_MCP_servers_are_called_and_a_disabled_or_unlisted_tool_is_not_offered()
    {
        // The process lives for the whole test, and the workspace's ApiBaseUrl points at its Url
        // plus "/v1".
        using var openAi = new StandInProcess("OpenAiStandIn", "--urls", "{url}");
        var services = new ServiceCollection();
        HostContext.AddHostServices(services);
        await using var provider = services.BuildServiceProvider();
        var workspaces = provider.GetRequiredService<IWorkspaceAppService>();
        var mcpServers = provider.GetRequiredService<IMcpServerAppService>();
        var chat = provider.GetRequiredService<IChatCompletionAppService>();
        var workspace = await workspaces.CreateAsync(new WorkspaceCreateInput
        {
            Name = "tools", Provider = "OpenAI", ModelName = "stand-in-chat", ApiBaseUrl = openAi.Url + "/v1", SystemPrompt = "Be brief."
        });
        // The server is launched through dotnet with the quoted path of McpStandIn as its
        // argument, so a path with spaces stays one argument.
        var standIn = await mcpServers.CreateAsync(new McpServerCreateInput { Name = "stand-in", Command = "dotnet", Arguments = $"\"{PageTestBase.StandInPath("McpStandIn")}\"" });
        // The "broken" server is connected as well, so the expected tool result shows that one
        // failing connection does not keep the working server's tools from being called.
        var broken = await mcpServers.CreateAsync(new McpServerCreateInput { Name = "broken", Command = "no-such-command-here" });
        await workspaces.AddMcpServerConnectionAsync(workspace.Id, new WorkspaceMcpServerCreateInput { McpServerId = standIn.Id });
        await workspaces.AddMcpServerConnectionAsync(workspace.Id, new WorkspaceMcpServerCreateInput { McpServerId = broken.Id });
        // The same three-message history is sent four times, and its last user message asks for 2
        // plus 3, so a call of the "add" tool yields 5.
        var input = new ChatCompletionInput
        {
            WorkspaceName = "tools",
            Messages = [new ChatMessageDto { Role = "user", Content = "hi" }, new ChatMessageDto { Role = "assistant", Content = "Hello." }, new ChatMessageDto { Role = "user", Content = "please add {\"a\":2,\"b\":3}" }]
        };

        var whole = (await chat.CompleteAsync(input)).Content;
        // The streamed chunks are joined so the streamed answer can be checked like the whole one.
        var streamed = string.Concat(await chat.StreamAsync(input).ToListAsync());
        // Limiting the connection to count_words takes "add" out of the offered tools, so nothing
        // fits the request and the reply falls back to the echo.
        await workspaces.UpdateMcpServerConnectionAsync(workspace.Id, new WorkspaceMcpServerUpdateInput { McpServerId = standIn.Id, IsEnabled = true, ToolNames = ["count_words"] });
        var unlisted = (await chat.CompleteAsync(input)).Content;
        // Disabling the connection must give the same echo as the unlisted case.
        await workspaces.UpdateMcpServerConnectionAsync(workspace.Id, new WorkspaceMcpServerUpdateInput { McpServerId = standIn.Id, IsEnabled = false });
        var disabled = (await chat.CompleteAsync(input)).Content;

        Assert.Contains("Tool result: 5", whole);
        Assert.Contains("Tool result: 5", streamed);
        // The echo holds only the last user message, followed by the workspace's system prompt.
        Assert.Equal("You said: please add {\"a\":2,\"b\":3}\nContext: Be brief.", unlisted);
        Assert.Equal(unlisted, disabled);
    }

    [Fact]
    public async Task The_best_matching_chunks_of_the_indexed_data_sources_are_given_as_context()
    {
        using var openAi = new StandInProcess("OpenAiStandIn", "--urls", "{url}");
        var services = new ServiceCollection();
        HostContext.AddHostServices(services);
        await using var provider = services.BuildServiceProvider();
        // The Guid makes the workspace name unique on each run, and the vector store uses the same
        // PostgreSQL connection string as WorkspaceDataSourceAppServiceTests.
        var workspace = await provider.GetRequiredService<IWorkspaceAppService>().CreateAsync(new WorkspaceCreateInput
        {
            Name = "docs-" + Guid.NewGuid(), Provider = "OpenAI", ModelName = "chat", ApiBaseUrl = openAi.Url + "/v1",
            EmbedderProvider = "OpenAI", EmbedderModelName = "embedder", EmbedderApiBaseUrl = openAi.Url + "/v1",
            VectorStoreProvider = "PostgreSQL", VectorStoreSettings = WorkspaceDataSourceAppServiceTests.ConnectionString
        });
        // Creating the data source from an in-memory text file is awaited before the question is
        // asked, and the very next answer must already contain the file's text.
        await provider.GetRequiredService<IWorkspaceDataSourceAppService>().CreateAsync(workspace.Id, new WorkspaceDataSourceCreateInput
        {
            File = new RemoteStreamContent(new MemoryStream("The lighthouse keeper feeds the harbour cats at dawn."u8.ToArray()), "cats.txt", "text/plain")
        });

        var answer = await provider.GetRequiredService<IChatCompletionAppService>().CompleteAsync(new ChatCompletionInput
        {
            WorkspaceName = workspace.Name, Messages = [new ChatMessageDto { Content = "who feeds the harbour cats?" }]
        });

        // The matching chunk follows the fixed lead-in "Use this context to answer:" inside the
        // Context part of the echo.
        Assert.Contains("Context: Use this context to answer:\nThe lighthouse keeper feeds the harbour cats at dawn.", answer.Content);
    }

    [Fact]
    public async Task A_missing_inactive_or_unsupported_workspace_is_refused_with_a_clear_message()
    {
        var services = new ServiceCollection();
        HostContext.AddHostServices(services);
        await using var provider = services.BuildServiceProvider();
        var workspaces = provider.GetRequiredService<IWorkspaceAppService>();
        var chat = provider.GetRequiredService<IChatCompletionAppService>();
        // "off" is inactive, and "other" names Ollama, which the service refuses as unsupported.
        await workspaces.CreateAsync(new WorkspaceCreateInput { Name = "off", IsActive = false, Provider = "OpenAI", ModelName = "m" });
        await workspaces.CreateAsync(new WorkspaceCreateInput { Name = "other", Provider = "Ollama", ModelName = "m" });
        ChatCompletionInput Input(string name) => new() { WorkspaceName = name, Messages = [new ChatMessageDto { Content = "hi" }] };

        Assert.Equal("There is no workspace named none.", (await Assert.ThrowsAsync<KeyNotFoundException>(() => chat.CompleteAsync(Input("none")))).Message);
        // The lambda enumerates the stream, so the error is caught whether StreamAsync raises it
        // at the call or during enumeration.
        Assert.Equal("The workspace off is not active.", (await Assert.ThrowsAsync<InvalidOperationException>(() => chat.StreamAsync(Input("off")).ToListAsync().AsTask())).Message);
        Assert.Contains("\"Ollama\"", (await Assert.ThrowsAsync<NotSupportedException>(() => chat.CompleteAsync(Input("other")))).Message);
    }
}
