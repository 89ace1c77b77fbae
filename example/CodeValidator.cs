using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Forms;
using Privivan.Blazor.Components.Interfaces;

namespace Privivan.Blazor.Components.Example;

/// <summary>
/// The async validator that a caller of the library hands in: on each validation request it checks
/// the code after a short delay, as a server would, and reports through a ValidationMessageStore.
/// </summary>
public sealed class CodeValidator : IAsyncFieldValidator
{
    private readonly EditContext _editContext;
    private readonly ValidationMessageStore _messages;
    private readonly FieldIdentifier _code;
    private readonly Func<string> _value;

    public event Action ValidationStart;
    public event Action ValidationEnd;
    public event Action<FieldIdentifier> FieldValidationStart;
    public event Action<FieldIdentifier> FieldValidationEnd;

    public CodeValidator(EditContext editContext, Expression<Func<string>> code)
    {
        _editContext = editContext;
        _messages = new ValidationMessageStore(editContext);
        _code = FieldIdentifier.Create(code);
        _value = code.Compile();
        _editContext.OnValidationRequested += OnValidationRequested;
    }

    private async void OnValidationRequested(object sender, ValidationRequestedEventArgs e)
    {
        ValidationStart?.Invoke();
        FieldValidationStart?.Invoke(_code);
        // The old message goes as the validation starts, so the synchronous check that runs now
        // does not count it.
        _messages.Clear(_code);
        _editContext.NotifyValidationStateChanged();
        await Task.Delay(800);

        if (_value()?.StartsWith('0') == true)
        {
            _messages.Add(_code, "A code can't start with 0 (the async validator's check).");
            _editContext.NotifyValidationStateChanged();
        }

        FieldValidationEnd?.Invoke(_code);
        ValidationEnd?.Invoke();
    }

    public void Dispose() => _editContext.OnValidationRequested -= OnValidationRequested;
}
