using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Privivan.Blazor.Components.Extensions;
using Privivan.Blazor.Components.Interfaces;

namespace Privivan.Blazor.Components.Inputs;

/// <summary>
/// L'objectif de cette classe abstraite est de permettre l'héritage aux classes Inputbase asynchrone
/// Cela va permettre d'avoir le control dans le RegisterAsyncValidatedInput de l'edit form
/// </summary>
public abstract class AsyncValidatedInputBase : ComponentBase, IAsyncValidatedInput, IDisposable
{
    #region Properties

    /// <summary>
    /// Le contexte d'édition
    /// </summary>
    [CascadingParameter]
    protected EditContext CurrentEditContext
    {
        get;
        set;
    }

    /// <summary>
    /// Les champs du FieldIdentifier
    /// </summary>
    public FieldIdentifier[] FieldIdentifiers
    {
        get;
        private set;
    }
    private bool _isLoading = false;
    /// <summary>
    /// Acces a Loading depuis InputBase
    /// </summary>
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            StateHasChanged();
        }
    }
    /// <summary>
    /// Do we want to use a parent edit form ?
    /// This parameter is usefull if we want to use it under a Privivan.Blazor.Component.Form.Edit
    /// </summary>
    [Parameter]
    public bool UseEditForm { get; set; }=true;

    #endregion
    protected override void OnInitialized()
    {

        if (UseEditForm)
        {
            if (CurrentEditContext == null)
            {
                // Thrown at initialisation because validation registration needs the edit context
                // the enclosing form cascades.
                throw new InvalidOperationException($"Le composant '{GetType()}' doit avoir un CascadingParameter de type '{nameof(EditContext)}'. " +
                $"Vous pouvez inclure '{GetType()}' dans un '{nameof(EditForm)}'.");
            }

            // Field identifiers must exist before registration, since the form uses them for this
            // input's validation.
            FieldIdentifiers = CreateFieldIdentifiers();
            CurrentEditContext.RegisterAsyncValidatedInput(this);
        }
    }

    /// <summary>
    /// Méthode d’implémentation de modèle pour ce que le code dérivé doit faire pour créer les identifiants de champ.
    /// </summary>
    protected abstract FieldIdentifier[] CreateFieldIdentifiers();

    #region IDisposable
    private bool _disposedValue;
    /// <summary>
    /// Standard dispose pattern; the flag makes repeated calls do nothing after the first.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            if (disposing)
            {
                // Unregisters this input from its edit context so the form stops tracking it after
                // removal.
                this.DisposeAsyncValidatedInput();
            }

            _disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
