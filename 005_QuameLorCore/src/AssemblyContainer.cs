/*
 * Loads raw assembly bytes into a fresh AppDomain and reports the assembly's name and GUID back to
 * the caller. The static LoadAssembly creates a domain with the current base directory and
 * unrestricted permissions, then runs the instance LoadAssembly inside it via DoCallBack. Because
 * the serializable container is copied into that domain, properties set there do not reach the
 * caller's object. The name and GUID therefore travel as domain data under fixed keys, written
 * with SetData and read back with GetData. Unload tears the domain down.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace QuameLor.Core
{
    [System.Serializable]
    public class AssemblyContainer
    {
        public byte[] AssemblyData { get; set; }
        public bool ReflectionOnly { get; set; }
        private AppDomain Container { get; set; }
        public AssemblyName AssemblyName { get; set; }
        public string GUID { get; set; }

        /// <summary>
        /// Needs Container, which only the static LoadAssembly sets. On a container built any other
        /// way it is null.
        /// </summary>
        public void Unload()
        {
            AppDomain.Unload(Container);
        }

        public void LoadAssembly()
        {
            // When ReflectionOnly is true, the assembly is loaded for inspection only and cannot
            // be executed.
            Assembly assembly3 = ((!ReflectionOnly) ? Assembly.Load(AssemblyData) : Assembly.ReflectionOnlyLoad(AssemblyData));
            if (assembly3 != null)
            {
                Assembly assembly = assembly3;
                AssemblyName = assembly.GetName();
                // Takes the first GuidAttribute found. If there is none, a null GUID is stored.
                GuidAttribute guidAttribute = assembly.GetCustomAttributes(typeof(GuidAttribute), inherit: true).FirstOrDefault() as GuidAttribute;
                Container.SetData(EncodedStrings.Get(2424), (assembly != null) ? ((object)assembly.GetName()) : null);
                Container.SetData(EncodedStrings.Get(2449), guidAttribute?.Value);
            }
        }

        public static AssemblyContainer LoadAssembly(byte[] assemblyBytes, bool reflectionOnly = false)
        {
            AppDomain appDomain = AppDomain.CreateDomain(EncodedStrings.Get(2458), AppDomain.CurrentDomain.Evidence, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory
            }, new PermissionSet(PermissionState.Unrestricted), Array.Empty<System.Security.Policy.StrongName>());
            AssemblyContainer assemblyContainer = new AssemblyContainer
            {
                AssemblyData = assemblyBytes,
                ReflectionOnly = reflectionOnly,
                Container = appDomain
            };
            appDomain.DoCallBack(assemblyContainer.LoadAssembly);
            assemblyContainer.AssemblyName = (AssemblyName)appDomain.GetData(EncodedStrings.Get(2424));
            assemblyContainer.GUID = (string)appDomain.GetData(EncodedStrings.Get(2449));
            return assemblyContainer;
        }
    }
}
