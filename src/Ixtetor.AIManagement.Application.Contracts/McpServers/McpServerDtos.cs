/*
 * Data shapes for MCP server records. McpServerDto is the list summary, and McpServerDetailDto
 * adds the launch, header and credential fields that McpServerClientFactory reads to connect. The
 * create and update inputs carry the same editable fields, with validation on Name. Paging and
 * filter input, tool entries and the connection test result complete the set.
 */
using System.ComponentModel.DataAnnotations;
using Ixtetor.Vcp.Application.Dtos;

namespace Ixtetor.AIManagement.McpServers;

public class McpServerDto : CreationAuditedEntityDto<Guid>
{
    public string Name { get; set; } = default!;
    public string? DisplayName { get; set; }
    public string? Description { get; set; }
    public McpServerTransportType TransportType { get; set; }
    public bool IsActive { get; set; }
    public string? Endpoint { get; set; }
}

public class McpServerDetailDto : McpServerDto
{
    public string? Command { get; set; }
    public string? Arguments { get; set; }
    public string? WorkingDirectory { get; set; }
    /// <summary>
    /// One "Name=Value" pair per line, read by ParsePairs with '='.
    /// </summary>
    public string? EnvironmentVariables { get; set; }
    /// <summary>
    /// One "Name: Value" pair per line, sent as HTTP headers.
    /// </summary>
    public string? Headers { get; set; }
    public McpServerAuthType AuthType { get; set; }
    /// <summary>
    /// Sent as X-API-Key for ApiKey auth, and after "Bearer " for Bearer auth.
    /// </summary>
    public string? ApiKey { get; set; }
    /// <summary>
    /// Used only when AuthType is Custom and this name is not blank.
    /// </summary>
    public string? CustomAuthHeaderName { get; set; }
    public string? CustomAuthHeaderValue { get; set; }
}

public class McpServerCreateInput
{
    /// <summary>
    /// Required, and at most 128 characters.
    /// </summary>
    [Required]
    [StringLength(128)]
    public string Name { get; set; } = default!;
    public string? DisplayName { get; set; }
    public string? Description { get; set; }
    public McpServerTransportType TransportType { get; set; }
    /// <summary>
    /// New servers are active unless the input says otherwise.
    /// </summary>
    public bool IsActive { get; set; } = true;
    public string? Command { get; set; }
    public string? Arguments { get; set; }
    public string? WorkingDirectory { get; set; }
    public string? EnvironmentVariables { get; set; }
    public string? Endpoint { get; set; }
    public string? Headers { get; set; }
    public McpServerAuthType AuthType { get; set; }
    public string? ApiKey { get; set; }
    public string? CustomAuthHeaderName { get; set; }
    public string? CustomAuthHeaderValue { get; set; }
}

/// <summary>
/// Takes the same fields as creation; the id is passed separately.
/// </summary>
public class McpServerUpdateInput : McpServerCreateInput
{
}

public class McpServerGetListInput : PagedAndSortedResultRequestDto
{
    public string? Filter { get; set; }
    /// <summary>
    /// Null lists servers in either state.
    /// </summary>
    public bool? IsActive { get; set; }
}

public class McpServerToolDto
{
    public string Name { get; set; } = default!;
    public string? Description { get; set; }
    public string? ParametersSchema { get; set; }
}

public class McpServerTestConnectionResultDto
{
    public bool Success { get; set; }
    /// <summary>
    /// On failure, holds the messages of the exception and all its inner exceptions, joined by
    /// spaces.
    /// </summary>
    public string? ErrorMessage { get; set; }
    public string? ServerName { get; set; }
    public string? DisplayName { get; set; }
    public List<McpServerToolDto> Tools { get; set; } = new();
}
