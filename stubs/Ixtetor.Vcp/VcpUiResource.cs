// Stand-in for the Ixtetor.Vcp UI text resource: the common texts (Yes, No, Save, Cancel, ...) that module resources inherit.
namespace Localization.Resources.VcpUi;

public class VcpUiResource
{
}
