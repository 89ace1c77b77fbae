/*
 * A text input for forms, derived from AsyncValidatedInputBase, that renders an input, a label, an
 * optional tooltip and a loader while IsLoading is true. SetParametersAsync assigns the parameters
 * itself. When UseEditForm is true, it adopts the cascaded EditContext on the first run and builds
 * a FieldIdentifier from ValueExpression, then calls the base with no parameters. A user's edit
 * travels from the onchange binder into CurrentValue. That sets Value, which raises
 * OnChangeCallBack, then raises ValueChanged and notifies the EditContext. When AcceptedChars is
 * set, the element is passed to the JS function registerInput after the first render, and
 * unregisterInput is called on disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Privivan.Blazor.Components.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Privivan.Blazor.Components.Inputs
{
    public class InputTextComponent : AsyncValidatedInputBase
    {
        /// <summary>
        /// A plain field is needed because InputHelper replaces the dictionary through a ref
        /// argument.
        /// </summary>
        private Dictionary<string, object> _additionalAttributes;
        private string _value;
        private bool _disposedValue;

        [Parameter]
        public int? MaxLengthInput { get; set; }

        [Parameter]
        public string Id { get; set; }

        [Parameter]
        public string Label { get; set; }

        [Parameter]
        public string Value
        {
            get => _value;
            set
            {
                // SetParameterProperties assigns through this setter, so a new value pushed by the
                // parent can also raise OnChangeCallBack, not just a user edit. An unchanged value
                // raises nothing.
                if (_value == value) return;

                _value = value;

                if (OnChangeCallBack.HasDelegate)
                    OnChangeCallBack.InvokeAsync(new ChangeEventArgs { Value = _value});
            }
        }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        [Parameter]
        public string AcceptedChars { get; set; }

        [Parameter]
        public Expression<Func<string>> ValueExpression { get; set; }

        [Parameter]
        public RenderFragment TooltipTemplate { get; set; }

        [CascadingParameter]
        private EditContext CascadedEditContext { get; set; }

        [Parameter]
        public EventCallback<ChangeEventArgs> OnInputCallBack { get; set; }

        [Parameter]
        public EventCallback<ChangeEventArgs> OnChangeCallBack { get; set; }

        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object> AdditionalAttributes { get => _additionalAttributes; set => _additionalAttributes = value; }

        private FieldIdentifier FieldIdentifier { get; set; }

        public override Task SetParametersAsync(ParameterView parameters)
        {
            // The parameters are applied here, which is why the base is given ParameterView.Empty
            // at the end, so nothing is assigned twice.
            parameters.SetParameterProperties(this);

            if (UseEditForm)
            {
                if (EditContext == null)
                {
                    // This is the first run
                    // Could put this logic in OnInit, but its nice to avoid forcing people who override OnInit to call base.OnInit()

                    if (CascadedEditContext != null)
                    {
                        // The cascaded form can only track the field through ValueExpression,
                        // which bind-Value normally supplies.
                        if (ValueExpression == null)
                        {
                            throw new InvalidOperationException($"{GetType()} requires a key for the 'ValueExpression' " +
                                $"parameter. Normally this is provided automatically when using 'bind-Value'.");
                        }

                        EditContext = CascadedEditContext;
                        FieldIdentifier = FieldIdentifier.Create(ValueExpression);
                    }
                }
                else if(CascadedEditContext != null && CascadedEditContext != EditContext)
                    throw new InvalidOperationException($"{GetType()} does not support changing the " +
                        $"{nameof(EditContext)} dynamically.");

                if (EditContext != null)
                {
                    // On every parameter set the field is passed to InputHelper, which may swap
                    // the attribute dictionary. The aria-invalid value read during rendering comes
                    // from that dictionary.
                    InputHelper.SetAdditionalAttributesIfValidationFailed(EditContext, FieldIdentifier, ref _additionalAttributes);
                }
            }
            return base.SetParametersAsync(ParameterView.Empty);
        }

        protected override FieldIdentifier[] CreateFieldIdentifiers() => new[] { FieldIdentifier.Create(ValueExpression) };

        /// <summary>
        /// With class "wide", a disabled input yields "disabled wide" and an enabled one yields "
        /// wide".
        /// </summary>
        private string CssClass => AdditionalAttributes?.TryGetValue("class", out var @class) == true && @class is string cssClass
            ? (Disabled ? "disabled" : string.Empty) + " " + cssClass
            : (Disabled ? "disabled" : string.Empty);

        private string FieldIdentifierCssClass =>
            UseEditForm ? EditContext.FieldCssClass(FieldIdentifier) : string.Empty;

        /// <summary>
        /// Only a boxed bool true counts as disabled. The string "true" or an empty value leaves
        /// the input enabled.
        /// </summary>
        private bool Disabled => AdditionalAttributes?.TryGetValue("disabled", out var disabled) == true && disabled is bool isDisabled && isDisabled;

        private string AutoComplete => AdditionalAttributes?.TryGetValue("autocomplete", out var autocomplete) == true && autocomplete is string autoComplete ? autoComplete : string.Empty;

        private string CurrentValue
        {
            get
            {
                return Value;
            }
            set
            {
                // Value is assigned before ValueChanged and NotifyFieldChanged run, so form
                // validation reads the new value. A repeated value stops here and triggers none of
                // them.
                if (EqualityComparer<string>.Default.Equals(Value, value)) return;

                Value = value;
                if (ValueChanged.HasDelegate)
                    ValueChanged.InvokeAsync(value);

                EditContext?.NotifyFieldChanged(FieldIdentifier);
            }
        }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        private EditContext EditContext { get; set; }

        public ElementReference ElementReference { get; private set; }

        private async Task OnInput(ChangeEventArgs changeEventArgs)
        {
            if (OnInputCallBack.HasDelegate)
                await OnInputCallBack.InvokeAsync(changeEventArgs);
        }

        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);

            // The cast needs an IJSInProcessRuntime, such as the one WebAssembly provides.
            // Registration happens once, on the first render only.
            if (firstRender && AcceptedChars is not null)
                (JSRuntime as IJSInProcessRuntime)
                    .InvokeVoid("registerInput", ElementReference, AcceptedChars);
        }


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // _disposedValue stops unregisterInput from being called a second time if Dispose runs
            // again.
            if (!_disposedValue)
            {
                if (disposing)
                    (JSRuntime as IJSInProcessRuntime)
                        .InvokeVoid("unregisterInput", ElementReference);

                _disposedValue = true;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "discovery-input " + CssClass);

            builder.OpenElement(2, "input");
            // Blazor omits an attribute whose value is null or false, so maxlength disappears when
            // MaxLengthInput is null and disabled disappears when Disabled is false.
            builder.AddAttribute(3, "maxlength", MaxLengthInput);
            builder.AddAttribute(4, "type", "text");
            builder.AddAttribute(5, "id", Id);
            builder.AddAttribute(6, "disabled", Disabled);
            builder.AddAttribute(7, "placeholder", Label);
            builder.AddAttribute(8, "autocomplete", AutoComplete);
            builder.AddAttribute(9, "class", FieldIdentifierCssClass);
            builder.AddAttribute(9, "aria-invalid", AdditionalAttributes?.GetValueOrDefault("aria-invalid"));
            builder.AddAttribute(10, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            builder.AddAttribute(11, "value", BindConverter.FormatValue(CurrentValue));
            // The binder parses the DOM string into CurrentValue's setter. SetUpdatesAttributeName
            // ties this handler to "value" so the renderer keeps the element's value in sync after
            // the event.
            builder.AddAttribute(12, "onchange", EventCallback.Factory.CreateBinder(this, newValue => CurrentValue = newValue, CurrentValue));
            builder.SetUpdatesAttributeName("value");
            builder.AddElementReferenceCapture(13, reference => ElementReference = reference);
            builder.CloseElement();

            builder.AddMarkupContent(14, "\r\n    ");

            builder.OpenElement(15, "label");
            builder.AddAttribute(16, "for", Id);
            builder.AddContent(17, Label);
            builder.CloseElement();

            builder.AddMarkupContent(18, "\r\n    ");
            builder.AddContent(19, TooltipTemplate);

            // While the base reports IsLoading, a Loader is shown in a div with the classes "icon
            // left".
            if (IsLoading)
            {
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "icon left");
                builder.OpenComponent<Loader>(22);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
