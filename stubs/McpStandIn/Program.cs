// McpStandIn: stands in for a third-party MCP tool server, so the admin UI's "test connection" and
// tool offering can be tried against a real MCP server. Two tools compute their results from their arguments.
//   stdio (default):  dotnet McpStandIn.dll            (stdout carries only protocol; logs go to stderr)
//   HTTP:             dotnet McpStandIn.dll --http http://127.0.0.1:5090 [--require-header X-Key=abc]
//                     streamable HTTP at the root, legacy SSE at /sse (+ /message).
using System.ComponentModel;
using ModelContextProtocol.AspNetCore;
using ModelContextProtocol.Protocol;
using ModelContextProtocol.Server;

string? Arg(string name) => Array.IndexOf(args, name) is var i and >= 0 && i + 1 < args.Length ? args[i + 1] : null;
static void SetServerInfo(McpServerOptions o) => o.ServerInfo = new Implementation { Name = "McpStandIn", Version = "1.0.0" };

if (Arg("--http") is not { } url)
{
    var host = Host.CreateApplicationBuilder();
    host.Logging.ClearProviders();
    host.Logging.AddConsole(o => o.LogToStandardErrorThreshold = LogLevel.Trace);
    host.Services.AddMcpServer(SetServerInfo).WithStdioServerTransport().WithTools<StandInTools>();
    await host.Build().RunAsync();
    return;
}

var web = WebApplication.CreateBuilder();
web.WebHost.UseUrls(url);
web.Logging.ClearProviders();
web.Logging.AddConsole(o => o.LogToStandardErrorThreshold = LogLevel.Trace);
web.Services.AddMcpServer(SetServerInfo)
    .WithHttpTransport(o =>
    {
        // 2.x defaults to stateless, which disables /sse; keep sessions for initialize-handshake clients.
        o.SessionMode = HttpServerSessionMode.StatefulForInitializeClients;
#pragma warning disable MCP9004 // legacy SSE is obsolete in 2.x but still offered; this stand-in serves trusted local clients only
        o.EnableLegacySse = true;
#pragma warning restore MCP9004
    })
    .WithTools<StandInTools>();
var app = web.Build();
if (Arg("--require-header")?.Split('=', 2) is [var name, var value])
    app.Use(async (ctx, next) =>
    {
        if (ctx.Request.Headers[name] != value) { ctx.Response.StatusCode = StatusCodes.Status401Unauthorized; return; }
        await next(ctx);
    });
app.MapMcp();
await app.RunAsync();

[McpServerToolType]
public sealed class StandInTools
{
    [McpServerTool(Name = "add"), Description("Adds two numbers and returns their sum.")]
    public static double Add([Description("The first number.")] double a, [Description("The second number.")] double b) => a + b;

    [McpServerTool(Name = "count_words"), Description("Counts the whitespace-separated words in a text.")]
    public static int CountWords([Description("The text whose words are counted.")] string text) =>
        text.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries).Length;
}
