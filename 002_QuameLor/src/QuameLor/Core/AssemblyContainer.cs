/*
 * Loads assembly bytes into a freshly created application domain and reads back the assembly's
 * name and GUID attribute value; a small string wrapper for an encrypted value and its IV sits
 * beside it. The static LoadAssembly creates the domain, fills an instance with the bytes and
 * flag, and runs the instance LoadAssembly inside that domain through DoCallBack. That method
 * stores its results with SetData, and the static method reads them back with GetData. Unload
 * tears down the domain held by the instance.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Newtonsoft.Json;

namespace QuameLor.Core
{
    /// <summary>
    /// DoCallBack with an instance-method delegate serializes this object into the other domain, so
    /// fields set there never reach the caller's instance.
    /// </summary>
    [Serializable]
    public class AssemblyContainer
    {
        public AssemblyContainer()
        {
        }

        public byte[] AssemblyData { get; set; }
        public bool ReflectionOnly { get; set; }
        AppDomain Container { get; set; }
        public AssemblyName AssemblyName { get; set; }
        public string GUID { get; set; }

        public void Unload()
        {
            AppDomain.Unload(Container);
        }

        public void LoadAssembly()
        {
            var assembly = ReflectionOnly ? Assembly.ReflectionOnlyLoad(AssemblyData) : Assembly.Load(AssemblyData);
            if (assembly != null)
            {
                AssemblyName = assembly.GetName();
                var guidAttribute = ReflectionOnly ? null :
                    assembly.GetCustomAttributes(typeof(GuidAttribute), true)[0] as GuidAttribute;
                var guidValue = guidAttribute != null ? guidAttribute.Value : null;
                // Attributes of a reflection-only assembly cannot be instantiated, so the GUID is
                // taken from raw constructor arguments, matched by type full name.
                if (ReflectionOnly)
                {
                    foreach (var data in CustomAttributeData.GetCustomAttributes(assembly))
                    {
                        if (data.Constructor.DeclaringType != null &&
                            data.Constructor.DeclaringType.FullName == typeof(GuidAttribute).FullName &&
                            data.ConstructorArguments.Count > 0)
                        {
                            guidValue = data.ConstructorArguments[0].Value as string;
                        }
                    }
                }

                // Data slots keyed by property name carry results out of the domain, since this
                // code runs on a copy.
                Container.SetData(nameof(AssemblyName), assembly != null ? assembly.GetName() : null);
                Container.SetData(nameof(GUID), guidValue);
            }
        }

        public static AssemblyContainer LoadAssembly(byte[] assemblyBytes, bool reflectionOnly = false)
        {
            // The new domain shares the current evidence and base directory and gets unrestricted
            // permissions.
            var container = AppDomain.CreateDomain("container",
                AppDomain.CurrentDomain.Evidence,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory },
                new PermissionSet(PermissionState.Unrestricted));

            var retValue = new AssemblyContainer
            {
               AssemblyData = assemblyBytes,
               ReflectionOnly = reflectionOnly,
               Container = container
            };

            container.DoCallBack(retValue.LoadAssembly);

            retValue.AssemblyName = (AssemblyName)container.GetData(nameof(AssemblyName));

            retValue.GUID = (string)container.GetData(nameof(GUID));

            return retValue;
        }
    }

    [JsonConverter(typeof(CompoundString.CompoundStringJsonConverter))]
    public class CompoundString
    {
        private const char Separator = '|';
        private readonly string _theString;

        /// <summary>
        /// Base64 never contains '|', so Split yields exactly the two parts; bytes {1,2,3} and {4}
        /// give "AQID|BA==".
        /// </summary>
        public CompoundString(byte[] enc, byte[] iv)
        {
            _theString = $"{Convert.ToBase64String(enc)}{Separator}{Convert.ToBase64String(iv)}";
        }

        /// <summary>
        /// Stored unchanged, so Split may return any number of parts.
        /// </summary>
        public CompoundString(string str)
        {
            _theString = str;
        }

        [JsonIgnore]
        public int Length => _theString?.Length ?? 0;

        public string[] Split()
        {
            return _theString.Split(new []{ Separator });
        }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(_theString);
        }

        public override string ToString()
        {
            return _theString;
        }

        public static implicit operator string(CompoundString cs)
        {
            return cs?.ToString();
        }

        /// <summary>
        /// Null maps to null rather than to an empty wrapper.
        /// </summary>
        public static implicit operator CompoundString(string s)
        {
            return s != null ? new CompoundString(s) : null;
        }

        public class CompoundStringJsonConverter : JsonConverter
        {
            /// <summary>
            /// The converter is attached only through CompoundString's attribute, so accepting any
            /// type is harmless there.
            /// </summary>
            public override bool CanConvert(Type objectType)
            {
                return true;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(value.ToString());
            }

            public override bool CanRead => true;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // Reads the token's value as a string, wrapping it unchanged.
                return new CompoundString((string)reader.Value);
            }
        }
    }
}
