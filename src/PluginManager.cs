using System;
using System.IO;
using System.Reflection;

namespace PluginManager
{
    public class PluginManager
    {
        /// <summary>
        /// A new instance of a class, not abstract, whose base type is named BaseTypeName, found in the
        /// assemblies (*.dll) of the program's folder; null when there is none. Files that are no .NET
        /// assembly, or whose types can't be loaded, are passed over.
        /// </summary>
        public object GetBaseType(string BaseTypeName)
        {
            foreach (string FileName in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                Type[] Types;
                try
                {
                    Types = Assembly.LoadFrom(FileName).GetTypes();
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                catch (ReflectionTypeLoadException)
                {
                    continue;
                }

                foreach (Type T in Types)
                {
                    if (T.IsClass && !T.IsAbstract && T.BaseType != null && T.BaseType.Name == BaseTypeName)
                        return Activator.CreateInstance(T);
                }
            }
            return null;
        }
    }
}
