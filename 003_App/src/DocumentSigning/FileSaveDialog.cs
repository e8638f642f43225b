/*
 * Shows the Win32 Save File dialog through GetSaveFileName and a hook procedure. When
 * DialogOptions are given, it also adds a checkbox and two labels below the file type combo. The
 * caller sets Filter, DefaultExtension and FileName, then calls ShowDialog, which fills the native
 * structure, records the active form's screen and installs Hook. Hook centers the dialog on that
 * screen and creates the extra controls on WM_INITDIALOG. It copies the checkbox state into
 * ReadOnly when a file is accepted, and destroys the created windows on WM_DESTROY. After OK,
 * FileName holds the chosen path.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices; // DllImport
using QuameLor;

namespace DocumentSigning
{
	#region FileSaveDialog

	/// <summary>
	/// To open the Save File dialog box and select a file name.
	/// https://docs.microsoft.com/en-us/windows/win32/api/commdlg/nf-commdlg-getsavefilenamea
	/// </summary>
	[Obsolete]
	public class FileSaveDialog
	{
		/// <summary>
		/// When null, the dialog is only centered: its height is not enlarged and no extra controls
		/// are created.
		/// </summary>
		DialogOptions _options;

		/// <summary>
		/// OPENFILENAME flag bits, all combined in ShowDialog; OFN_ENABLEHOOK is what makes the
		/// dialog call Hook.
		/// </summary>
		const int OFN_OVERWRITEPROMPT = 0x00000002;
		const int OFN_HIDEREADONLY = 0x00000004;
		const int OFN_ENABLEHOOK = 0x00000020;
		const int OFN_PATHMUSTEXIST = 0x00000800;
		const int OFN_NOTESTFILECREATE = 0x00010000;
		const int OFN_EXPLORER = 0x00080000;

		/// <summary>
		/// Mirrors OPENFILENAME, so the field order must match the native layout; Auto charset
		/// marshals the strings as Unicode on NT platforms.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			private struct FileDialogStruct
		{
			public int StructSize;
			public IntPtr Owner;
			public int Instance;
			[MarshalAs(UnmanagedType.LPTStr)] public string FilterBuffer;
			[MarshalAs(UnmanagedType.LPTStr)] public string CustomFilter; 
			public int MaxCustomFilter;
			public int FilterIndex;
			[MarshalAs(UnmanagedType.LPTStr)] public string FileBuffer;
			public int MaxFile;
			[MarshalAs(UnmanagedType.LPTStr)] public string FileTitle;
			public int MaxFileTitle;
			[MarshalAs(UnmanagedType.LPTStr)] public string InitialDirectory;
			[MarshalAs(UnmanagedType.LPTStr)] public string Title;
			public int Flags;
			public short FileOffset;
			public short FileExtension;
			[MarshalAs(UnmanagedType.LPTStr)] public string DefaultExt;
			public int CustomData;
			/// <summary>
			/// Marshaled as a native callback pointer that the dialog calls for its messages.
			/// </summary>
			public DialogHookProcedure HookProcedure;
			[MarshalAs(UnmanagedType.LPTStr)] public string TemplateName;
			/// <summary>
			/// These last three 4-byte fields make up the 12 bytes that ShowDialog trims off on
			/// non-NT platforms.
			/// </summary>
			public int Reserved;
			public int ReservedTwo;
			public int FlagsEx;
		} 

		/// <summary>
		/// Returns false both on cancel and on failure; CommDlgExtendedError tells them apart by
		/// returning 0 for a plain cancel.
		/// </summary>
		[DllImport("Comdlg32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		static extern bool GetSaveFileName( ref FileDialogStruct openFileName);

		[DllImport("Comdlg32.dll")]
		static extern int CommDlgExtendedError();

		[DllImport("user32.dll")]
		static extern bool SetWindowPos(int hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

		[DllImport("user32.dll")]
		static extern bool GetWindowRect(int hWnd, ref NativeRect rect);
		
		[DllImport("user32.dll")]
		static extern int GetParent(int hwnd);

		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		static extern bool SetWindowText(int hwnd, string text);

		[DllImport("user32.dll")]
		static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

		[DllImport("user32.dll",CharSet=CharSet.Auto)]
		static extern int SendMessage(int hWnd, int Msg, int wParam, string lParam);

		[DllImport("user32.dll")]
		static extern bool DestroyWindow(int hWnd);
		
		[DllImport("gdi32.dll", ExactSpelling=true, CharSet=CharSet.Auto, SetLastError=true)]
		static extern int SetBkMode(IntPtr hDC, int BkMode);

		[DllImport("user32.dll")]
		static extern IntPtr GetDC(int hdc);

		[DllImport("user32.dll",CharSet=CharSet.Auto)]
		static extern int GetDlgItem(int hDlg, int nIDDlgItem);

		[DllImport("user32.dll",CharSet=CharSet.Auto)]
		static extern int CreateWindowEx(
			int dwExStyle, 
			string lpClassName,    /*address of registered class name*/ 
			string lpWindowName,  /*address of window text*/ 
			UInt32 dwStyle,       /*window style*/ 
			int x,                /*horizontal position of window*/ 
			int y,                /*vertical position of window*/ 
			int nWidth,           /*window width*/ 
			int nHeight,          /*window height*/ 
			int hWndParent,       /*handle of parent or owner window*/ 
			int hMenu,            /*handle of menu, or child-window identifier*/ 
			int hInstance,        /*handle of application instance*/ 
			int lpParam           /*address of window-creation data*/ 
			);

		[DllImport("user32.dll")]
		static extern bool ScreenToClient(int hWnd, ref NativePoint point);

		[DllImport("user32.dll")]
		static extern int GetSysColor(int nIndex);

		[DllImport("gdi32.dll")]
		internal static extern int SetBkColor(IntPtr hdc ,int crColor);

		[DllImport("gdi32.dll")]
		internal static extern IntPtr CreateSolidBrush(int crColor) ;

		[DllImport("gdi32.dll")]
		internal static extern int SetTextColor(IntPtr hdc ,int crColor);


		/// <summary>
		/// Returning 0 from the hook leaves the message to the dialog's default processing.
		/// </summary>
		delegate int DialogHookProcedure(int hdlg, int msg, IntPtr wParam, IntPtr lParam);

		const int WM_DESTROY = 0x0002;
		const int WM_NOTIFY = 0x004E;
		const int WM_INITDIALOG = 0x0110;
		const int WM_SETFONT = 0x0030;
		const int WM_GETFONT = 0x0031;

		const int BM_GETCHECK = 0x00F0;
		const int BM_SETCHECK = 0x00F1;
		const int CB_GETCURSEL = 327;

		/// <summary>
		/// Notification code, read from the NMHDR of a WM_NOTIFY, that is sent when the user
		/// confirms a file name and before the dialog closes.
		/// </summary>
		const int CDN_FILEOK = -606;
		const uint SWP_NOZORDER = 4;

		const int IDC_FILETYPE_LABEL = 1089;
		const int IDC_FILETYPE_COMBO = 1136;

		const uint CHECKBOX_STYLE = 0x50010003; // WS_CHILD | WS_VISIBLE | WS_TABSTOP | BS_AUTOCHECKBOX
		const uint LABEL_STYLE = 0x50010000;    // WS_CHILD | WS_VISIBLE | WS_TABSTOP
		/// <summary>
		/// Height added to the dialog for the new controls: three rows of 20 pixels with 8-pixel
		/// gaps use 84 of these 132 pixels.
		/// </summary>
		const int OPTION_AREA_HEIGHT = 132;

		/// <summary>
		/// Padding that gives the native side room to write a path longer than the initial name;
		/// for example, "a.pdf" gives MaxFile 517.
		/// </summary>
		const int FILE_SIZE = 512;

		String m_Filter = "";
		String m_DefaultExt = "";
		String m_FileName = "";

		/// <summary>
		/// Captured by ShowDialog before the dialog opens and read by Hook on WM_INITDIALOG to
		/// center the dialog.
		/// </summary>
		Screen m_Screen;
		/// <summary>
		/// Set from the checkbox on CDN_FILEOK and exposed as ReadOnly; it is not reset between
		/// calls.
		/// </summary>
		bool IsOptionOut = false;
		EncodingType m_EncodingType;

		/// <summary>
		/// Handles of created controls; 0 means not created, and WM_DESTROY destroys only the
		/// non-zero ones.
		/// </summary>
		int m_EncLabelDlg=0,m_EncComboDlg=0,m_ReadOnlyCheckDlg=0;

		public FileSaveDialog(DialogOptions options = null)
		{
			_options = options;
		}

		public string DefaultExtension
		{
			get{ return m_DefaultExt; }
			set{ m_DefaultExt = value; }
		}

		public string Filter
		{
			get
			{
				return m_Filter;
			}
			set
			{
				m_Filter = value;
			}
		}

		public string FileName
		{
			get
			{
				return m_FileName;
			}
			set
			{
				m_FileName = value;
			}
		}
		
		public EncodingType EncodingType
		{
			get{ return m_EncodingType; }
			set{ m_EncodingType = value; }
		}

		public bool ReadOnly
		{
			get{ return IsOptionOut; }
		}

		public DialogResult ShowDialog()
		{
			FileDialogStruct ofn = new FileDialogStruct();
			ofn.StructSize = Marshal.SizeOf(ofn);
			// The native filter format needs NUL separators and a double NUL at the end, so
			// "PDF|*.pdf" becomes "PDF\0*.pdf\0\0".
			ofn.FilterBuffer = m_Filter.Replace('|','\0')+"\0\0";
			ofn.FileBuffer = m_FileName+new string(' ', FILE_SIZE);
			ofn.MaxFile  = ofn.FileBuffer.Length;
			ofn.FileTitle = Path.GetFileName(m_FileName)+new string(' ', FILE_SIZE);
			ofn.MaxFileTitle  = ofn.FileTitle.Length;
			ofn.Title = "";
			ofn.DefaultExt = m_DefaultExt;
			// Requires an active form; if Form.ActiveForm is null, this line throws.
			ofn.Owner = System.Windows.Forms.Form.ActiveForm.Handle;
			m_Screen = Screen.FromControl(System.Windows.Forms.Form.ActiveForm);
			ofn.Flags = OFN_OVERWRITEPROMPT | OFN_HIDEREADONLY | OFN_PATHMUSTEXIST | OFN_NOTESTFILECREATE | OFN_EXPLORER | OFN_ENABLEHOOK;
			ofn.HookProcedure = new DialogHookProcedure(Hook);
			// On non-NT platforms the structure is shortened by the 12 trailing bytes.
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				ofn.StructSize -= 12;
			}

			if (!GetSaveFileName(ref ofn))
			{
				int ErrorNo = CommDlgExtendedError();

				if (ErrorNo != 0)
				{
					throw new ApplicationException("An error occurred when calling GetOpenFileName: " + ErrorNo);
				}

				return DialogResult.Cancel;
			}

			// Takes the path the dialog wrote back into the file buffer.
			m_FileName = ofn.FileBuffer;

			return DialogResult.OK;
		}

		int Hook(int hdlg, int msg, IntPtr wParam, IntPtr lParam)
		{
			switch (msg)
			{
				case WM_INITDIALOG:
				{
					Rectangle screenBounds = m_Screen.Bounds;
					NativeRect dialogRect = default(NativeRect);
					// An Explorer-style hook receives its own child dialog, so the visible dialog
					// window is its parent.
					int hDialog = GetParent(hdlg);
					GetWindowRect(hDialog, ref dialogRect);
					int width = dialogRect.Right - dialogRect.Left;
					int height = dialogRect.Bottom - dialogRect.Top;

					// center the dialog on the screen and make room for the option controls
					SetWindowPos(hDialog, 0,
						(screenBounds.Right + screenBounds.Left - width) / 2,
						(screenBounds.Bottom + screenBounds.Top - height) / 2,
						width,
						height + (_options == null ? 0 : OPTION_AREA_HEIGHT),
						SWP_NOZORDER);

					if (_options == null)
					{
						break;
					}

					// Borrows the font of the file type label so that the new controls match the
					// dialog.
					int hFont = SendMessage(GetDlgItem(hDialog, IDC_FILETYPE_LABEL), WM_GETFONT, 0, 0);
					// The combo's rectangle, in dialog client coordinates, anchors the layout: the
					// checkbox goes 8 pixels below it, with the same left edge and width.
					NativeRect tRect = GetChildRect(hDialog, GetDlgItem(hDialog, IDC_FILETYPE_COMBO));

					// read-only option below the file type
					m_ReadOnlyCheckDlg = CreateWindowEx(0,
						ResourceStrings.GetString(25202),
						ResourceStrings.GetString(25215),
						CHECKBOX_STYLE,
						tRect.Left,
						tRect.Bottom + 8,
						tRect.Right - tRect.Left,
						20,
						hDialog,
						0,
						0,
						0);
					SendMessage(m_ReadOnlyCheckDlg, WM_SETFONT, hFont, 0);
					// The initial check state comes from ShowReadOnly; its later state is read
					// back on CDN_FILEOK.
					SendMessage(m_ReadOnlyCheckDlg, BM_SETCHECK, _options.ShowReadOnly ? 1 : 0, 0);

					// Each following control is placed 8 pixels below the one created just before
					// it.
					tRect = GetChildRect(hDialog, m_ReadOnlyCheckDlg);
					int hLabel = CreateWindowEx(0, ResourceStrings.GetString(25256), "", LABEL_STYLE,
						tRect.Left,
						tRect.Bottom + 8,
						tRect.Right - tRect.Left,
						20,
						hDialog, 0, 0, 0);
					SendMessage(hLabel, WM_SETFONT, hFont, 0);

					tRect = GetChildRect(hDialog, hLabel);
					// hLabel is reused here, so neither label handle is kept in a field.
					hLabel = CreateWindowEx(0, ResourceStrings.GetString(25256), "", LABEL_STYLE,
						tRect.Left,
						tRect.Bottom + 8,
						tRect.Right - tRect.Left,
						20,
						hDialog, 0, 0, 0);
					SendMessage(hLabel, WM_SETFONT, hFont, 0);
					break;
				}
				case WM_DESTROY:
					if (m_EncComboDlg != 0)
					{
						DestroyWindow(m_EncComboDlg);
					}
					if (m_EncLabelDlg != 0)
					{
						DestroyWindow(m_EncLabelDlg);
					}
					if (m_ReadOnlyCheckDlg != 0)
					{
						DestroyWindow(m_ReadOnlyCheckDlg);
					}
					break;
				case WM_NOTIFY:
					// lParam points to an NMHDR; only its notification code is examined.
					if (((NotifyHeader)Marshal.PtrToStructure(lParam, typeof(NotifyHeader))).NotifyCode == CDN_FILEOK)
					{
						if (m_EncComboDlg != 0)
						{
							// CB_GETCURSEL returns the zero-based selected index, which is cast
							// directly to EncodingType.
							m_EncodingType = (EncodingType)SendMessage(m_EncComboDlg, CB_GETCURSEL, 0, 0);
						}

						// BM_GETCHECK returns 1 for a checked box.
						IsOptionOut = SendMessage(m_ReadOnlyCheckDlg, BM_GETCHECK, 0, 0) == 1;
					}
					break;
			}
			return 0;
		}

		/// <summary>
		/// 子ウィンドウの矩形を親ウィンドウのクライアント座標で返します。
		/// </summary>
		NativeRect GetChildRect(int hParent, int hChild)
		{
			NativeRect windowRect = default(NativeRect);
			// GetWindowRect gives screen coordinates, and ScreenToClient converts one point at a
			// time, so two opposite corners are converted separately.
			GetWindowRect(hChild, ref windowRect);

			NativePoint bottomLeft = default(NativePoint);
			bottomLeft.X = windowRect.Left;
			bottomLeft.Y = windowRect.Bottom;
			ScreenToClient(hParent, ref bottomLeft);

			NativePoint topRight = default(NativePoint);
			topRight.X = windowRect.Right;
			topRight.Y = windowRect.Top;
			ScreenToClient(hParent, ref topRight);

			return new NativeRect
			{
				Left = bottomLeft.X,
				Right = topRight.X,
				Top = topRight.Y,
				Bottom = bottomLeft.Y
			};
		}

		public class DialogOptions
		{
			public bool AddExtension = true;
			public bool OverwritePrompt = true;
			/// <summary>
			/// Sets the checkbox's initial state; any non-null options object also enables the
			/// extra controls.
			/// </summary>
			public bool ShowReadOnly = true;
		}
		
		#region Win32のRECT並びにPOINT構造体

		/// <summary>
		/// Win32のPOINT構造体です。
		/// </summary>
		private struct NativePoint
		{
			public int X;
			public int Y;
		}

		/// <summary>
		/// Win32のNMHDR構造体です。
		/// </summary>
		private struct NotifyHeader
		{
			/// <summary>
			/// Pointer-sized fields keep this layout in line with NMHDR on both 32- and 64-bit
			/// processes when it is read with PtrToStructure.
			/// </summary>
			public IntPtr HwndFrom;
			public IntPtr IdFrom;
			public int NotifyCode;
		}

		/// <summary>
		/// Win32のRECT構造体です。
		/// </summary>
		private struct NativeRect
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		#endregion
	}
	#endregion
}
