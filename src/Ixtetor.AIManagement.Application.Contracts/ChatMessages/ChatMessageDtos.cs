namespace Ixtetor.AIManagement.ChatMessages;

public class ChatMessageDto
{
    public const string UserRole = "user";
    public const string AssistantRole = "assistant";

    /// <summary>"user" or "assistant".</summary>
    public string Role { get; set; } = UserRole;
    public string Content { get; set; } = string.Empty;
}

public class ChatCompletionInput
{
    public string WorkspaceName { get; set; } = default!;

    /// <summary>The whole conversation, oldest first; the last one is the user's new message.</summary>
    public List<ChatMessageDto> Messages { get; set; } = new();
}

public class ChatCompletionResultDto
{
    public string Content { get; set; } = string.Empty;
}
