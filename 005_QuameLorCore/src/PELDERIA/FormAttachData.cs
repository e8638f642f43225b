/*
 * Reads the settings of an attachment form from an XML element, on top of the shared form fields.
 * The base constructor calls the overridden Reset first, so every property starts empty or zero.
 * The constructor then reads the behavior attribute, picks CAMERA, SCAN or OTHER, and for camera
 * or scan parses the size or DPI limits. Last, it takes the filename attribute of the first file
 * element as FileType. All setters are private, so values change only here and in Reset.
 */
using System;
using System.Xml;
namespace QuameLor.Core.PELDERIA
{
  public class FormAttachData : FormData
  {
    private const string BehaviorAttribute = "BEHAVIOR_ATTRIBUTE";
    private const string CameraBehaviorValue = "CAMERA_BEHAVIOR";
    private const string MaxWidthAttribute = "MAX_WIDTH_ATTRIBUTE";
    private const string MaxHeightAttribute = "MAX_HEIGHT_ATTRIBUTE";
    private const string ScanBehaviorValue = "SCAN_BEHAVIOR";
    private const string ScanDPIAttribute = "SCAN_DPI_ATTRIBUTE";
    private const string FileElementName = "FILE_ELEMENT";

    private string mFileType;
    private string mBehaviorRaw;
    private FormAttachData.BEHAVIOR mBehavior;
    private int mMaxWidth;
    private int mMaxHeight;
    private int mScanDPI;
    public FormAttachData(FormData commonData, Uri uri, XmlElement root)
      : base(commonData, uri)
    {
      // A null root keeps the reset defaults: Behavior NONE, sizes and DPI 0, FileType null.
      if (root == null)
        return;
      BehaviorRaw = root.GetAttribute(BehaviorAttribute);
      // An empty or missing behavior attribute leaves Behavior at NONE, but the file element below
      // is still read.
      if (!string.IsNullOrEmpty(BehaviorRaw))
      {
        // The match is exact and case-sensitive, so "camera_behavior" falls through to OTHER.
        if (BehaviorRaw.Equals(CameraBehaviorValue))
        {
          Behavior = FormAttachData.BEHAVIOR.CAMERA;
          int maxWidth;
          // A missing or non-numeric value fails TryParse and leaves the limit at 0 from Reset;
          // "800" sets 800, while "800px" keeps 0.
          if (int.TryParse(root.GetAttribute(MaxWidthAttribute), out maxWidth))
            MaxWidth = maxWidth;
          int maxHeight;
          if (int.TryParse(root.GetAttribute(MaxHeightAttribute), out maxHeight))
            MaxHeight = maxHeight;
        }
        else if (BehaviorRaw.Equals(ScanBehaviorValue))
        {
          Behavior = FormAttachData.BEHAVIOR.SCAN;
          int scanDPI;
          if (int.TryParse(root.GetAttribute(ScanDPIAttribute), out scanDPI))
            ScanDPI = scanDPI;
        }
        else
          Behavior = FormAttachData.BEHAVIOR.OTHER;
      }
      XmlNodeList elementsByTagName = root.GetElementsByTagName(FileElementName);
      // With no file element, FileType stays null.
      if (elementsByTagName == null || elementsByTagName.Count <= 0 || elementsByTagName[0] == null)
        return;
      XmlElement fileElement = (XmlElement) elementsByTagName[0];
      if (fileElement == null)
        return;
      FileType = fileElement.GetAttribute("filename");
    }

    public string FileType
    {
      get
      {
        return mFileType;
      }
      private set
      {
        mFileType = value;
      }
    }

    public string BehaviorRaw
    {
      get
      {
        return mBehaviorRaw;
      }
      private set
      {
        mBehaviorRaw = value;
      }
    }

    public FormAttachData.BEHAVIOR Behavior
    {
      get
      {
        return mBehavior;
      }
      private set
      {
        mBehavior = value;
      }
    }

    public int MaxWidth
    {
      get
      {
        return mMaxWidth;
      }
      private set
      {
        mMaxWidth = value;
      }
    }

    public int MaxHeight
    {
      get
      {
        return mMaxHeight;
      }
      private set
      {
        mMaxHeight = value;
      }
    }

    public int ScanDPI
    {
      get
      {
        return mScanDPI;
      }
      private set
      {
        mScanDPI = value;
      }
    }

    protected override void Reset()
    {
      base.Reset();
      FileType = null;
      BehaviorRaw = null;
      Behavior = FormAttachData.BEHAVIOR.NONE;
      MaxWidth = MaxHeight = 0;
      ScanDPI = 0;
    }

    public enum BEHAVIOR
    {
      NONE,
      CAMERA,
      SCAN,
      OTHER,
    }
  }
}
