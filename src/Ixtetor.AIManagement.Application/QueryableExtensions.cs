/*
 * Sorts any in-memory sequence by a sorting text that names public instance properties of T, found
 * by reflection in any letter case.
 */
using System.Reflection;

namespace Ixtetor.AIManagement;

public static class QueryableExtensions
{
    /// <summary>
    /// Orders by a sorting text such as "Name" or "CreationTime DESC, Name" (property names of T).
    /// </summary>
    public static IEnumerable<T> OrderBySorting<T>(this IEnumerable<T> source, string? sorting)
    {
        IOrderedEnumerable<T>? ordered = null;
        // Each comma part is "Field [direction]". The first part starts the ordering and later
        // ones break ties, so "CreationTime DESC, Name" sorts by CreationTime descending, then
        // Name ascending.
        foreach (var part in (sorting ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var words = part.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // An unknown field name throws ArgumentException.
            var property = typeof(T).GetProperty(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
                           ?? throw new ArgumentException($"Unknown sorting field: {words[0]}");
            // Only "desc", in any case, sorts descending; any other second word, such as "ASC",
            // sorts ascending.
            var descending = words.Length > 1 && words[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
            // property is declared inside the loop, so each key lambda keeps its own property when
            // the deferred ordering finally runs. Keys are compared as boxed objects, so the
            // property's type must be comparable.
            Func<T, object?> key = item => property.GetValue(item);
            ordered = ordered == null
                ? descending ? source.OrderByDescending(key) : source.OrderBy(key)
                : descending ? ordered.ThenByDescending(key) : ordered.ThenBy(key);
        }

        // A null or blank sorting text returns the source in its original order.
        return ordered ?? source;
    }
}
