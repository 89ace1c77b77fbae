/*
 * Declares a disposable validator that raises start and end events, both for a whole validation
 * and per identified field.
 */
using System;
using Microsoft.AspNetCore.Components.Forms;

namespace Privivan.Blazor.Components.Interfaces
{
    public interface IAsyncFieldValidator : IDisposable
    {
        event Action ValidationStart;
        event Action ValidationEnd;

        event Action<FieldIdentifier> FieldValidationStart;
        event Action<FieldIdentifier> FieldValidationEnd;
    }
}
