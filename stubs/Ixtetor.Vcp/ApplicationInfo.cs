// Stand-in for the Ixtetor.Vcp application info, written from the project's callers: the host's application
// name, from the "ApplicationName" setting, else the host program's own name.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

namespace Ixtetor.Vcp;

public interface IApplicationInfoAccessor
{
    string? ApplicationName { get; }
}

public class ApplicationInfoAccessor : IApplicationInfoAccessor
{
    public string? ApplicationName { get; }

    public ApplicationInfoAccessor(IConfiguration configuration, IHostEnvironment? environment = null)
    {
        ApplicationName = configuration["ApplicationName"] ?? environment?.ApplicationName;
    }
}
