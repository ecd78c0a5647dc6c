using System;
using System.Reflection;
using System.Runtime.Serialization;


/// <summary>
/// This SerializationBinder will allow for 
/// serialized objects to successfully be
/// deserialized even if the version of the
/// assembly has changed since they were serialized.
/// </summary>
public sealed class VersionDeserializationBinder
    : SerializationBinder {

    /// <summary>
    /// This method is intended to convert
    /// a version specific Type into a generic, or
    /// version-less Type so deserialization can be accomplished
    /// without having to do version checks.
    /// </summary>
    /// <param name="assemblyName">The name of the assembly being deserialized</param>
    /// <param name="typeName">The Type name that is/might be version specific</param>
    /// <returns></returns>
    public override Type BindToType(string assemblyName, string typeName) {
        // Null or empty names yield null, leaving the formatter to resolve the type itself.
        if (!String.IsNullOrEmpty(assemblyName) &&
            !String.IsNullOrEmpty(typeName)) {

            Type typeToDeserialize = null;

            // Get the assembly the calling code is executing in, as the assembly
            // being serialized and the assembly being deserialized are the same.
            assemblyName =
                Assembly.GetExecutingAssembly().FullName;
            // The following line of code returns the type.
            typeToDeserialize = Type.GetType(String.Format(
                "{0}, {1}", typeName, assemblyName));

            // Null if the type name no longer exists in the running assembly.
            return typeToDeserialize;
        }
        return null;
    }
}
