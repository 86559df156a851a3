/*
 * Looks up the field _bindings by reflection and casts it to IDictionary, so membership follows
 * the manager's own keys; renaming that field breaks every check.
 */
using System.Collections;
using System.Reflection;

namespace Dratavo.Bindings.Tests
{
    /// <summary>Reads the binding manager's registry, which it keeps private.</summary>
    public static class Registry
    {
        public static bool Contains(object binding)
        {
            var field = typeof(BindingManager).GetField("_bindings", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((IDictionary)field.GetValue(BindingManager.Instance)).Contains(binding);
        }
    }
}
