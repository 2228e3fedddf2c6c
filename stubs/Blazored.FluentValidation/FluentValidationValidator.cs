// Stands in for Blazored.FluentValidation: FluentValidationValidator, glue between an EditForm's
// EditContext and the real FluentValidation validators registered in the service provider.
using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Blazored.FluentValidation;

public class FluentValidationValidator : ComponentBase, IDisposable
{
    [CascadingParameter] private EditContext EditContext { get; set; }
    [Inject] private IServiceProvider ServiceProvider { get; set; }

    private EditContext context;
    private ValidationMessageStore store;
    // Submit and per-field checks use the options of the last Validate call (the default rule set until then).
    private Action<ValidationStrategy<object>> lastOptions;

    protected override void OnParametersSet()
    {
        if (EditContext == context) return;
        if (EditContext == null) throw new InvalidOperationException("FluentValidationValidator must be placed inside an EditForm.");
        Dispose();
        context = EditContext;
        store = new ValidationMessageStore(context);
        context.OnValidationRequested += OnValidationRequested;
        context.OnFieldChanged += OnFieldChanged;
    }

    public bool Validate(Action<ValidationStrategy<object>> options = null)
    {
        lastOptions = options;
        var result = Run();
        store.Clear();
        foreach (var failure in result.Errors) store.Add(FieldOf(failure), failure.ErrorMessage);
        context.NotifyValidationStateChanged();
        return result.IsValid;
    }

    private void OnValidationRequested(object sender, ValidationRequestedEventArgs e) => Validate(lastOptions);

    private void OnFieldChanged(object sender, FieldChangedEventArgs e)
    {
        var result = Run();
        store.Clear(e.FieldIdentifier);
        foreach (var failure in result.Errors.Where(f => FieldOf(f).Equals(e.FieldIdentifier))) store.Add(e.FieldIdentifier, failure.ErrorMessage);
        context.NotifyValidationStateChanged();
    }

    private FieldIdentifier FieldOf(ValidationFailure failure) => new(context.Model, failure.PropertyName);

    private ValidationResult Run()
    {
        var model = context.Model;
        // A model with no IValidator registered in the service provider throws in this stub,
        // whereas Blazored.FluentValidation falls back to scanning assemblies for a validator
        // unless DisableAssemblyScanning is set.
        var validator = ServiceProvider.GetService(typeof(IValidator<>).MakeGenericType(model.GetType())) as IValidator
            ?? throw new InvalidOperationException($"No IValidator<{model.GetType().Name}> is registered (AddValidation()).");
        var validationContext = lastOptions == null ? new ValidationContext<object>(model) : ValidationContext<object>.CreateWithOptions(model, lastOptions);
        return validator.Validate(validationContext);
    }

    public void Dispose()
    {
        if (context == null) return;
        context.OnValidationRequested -= OnValidationRequested;
        context.OnFieldChanged -= OnFieldChanged;
        store.Clear();
    }
}
