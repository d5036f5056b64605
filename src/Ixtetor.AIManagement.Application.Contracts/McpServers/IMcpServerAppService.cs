/*
 * CRUD contract for MCP server records keyed by Guid, plus a connection test that lists the
 * server's tools.
 */
using Ixtetor.Vcp.Application.Services;

namespace Ixtetor.AIManagement.McpServers;

public interface IMcpServerAppService : ICrudAppService<McpServerDetailDto, McpServerDto, Guid, McpServerGetListInput, McpServerCreateInput, McpServerUpdateInput>
{
    Task<McpServerTestConnectionResultDto> TestConnectionAsync(Guid id);
}
