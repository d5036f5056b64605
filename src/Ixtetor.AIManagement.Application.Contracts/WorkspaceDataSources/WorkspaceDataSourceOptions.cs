/*
 * Upload limits for data sources, with helpers that format them for display and for file pickers.
 */
using System.Globalization;

namespace Ixtetor.AIManagement.WorkspaceDataSources;

public class WorkspaceDataSourceOptions
{
    /// <summary>
    /// Entries are compared with the lowercased file extension, including its dot.
    /// </summary>
    public List<string> AllowedFileExtensions { get; set; } = [".txt", ".md", ".pdf"];

    public long MaxFileSize { get; set; } = 10 * 1024 * 1024;

    public string GetAllowedExtensionsDisplay() => string.Join(", ", AllowedFileExtensions);

    /// <summary>
    /// With the defaults this gives ".txt,.md,.pdf".
    /// </summary>
    public string GetAcceptAttribute() => string.Join(",", AllowedFileExtensions);

    /// <summary>
    /// Picks the largest unit that fits and shows at most one decimal: 10485760 gives "10 MB", 1536
    /// gives "1.5 KB", and 500 gives "500 B".
    /// </summary>
    public string GetMaxFileSizeDisplay() => MaxFileSize switch
    {
        >= 1024 * 1024 => (MaxFileSize / (1024d * 1024)).ToString("0.#", CultureInfo.InvariantCulture) + " MB",
        >= 1024 => (MaxFileSize / 1024d).ToString("0.#", CultureInfo.InvariantCulture) + " KB",
        _ => MaxFileSize + " B"
    };
}
