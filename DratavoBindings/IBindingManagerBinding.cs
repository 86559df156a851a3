/*
 * Internal contract reporting whether a binding's target has been garbage collected.
 */
namespace Dratavo.Bindings
{
    internal interface IBindingManagerBinding
    {
        bool IsTargetGarbageCollected { get; }
    }
}
