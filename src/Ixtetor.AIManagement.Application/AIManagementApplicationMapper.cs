using Ixtetor.AIManagement.McpServers;
using Riok.Mapperly.Abstractions;

namespace Ixtetor.AIManagement;

[Mapper]
public partial class AIManagementApplicationMapper
{
    public partial McpServerDetailDto ToDetail(McpServerCreateInput input);

    public partial void Update(McpServerUpdateInput input, McpServerDetailDto target);

    public partial McpServerDetailDto Copy(McpServerDetailDto source);

    public partial McpServerDto ToDto(McpServerDetailDto source);
}
