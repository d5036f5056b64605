namespace Ixtetor.AIManagement.Client.Blazor.Shared.Model;

/// <summary>A conversation of the chat page's list (kept by the page in local storage).</summary>
public class ChatListItem
{
    /// <summary>
    /// Id and Name start as null despite their non-nullable types.
    /// </summary>
    public string Id { get; set; } = default!;
    public string Name { get; set; } = default!;
    public bool IsPersisted { get; set; }
}
