using System.Collections.Concurrent;
using Ixtetor.AIManagement.McpServers;

namespace Ixtetor.AIManagement;

/// <summary>
/// The application's data, kept in memory for the life of the process (one singleton).
/// </summary>
public class AIManagementStore
{
    public ConcurrentDictionary<Guid, McpServerDetailDto> McpServers { get; } = new();
}
