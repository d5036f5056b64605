// Stand-in for the Ixtetor.Vcp string extensions, written from the project's callers.
namespace Ixtetor.Vcp;

public static class VcpStringExtensions
{
    /// <summary>Cuts the text to maxLength characters, the postfix included, when it is longer.</summary>
    public static string TruncateWithPostfix(this string text, int maxLength, string postfix = "...")
    {
        if (text.Length <= maxLength)
        {
            return text;
        }

        return maxLength <= postfix.Length ? postfix[..maxLength] : text[..(maxLength - postfix.Length)] + postfix;
    }
}
