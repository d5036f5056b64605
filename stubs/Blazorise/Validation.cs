// Stand-in for Blazorise, written from the project's callers (not from Blazorise's source).
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise;

/// What an input gives to its enclosing Validation: its current value and its bound expression (e.g. () => Entity.Name).
public interface IValidationInput
{
    object? ValidationValue { get; }
    LambdaExpression? ValidationExpression { get; }
}

public class ValidatorEventArgs : EventArgs
{
    public ValidatorEventArgs(object? value) => Value = value;

    public object? Value { get; }
    public ValidationStatus Status { get; set; }
    public string? ErrorText { get; set; }
}

public static class ValidationRule
{
    public static void None(ValidatorEventArgs e) => e.Status = ValidationStatus.None;

    public static void IsNotEmpty(ValidatorEventArgs e) =>
        e.Status = string.IsNullOrWhiteSpace(e.Value?.ToString()) ? ValidationStatus.Error : ValidationStatus.Success;
}

/// Groups the Validation components below it.
public class Validations : ComponentBase
{
    [Parameter] public object? Model { get; set; }
    [Parameter] public bool ValidateOnLoad { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    private readonly List<Validation> children = new();

    internal void Add(Validation validation)
    {
        if (!children.Contains(validation)) children.Add(validation);
    }

    internal void Remove(Validation validation) => children.Remove(validation);

    /// Validates every child; true when none failed.
    public Task<bool> ValidateAll()
    {
        var valid = true;
        foreach (var validation in children.ToList())
            if (validation.Validate() == ValidationStatus.Error) valid = false;
        return Task.FromResult(valid);
    }

    /// Validates again the children that were already validated.
    public Task<bool> RevalidateAll()
    {
        var valid = true;
        foreach (var validation in children.Where(v => v.Status != ValidationStatus.None).ToList())
            if (validation.Validate() == ValidationStatus.Error) valid = false;
        return Task.FromResult(valid);
    }

    /// Resets every child to ValidationStatus.None.
    public Task ClearAll()
    {
        foreach (var validation in children.ToList()) validation.Clear();
        return Task.CompletedTask;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<Validations>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();
    }
}

/// Validates the input(s) inside it, either with Validator or, when the enclosing Validations has a Model,
/// with the DataAnnotations of the bound property. Runs on ValidateAll() and whenever its input changes.
public class Validation : ComponentBase, IDisposable
{
    [Parameter] public Action<ValidatorEventArgs>? Validator { get; set; }
    [Parameter] public Func<string, IEnumerable<string>, string>? MessageLocalizer { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [CascadingParameter] public Validations? ParentValidations { get; set; }

    private readonly List<IValidationInput> inputs = new();
    private readonly List<string> messages = new();
    private Validations? registeredWith;

    public ValidationStatus Status { get; private set; }
    public IReadOnlyList<string> Messages => messages;

    /// Raised after every status change; inputs and ValidationError re-render on it.
    public event Action? StatusChanged;

    internal void AddInput(IValidationInput input)
    {
        if (!inputs.Contains(input)) inputs.Add(input);
    }

    internal void RemoveInput(IValidationInput input) => inputs.Remove(input);

    internal void InputValueChanged() => Validate();

    protected override void OnInitialized()
    {
        registeredWith = ParentValidations;
        registeredWith?.Add(this);
    }

    protected override void OnAfterRender(bool firstRender)
    {
        if (firstRender && ParentValidations?.ValidateOnLoad == true) Validate();
    }

    public ValidationStatus Validate()
    {
        messages.Clear();
        if (Validator != null)
        {
            var args = new ValidatorEventArgs(inputs.FirstOrDefault()?.ValidationValue);
            Validator(args);
            Status = args.Status;
            if (Status == ValidationStatus.Error && !string.IsNullOrEmpty(args.ErrorText)) messages.Add(args.ErrorText);
        }
        else if (ParentValidations?.Model != null)
        {
            foreach (var input in inputs) messages.AddRange(ValidateDataAnnotations(input));
            Status = messages.Count > 0 ? ValidationStatus.Error : ValidationStatus.Success;
        }
        else
        {
            Status = ValidationStatus.None;
        }
        StatusChanged?.Invoke();
        return Status;
    }

    public void Clear()
    {
        Status = ValidationStatus.None;
        messages.Clear();
        StatusChanged?.Invoke();
    }

    private IEnumerable<string> ValidateDataAnnotations(IValidationInput input)
    {
        if (input.ValidationExpression == null) return [];
        var body = input.ValidationExpression.Body;
        while (body is UnaryExpression { NodeType: ExpressionType.Convert or ExpressionType.ConvertChecked } convert) body = convert.Operand;
        if (body is not MemberExpression { Member: PropertyInfo property } member) return [];
        var owner = Evaluate(member.Expression);
        if (owner == null) return [];
        var results = new List<ValidationResult>();
        try
        {
            var context = new ValidationContext(owner) { MemberName = property.Name };
            System.ComponentModel.DataAnnotations.Validator.TryValidateProperty(input.ValidationValue, context, results);
        }
        catch (ArgumentException)
        {
            return [];
        }
        return results.Select(r => Localize(r.ErrorMessage ?? string.Empty));
    }

    private string Localize(string message) =>
        MessageLocalizer == null ? message : MessageLocalizer(message, Array.Empty<string>());

    private static object? Evaluate(Expression? expression) => expression switch
    {
        null => null,
        ConstantExpression constant => constant.Value,
        MemberExpression { Member: FieldInfo field } m => field.GetValue(Evaluate(m.Expression)),
        MemberExpression { Member: PropertyInfo property } m => property.GetValue(Evaluate(m.Expression)),
        _ => Expression.Lambda(expression).Compile().DynamicInvoke(),
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<Validation>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        registeredWith?.Remove(this);
        registeredWith = null;
    }
}

/// Shows the error (its ChildContent, or the validation messages) only while the enclosing Validation is in Error.
public class ValidationError : BaseComponent, IDisposable
{
    [CascadingParameter] public Validation? ParentValidation { get; set; }

    private Validation? subscribedTo;

    protected override void OnInitialized()
    {
        subscribedTo = ParentValidation;
        if (subscribedTo != null) subscribedTo.StatusChanged += OnStatusChanged;
    }

    private void OnStatusChanged() => _ = InvokeAsync(StateHasChanged);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (ParentValidation?.Status != ValidationStatus.Error) return;
        builder.OpenElement(0, "div");
        AddCommonAttributes(builder, 1, "invalid-feedback", "d-block");
        if (ChildContent != null) builder.AddContent(4, ChildContent);
        else builder.AddContent(5, string.Join(" ", ParentValidation.Messages));
        builder.CloseElement();
    }

    public void Dispose()
    {
        if (subscribedTo != null) subscribedTo.StatusChanged -= OnStatusChanged;
        subscribedTo = null;
        GC.SuppressFinalize(this);
    }
}
