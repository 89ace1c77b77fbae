/*
 * Marks an input's attribute dictionary with aria-invalid when its field has validation messages.
 * A null dictionary is replaced with a new, writable one first.
 */
using System.Linq;
using Microsoft.AspNetCore.Components.Forms;

namespace Privivan.Blazor.Components.Helpers;

public static class InputHelper
{
    public static void SetAdditionalAttributesIfValidationFailed(EditContext editContext,
        FieldIdentifier fieldIdentifier,
        ref Dictionary<string, object> additionalAttributes)
    {
        if (editContext.GetValidationMessages(fieldIdentifier).Any())
        {
            // An existing aria-invalid entry is left untouched.
            if (additionalAttributes is not null && additionalAttributes.ContainsKey("aria-invalid")) return;
            if (ConvertToDictionary(additionalAttributes, out var result)) additionalAttributes = result;
            additionalAttributes["aria-invalid"] = true;
        }
    }

    /// <summary>
    /// A null source becomes a new empty dictionary and returns true, so the caller swaps in the
    /// new reference. An existing Dictionary is handed back as is, with false. Any other read-only
    /// source is copied entry by entry.
    /// </summary>
    private static bool ConvertToDictionary(
        IReadOnlyDictionary<string, object> source,
        out Dictionary<string, object> result)
    {
        var wasConverted = true;
        if (source is null) result = new Dictionary<string, object>();
        else if (source is Dictionary<string, object> dictionary)
        {
            result = dictionary;
            wasConverted = false; // already a dictionary, no conversion/copy done
        }
        else
        {
            result = new Dictionary<string, object>();
            foreach (var item in source) result.Add(item.Key, item.Value);
        }

        return wasConverted;
    }
}
