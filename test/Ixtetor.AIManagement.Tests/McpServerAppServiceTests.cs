/*
 * Checks that testing an HTTP MCP server connection, over Streamable HTTP and over SSE, sends the
 * configured custom auth header. The McpStandIn process is started to demand X-Team-Key with the
 * value abc, so the same server passes with the header and fails after an update that leaves it
 * out.
 */
using Ixtetor.AIManagement.McpServers;
using Microsoft.Extensions.DependencyInjection;

namespace Ixtetor.AIManagement.Tests;

public class McpServerAppServiceTests
{
    [Theory]
    [InlineData(McpServerTransportType.StreamableHttp, "")]
    [InlineData(McpServerTransportType.Sse, "/sse")]
    public async Task Test_connection_over_http_sends_the_configured_auth_header(McpServerTransportType transportType, string path)
    {
        // The header is passed as a name=value pair in the process arguments.
        using var standIn = new StandInProcess("McpStandIn", "--http", "{url}", "--require-header", "X-Team-Key=abc");
        var services = new ServiceCollection();
        HostContext.AddHostServices(services);
        await using var provider = services.BuildServiceProvider();
        var appService = provider.GetRequiredService<IMcpServerAppService>();
        var server = await appService.CreateAsync(new McpServerCreateInput
        {
            Name = "http", TransportType = transportType, Endpoint = standIn.Url + path,
            AuthType = McpServerAuthType.Custom, CustomAuthHeaderName = "X-Team-Key", CustomAuthHeaderValue = "abc"
        });

        var connected = await appService.TestConnectionAsync(server.Id);
        // The update gives no auth settings, and the refusal that follows shows the custom header
        // is no longer sent.
        await appService.UpdateAsync(server.Id, new McpServerUpdateInput { Name = "http", TransportType = transportType, Endpoint = standIn.Url + path });
        var refused = await appService.TestConnectionAsync(server.Id);

        Assert.True(connected.Success, connected.ErrorMessage);
        // A successful test lists the server's two tools.
        Assert.Equal(2, connected.Tools.Count);
        Assert.False(refused.Success);
        // The error message carries the HTTP status of the refused request.
        Assert.Contains("401", refused.ErrorMessage);
    }
}
