/*
 * Binding lifecycle contract: Bind takes a flag to defer the target update; also Unbind and
 * UpdateTarget.
 */
namespace Dratavo.Bindings
{
    public interface IBinding
    {
        bool IsBound { get; }

        void Bind(bool deferUpdateTarget = false);
        void Unbind();
        void UpdateTarget();
    }
}
