namespace Ixtetor.AIManagement.Workspaces;

/// <summary>
/// The host's system workspaces (settings section "AIManagement:SystemWorkspaces"): seeded as IsSystem
/// workspaces of the host's application, whose provider settings stay as configured here unless the
/// workspace overrides them.
/// </summary>
public class SystemWorkspaceOptions
{
    public List<WorkspaceCreateInput> SystemWorkspaces { get; set; } = new();
}
