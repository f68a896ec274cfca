using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Dispatch.Services.Dispatch;
using Dispatch.Services.Dispatch.ASCII;
using Dispatch.Services.Dispatch.Adam6060;
using Dispatch.Services.Dispatch.HttpRequest;

namespace Dispatch.Common
{
   public static class Utils
    {
        /// <summary>
        /// Returns Base64 text of the binary form so it can be written as a text file. Any failure
        /// gives an empty string, not null.
        /// </summary>
        public static string Serialize<T>(this T obj)
        {
            string str = string.Empty;

            try
            {
                MemoryStream mem = new MemoryStream();
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(mem, obj);
                byte[] bytes = mem.ToArray();
                str = Convert.ToBase64String(bytes);
            }
            catch (Exception)
            {
                // Nothing to do here, its ok to fail
            }

            return str;
        }

        /// <summary>
        /// Returns null on bad Base64, on a type the binder rejects, or on a result that is not a
        /// T.
        /// </summary>
        public static T Deserialize<T>(this string str) where T : class
        {
            T retVal = null;

            try
            {
                byte[] bytes = Convert.FromBase64String(str);
                MemoryStream mem = new MemoryStream(bytes);
                BinaryFormatter bf = new BinaryFormatter();

                // Any type outside the binder's list throws. That exception is caught below, so
                // the result is null.
                bf.Binder = new SneakySerializationBinder();
                retVal = bf.Deserialize(mem) as T;
            }
            catch (Exception)
            {
                // Nothing to do here, its ok to fail
            }

            return retVal;
        }
    }

    /// <summary>
    /// This allows us to change the dll name without causing an error loading the code.
    /// Only the types that make up the stored configuration may be loaded: the settings store and
    /// the saved actions.
    /// </summary>
    internal class SneakySerializationBinder : SerializationBinder
    {
        /// <summary>
        /// A serialized Dictionary also records its pairs array and comparer type. The action list
        /// records its element type, each action its relays or alarms as a list of strings, and an
        /// HTTP request its info and verb. Removing any of these entries makes those loads fail.
        /// </summary>
        private static readonly HashSet<Type> AllowedTypes = new HashSet<Type>
        {
            typeof(KVStore),
            typeof(string),
            typeof(KeyValuePair<string, string>),
            typeof(KeyValuePair<string, string>[]),
            EqualityComparer<string>.Default.GetType(),
            typeof(List<string>),
            typeof(List<IDispatchSvc>),
            typeof(IDispatchSvc),
            typeof(A6060DispatchSvc),
            typeof(ASCIIAlarmDispatchSvc),
            typeof(ASCIICommandSvc),
            typeof(HttpRequestSvc),
            typeof(HttpRequestInfo),
            typeof(HttpRequestInfo.VerbType)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type objType = null;
            var executingAssemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName;

            // The current assembly is tried first so types still resolve after the DLL is renamed.
            // The recorded assembly is the fallback, which covers framework types such as string.
            objType = Type.GetType(String.Format("{0}, {1}", typeName, executingAssemblyName));

            if (objType == null)
            {
                objType = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
            }

            if (objType == null || !AllowedTypes.Contains(objType))
            {
                throw new SerializationException("Unexpected type in configuration: " + typeName);
            }

            return objType;
        }
    }
}
