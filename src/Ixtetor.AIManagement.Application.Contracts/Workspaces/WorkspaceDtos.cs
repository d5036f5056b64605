/*
 * Workspace shapes. WorkspaceDto is the list summary; WorkspaceDetailDto adds chat model, embedder
 * and vector store settings plus isolation rules. The create input carries the editable settings,
 * with Name, Provider and ModelName required. The update input adds the override flag and the
 * rules, which the create input has no field for.
 */
using System.ComponentModel.DataAnnotations;
using Ixtetor.Vcp.Application.Dtos;

namespace Ixtetor.AIManagement.Workspaces;

public class WorkspaceDto : CreationAuditedEntityDto<Guid>
{
    public string Name { get; set; } = default!;
    public string? Description { get; set; }
    public bool IsActive { get; set; }
    public bool IsSystem { get; set; }
    public string? ApplicationName { get; set; }
    public bool OverrideSystemConfiguration { get; set; }
}

public class WorkspaceDetailDto : WorkspaceDto
{
    public string? Provider { get; set; }
    public string? ModelName { get; set; }
    public string? ApiKey { get; set; }
    public string? ApiBaseUrl { get; set; }
    public float? Temperature { get; set; }
    public string? SystemPrompt { get; set; }
    public string? EmbedderProvider { get; set; }
    public string? EmbedderModelName { get; set; }
    public string? EmbedderApiKey { get; set; }
    public string? EmbedderApiBaseUrl { get; set; }
    /// <summary>
    /// When this is blank, deleting a data source skips removing its vector rows.
    /// </summary>
    public string? VectorStoreProvider { get; set; }
    public string? VectorStoreSettings { get; set; }
    public List<WorkspaceIsolationRuleDto> Rules { get; set; } = new();
}

public class WorkspaceIsolationRuleDto
{
    public List<string> DataSourceName { get; set; } = new();
    public string? SourceCollectionCondition { get; set; }
    public string? TargetCollectionCondition { get; set; }
    public string? Tools { get; set; }
    public string? Purpose { get; set; }
}

public class WorkspaceCreateInput
{
    [Required]
    [StringLength(250)]
    public string Name { get; set; } = default!;
    public string? Description { get; set; }
    public bool IsActive { get; set; } = true;
    /// <summary>
    /// Declared nullable but marked Required, so validation rejects a null, empty or whitespace
    /// value even though the type allows it.
    /// </summary>
    [Required]
    public string? Provider { get; set; }
    [Required]
    public string? ModelName { get; set; }
    public string? ApiKey { get; set; }
    public string? ApiBaseUrl { get; set; }
    public float? Temperature { get; set; }
    public string? SystemPrompt { get; set; }
    public string? EmbedderProvider { get; set; }
    public string? EmbedderModelName { get; set; }
    public string? EmbedderApiKey { get; set; }
    public string? EmbedderApiBaseUrl { get; set; }
    public string? VectorStoreProvider { get; set; }
    public string? VectorStoreSettings { get; set; }
}

public class WorkspaceUpdateInput : WorkspaceCreateInput
{
    /// <summary>
    /// Only the update input has this and the rules list; the create input does not.
    /// </summary>
    public bool OverrideSystemConfiguration { get; set; }
    public List<WorkspaceIsolationRuleDto> Rules { get; set; } = new();
}
