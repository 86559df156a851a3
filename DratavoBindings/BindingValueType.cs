/*
 * Three states a binding value can be in: Value, TargetNull or Exception.
 */
namespace Dratavo.Bindings
{
    public enum BindingValueType
    {
        Value,
        TargetNull,
        Exception
    }
}
