/*
 * Extends Blazor's EditContext so form validation can wait for asynchronous field validators and
 * show inputs as loading while they run. Validators and inputs are registered per EditContext in
 * static dictionaries shared by every form in the process. A validator's start and end events
 * update a per-field counter, and that counter toggles the IsLoading flag of the input that owns
 * the field. ValidateAsync attaches an AsyncValidationState to each registered validator, runs
 * normal validation, awaits every validator's end event and combines the results. ResetValidation
 * clears all messages through reflection.
 */
using System.Collections;
using Microsoft.AspNetCore.Components.Forms;
using Privivan.Blazor.Components.Interfaces;
using System.Reflection;

namespace Privivan.Blazor.Components.Extensions;

public static class EditContextExtensions
{
    /// <summary>
    /// Holds validators per EditContext. An entry is created on first registration and removed in
    /// DisposeAsyncValidator once its list becomes empty.
    /// </summary>
    private static readonly Dictionary<EditContext, List<IAsyncFieldValidator>> _editContextStore = new();
    /// <summary>
    /// Holds inputs per EditContext. GetAsyncInputFromFieldIdentifier searches these lists to find
    /// which input owns a field.
    /// </summary>
    private static readonly Dictionary<EditContext, List<IAsyncValidatedInput>> _inputStore = new();
    /// <summary>
    /// Holds fields with validations in progress. Each entry counts started minus ended validations
    /// and keeps the input that shows the loading state.
    /// </summary>
    private static readonly Dictionary<FieldIdentifier, PendingValidation> _pendingValidations = new();

    /// <summary>
    /// Always runs full validation first. With no fields named, it returns that result. Otherwise
    /// it ignores the result and returns false only when a named field's CSS class contains
    /// "invalid".
    /// </summary>
    public static bool Validate(this EditContext editContext, params string[] fields)
    {
        var isValid = editContext.Validate();
        if (fields is null || !fields.Any()) return isValid;

        foreach (var field in fields)
        {
            // The CSS class reflects the messages that the Validate call above just produced, so
            // that call must come first.
            var css = editContext.FieldCssClass(editContext.Field(field));
            if (css.Contains("invalid")) return false;
        }

        return true;
    }
    
    public static async Task<bool> ValidateAsync(this EditContext editContext, params string[] fields)
    {
        // With no registered async validators this is ordinary synchronous validation of the named
        // fields, or of the whole form when none are given.
        if (!_editContextStore.TryGetValue(editContext, out var validators)) return editContext.Validate(fields);

        // Both arrays are sized by the validator list, so states[i] and validationTasks[i] refer
        // to the same validator.
        var states = new AsyncValidationState[validators.Count];
        var validationTasks = new Task<bool>[validators.Count];

        // attach to each async validator 
        var i = 0;
        // Each state subscribes to its validator's ValidationEnd before Validate runs below. An
        // end event raised during or after that call therefore completes the matching task.
        foreach (var validator in validators)
        {
            states[i] = new AsyncValidationState(editContext, validator, fields);
            validationTasks[i] = states[i].ValidationTask;
            i++;
        }

        var isValid = false;
        bool[] results = null;
        // If Validate or any awaited task throws, the exception is swallowed. Either isValid stays
        // false or results stays null, so the method returns false.
        try
        {
            // Normal validation
            isValid = editContext.Validate(fields);

            // Wait for all validation to finish
            results = await Task.WhenAll(validationTasks);
        }
        catch
        {
            // ignored
        }
        finally
        {
            // Dispose all successful AsyncValidationState
            foreach (var state in states)
                state.Dispose();
        }

        // Passes only when synchronous validation passed and every validator reported no errors.
        // For example, results {true, false} gives false.
        return isValid && results?.All(a => a) is true;
    }

    // This seems really inefficient but Blazor's EditContext does not
    // expose a method to clear all messages, we could use message.Clear
    // on the selected ValidationMessageStore's but not on the EditContext itself
    private static object GetFieldValue(Type type, object instance, string fieldName, BindingFlags bindingFlags)
    {
        // Reads a field by name through reflection. If the field is not found, fieldInfo is null
        // and the GetValue call throws a NullReferenceException instead of returning null.
        var fieldInfo = type.GetField(fieldName, bindingFlags);

        return fieldInfo!.GetValue(instance);
    }

    // Resets the validation of EditContext removing all validation messages
    // and unmodifying fields
    public static void ResetValidation(this EditContext editContext)
    {
        // Non-public members are included so that the underscore-named fields below can be found.
        var bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // Treated as an IDictionary whose values each hold a _validationMessageStores HashSet.
        var fieldStates = GetFieldValue(typeof(EditContext), editContext, "_fieldStates", bindingFlags);
        if (fieldStates is null) return;
        // Clear is looked up once and invoked on each field's store set after the stores in it
        // have been emptied.
        var method = typeof(HashSet<ValidationMessageStore>)
            .GetMethod("Clear",
                bindingFlags);
        foreach (DictionaryEntry valueEntry in fieldStates as IDictionary)
        {
            if (valueEntry.Value is null) continue;
            var messageStores = GetFieldValue(valueEntry.Value.GetType(),
                valueEntry.Value, "_validationMessageStores", bindingFlags);
            if (messageStores is null) continue;
            // ValidationMessageStore.Clear() removes every message in the store, for all fields,
            // not only for this one.
            foreach (ValidationMessageStore messageStore in messageStores as HashSet<ValidationMessageStore>)
                messageStore.Clear();
            // Empties the set itself, detaching the stores from this field's state.
            method.Invoke(messageStores, null);
        }

        // Resets modification flags so that no field still reports as modified.
        editContext.MarkAsUnmodified();
    }

    /// <summary>
    /// Adds the validator to this EditContext's list and subscribes to its start and end events.
    /// Registering the same instance again is ignored, so the handlers are never attached twice.
    /// </summary>
    public static void RegisterAsyncValidator(this EditContext editContext, IAsyncFieldValidator validator)
    {
        if (editContext is null) throw new ArgumentNullException(nameof(editContext));
        if (validator is null) throw new ArgumentNullException(nameof(validator));

        if (!_editContextStore.TryGetValue(editContext, out var validators))
        {
            validators = new List<IAsyncFieldValidator>();
            _editContextStore.Add(editContext, validators);
        }

        if (!validators.Contains(validator))
        {
            validators.Add(validator);
            validator.FieldValidationStart += Validator_FieldValidationStart;
            validator.FieldValidationEnd += Validator_FieldValidationEnd;
        }
    }

    /// <summary>
    /// Unsubscribes the validator and removes it from every EditContext's list, dropping any list
    /// that becomes empty. A null validator is ignored.
    /// </summary>
    public static void DisposeAsyncValidator(IAsyncFieldValidator validator)
    {
        if (validator is null) return;
        validator.FieldValidationStart -= Validator_FieldValidationStart;
        validator.FieldValidationEnd -= Validator_FieldValidationEnd;
        // ToArray snapshots the entries, so removing keys inside the loop does not break the
        // enumeration.
        foreach (var entry in _editContextStore.ToArray())
        {
            // attemp to remove instance from list;
            _editContextStore[entry.Key].RemoveAll(v => v == validator);

            // remove list completely if it becomes empty 
            if (!_editContextStore[entry.Key].Any()) _editContextStore.Remove(entry.Key);
        }
    }

    /// <summary>
    /// Records an input for this EditContext and ignores duplicates. Only registered inputs can
    /// receive the loading state.
    /// </summary>
    public static void RegisterAsyncValidatedInput(this EditContext editContext, IAsyncValidatedInput input)
    {
        if (editContext is null) throw new ArgumentNullException(nameof(editContext));
        if (input is null) throw new ArgumentNullException(nameof(input));

        if (!_inputStore.TryGetValue(editContext, out var inputs))
        {
            inputs = new List<IAsyncValidatedInput>();
            _inputStore.Add(editContext, inputs);
        }

        if (!inputs.Contains(input))
            inputs.Add(input);
    }

    /// <summary>
    /// Removes the input from every EditContext's list and drops any list that becomes empty.
    /// </summary>
    public static void DisposeAsyncValidatedInput(this IAsyncValidatedInput input)
    {
        if (input is null) return;
        foreach (var entry in _inputStore.ToArray())
        {
            // attemp to remove instance from list;
            _inputStore[entry.Key].RemoveAll(v => v == input);

            // remove list completely if it becomes empty 
            if (!_inputStore[entry.Key].Any()) _inputStore.Remove(entry.Key);
        }
    }

    private static void Validator_FieldValidationStart(FieldIdentifier fieldIdentifier)
        => ModifyInputState(fieldIdentifier, true);

    private static void Validator_FieldValidationEnd(FieldIdentifier fieldIdentifier)
        => ModifyInputState(fieldIdentifier, false);

    /// <summary>
    /// Counts overlapping validations per field. The first start finds the owning input, sets
    /// IsLoading and creates the entry; each start adds one and each end subtracts one. At zero,
    /// IsLoading is cleared and the entry is removed. For example, two starts give a count of 2,
    /// one end gives 1 and the field is still loading, and a second end gives 0 and loading turns
    /// off.
    /// </summary>
    private static void ModifyInputState(FieldIdentifier fieldIdentifier, bool isLoading)
    {
        if (isLoading)
        {
            if (!_pendingValidations.ContainsKey(fieldIdentifier))
            {
                var input = GetAsyncInputFromFieldIdentifier(fieldIdentifier);
                // A field with no registered input gets no entry, so its start and end events
                // change nothing.
                if (input is not null)
                {
                    input.IsLoading = isLoading;
                    _pendingValidations[fieldIdentifier] = new PendingValidation(input);
                }
            }

            if (_pendingValidations.ContainsKey(fieldIdentifier))
                _pendingValidations[fieldIdentifier]++;
        }

        // End events for fields without an entry are ignored.
        if (!isLoading && _pendingValidations.ContainsKey(fieldIdentifier))
        {
            _pendingValidations[fieldIdentifier]--;
            if (_pendingValidations[fieldIdentifier] == 0)
            {
                _pendingValidations[fieldIdentifier].Input.IsLoading = false;
                _pendingValidations.Remove(fieldIdentifier);
            }
        }
    }

    /// <summary>
    /// Returns the first registered input, across all EditContexts, whose FieldIdentifiers contain
    /// the field, or null if none does.
    /// </summary>
    private static IAsyncValidatedInput GetAsyncInputFromFieldIdentifier(FieldIdentifier fieldIdentifier)
    {
        return _inputStore.Values
            .SelectMany(s => s)
            .FirstOrDefault(f => f.FieldIdentifiers.Contains(fieldIdentifier));
    }

    /// <summary>
    /// Turns a validator's ValidationEnd event into a Task. When the event fires, the task
    /// completes with true if the chosen fields have no validation messages, or the whole form has
    /// none when no fields were chosen.
    /// </summary>
    private class AsyncValidationState : IDisposable
    {
        private readonly EditContext _editContext;
        private readonly string[] _fields;
        private readonly IAsyncFieldValidator _validator;
        private readonly TaskCompletionSource<bool> _taskCompletionSource;
        private bool _disposedValue;

        public AsyncValidationState(EditContext editContext, IAsyncFieldValidator validator, params string[] fields)
        {
            _editContext = editContext;
            _validator = validator;
            // A null field list becomes empty, which makes HasErrors check every message in the
            // context.
            _fields = fields ?? Array.Empty<string>();

            _validator.ValidationEnd += TypedValidator_ValidationEnd;
            _taskCompletionSource = new TaskCompletionSource<bool>();
            ValidationTask = _taskCompletionSource.Task;
        }

        public Task<bool> ValidationTask { get; }

        private void TypedValidator_ValidationEnd()
        {
            _taskCompletionSource.SetResult(!HasErrors());
        }

        private bool HasErrors()
        {
            if (!_fields.Any()) return _editContext.GetValidationMessages().Any();
            foreach (var field in _fields)
                if (_editContext.GetValidationMessages(_editContext.Field(field)).Any())
                    return true;
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Unsubscribing happens on the first Dispose only; later calls do nothing.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_validator is not null) _validator.ValidationEnd -= TypedValidator_ValidationEnd;
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// A mutable counter paired with the input whose loading flag it controls. ++ and -- change the
    /// instance in place and return it. The implicit int conversion lets callers compare an entry
    /// directly with 0.
    /// </summary>
    private class PendingValidation
    {
        public PendingValidation(IAsyncValidatedInput input)
        {
            Input = input;
        }

        public IAsyncValidatedInput Input { get; }

        public int ValidatorCount { get; private set; }

        public static PendingValidation operator ++(PendingValidation pendingValidation)
        {
            pendingValidation.ValidatorCount++;
            return pendingValidation;
        }

        public static PendingValidation operator --(PendingValidation pendingValidation)
        {
            pendingValidation.ValidatorCount--;
            return pendingValidation;
        }

        public static implicit operator int(PendingValidation pendingValidation)
        {
            return pendingValidation.ValidatorCount;
        }
    }
}
