/*
 * Adds an extension for reading a typed value out of a component's attribute dictionary.
 */
namespace Privivan.Blazor.Components.Extensions;

public static class ComponentExtensions
{
    /// <summary>
    /// Returns defaultValue when the dictionary is null, the key is absent, or the stored value is
    /// not a TAttribute. For example, a stored string read as int yields defaultValue.
    /// </summary>
    public static TAttribute GetAttribute<TAttribute>(
        this IReadOnlyDictionary<string, object> additionalAttributes, string key, TAttribute defaultValue = default)
        => additionalAttributes is not null &&
           additionalAttributes.TryGetValue(key, out var value) &&
           value is TAttribute typedValue
            ? typedValue
            : defaultValue;
}
