/*
 * Shows the Windows common open or save file dialog with a hook procedure that embeds a
 * caller-supplied WinForms control inside it and keeps that control laid out beside the file-name
 * control. The constructor allocates unmanaged buffers and fills the dialog structure. HookDialog
 * then runs the modal dialog, and while it is open the native side calls WndProc. On each
 * selection change WndProc copies the current path into the buffer that FileName reads and raises
 * PathChanged. Dispose or the finalizer frees the buffers through ReleaseResources.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

using QuameLor.Core;

namespace DocumentSigning
{
    public abstract class FileDialogHook : IDisposable
    {
        #region Shared Platform Constants
        /// <summary>
        /// Buffer size in UTF-16 characters, so each buffer below takes MaxPathChars * 2 bytes.
        /// </summary>
        protected const int MaxPathChars = 260;
        /// <summary>
        /// Dialog item ID that PerformSizing looks up with GetDlgItem and narrows to make room for
        /// the embedded control.
        /// </summary>
        protected const int FileNameControlId = 1121;
        protected const int BufferSlotCount = 3;

        private const ushort WM_INITDIALOG = 0x0110;
        private const ushort WM_SIZE = 0x0005;
        private const ushort WM_NOTIFY = 0x004E;
        private const ushort CDN_SELCHANGE = 0xFDA6;
        private const uint CDM_GETFILEPATH = 0x0465;
        #endregion

        /// <summary>
        /// Unmanaged UTF-16 buffer that receives the path: it starts with the initial file name,
        /// and WndProc overwrites it on each selection change.
        /// </summary>
        protected IntPtr resultBuffer;
        protected IntPtr tempBuffer;
        private OpenFileNameData openFileName;
        protected Control dialogControl;
        /// <summary>
        /// Unmanaged block holding a default DialogStateStruct; it is passed to the dialog as its
        /// Instance value and freed in ReleaseResources.
        /// </summary>
        protected IntPtr defaultStructPointer;
        private bool isSaveDialog;

        public FileDialogHook(string filter, string fileName, string title, Control control, bool isSaveDialog, string initialDirectory)
        {
            this.isSaveDialog = isSaveDialog;
            resultBuffer = Marshal.AllocCoTaskMem(MaxPathChars * 2);
            tempBuffer = Marshal.AllocCoTaskMem(MaxPathChars * 2);
            // Both buffers are zeroed so that strings read from them end at a null before the
            // dialog writes anything. Only MaxPathChars * 2 bytes of this array are copied.
            byte[] zeroBytes = new byte[MaxPathChars * 2 + 2];
            Marshal.Copy(zeroBytes, 0, resultBuffer, MaxPathChars * 2);
            Marshal.Copy(zeroBytes, 0, tempBuffer, MaxPathChars * 2);
            defaultStructPointer = AllocateStructPointer();

            openFileName.StructSize = Marshal.SizeOf(openFileName);
            openFileName.File = resultBuffer;
            openFileName.MaxFile = MaxPathChars;
            openFileName.Filter = Marshal.StringToCoTaskMemUni(filter);
            openFileName.FileTitle = tempBuffer;
            openFileName.MaxFileTitle = MaxPathChars;
            openFileName.Title = Marshal.StringToCoTaskMemUni(title);
            if (isSaveDialog)
            {
                openFileName.Flags = 0x8908A6;
            }
            else
            {
                openFileName.Flags = 0x8800A4;
            }
            openFileName.Instance = defaultStructPointer;
            // The delegate routes the dialog's messages to WndProc while the modal call in
            // HookDialog runs.
            openFileName.Hook = new HookProcDelegate(WndProc);
            // With no directory given, InitialDir stays unset and the dialog picks its own
            // starting folder.
            if (!string.IsNullOrEmpty(initialDirectory))
            {
                openFileName.InitialDir = Marshal.StringToCoTaskMemUni(initialDirectory);
            }

            byte[] fileNameBytes = new UnicodeEncoding().GetBytes(fileName);
            // At most (MaxPathChars - 1) * 2 bytes are copied, so the last character slot keeps
            // its zero and the string stays terminated. For example, a 300-character name keeps
            // only its first 259 characters.
            Marshal.Copy(fileNameBytes, 0, resultBuffer, Math.Min(fileNameBytes.Length, (MaxPathChars - 1) * 2));
            dialogControl = control;
        }

        #region PathChanged

        public delegate void PathChangedHandler(string path);
        private PathChangedHandler listenerList;
        /// <summary>
        /// Each accessor retries a compare-exchange until the chain was not changed between reading
        /// it and swapping in the new one, so concurrent subscribers do not overwrite each other.
        /// </summary>
        public event PathChangedHandler PathChanged
        {
            add
            {
                PathChangedHandler tmp = listenerList;
                PathChangedHandler newTmp;
                do
                {
                    newTmp = tmp;
                    PathChangedHandler newComparand = (PathChangedHandler)System.Delegate.Combine(newTmp, value);
                    tmp = System.Threading.Interlocked.CompareExchange(ref listenerList, newComparand, newTmp);
                } while ((object)tmp != (object)newTmp);
            }
            remove
            {
                PathChangedHandler tmp = listenerList;
                PathChangedHandler newTmp;
                do
                {
                    newTmp = tmp;
                    PathChangedHandler
                            newComparand = (PathChangedHandler)System.Delegate.Remove(newTmp, value);
                    tmp = System.Threading.Interlocked.CompareExchange(ref listenerList, newComparand, newTmp);
                } while ((object)tmp != (object)newTmp);
            }
        }

        /// <summary>
        /// Passes false so that the finalizer frees the unmanaged blocks without calling
        /// SuppressFinalize.
        /// </summary>
        ~FileDialogHook()
        {
            ReleaseResources(false);
        }
        #endregion

        /// <summary>
        /// Blocks until the dialog closes and returns the native call's result. Afterwards the
        /// chosen path is available through FileName.
        /// </summary>
        public bool HookDialog()
        {
            if (isSaveDialog == true)
            {
                return NativeMethods.GetSaveFileName(ref openFileName);
            }
            return NativeMethods.GetOpenFileName(ref openFileName);
        }

        /// <summary>
        /// Marshals a default DialogStateStruct into newly allocated unmanaged memory. The caller
        /// owns the pointer, and ReleaseResources frees it.
        /// </summary>
        protected IntPtr AllocateStructPointer()
        {
            DialogStateStruct dialogState = new DialogStateStruct();

            IntPtr ptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(dialogState));
            Marshal.StructureToPtr(dialogState, ptr, true);
            return ptr;
        }

        /// <summary>
        /// Every path through this method returns IntPtr.Zero.
        /// </summary>
        public IntPtr WndProc(IntPtr pControl, UInt16 msg, IntPtr wParam, IntPtr lParam)
        {
            if (pControl == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            switch (msg)
            {
                case WM_INITDIALOG:
                    // The hook window's parent is the dialog window itself, so the embedded
                    // control is reparented into the dialog.
                    IntPtr hWnd = NativeMethods.GetParent(pControl);
                    NativeMethods.SetParent(dialogControl.Handle, hWnd);
                    return IntPtr.Zero;
                case WM_SIZE:
                    // Laying out again on each resize keeps the embedded control beside the
                    // file-name control.
                    PerformSizing(pControl);
                    return IntPtr.Zero;
                case WM_NOTIFY:
                    // lParam points at a notification header. Only the selection-change code is
                    // handled; other notifications fall through and return zero.
                    if (((NotifyHeader)Marshal.PtrToStructure(lParam, typeof(NotifyHeader))).Header.Code == CDN_SELCHANGE)
                    {
                        PerformSizing(pControl);
                        IntPtr hDialog = NativeMethods.GetParent(pControl);
                        StringBuilder filePath = new StringBuilder(MaxPathChars);
                        UInt32 actualLength = NativeMethods.SendMessage(hDialog, CDM_GETFILEPATH, (uint)MaxPathChars, filePath);
                        String sFilePath = filePath.ToString();
                        // The path is re-encoded with an explicit terminating null and copied over
                        // resultBuffer, so FileName reflects the selection while the dialog is
                        // still open. Listeners receive the same path without the null.
                        byte[] utf16Bytes = new System.Text.UnicodeEncoding().GetBytes(sFilePath + "\0");
                        Marshal.Copy(utf16Bytes, 0, resultBuffer, (utf16Bytes.Length));
                        if (listenerList != null) listenerList(sFilePath);
                    }
                    return IntPtr.Zero;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Gives the file-name control half of the width from its left edge to the client's right
        /// edge, plus 3 pixels, and puts the embedded control 6 pixels to its right, ending 3
        /// pixels short of the client's right edge. For example, with a client width of 600 and a
        /// control left edge of 100, the width is 500/2+3 = 253, so the control spans 100 to 353
        /// and the embedded control spans 359 to 597.
        /// </summary>
        private void PerformSizing(IntPtr pControl)
        {
            IntPtr hWnd = NativeMethods.GetParent(pControl);
            IntPtr hWndTV = NativeMethods.GetDlgItem(hWnd, FileNameControlId);

            System.Drawing.Rectangle screenRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            System.Drawing.Rectangle centerRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            NativeRect screenRectTC = new NativeRect();
            NativeMethods.GetClientRect(hWnd, ref screenRectTC);
            screenRect.X = screenRectTC.Left;
            screenRect.Y = screenRectTC.Top;
            screenRect.Width = screenRectTC.Right - screenRectTC.Left;
            screenRect.Height = screenRectTC.Bottom - screenRectTC.Top;
            // If the file-name control is not found, centerRect stays empty, so the embedded
            // control is placed from the client origin with zero height.
            if (hWndTV != IntPtr.Zero)
            {
                NativeRect centerRectTC = new NativeRect();
                // GetWindowRect returns screen coordinates, so both corners are converted to the
                // dialog's client coordinates.
                NativeMethods.GetWindowRect(hWndTV, ref centerRectTC);
                NativePoint ptCenter = new NativePoint();
                ptCenter.X = centerRectTC.Left;
                ptCenter.Y = centerRectTC.Top;
                NativeMethods.ScreenToClient(hWnd, ref ptCenter);
                
                NativePoint ptCenter2 = new NativePoint();
                ptCenter2.X = centerRectTC.Right;
                ptCenter2.Y = centerRectTC.Bottom;
                NativeMethods.ScreenToClient(hWnd, ref ptCenter2);
                
                centerRect.X = ptCenter.X;
                centerRect.Width = ptCenter2.X-ptCenter.X;
                centerRect.Y = ptCenter.Y;
                centerRect.Height = ptCenter2.Y - ptCenter.Y;

                int width = screenRect.Right - centerRect.Left;
                centerRect.Width= width/2+3;
        
                NativeMethods.MoveWindow(hWndTV, centerRect.X, centerRect.Y, centerRect.Width, centerRect.Height, true);
            }
            Rectangle rightRect = new System.Drawing.Rectangle(centerRect.Right + 6, centerRect.Top, screenRect.Right - centerRect.Right - 9, centerRect.Bottom - centerRect.Top);
            NativeMethods.MoveWindow(dialogControl.Handle, rightRect.X, rightRect.Y, rightRect.Width, rightRect.Height, true);

        }

        #region selected file name

        /// <summary>
        /// Returns whatever was last written to resultBuffer: the initial name, a path copied by
        /// WndProc, or what the dialog itself stored.
        /// </summary>
        public string FileName
        {
            get { return Marshal.PtrToStringUni(resultBuffer); }
        }
        #endregion

        #region Dipose

        #region IDisposable Members

        /// <summary>
        /// Calls the public ReleaseResources function
        /// </summary>
        public void Dispose()
        {
            ReleaseResources(true);
        }

        /// <summary>
        /// Passing true, as Dispose does, also removes the object from finalization. Both paths
        /// free the two buffers and the state block.
        /// </summary>
        public void ReleaseResources(bool disposing)
        {
            if (disposing)
            {
                System.GC.SuppressFinalize(this);
            }
            Marshal.FreeCoTaskMem(resultBuffer);

            Marshal.FreeCoTaskMem(tempBuffer);
            Marshal.FreeCoTaskMem(defaultStructPointer);
        }
        #endregion
        #endregion
    }
}
