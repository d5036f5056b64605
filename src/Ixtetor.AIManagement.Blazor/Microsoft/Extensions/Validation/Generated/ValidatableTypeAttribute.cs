#pragma warning disable

namespace Microsoft.Extensions.Validation.Embedded;

/// <summary>
/// Indicates the target type is one for which ASP.NET Core will generate validatable type information.
/// </summary>
[global::System.AttributeUsage(global::System.AttributeTargets.Class)]
internal sealed class ValidatableTypeAttribute : global::System.Attribute
{
}

#pragma warning restore
