/*
 * Renders a custom select: a focusable div that shows the text stored in Data for the selected
 * key, or the placeholder when no key is set, followed by a list of options that stays visible
 * only while the div has focus. An option can be picked by mouse down, by the div's change event,
 * or by script calling OnDataListEnterKey, and every path goes through CurrentValue, which raises
 * ValueChanged and OnChange and notifies the EditContext. SetParametersAsync captures the
 * cascading EditContext once, builds the FieldIdentifier from ValueExpression and adds validation
 * attributes before each render. Script calls are made only when the runtime is an
 * IJSInProcessRuntime, and the DotNetObjectReference created after the first render is handed to
 * script on focus and released in Dispose.
 */
using Privivan.Blazor.Components.Icon;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Privivan.Blazor.Components.Inputs
{

    public class InputSelectComponent : ComponentBase, IDisposable
    {
        #region Fields
        /// <summary>
        /// Random id created per instance and written into the id, data-selectinput and
        /// data-selectinputdatalist attributes, so script calls that receive _id reach only this
        /// instance's elements.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString();
        /// <summary>
        /// True while the div has focus; DisplayDataListClass and FocusCssClass both read it to
        /// show the list and apply the focus class.
        /// </summary>
        private bool _displayDatalist = false;
        /// <summary>
        /// Counts mouse-ups since the last focus; OnFocus resets it to 0 so that OnMouseUp can
        /// ignore the click that gave focus.
        /// </summary>
        private int _clickCount = 0;
        /// <summary>
        /// Backing field so that InputHelper can replace the dictionary by ref in
        /// SetParametersAsync.
        /// </summary>
        private Dictionary<string, object> _additionalAttributes;
        #endregion

        #region Properties
        /// <summary>
        /// This properties permit IS JS to dialog with c# code
        /// </summary>
        private DotNetObjectReference<InputSelectComponent> _objRef;

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [CascadingParameter]
        private EditContext CascadedEditContext { get; set; }

        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object> AdditionalAttributes
        {
            get => _additionalAttributes;
            set => _additionalAttributes = value;
        }
        [Parameter]
        public string Value { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        [Parameter]
        public Expression<Func<string>> ValueExpression { get; set; }
        /// <summary>
        /// If wanted it can replace the default arrow icon
        /// </summary>
        [Parameter]
        public RenderFragment ArrowTemplate { get; set; }

        public ElementReference ElementReference { get; private set; }
        private EditContext EditContext { get; set; } = null;

        private FieldIdentifier FieldIdentifier { get; set; }

        [Parameter]
        public IReadOnlyDictionary<string, string> Data { get; set; }

        [Parameter]
        public Func<KeyValuePair<string, string>, string> Format { get; set; }

        [Parameter]
        public EventCallback<ChangeEventArgs> OnChange { get; set; }

        [Parameter]
        public bool SkipCssOverflow { get; set; }

        /// <summary>
        /// "class" and "focusClass" are removed here because CssClass and FocusCssClass merge them
        /// into the single class attribute; every other attribute, placeholder included, is spread
        /// as is, and the result is null when no attributes were given.
        /// </summary>
        private IReadOnlyDictionary<string, object> InnerAdditionalAttributes => AdditionalAttributes?.Where(w => w.Key != "class").Where(w => w.Key != "focusClass").ToDictionary(k => k.Key, v => v.Value);
        private string Placeholder
        {
            get
            {

                // A placeholder only counts when it is a string; any other value type gives an
                // empty placeholder.
                if (AdditionalAttributes != null && AdditionalAttributes.TryGetValue("placeholder", out var value) && value is string result)
                {
                    return result;
                }

                return string.Empty;
            }


        }

        private string FocusCssClass
        {
            get
            {
                // The focusClass value is applied only while the list is shown, e.g. focusClass
                // "open" gives "open" when focused and an empty string otherwise.
                if (AdditionalAttributes != null && AdditionalAttributes.TryGetValue("focusClass", out var value) && value is string result)
                {
                    return _displayDatalist ? result : string.Empty;
                }

                return string.Empty;
            }
        }

        private string CssClass
        {
            get
            {
                // The user class follows the field class, e.g. FieldCssClass "valid" and class
                // "wide" give "valid wide"; without an EditContext the result is " wide".
                if (AdditionalAttributes != null && AdditionalAttributes.TryGetValue("class", out var value) && value is string result)
                {
                    return FieldCssClass + " " + result;
                }

                return FieldCssClass;
            }
        }

        /// <summary>
        /// Empty when no EditContext was cascaded, so validation classes then never appear.
        /// </summary>
        private string FieldCssClass => EditContext?.FieldCssClass(FieldIdentifier) ?? string.Empty;

        private string DisplayDataListClass => _displayDatalist ? string.Empty : "hidden";

        private string SkipCssOverflowClass=>SkipCssOverflow ? "fixed" :"absolute";

        /// <summary>
        /// The getter turns null into an empty string; the setter acts only when the new key
        /// differs, then stores it and raises ValueChanged, then OnChange with the same key, then
        /// marks the field as changed so the EditContext can validate it.
        /// </summary>
        private string CurrentValue
        {
            get => Value ?? string.Empty;
            set
            {
                bool hasChanged = !EqualityComparer<string>.Default.Equals(value, Value);
                if (hasChanged)
                {
                    Value = value;
                    if (ValueChanged.HasDelegate)
                    {
                        ValueChanged.InvokeAsync(Value);
                    }

                    if (OnChange.HasDelegate)
                    {
                        OnChange.InvokeAsync(new ChangeEventArgs { Value = Value });
                    }

                    if (EditContext != null)
                    {
                        EditContext.NotifyFieldChanged(FieldIdentifier);
                    }
                }
            }
        }

        private string DisplayedContent
        {
            get
            {
                // A key that is missing from Data, or whose text is null, shows an empty string;
                // the placeholder appears only when Value is null or empty.
                if (!string.IsNullOrEmpty(Value))
                {
                    return Data != null && Data.TryGetValue(Value, out var text) ? text ?? string.Empty : string.Empty;
                }

                return Placeholder;
            }
        }
        private string EmptyContentCssClass => string.IsNullOrEmpty(Value) ? "empty" : string.Empty;

        public override Task SetParametersAsync(ParameterView parameters)
        {
            // Parameters are assigned here by hand, and the base method later gets
            // ParameterView.Empty so its lifecycle still runs without assigning them a second
            // time.
            parameters.SetParameterProperties(this);

            // Only the first cascaded context is kept, with a FieldIdentifier built from
            // ValueExpression; with no cascaded context the select works alone, without validation
            // classes.
            if (EditContext == null)
            {
                if (CascadedEditContext != null)
                {
                    if (ValueExpression == null)
                    {
                        throw new InvalidOperationException($"{GetType()} requires a key for the 'ValueExpression' " +
                            $"parameter. Normally this is provided automatically when using 'bind-Value'.");
                    }

                    EditContext = CascadedEditContext;
                    FieldIdentifier = FieldIdentifier.Create(ValueExpression);
                }
            }
            else if (CascadedEditContext != null && EditContext != CascadedEditContext)
            {
                // A different cascaded context is rejected because FieldIdentifier and the stored
                // EditContext stay bound to the first one.
                throw new InvalidOperationException($"{GetType()} does not support changing the {nameof(EditContext)} dynamically.");
            }
            if (EditContext != null)
            {
                //permit to have error class if any fieldmessage
                Helpers.InputHelper.SetAdditionalAttributesIfValidationFailed(EditContext, FieldIdentifier, ref _additionalAttributes);
            }
            return base.SetParametersAsync(ParameterView.Empty);
        }

        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
            if (firstRender)
            {
                // The reference is created once and only handed to script in OnFocus;
                // registerSelectInput receives just the id.
                _objRef = DotNetObjectReference.Create(this);
                (JSRuntime as IJSInProcessRuntime)?.InvokeVoid("registerSelectInput", _id);
            }
        }

        private void OnMouseEnterItem(int index)
        {
            (JSRuntime as IJSInProcessRuntime)?.InvokeVoid("onInputWithDataListMouseEnterItem", index);
        }

        private void OnMouseLeaveItem(int index)
        {
            (JSRuntime as IJSInProcessRuntime)?.InvokeVoid("onInputWithDataListMouseLeaveItem", index);
        }

        private string FormatDataValue(KeyValuePair<string, string> value)
        {
            if (Format != null)
                return Format(value);
            return value.Value;
        }

        /// <summary>
        /// Sets the chosen key through CurrentValue first and only then calls blurInput for this
        /// id.
        /// </summary>
        private void UpdateInputValue(string key)
        {
            CurrentValue = key;
            (JSRuntime as IJSInProcessRuntime)?.InvokeVoid("blurInput", _id);
        }

        private void HideDatalist()
        {
            _displayDatalist = false;
            StateHasChanged();
        }

        /// <summary>
        /// Opens the list, passes the object reference, the id and SkipCssOverflow to script, then
        /// re-renders so the "hidden" class goes away.
        /// </summary>
        private void OnFocus(FocusEventArgs a)
        {
            _clickCount = 0;
            _displayDatalist = true;
            (JSRuntime as IJSInProcessRuntime)?.InvokeVoid("onInputSelectFocused", _objRef, _id, SkipCssOverflow);
            StateHasChanged();
        }

        /// <summary>
        /// HideDatalist re-renders to hide the list; onInputSelectBlured is called only when
        /// SkipCssOverflow is set, matching the flag passed to script on focus.
        /// </summary>
        private void OnBlur(FocusEventArgs a)
        {
            _displayDatalist = false;
            HideDatalist();
            if (SkipCssOverflow)
                (JSRuntime as IJSInProcessRuntime)?.InvokeVoid("onInputSelectBlured");
        }

        private void OnMouseUp(MouseEventArgs a)
        {
            // The first mouse-up after focus only counts; later ones call blurInput, e.g. a click
            // that focuses leaves the count at 1, and a second click on the open select blurs it.
            if (_clickCount != 0)
                (JSRuntime as IJSInProcessRuntime)?.InvokeVoid("blurInput", _id);
            _clickCount++;
        }

        /// <summary>
        /// JS Dialog : selects the data list item at the given index
        /// </summary>
        [JSInvokable]
        public void OnDataListEnterKey(int dataListItemIndex)
        {
            // The index from script is range-checked and ignored when out of range; ElementAt
            // walks Data in the same order BuildRenderTree uses to number the options, so index 2
            // selects the third rendered option.
            if (dataListItemIndex >= 0 && dataListItemIndex < Data.Count)
            {
                var item = Data.ElementAt(dataListItemIndex);
                CurrentValue = item.Key;
                (JSRuntime as IJSInProcessRuntime)?.InvokeVoid("blurInput", _id);
            }
        }

        /// <summary>
        /// Releases the reference given to JS, so a removed select can no longer be called from script.
        /// </summary>
        public void Dispose() => _objRef?.Dispose();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "input-select-ctn");
            builder.OpenElement(2, "div");
            builder.AddMultipleAttributes(3, InnerAdditionalAttributes);
            builder.AddAttribute(4, "class", $"input-select {CssClass} {FocusCssClass}");
            builder.AddAttribute(5, "id", _id);
            builder.AddAttribute(6, "data-selectinput", _id);
            builder.AddAttribute(7, "tabindex", "0");
            builder.AddAttribute(8, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, OnFocus));
            builder.AddAttribute(9, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, OnBlur));
            builder.AddAttribute(10, "onmouseup", EventCallback.Factory.Create<MouseEventArgs>(this, OnMouseUp));
            // The change event's value is turned into a string and used as the new key.
            builder.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => UpdateInputValue(args.Value.ToString())));
            builder.AddElementReferenceCapture(12, reference => ElementReference = reference);
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", $"input-select-content {EmptyContentCssClass}");
            builder.AddContent(15, DisplayedContent);
            builder.CloseElement();
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "input-select-arrow");
            if (ArrowTemplate != null)
            {
                builder.AddContent(18, ArrowTemplate);
            }
            else
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "cta-3 btn-round s");
                // Default arrow used when no ArrowTemplate is given; both branches keep fixed
                // sequence numbers so the renderer can diff them.
                builder.AddContent(21, IconsManager.GetSvg(Icons.KeyboardArrowDown));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(22, "div");
            // The list is always rendered and only hidden by class, so script can find it by its
            // data attribute at any time.
            builder.AddAttribute(23, "class", $"{DisplayDataListClass} {SkipCssOverflowClass} datalist");
            builder.AddAttribute(24, "data-selectinputdatalist", _id);
            if (Data != null)
            {
                int index = 0;
                foreach (var item in Data)
                {
                    // Copy of the counter so that each option's handlers capture their own index
                    // and not the value index has after the loop.
                    int itemIndex = index;
                    builder.OpenElement(25, "div");
                    builder.AddAttribute(26, "class", "option");
                    // Mouse down fires before the select div loses focus, so the key is set before
                    // OnBlur hides the list.
                    builder.AddAttribute(27, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, _ => UpdateInputValue(item.Key)));
                    builder.AddAttribute(28, "onmouseenter", EventCallback.Factory.Create<MouseEventArgs>(this, _ => OnMouseEnterItem(itemIndex)));
                    builder.AddAttribute(29, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, _ => OnMouseLeaveItem(itemIndex)));
                    builder.AddContent(30, FormatDataValue(item));
                    builder.CloseElement();
                    index++;
                }
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion Methods
    }
}
