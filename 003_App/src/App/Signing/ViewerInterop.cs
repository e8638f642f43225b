using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace App.Signing
{
    /// <summary>
    /// Shows a document inside a window with the Windows shell preview handler registered for its
    /// extension (the Office preview). One preview per host window.
    /// </summary>
    internal static class ViewerInterop
    {
        /// <summary>
        /// The shell extension key of preview handlers (IPreviewHandler).
        /// </summary>
        private const string PreviewHandlerKey = "{8895b1c6-b41f-4c1c-a562-0d564250836f}";

        private static readonly Dictionary<IntPtr, IPreviewHandler> openPreviews = new Dictionary<IntPtr, IPreviewHandler>();

        [ComImport, Guid("8895b1c6-b41f-4c1c-a562-0d564250836f"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IPreviewHandler
        {
            void SetWindow(IntPtr hwnd, ref RECT rect);
            void SetRect(ref RECT rect);
            void DoPreview();
            void Unload();
            void SetFocus();
            void QueryFocus(out IntPtr phwnd);
            [PreserveSig]
            int TranslateAccelerator(IntPtr pmsg);
        }

        [ComImport, Guid("b7d14566-0509-4cce-a71f-0a554233bd9b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IInitializeWithFile
        {
            void Initialize([MarshalAs(UnmanagedType.LPWStr)] string pszFilePath, uint grfMode);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;

            public RECT(System.Windows.Rect rect)
            {
                Left = (int)rect.Left;
                Top = (int)rect.Top;
                Right = (int)rect.Right;
                Bottom = (int)rect.Bottom;
            }
        }

        [DllImport("ole32.dll")]
        private static extern int CoInitializeEx(IntPtr reserved, uint coInit);

        /// <summary>
        /// Initializes COM on the calling (UI) thread as a single-threaded apartment.
        /// </summary>
        internal static void InitializeComObject()
        {
            int hr = CoInitializeEx(IntPtr.Zero, 2 /* COINIT_APARTMENTTHREADED */);
            // S_OK, S_FALSE (already initialized) and RPC_E_CHANGED_MODE leave COM usable.
            if (hr < 0 && hr != unchecked((int)0x80010106))
                Marshal.ThrowExceptionForHR(hr);
        }

        /// <summary>
        /// Opens the file's preview in the window, filling the rectangle. Throws when no preview
        /// handler is registered for the file's extension.
        /// </summary>
        internal static void OpenPreview(IntPtr hostWindow, string filePath, System.Windows.Rect rect)
        {
            ClosePreview(hostWindow);
            Guid handlerClsid = FindPreviewHandler(Path.GetExtension(filePath));
            Type handlerType = Type.GetTypeFromCLSID(handlerClsid, true);
            var handler = (IPreviewHandler)Activator.CreateInstance(handlerType);
            var initializer = handler as IInitializeWithFile;
            if (initializer == null)
                throw new NotSupportedException("The preview handler " + handlerClsid + " cannot open files.");
            initializer.Initialize(filePath, 0 /* STGM_READ */);
            RECT bounds = new RECT(rect);
            handler.SetWindow(hostWindow, ref bounds);
            handler.DoPreview();
            openPreviews[hostWindow] = handler;
        }

        /// <summary>
        /// Fits the window's preview to the rectangle; nothing when no preview is open there.
        /// </summary>
        internal static void ResizePreview(IntPtr hostWindow, System.Windows.Rect rect)
        {
            IPreviewHandler handler;
            if (openPreviews.TryGetValue(hostWindow, out handler))
            {
                RECT bounds = new RECT(rect);
                handler.SetRect(ref bounds);
            }
        }

        /// <summary>
        /// Unloads the window's preview, releasing the file; nothing when none is open.
        /// </summary>
        internal static void ClosePreview(IntPtr hostWindow)
        {
            IPreviewHandler handler;
            if (openPreviews.TryGetValue(hostWindow, out handler))
            {
                openPreviews.Remove(hostWindow);
                try
                {
                    handler.Unload();
                }
                finally
                {
                    Marshal.FinalReleaseComObject(handler);
                }
            }
        }

        private static Guid FindPreviewHandler(string extension)
        {
            foreach (string keyPath in new[] { extension + "\\ShellEx\\" + PreviewHandlerKey, "SystemFileAssociations\\" + extension + "\\ShellEx\\" + PreviewHandlerKey })
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(keyPath))
                {
                    string clsid = key?.GetValue(null) as string;
                    Guid guid;
                    if (Guid.TryParse(clsid, out guid))
                        return guid;
                }
            }
            throw new NotSupportedException("No preview handler is registered for " + extension + ".");
        }
    }
}
