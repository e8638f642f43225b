/*
 * Collects the log data for one signing run: input and output file properties with SHA-1 hashes, a
 * SignRecord holding certificate, reason, location and timestamp details, the elapsed time and a
 * result code. One reused Stopwatch times the run between StartSigning and EndSigning. Getters
 * return empty text, 0 or defaults while a part is unset.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Properties;
using QuameLor.Core.SignLog;
using SecureBlackbox;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace QuameLor.Core
{
  public class SignatureLogInfo
  {
    private FileProperties fileInput;
    private FileProperties fileOut;
    private SignRecord sigRecord;
    private Stopwatch watch;
    private int intResultCode;
    private string strResultCode;
    /// <summary>
    /// This public field is separate from DetailedResult; neither Reset nor the DetailedResult
    /// setter changes it.
    /// </summary>
    public WebAPIDetailedResult ResultCode;
    private string inputFile;
    private string inputFileName;
    private string outputFileName;
    private long totalMilliseconds;
    public bool UsedTS;
    private WebAPIDetailedResult detailedResult;
    private bool active;

    public SignatureLogInfo() => this.Reset();

    public string InputFile
    {
      get => this.inputFile;
      private set => this.inputFile = value;
    }

    public string InputFileName => Util.StringOrEmpty(this.inputFileName);

    public long InputSize
    {
      get => this.fileInput == null ? 0L : this.fileInput.LoadLength;
    }

    public string InputHash
    {
      get
      {
        return this.fileInput == null ? "" : this.fileInput.HashHex;
      }
    }

    public string OutputFileName => Util.StringOrEmpty(this.outputFileName);

    public long OutputSize
    {
      get => this.fileOut == null ? 0L : this.fileOut.LoadLength;
    }

    public string OutputHash
    {
      get
      {
        return this.fileOut == null ? "" : this.fileOut.HashHex;
      }
    }

    public long TotalMilliseconds
    {
      get => this.totalMilliseconds;
      private set => this.totalMilliseconds = value;
    }

    public WebAPIDetailedResult DetailedResult
    {
      get => this.detailedResult;
      set
      {
        this.detailedResult = value;
        // Setting DetailedResult also rewrites the int and string codes. For example,
        // SigningCanceled stores its enum number and the text "SigningCanceled".
        this.intResultCode = (int) this.detailedResult;
        this.strResultCode = this.detailedResult.ToString();
      }
    }

    public bool Active
    {
      get => this.active;
      private set => this.active = value;
    }

    public void Reset()
    {
      this.fileInput = null;
      this.fileOut = null;
      this.inputFileName = this.outputFileName = string.Empty;
      this.sigRecord = null;
      this.DetailedResult = WebAPIDetailedResult.SigningCanceled;
      this.TotalMilliseconds = 0L;
      this.UsedTS = false;
      // This clear must follow the DetailedResult assignment above; in the other order, the codes
      // would keep SigningCanceled's number and name instead of 0 and empty.
      this.intResultCode = 0;
      this.strResultCode = string.Empty;
      this.Active = false;
    }

    public void SetInputFile(string path, string name = null)
    {
      this.fileInput = new FileProperties(path, HashAlg.SHA1);
      this.InputFile = path;
      // Without a name, the display name is derived from the path by Util.ExtractFileName.
      this.inputFileName = name ?? Util.ExtractFileName(this.fileInput.Path, true);
    }

    public void SetInputFile(WebAPIFileInput webApiInput)
    {
      this.SetInputFile(webApiInput.Path, webApiInput.Name);
    }

    public void SetInputFileProps(FileProperties fileProps, string name = null)
    {
      this.fileInput = fileProps;
      this.InputFile = fileProps == null ? null : fileProps.Path;
      // fileProps may be null. In that case InputFile is null, and unless a name is given, the
      // name is derived from a null path.
      this.inputFileName = name ?? Util.ExtractFileName(this.fileInput?.Path, true);
    }

    public void StartSigning()
    {
      this.Active = true;
      // The watch is reset before Start, so time from an earlier run is not added.
      if (this.watch == null)
        this.watch = new Stopwatch();
      else
        this.watch.Reset();
      this.watch.Start();
    }

    public void EndSigning()
    {
      // Does nothing if StartSigning was never called or the watch is already stopped, so a second
      // EndSigning keeps the first duration.
      if (this.watch == null || !this.watch.IsRunning)
        return;
      this.watch.Stop();
      this.TotalMilliseconds = this.watch.ElapsedMilliseconds;
    }

    public void SetOutputFile(string path, string name = null)
    {
      // A null path leaves any earlier output file and name in place.
      if (path == null)
        return;
      this.fileOut = new FileProperties(path, HashAlg.SHA1);
      this.outputFileName = name ?? Util.ExtractFileName(this.fileOut.Path, true);
    }

    /// <summary>
    /// Only the int and string codes change; DetailedResult and ResultCode keep their values.
    /// </summary>
    public void SetError(int code, string msg)
    {
      this.intResultCode = code;
      this.strResultCode = msg;
    }

    public int GetResultCode() => this.intResultCode;

    public string GetResultString() => this.strResultCode;

    public void SetSignRecord(SignRecord signRecord) => this.sigRecord = signRecord;

    public string GetCertificateSubjectCN() => this.sigRecord?.SigningCertSubjectCN;

    public string GetReason() => this.sigRecord?.Reason;

    public string GetLocality() => this.sigRecord?.Location;

    public SignLog.SignatureType GetSignatureType()
    {
      return this.sigRecord == null ? SignLog.SignatureType.Default : this.sigRecord.SigType;
    }

    public bool IsStandaloneTimeStamp()
    {
      return this.sigRecord != null && this.sigRecord.TimeStampStandalone;
    }

    public bool IsTimeStampFromSolraLix()
    {
      // Case-insensitive check of the timestamp certificate's subject CN against a fixed constant.
      // A null CN is turned into empty text first, so the result is false.
      return Util.StringOrEmpty(this.GetTimeStampCertSubjectCN()).ContainsIgnoreCase(StringConstants.C_TIMESTAMP_SERVER_DN);
    }

    public string GetTimeStampCertSubjectCN()
    {
      return this.sigRecord == null ? null : this.sigRecord.TimeStampCertSubjectCN;
    }

    public string GetTimeStampCertSerial()
    {
      return this.sigRecord != null ? this.sigRecord.TimeStampCertSerial : null;
    }

    /// <summary>
    /// Sets a duration measured elsewhere and marks the log active without touching the Stopwatch.
    /// </summary>
    public void SetSigningDuration(long miliseconds)
    {
      this.TotalMilliseconds = miliseconds;
      this.Active = true;
    }
  }
}
