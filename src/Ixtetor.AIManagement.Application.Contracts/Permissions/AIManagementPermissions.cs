/*
 * Permission names as constants, each built by appending to its parent's name. Workspaces.Create
 * is "AIManagement.Workspaces.Create", Playground nests under workspaces as
 * "AIManagement.Workspaces.Playground", and data source names start with
 * "AIManagement.WorkspaceDataSources".
 */
namespace Ixtetor.AIManagement.Permissions;

public static class AIManagementPermissions
{
    public const string GroupName = "AIManagement";

    public static class Workspaces
    {
        public const string Default = GroupName + ".Workspaces";
        public const string Create = Default + ".Create";
        public const string Update = Default + ".Update";
        public const string Delete = Default + ".Delete";
        public const string ManagePermissions = Default + ".ManagePermissions";
    }

    public static class Playground
    {
        /// <summary>
        /// Built from Workspaces.Default, so a change to the workspace prefix also changes this
        /// name.
        /// </summary>
        public const string Default = Workspaces.Default + ".Playground";
    }

    public static class McpServers
    {
        public const string Default = GroupName + ".McpServers";
        public const string Enabled = Default + ".Enabled";
        public const string Disabled = Default + ".Disabled";
    }

    public static class DataSources
    {
        public const string Default = GroupName + ".WorkspaceDataSources";
        public const string Create = Default + ".Create";
        public const string Delete = Default + ".Delete";
        public const string Download = Default + ".Download";
        public const string ReIndex = Default + ".ReIndex";
    }
}
