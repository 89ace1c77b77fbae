/*
 * Test doubles: a validator that raises its events only when a test calls its methods, and a model
 * with two required fields. Test parallelization is off for the whole assembly.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components.Forms;
using Privivan.Blazor.Components.Interfaces;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Privivan.Blazor.Components.Tests;

// The validator a caller hands in; the tests raise its events by hand.
public sealed class TestValidator : IAsyncFieldValidator
{
    public event Action ValidationStart;
    public event Action ValidationEnd;
    public event Action<FieldIdentifier> FieldValidationStart;
    public event Action<FieldIdentifier> FieldValidationEnd;

    public void Start(FieldIdentifier field) => FieldValidationStart?.Invoke(field);
    public void End(FieldIdentifier field) => FieldValidationEnd?.Invoke(field);
    /// <summary>
    /// Ends the whole validation, unlike the per-field overload above.
    /// </summary>
    public void End() => ValidationEnd?.Invoke();
    public void Dispose() { }
}

public class Person
{
    [Required] public string Name { get; set; }
    [Required] public string City { get; set; }
    /// <summary>
    /// Kind has no Required attribute, so an empty Kind raises no message.
    /// </summary>
    public string Kind { get; set; }
}
