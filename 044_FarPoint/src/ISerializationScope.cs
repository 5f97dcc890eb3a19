/*
 * Serialization support with calls that mark the start and the end of serialization.
 */
using FarPoint.Win;

internal interface ISerializationScope : ISerializeSupport2, ISerializeSupport
{
    void BeginSerialization();
    void EndSerialization();
}
