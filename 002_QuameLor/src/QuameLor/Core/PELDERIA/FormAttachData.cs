/*
 * Describes an attach form request read from an XML element. A behavior attribute selects camera,
 * scan or another mode, and only the chosen mode's numeric limits are parsed. The file type comes
 * from the first file-type element. The FormData constructor calls Reset before this constructor's
 * body runs, so a missing or unparsable attribute leaves NONE, zero or the string that Reset set.
 */
using System;
using System.Text;
using System.Xml;

namespace QuameLor.Core.PELDERIA
{
    public class FormAttachData : FormData
    {
        /// <summary>
        /// NONE marks a missing or empty behavior attribute; OTHER marks any value that matches
        /// neither the camera nor the scan constant.
        /// </summary>
        public enum BEHAVIOR
        {
            NONE,
            CAMERA,
            SCAN,
            OTHER
        }

        public FormAttachData(FormData commonData, Uri uri, XmlElement root)
            : base(commonData, uri)
        {
            if (root == null)
            {
                return;
            }

            // XmlElement.GetAttribute returns an empty string for a missing attribute, so
            // BehaviorRaw is never null here, and an absent attribute skips this block and leaves
            // Behavior at NONE.
            this.BehaviorRaw = root.GetAttribute(StringCrypt.GetString(StringCrypt.BEHAVIOR));
            if (!string.IsNullOrEmpty(this.BehaviorRaw))
            {
                // string.Equals is an ordinal, case-sensitive comparison, so a value that differs
                // only in letter case falls through to OTHER.
                if (this.BehaviorRaw.Equals(StringCrypt.GetString(StringCrypt.CAMERA)))
                {
                    this.Behavior = BEHAVIOR.CAMERA;

                    int i;
                    // If TryParse fails, MaxWidth stays at 0 from Reset; for example "640" gives
                    // 640, while "640px" keeps 0.
                    if (int.TryParse(root.GetAttribute(StringCrypt.GetString(StringCrypt.MAX_WIDTH)), out i))
                    {
                        this.MaxWidth = i;
                    }

                    if (int.TryParse(root.GetAttribute(StringCrypt.GetString(StringCrypt.MAX_HEIGHT)), out i))
                    {
                        this.MaxHeight = i;
                    }
                }
                else if (this.BehaviorRaw.Equals(StringCrypt.GetString(StringCrypt.SCAN)))
                {
                    this.Behavior = BEHAVIOR.SCAN;

                    int i;
                    // Only the scan mode reads a DPI value, and an unparsable one keeps ScanDPI at
                    // 0.
                    if (int.TryParse(root.GetAttribute(StringCrypt.GetString(StringCrypt.DPI)), out i))
                    {
                        this.ScanDPI = i;
                    }
                }
                else
                {
                    this.Behavior = BEHAVIOR.OTHER;
                }
            }

            // GetElementsByTagName searches all descendants of root, and only the first match is
            // used.
            XmlNodeList l = root.GetElementsByTagName(StringCrypt.GetString(StringCrypt.FILETYPE));
            if (l != null)
            {
                if (l.Count > 0)
                {
                    if (l[0] != null)
                    {
                        XmlElement e = l[0] as XmlElement;

                        if(e != null)
                        {
                            // A missing type attribute yields an empty string rather than null.
                            this.FileType = e.GetAttribute(StringCrypt.GetString(StringCrypt.TYPE));
                        }
                    }
                }
            }
        }

        private string FileTypeField;

        public string FileType
        {
            get
            {
                return FileTypeField;
            }
            private set
            {
                FileTypeField = value;
            }
        }

        private string BehaviorRawField;

        public string BehaviorRaw
        {
            get
            {
                return BehaviorRawField;
            }
            private set
            {
                BehaviorRawField = value;
            }
        }

        public BEHAVIOR Behavior { get; private set; }

        private int MaxWidthField;

        public int MaxWidth
        {
            get
            {
                return MaxWidthField;
            }
            private set
            {
                MaxWidthField = value;
            }
        }

        private int MaxHeightField;

        public int MaxHeight
        {
            get
            {
                return MaxHeightField;
            }
            private set
            {
                MaxHeightField = value;
            }
        }

        private int ScanDPIField;

        public int ScanDPI
        {
            get
            {
                return ScanDPIField;
            }
            private set
            {
                ScanDPIField = value;
            }
        }

        protected override void Reset()
        {
            base.Reset();
            FileType = BehaviorRaw = StringCrypt.GetString(StringCrypt.EMPTY_STRING);
            Behavior = BEHAVIOR.NONE;
            MaxWidth = MaxHeight = 0;
            ScanDPI = 0;
        }
    }
}
