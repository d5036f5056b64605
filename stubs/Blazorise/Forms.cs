// Stand-in for Blazorise, written from the project's callers (not from Blazorise's source).
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Blazorise;

public class Field : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "div", "mb-3");
}

public class FieldLabel : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "label", "form-label");
}

public class Fields : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "div", "row");
}

public class Addons : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => RenderElement(builder, "div", "input-group");
}

/// Renders its content directly inside the input-group (Bootstrap 5 wants inputs and buttons as direct children).
public class Addon : BaseComponent
{
    [Parameter] public AddonType AddonType { get; set; }

    /// <summary>
    /// AddonType is accepted but never read, so every addon renders the same bare content. In
    /// Blazorise the addon type places the addon at the start, body or end of the group.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}

/// A <form> whose native submit is always prevented (buttons raise their own Clicked).
public class Form : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "form");
        AddCommonAttributes(builder, 1);
        builder.AddEventPreventDefaultAttribute(4, "onsubmit", true);
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }
}

/// Shared behaviour of the value inputs: Value/ValueChanged/ValueExpression, state attributes, Feedback,
/// and registration with the enclosing Validation (which it notifies on every change).
public abstract class BaseInputComponent<TValue> : BaseComponent, IValidationInput, IDisposable
{
    [Parameter] public TValue Value { get; set; } = default!;
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter] public Expression<Func<TValue>>? ValueExpression { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public bool Autofocus { get; set; }
    [Parameter] public string? Placeholder { get; set; }
    [Parameter] public Size? Size { get; set; }
    [Parameter] public RenderFragment? Feedback { get; set; }
    [CascadingParameter] public Validation? ParentValidation { get; set; }

    protected TValue CurrentValue { get; set; } = default!;
    protected ElementReference ElementRef { get; set; }
    private Validation? registeredWith;

    object? IValidationInput.ValidationValue => CurrentValue;
    LambdaExpression? IValidationInput.ValidationExpression => BoundExpression;

    protected virtual TValue BoundValue => Value;
    protected virtual LambdaExpression? BoundExpression => ValueExpression;

    protected override void OnInitialized()
    {
        if (ParentValidation != null)
        {
            registeredWith = ParentValidation;
            registeredWith.AddInput(this);
            registeredWith.StatusChanged += OnValidationStatusChanged;
        }
    }

    protected override void OnParametersSet() => CurrentValue = BoundValue;

    private void OnValidationStatusChanged() => _ = InvokeAsync(StateHasChanged);

    /// Sets the value, raises the change callback(s) and lets the enclosing Validation re-validate.
    protected async Task SetValueAsync(TValue value)
    {
        CurrentValue = value;
        await RaiseValueChangedAsync(value);
        registeredWith?.InputValueChanged();
    }

    protected virtual Task RaiseValueChangedAsync(TValue value) => ValueChanged.InvokeAsync(value);

    protected bool IsInvalid => registeredWith?.Status == ValidationStatus.Error;

    /// <summary>
    /// Any non-null Size adds the same baseClass-sm class, whichever size is chosen. For example,
    /// form-control with Size set gives form-control-sm even for a large size. Blazorise maps each
    /// Size to its own class, such as -lg for large.
    /// </summary>
    protected string InputClasses(string baseClass) =>
        ClassNames(baseClass, Size == null ? null : baseClass + "-sm", IsInvalid ? "is-invalid" : null);

    // seq is a constant chosen by each caller, so offsets from it are stable sequence numbers.
#pragma warning disable ASP0006
    /// Adds unmatched attributes, class, style and the common state attributes (seq..seq+6).
    protected void AddInputAttributes(RenderTreeBuilder builder, int seq, string baseClass)
    {
        if (Attributes != null)
        {
            builder.AddMultipleAttributes(seq, Attributes.Where(a =>
                !string.Equals(a.Key, "class", StringComparison.OrdinalIgnoreCase)));
        }
        builder.AddAttribute(seq + 1, "class", InputClasses(baseClass));
        if (!string.IsNullOrEmpty(Style)) builder.AddAttribute(seq + 2, "style", Style);
        if (!string.IsNullOrEmpty(Placeholder)) builder.AddAttribute(seq + 3, "placeholder", Placeholder);
        if (Disabled) builder.AddAttribute(seq + 4, "disabled", true);
        if (ReadOnly) builder.AddAttribute(seq + 5, "readonly", true);
        if (Autofocus) builder.AddAttribute(seq + 6, "autofocus", true);
    }
#pragma warning restore ASP0006

    public async Task Focus(bool scrollToElement = true)
    {
        try
        {
            await ElementRef.FocusAsync(preventScroll: !scrollToElement);
        }
        catch
        {
            // Not rendered yet, or no JS runtime (prerendering / tests).
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (registeredWith != null)
        {
            registeredWith.StatusChanged -= OnValidationStatusChanged;
            registeredWith.RemoveInput(this);
            registeredWith = null;
        }
    }
}

public class TextInput : BaseInputComponent<string>
{
    [Parameter] public TextRole Role { get; set; }
    [Parameter] public EventCallback<FocusEventArgs> Blur { get; set; }
    [Parameter] public EventCallback<KeyboardEventArgs> KeyPress { get; set; }
    [Parameter] public EventCallback<KeyboardEventArgs> KeyDown { get; set; }

    /// The current text (also usable on an instance that is never rendered).
    public string? Text
    {
        get => CurrentValue;
        set => CurrentValue = value!;
    }

    /// Maximum length; in markup pass MaxLength="n" (it is rendered as the maxlength attribute).
    public int? MaxLength { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        AddInputAttributes(builder, 1, "form-control");
        builder.AddAttribute(10, "type", Role == TextRole.Password ? "password" : "text");
        if (MaxLength != null) builder.AddAttribute(11, "maxlength", MaxLength.Value);
        builder.AddAttribute(12, "value", CurrentValue);
        var report = EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString() ?? string.Empty));
        builder.AddAttribute(13, "onchange", report);
        // Each key press reports the text (Blazorise's default Immediate), before a key handler reads it.
        builder.AddAttribute(14, "oninput", report);
        if (Blur.HasDelegate) builder.AddAttribute(15, "onblur", Blur);
        if (KeyPress.HasDelegate) builder.AddAttribute(16, "onkeypress", KeyPress);
        if (KeyDown.HasDelegate) builder.AddAttribute(17, "onkeydown", KeyDown);
        builder.AddElementReferenceCapture(18, r => ElementRef = r);
        builder.CloseElement();
        builder.AddContent(19, Feedback);
    }
}

/// Text box bound through Text/TextChanged.
public class TextEdit : BaseComponent
{
    [Parameter] public string? Text { get; set; }
    [Parameter] public EventCallback<string> TextChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        AddCommonAttributes(builder, 1, "form-control");
        builder.AddAttribute(4, "type", "text");
        builder.AddAttribute(5, "value", Text);
        // Text and TextChanged update only on the change event, when the edit is committed, and
        // not on each key press. Blazorise's TextEdit reports every keystroke by default (its
        // Immediate mode), and so does TextInput in this stub.
        builder.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
        {
            Text = e.Value?.ToString() ?? string.Empty;
            await TextChanged.InvokeAsync(Text);
        }));
        builder.CloseElement();
    }
}

public class MemoInput : BaseInputComponent<string>
{
    [Parameter] public int? Rows { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "textarea");
        AddInputAttributes(builder, 1, "form-control");
        if (Rows != null) builder.AddAttribute(10, "rows", Rows.Value);
        builder.AddAttribute(11, "value", CurrentValue);
        // The value is reported only on the change event, when the edit is committed. Blazorise's
        // text inputs report as the user types by default.
        builder.AddAttribute(12, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValueAsync(e.Value?.ToString() ?? string.Empty)));
        builder.AddElementReferenceCapture(13, r => ElementRef = r);
        builder.CloseElement();
        builder.AddContent(14, Feedback);
    }
}

public class NumericInput<TValue> : BaseInputComponent<TValue>
{
    /// The number of decimal places; only informational here.
    [Parameter] public int Decimals { get; set; }
    [Parameter] public decimal? Step { get; set; }

    private Task OnChange(ChangeEventArgs e)
    {
        var text = e.Value?.ToString();
        if (string.IsNullOrWhiteSpace(text)) return SetValueAsync(default!);
        var type = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
        try
        {
            var number = decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            return SetValueAsync((TValue)Convert.ChangeType(number, type, CultureInfo.InvariantCulture));
        }
        catch (Exception ex) when (ex is FormatException or OverflowException or InvalidCastException)
        {
            return Task.CompletedTask;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        AddInputAttributes(builder, 1, "form-control");
        builder.AddAttribute(10, "type", "number");
        if (Step != null) builder.AddAttribute(11, "step", Step.Value.ToString(CultureInfo.InvariantCulture));
        builder.AddAttribute(12, "value", Convert.ToString(CurrentValue, CultureInfo.InvariantCulture));
        builder.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        builder.AddElementReferenceCapture(14, r => ElementRef = r);
        builder.CloseElement();
        builder.AddContent(15, Feedback);
    }
}

/// Checkbox; bound either through Value/ValueChanged/ValueExpression or Checked/CheckedChanged/CheckedExpression.
public class Check<TValue> : BaseInputComponent<TValue>
{
    [Parameter] public TValue Checked { get; set; } = default!;
    [Parameter] public EventCallback<TValue> CheckedChanged { get; set; }
    [Parameter] public Expression<Func<TValue>>? CheckedExpression { get; set; }

    private readonly string id = "check-" + Guid.NewGuid().ToString("N")[..8];

    private bool UsesChecked => CheckedChanged.HasDelegate || CheckedExpression != null;
    protected override TValue BoundValue => UsesChecked ? Checked : Value;
    protected override LambdaExpression? BoundExpression => CheckedExpression ?? ValueExpression;

    protected override async Task RaiseValueChangedAsync(TValue value)
    {
        if (ValueChanged.HasDelegate) await ValueChanged.InvokeAsync(value);
        if (CheckedChanged.HasDelegate) await CheckedChanged.InvokeAsync(value);
    }

    private Task OnChange(ChangeEventArgs e)
    {
        var isChecked = e.Value switch
        {
            bool b => b,
            string s => s == "on" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase),
            _ => false,
        };
        return SetValueAsync((TValue)(object)isChecked);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddCommonAttributes(builder, 1, "form-check");
        builder.OpenElement(4, "input");
        builder.AddAttribute(5, "class", Css.Join(new[] { "form-check-input", IsInvalid ? "is-invalid" : null }));
        builder.AddAttribute(6, "type", "checkbox");
        builder.AddAttribute(7, "id", id);
        builder.AddAttribute(8, "checked", (object?)CurrentValue is true);
        if (Disabled) builder.AddAttribute(9, "disabled", true);
        builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        builder.AddElementReferenceCapture(11, r => ElementRef = r);
        builder.CloseElement();
        builder.OpenElement(12, "label");
        builder.AddAttribute(13, "class", "form-check-label");
        builder.AddAttribute(14, "for", id);
        builder.AddContent(15, ChildContent);
        builder.CloseElement();
        builder.AddContent(16, Feedback);
        builder.CloseElement();
    }
}

/// A <select> whose value is the key of the current value; its SelectItem children register their values,
/// so the chosen option converts back to TValue (enums included).
public class Select<TValue> : BaseInputComponent<TValue>
{
    private readonly Dictionary<string, TValue> items = new();

    internal static string Key(object? value) => value switch
    {
        null => string.Empty,
        Enum e => e.ToString(),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString() ?? string.Empty,
    };

    internal void SetItem(string key, TValue value) => items[key] = value;

    private Task OnChange(ChangeEventArgs e)
    {
        var key = e.Value?.ToString() ?? string.Empty;
        if (items.TryGetValue(key, out var value)) return SetValueAsync(value);
        var type = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
        if (key.Length == 0) return SetValueAsync(default!);
        object converted = type.IsEnum ? Enum.Parse(type, key)
            : type == typeof(string) ? key
            : Convert.ChangeType(key, type, CultureInfo.InvariantCulture);
        return SetValueAsync((TValue)converted);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "select");
        AddInputAttributes(builder, 1, "form-select");
        // The choice is bound through the inherited Value/ValueChanged/ValueExpression, and only
        // one value can be selected. Blazorise's Select binds through
        // SelectedValue/SelectedValueChanged and also supports multiple selection with
        // SelectedValues.
        builder.AddAttribute(10, "value", Key(CurrentValue));
        builder.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        builder.AddElementReferenceCapture(12, r => ElementRef = r);
        builder.OpenComponent<CascadingValue<Select<TValue>>>(13);
        builder.AddComponentParameter(14, "Value", this);
        builder.AddComponentParameter(15, "IsFixed", true);
        builder.AddComponentParameter(16, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddContent(17, Feedback);
    }
}

/// An <option>; the renderer marks it selected when its key equals the select's value.
public class SelectItem<TValue> : ComponentBase
{
    [CascadingParameter] public Select<TValue>? ParentSelect { get; set; }
    [Parameter] public TValue Value { get; set; } = default!;
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void OnParametersSet() => ParentSelect?.SetItem(Select<TValue>.Key(Value), Value);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "option");
        builder.AddAttribute(1, "value", Select<TValue>.Key(Value));
        if (Disabled) builder.AddAttribute(3, "disabled", true);
        builder.AddContent(4, ChildContent);
        builder.CloseElement();
    }
}
