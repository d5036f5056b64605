/*
 * Mapperly generates both partial Map bodies at build time, copying an MCP server detail DTO into
 * an update input.
 */
using Riok.Mapperly.Abstractions;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.Mapperly;

namespace Ixtetor.AIManagement.Blazor;

[Mapper]
public partial class McpServerMapper : MapperBase<McpServerDetailDto, McpServerUpdateInput>
{
    public override partial McpServerUpdateInput Map(McpServerDetailDto source);

    public override partial void Map(McpServerDetailDto source, McpServerUpdateInput destination);
}
