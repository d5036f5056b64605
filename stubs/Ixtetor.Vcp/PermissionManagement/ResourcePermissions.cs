// Stand-in for the Ixtetor.Vcp resource permission management, written from the project's callers:
// the permissions that a kind of resource offers, and the grants of them per resource and user, kept in memory.
using System.Collections.Concurrent;

namespace Ixtetor.Vcp.PermissionManagement;

public class ResourcePermissionOptions
{
    /// <summary>The permission names that each resource name offers.</summary>
    public Dictionary<string, List<string>> Permissions { get; } = new();
}

public class ResourcePermissionStore
{
    private readonly ConcurrentDictionary<(string ResourceName, string ResourceKey, string UserId, string Permission), bool> _grants = new();

    public bool IsGranted(string resourceName, string resourceKey, string userId, string permission) =>
        _grants.TryGetValue((resourceName, resourceKey, userId, permission), out var granted) && granted;

    public void Set(string resourceName, string resourceKey, string userId, string permission, bool granted) =>
        _grants[(resourceName, resourceKey, userId, permission)] = granted;
}
