/*
 * Turns a stored MCP server record into a connected MCP client. CreateTransport picks stdio or
 * HTTP from TransportType and fills the transport options from the record's text fields. It uses
 * SplitArguments for the command line and ParsePairs for environment variables and headers.
 * CreateAsync hands the transport to McpClient.CreateAsync; the two parsers are public, static and
 * keep no state.
 */
using ModelContextProtocol.Client;

namespace Ixtetor.AIManagement.McpServers;

/// <summary>
/// Connects to an MCP server over its transport: stdio (Command, Arguments, WorkingDirectory,
/// EnvironmentVariables) or SSE / streamable HTTP (Endpoint, Headers and the auth header).
/// </summary>
public class McpServerClientFactory
{
    public virtual Task<McpClient> CreateAsync(McpServerDetailDto server, CancellationToken cancellationToken = default)
    {
        // The returned client owns the connection, and the caller disposes it, as
        // TestConnectionAsync does with await using.
        return McpClient.CreateAsync(CreateTransport(server), cancellationToken: cancellationToken);
    }

    protected virtual IClientTransport CreateTransport(McpServerDetailDto server)
    {
        // Every transport type other than Stdio falls through to the HTTP branch below.
        if (server.TransportType == McpServerTransportType.Stdio)
        {
            // Command must be set. A blank WorkingDirectory becomes null, and environment lines
            // use '=', as in "LEVEL=debug".
            return new StdioClientTransport(new StdioClientTransportOptions
            {
                Name = server.Name,
                Command = server.Command!,
                Arguments = SplitArguments(server.Arguments),
                WorkingDirectory = string.IsNullOrWhiteSpace(server.WorkingDirectory) ? null : server.WorkingDirectory,
                EnvironmentVariables = ParsePairs(server.EnvironmentVariables, '=')
                    .ToDictionary(p => p.Key, p => (string?)p.Value)
            });
        }

        // Header lines use ':', so "Accept: application/json" yields Accept → application/json.
        // The auth header is set afterwards and replaces a header of the same name from these
        // lines.
        var headers = ParsePairs(server.Headers, ':');
        switch (server.AuthType)
        {
            case McpServerAuthType.ApiKey:
                // The key is sent as it is; an empty value is sent when no key is stored.
                headers["X-API-Key"] = server.ApiKey ?? string.Empty;
                break;
            case McpServerAuthType.Bearer:
                // The stored key follows the "Bearer " prefix.
                headers["Authorization"] = "Bearer " + server.ApiKey;
                break;
            // Custom adds a header only when a name is given; None and a nameless Custom add
            // nothing, since the switch has no default branch.
            case McpServerAuthType.Custom when !string.IsNullOrWhiteSpace(server.CustomAuthHeaderName):
                headers[server.CustomAuthHeaderName] = server.CustomAuthHeaderValue ?? string.Empty;
                break;
        }

        // Endpoint must hold absolute URI text, or the Uri constructor throws. Sse selects SSE
        // mode, and StreamableHttp, the only other non-stdio value, selects streamable HTTP.
        return new HttpClientTransport(new HttpClientTransportOptions
        {
            Name = server.Name,
            Endpoint = new Uri(server.Endpoint!),
            TransportMode = server.TransportType == McpServerTransportType.Sse ? HttpTransportMode.Sse : HttpTransportMode.StreamableHttp,
            AdditionalHeaders = headers
        });
    }

    /// <summary>Splits a command line into arguments; double quotes group words.</summary>
    public static List<string> SplitArguments(string? arguments)
    {
        var result = new List<string>();
        var current = new System.Text.StringBuilder();
        var quoted = false;
        // A trailing space is appended so the last word is flushed by the same whitespace rule as
        // the others.
        foreach (var c in (arguments ?? string.Empty) + " ")
        {
            if (c == '"')
            {
                // Quote characters only toggle grouping and are never copied: run "a b" c gives
                // run, a b and c.
                quoted = !quoted;
            }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                // Runs of whitespace add no empty arguments, since only non-empty text is added.
                if (current.Length > 0)
                {
                    result.Add(current.ToString());
                    current.Clear();
                }
            }
            else
            {
                current.Append(c);
            }
        }

        return result;
    }

    /// <summary>Reads "Name{separator}Value" lines.</summary>
    public static Dictionary<string, string> ParsePairs(string? text, char separator)
    {
        var pairs = new Dictionary<string, string>();
        // Lines are split on '\n' and trimmed, so the '\r' of CRLF text and blank lines drop out.
        foreach (var line in (text ?? string.Empty).Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var index = line.IndexOf(separator);
            // index > 0 skips lines with no separator or with an empty name. Only the first
            // separator splits, so "A=b=c" gives A → b=c, and a repeated name keeps its last
            // value.
            if (index > 0)
            {
                pairs[line[..index].Trim()] = line[(index + 1)..].Trim();
            }
        }

        return pairs;
    }
}
