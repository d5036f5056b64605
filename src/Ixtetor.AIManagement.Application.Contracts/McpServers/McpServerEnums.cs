/*
 * The transport type chooses a stdio or HTTP connection; the auth type chooses which header, if
 * any, goes with HTTP.
 */
namespace Ixtetor.AIManagement.McpServers;

public enum McpServerTransportType
{
    Stdio,
    Sse,
    StreamableHttp
}

public enum McpServerAuthType
{
    None,
    ApiKey,
    Bearer,
    Custom
}
