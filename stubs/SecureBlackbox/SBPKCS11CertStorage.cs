// Stand-in for SecureBlackbox unit SBPKCS11CertStorage (not served): a PKCS#11 token storage.
// Open loads the module named by DLLName (dlopen / LoadLibrary); there is no device here, so an
// opened module reports no slots: sessions cannot be opened and the storage lists no
// certificates and no keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using SBPKCS11Base;
using SBPublicKeyCrypto;

namespace SBPKCS11CertStorage
{
    public class TElPKCS11SessionInfo
    {
        internal TElPKCS11SessionInfo(int slot) { SlotIndex = slot; }

        public int SlotIndex { get; }

        public TElPKCS11CryptoProvider CryptoProvider { get; } = new TElPKCS11CryptoProvider();

        public bool LoggedIn { get; private set; }

        /// <summary>
        /// Login always throws in this stub, so LoggedIn never becomes true. The library's session
        /// logs in to the token with the PIN through the module.
        /// </summary>
        public void Login(int UserType, string Pin) => throw new EElPKCS11Error("The token is not present");

        public void Logout() => LoggedIn = false;
    }

    public class TElPKCS11CertStorage : SBCustomCertStorage.TElCustomCertStorage
    {
        readonly List<TElPKCS11SessionInfo> sessions = new List<TElPKCS11SessionInfo>();
        readonly List<TElPublicKeyMaterial> keys = new List<TElPublicKeyMaterial>();
        IntPtr module;

        public TElPKCS11CertStorage() { }

        public TElPKCS11CertStorage(object Owner) : base(Owner) { }

        // Path of the PKCS#11 module.
        public string DLLName { get; set; }

        public bool Opened => module != IntPtr.Zero;

        // Slots with a token; none without a device.
        public int SlotCount => 0;

        [DllImport("libdl.so.2", EntryPoint = "dlopen")]
        static extern IntPtr DlOpen(string file, int mode);

        [DllImport("libdl.so.2", EntryPoint = "dlclose")]
        static extern int DlClose(IntPtr handle);

        [DllImport("kernel32", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode)]
        static extern IntPtr LoadLibrary(string file);

        [DllImport("kernel32", EntryPoint = "FreeLibrary")]
        static extern bool FreeLibrary(IntPtr handle);

        static bool Windows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public void Open()
        {
            if (Opened) return;
            if (string.IsNullOrEmpty(DLLName) || !File.Exists(DLLName))
                throw new EElPKCS11ModuleError("PKCS#11 module not found: " + DLLName);
            module = Windows ? LoadLibrary(DLLName) : DlOpen(DLLName, 2 /* RTLD_NOW */);
            if (module == IntPtr.Zero) throw new EElPKCS11ModuleError("PKCS#11 module cannot be loaded: " + DLLName);
        }

        public void Close()
        {
            if (!Opened) return;
            sessions.Clear();
            keys.Clear();
            FList.Clear();
            if (Windows) FreeLibrary(module); else DlClose(module);
            module = IntPtr.Zero;
        }

        public int SessionCount => sessions.Count;

        public TElPKCS11SessionInfo get_Session(int Index) => sessions[Index];

        public TElPKCS11SessionInfo OpenSession(int SlotIndex, bool ReadOnly)
        {
            if (!Opened) throw new EElPKCS11ModuleError("The PKCS#11 storage is not opened");
            if (SlotIndex < 0 || SlotIndex >= SlotCount) throw new EElPKCS11Error("No token in slot " + SlotIndex);
            var session = new TElPKCS11SessionInfo(SlotIndex);
            sessions.Add(session);
            return session;
        }

        public void CloseSession(int Index) => sessions.RemoveAt(Index);

        // Rereads the token's objects; without a token there are none.
        public void RefreshObjectList()
        {
            if (!Opened) throw new EElPKCS11ModuleError("The PKCS#11 storage is not opened");
            FList.Clear();
            keys.Clear();
        }

        public int KeyCount => keys.Count;

        public TElPublicKeyMaterial get_Keys(int Index) => keys[Index];

        public byte[] get_KeyIDs(int Index) => keys[Index].KeyID;

        public void RemoveKey(int Index) => keys.RemoveAt(Index);

        public override void Dispose() => Close();
    }
}
