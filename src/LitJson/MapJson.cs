/*
 * Declares the shared LitJson mapping types: a Condition enum, untyped internal and generic public
 * exporter and importer delegate shapes, metadata for one mapped member, and a factory delegate
 * for IJsonWrapper values.
 */
using System;
using System.Reflection;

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

    internal delegate void ExporterFunc (object obj, JsonWriter writer);

    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

    internal delegate object ImporterFunc (object input);

    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);

    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }

    public delegate IJsonWrapper WrapperFactory ();
}
