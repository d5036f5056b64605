/*
 * Empty marker type that names the module's localization resource.
 */
namespace Ixtetor.AIManagement.Localization;

public class AIManagementResource
{
}
