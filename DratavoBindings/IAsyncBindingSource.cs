/*
 * Binding source whose latest value is exposed as a Task to await.
 */
using System.Threading.Tasks;

namespace Dratavo.Bindings
{
    public interface IAsyncBindingSource<T> : IBindingSourceBase<T>
    {
        Task<T> LatestValue { get; }
    }
}
