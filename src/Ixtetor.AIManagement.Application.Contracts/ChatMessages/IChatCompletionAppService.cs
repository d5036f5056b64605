namespace Ixtetor.AIManagement.ChatMessages;

/// <summary>Answers a conversation with the chat model of a workspace (and the tools of its enabled MCP servers).</summary>
public interface IChatCompletionAppService
{
    Task<ChatCompletionResultDto> CompleteAsync(ChatCompletionInput input);

    IAsyncEnumerable<string> StreamAsync(ChatCompletionInput input, CancellationToken cancellationToken = default);
}
