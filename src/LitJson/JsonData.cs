/*
 * Shared LitJson types: Condition values, member metadata, and exporter, importer and
 * wrapper-factory delegates; each public generic delegate has an internal object-typed
 * counterpart, while WrapperFactory has none.
 */
using System;


namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }

    internal struct PropertyMetadata
    {
        public System.Reflection.MemberInfo Info;
        public bool IsField;
        public Type Type;
    }

    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate void ExporterFunc(object obj, JsonWriter writer);

    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    internal delegate object ImporterFunc(object input);

    public delegate IJsonWrapper WrapperFactory();
}
