/*
 * Base for this module's Blazor components, pointing their localization at AIManagementResource
 * and object mapping at AIManagementBlazorModule's mapper.
 */
using Ixtetor.AIManagement.Localization;
using Ixtetor.Vcp.AspNetCore.Components;

namespace Ixtetor.AIManagement.Blazor;

public abstract class AIManagementComponentBase : VcpComponentBase
{
    protected AIManagementComponentBase()
    {
        LocalizationResource = typeof(AIManagementResource);
        ObjectMapperContext = typeof(AIManagementBlazorModule);
    }
}
