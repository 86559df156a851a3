/*
 * Contravariant binding target; OnValueChanged receives each new value and returns a bool.
 */
namespace Dratavo.Bindings
{
    public interface IBindingTarget<in T>
    {
        bool OnValueChanged(T value);
        string DebugInfo { get; }
    }
}
