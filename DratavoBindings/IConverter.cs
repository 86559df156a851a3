/*
 * Converter contracts taking one to six inputs and producing one output. Inputs are contravariant
 * and the output covariant, so a converter accepting base input types, or producing a derived
 * output type, can stand in where a more specific contract is asked for.
 */
namespace Dratavo.Bindings
{
    public interface IConverter<in TFrom, out TTo>
    {
        TTo Convert(TFrom value);
    }

    /// <summary>
    /// Multi-input forms receive value0 onward in declaration order, matching TFrom, TFrom1 and so
    /// on.
    /// </summary>
    public interface IConverter<in TFrom, in TFrom1, out TTo>
    {
        TTo Convert(TFrom value0, TFrom1 value1);
    }

    public interface IConverter<in TFrom, in TFrom1, in TFrom2, out TTo>
    {
        TTo Convert(TFrom value0, TFrom1 value1, TFrom2 value2);
    }

    public interface IConverter<in TFrom, in TFrom1, in TFrom2, in TFrom3, out TTo>
    {
        TTo Convert(TFrom value0, TFrom1 value1, TFrom2 value2, TFrom3 value3);
    }

    public interface IConverter<in TFrom, in TFrom1, in TFrom2, in TFrom3, in TFrom4, out TTo>
    {
        TTo Convert(TFrom value0, TFrom1 value1, TFrom2 value2, TFrom3 value3, TFrom4 value4);
    }

    public interface IConverter<in TFrom, in TFrom1, in TFrom2, in TFrom3, in TFrom4, in TFrom5, out TTo>
    {
        TTo Convert(TFrom value0, TFrom1 value1, TFrom2 value2, TFrom3 value3, TFrom4 value4, TFrom5 value5);
    }
}
