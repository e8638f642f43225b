/*
 * Static helpers for the shared Util class. They cover DPAPI protection of strings and registry
 * values, file-name extraction from URLs and local paths, proxy setup for outgoing web requests,
 * signature-image copies and resource extraction, a single modeless wait dialog, link opening,
 * registration prompts, environment selection and localized BT result texts. Proxy code reads and
 * rewrites the shared Common.ProxySettings. Image and account helpers read or update
 * Common.UserData. The wait dialog lives in one static field, so DisplayWaitDialog and
 * HideWaitDialog must be called as a pair. Most entry points call CheckInitialized before doing
 * any work.
 */
#region Using Directives

using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using Microsoft.Win32;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.Bluetooth.Resources;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;

using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Principal;
using System.Linq;
using System.Net;
using System.Text;
using System.Net.Http;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Microsoft.Identity.Client;

#endregion

namespace QuameLor.Core
{
  public partial class Util
  {
    #region Local Variables
    /// <summary>
    /// The one wait dialog currently shown, or null when none is open; DisplayWaitDialog sets it
    /// and HideWaitDialog clears it.
    /// </summary>
    private static WaitDlg           waitDialog;

    #endregion Local Variables

    #region Public Methods

    /// <summary>
    /// Null data gives null. Text is encoded as UTF-8 before the byte-array overload runs. Null and
    /// empty entropy both become null entropy bytes rather than an empty array, so the two protect
    /// identically.
    /// </summary>
    public static string Protect(string data, string entropy, DataProtectionScope scope)
    {
      if (data == null)
        return null;
      return Protect(System.Text.Encoding.UTF8.GetBytes(data), string.IsNullOrEmpty(entropy) ? null : System.Text.Encoding.UTF8.GetBytes(entropy), scope);
    }

    /// <summary>
    /// Same rules as the string overload: null data gives null, and empty entropy is sent on as
    /// null.
    /// </summary>
    public static string Protect(byte[] data, string entropy, DataProtectionScope scope)
    {
      if (data == null)
        return null;
      return Protect(data, string.IsNullOrEmpty(entropy) ? null : System.Text.Encoding.UTF8.GetBytes(entropy), scope);
    }

    /// <summary>
    /// Protects the value and writes it with Registry.SetValue under the full key path. Returns
    /// true only when the write happened. A protection failure or any thrown exception is logged
    /// and yields false, leaving the registry unchanged.
    /// </summary>
    public static bool ReEncryptInRegistry(string key, string value, string data, string entropy, DataProtectionScope scope)
    {
      CheckInitialized();
      try
      {
        string protectedData = Protect(data, entropy, scope);
        // An empty protected result for non-empty input is treated as failure, so an empty string
        // never overwrites a real stored secret.
        if (protectedData != null && protectedData.Length == 0 && !string.IsNullOrEmpty(data))
        {
          Logger.Log("ReEncryptInRegistry error: data protection failed.", Logger.Verbosity.DEFAULT);
          return false;
        }
        // Null data makes protectedData null, which Registry.SetValue rejects with an exception;
        // that lands in the catch below and gives false.
        Registry.SetValue(key, value, protectedData);
        return true;
      }
      catch (Exception ex)
      {
        Logger.Log("ReEncryptInRegistry exception: " + ex.ToString(), Logger.Verbosity.DEFAULT);
      }

      return false;
    }

    /// <summary>
    /// Expects base64 DPAPI output. Null or empty input returns null. If decryption with the given
    /// entropy fails, it retries with null entropy and sets bDecodedWithNullEntropy, so the caller
    /// learns the value was stored without entropy. Any other failure logs and hands back the input
    /// unchanged instead of throwing.
    /// </summary>
    public static string Unprotect(string data, byte[] entropy, out bool bDecodedWithNullEntropy, DataProtectionScope scope)
    {
      CheckInitialized();
      bDecodedWithNullEntropy = false;

      if (string.IsNullOrEmpty(data))
      {
        return null;
      }
      // Indent is always balanced by the Unindent in finally, whatever path returns.
      Logger.Indent();
      try
      {
        byte[] protectedBytes = Convert.FromBase64String(data);
        byte[] plain = new byte[1] { 100 };
        try
        {
          plain = ProtectedData.Unprotect(protectedBytes, entropy, scope);
        }
        catch (Exception)
        {
          // With no entropy there is nothing to fall back to, so the error goes to the outer
          // catches and the input is returned unchanged. A failure of the null-entropy retry ends
          // the same way.
          if (entropy == null)
          {
            throw;
          }
          else
          {
            plain = ProtectedData.Unprotect(protectedBytes, null, scope);
            bDecodedWithNullEntropy = true;
          }
        }
        // Decrypted bytes are decoded as UTF-8, mirroring the encoding used by Protect.
        return System.Text.Encoding.UTF8.GetString(plain);
      }
      catch (FormatException fe)
      {
        Logger.Log("Exception caught: " + fe.Message, Logger.Verbosity.DEFAULT);
        Logger.Log("Input was not in a proper string format, returning unchanged value", Logger.Verbosity.DEFAULT);
        return data;
      }
      catch (CryptographicException ce)
      {
        Logger.Log("Exception caught: " + ce.Message, Logger.Verbosity.DEFAULT);
        Logger.Log("Ignoring, returning unchanged value", Logger.Verbosity.DEFAULT);
        return data;
      }
      catch (Exception ex)
      {
        Logger.Log("Exception caught: " + ex.ToString(), Logger.Verbosity.DEFAULT);
        Logger.Log("Ignoring, returning unchanged value", Logger.Verbosity.DEFAULT);
        return data;
      }
      finally
      {
        Logger.Unindent();
      }
    }

    /// <summary>
    /// Empty entropy becomes null before delegating, matching the Protect overloads, so values
    /// protected with "" can be read with "".
    /// </summary>
    public static string Unprotect(string data, string entropy, out bool bDecodedWithNullEntropy, DataProtectionScope scope)
    {
      return Unprotect(data, string.IsNullOrEmpty(entropy) ? null : System.Text.Encoding.UTF8.GetBytes(entropy), out bDecodedWithNullEntropy, scope);
    }

    public static string ExtractFileName(string path, bool bKeepExtension, string defaultName = "")
    {
      if (path == null)
        return defaultName;
      var fileName = string.Empty;

      //http url
      if (path.HasHttpScheme() ||
          path.HasHttpsScheme() ||
          path.StartsWith("short://") ||
          path.StartsWith("s://")     )
      {
        try
        {
          var uri = new Uri(path);
          string filenameWithExtension = uri.PathAndQuery;
          int slashIndex = filenameWithExtension.LastIndexOf("/");
          if (slashIndex >= 0)
          {
            filenameWithExtension = filenameWithExtension.Substring(slashIndex + 1);
          }

          // Only a '?' after the first character cuts the name, so "a.pdf?x" becomes "a.pdf".
          int SepIndex = filenameWithExtension.IndexOf('?');
          if (SepIndex > 0)
          {
            filenameWithExtension = filenameWithExtension.Substring(0, SepIndex);
          }
          fileName = filenameWithExtension;

          if (bKeepExtension)
            return fileName;
        }
        catch (Exception ex)
        {
          // Returns whatever name was set before the failure, else defaultName.
          Logger.Log("ExtractFileName exception: " + ex.ToString(), Logger.Verbosity.DEFAULT);
          return string.IsNullOrEmpty(fileName) ? defaultName : fileName;
        }
      }
      else
      {        //local path
        // Backslash and the system's separator ('/' under Mono) count. With none, LastIndexOfAny
        // gives -1 and the whole path is kept.
        fileName = path.Substring(path.LastIndexOfAny(new[] { '\\', Path.DirectorySeparatorChar }) + 1);
      }

      // Only the last dot is cut: "archive.tar.gz" becomes "archive.tar", and ".config" becomes
      // empty, which then returns defaultName.
      if (!bKeepExtension)
      {
        int dotIndex = fileName.LastIndexOf('.');
        if (dotIndex > -1)
        {
          fileName = fileName.Substring(0, dotIndex);
        }
      }

      if (!string.IsNullOrEmpty(fileName))
        return fileName;

      return defaultName;
    }
    /// <summary>
    /// Asks Native.GetTargetFromFile to fill a 255-character buffer. A result of 0 returns the
    /// input path unchanged; otherwise the text written into the buffer is returned.
    /// </summary>
    private string GetNativePath(string path)
    {
      var sb = new StringBuilder(255); 
      var result = Native.GetTargetFromFile(path, sb, sb.Capacity); 
      if (0 == result)
        return path;
      return sb.ToString();
    }

    /// <summary>
    /// True only with a logged-in user whose login type is not LoginFree and whose account status
    /// is not ExpiredTrial.
    /// </summary>
    public static bool IsWSEnabledForCurrentAccount()
    {
      return Common.UserData != null &&
             Common.UserData.Type != CurrentUserData.LoginType.LoginFree &&
             Common.UserData.AccountStatus != CurrentUserData.eAccountStatus.ExpiredTrial;
    }


    /// <summary>
    /// Sets request.Proxy from Common.ProxySettings, loading them once for the Signer app if none
    /// are cached. NO_PROXY clears the proxy. CUSTOM_PROXY with a URL builds a WebProxy with
    /// optional credentials. Every other case, including CUSTOM_PROXY with an empty URL, uses the
    /// system proxy and rewrites the shared mode to IE_PROXY. A null request gives null.
    /// </summary>
    public static WebRequest ApplyProxy(WebRequest request)
    {
      // reqUri is used only for the opening log line.
      string reqUri = "null";
      if (request == null)
        reqUri = "request is null";
      else
        reqUri = request.RequestUri.ToString();

      Logger.Log("ApplyProxy: " + StringValueOrNullStr(reqUri) + ": {", Logger.Verbosity.DEFAULT);
      Logger.Indent();
      try
      {
        CheckInitialized();

        if (request == null)
        {
          Logger.Log("param request is null", Logger.Verbosity.DEFAULT);
          return null;
        }

        // The loaded settings are cached in the shared Common.ProxySettings, so GetWebProxy, which
        // never loads them itself, sees them after the first call here.
        if (Common.ProxySettings == null)
        {
          Common.ProxySettings = LoadProxySettings(eCallingApp.Signer);
        }

        Logger.Log("Proxy settings: " + Common.ProxySettings.Mode, Logger.Verbosity.DEFAULT);
        if (Common.ProxySettings == null || Common.ProxySettings.Mode == ProxySettings.ProxyMode.NO_PROXY)
        {
          // A null Proxy makes the request go direct rather than through any default proxy.
          request.Proxy = null;
          return request;
        }

        if (Common.ProxySettings.Mode == ProxySettings.ProxyMode.CUSTOM_PROXY)
        {
          if (!string.IsNullOrEmpty(Common.ProxySettings.URL))
          {
            Logger.Log("Applying custom proxy", Logger.Verbosity.DEFAULT);

            try
            {
              var proxy = new WebProxy();
              if (!string.IsNullOrEmpty(Common.ProxySettings.Username))
              {
                proxy.Credentials = new NetworkCredential(Common.ProxySettings.Username, Common.ProxySettings.Password);
              }

              proxy.Address = new Uri(Common.ProxySettings.URL);

              Logger.Log(string.Format("Applied new WebProxy to address: {0} with user: {1}", proxy.Address, HideUserName(Common.ProxySettings.Username)), Logger.Verbosity.DEFAULT);
              request.Proxy = proxy;
              return request;
            }
            catch (Exception ex)
            {
              Logger.Log(ex.ToString(), Logger.Verbosity.DEFAULT);
              Logger.Log("Applying custom proxy: " + StringOrNullStr(Common.ProxySettings.URL) + " failed. Applying IE proxy instead.", Logger.Verbosity.DEFAULT);
              //In case of wrong format we'll use IE Proxy instead
              Common.ProxySettings.Mode = ProxySettings.ProxyMode.IE_PROXY;
              request.Proxy = GetSystemProxy(request.RequestUri.ToString());
              return request;
            }
          }
        }

        Logger.Log("Applying IE proxy", Logger.Verbosity.DEFAULT);
        Common.ProxySettings.Mode = ProxySettings.ProxyMode.IE_PROXY;
        request.Proxy = GetSystemProxy(request.RequestUri.ToString());
        if (request.Proxy != null)
        {
          //Set the default credentials, required for proxies with password
          //base class doesn't support SYSTEM credentials so we cant use CredentialCache.DefaultCredentails
          request.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials.GetCredential(GetSystemProxyUri(request.RequestUri.ToString()), "Basic,Negotiate,NTLM");
         }
      }
      finally
      {
        Logger.Unindent();
        Logger.Log("}", Logger.Verbosity.DEFAULT);
      }

      return request;
    }

    /// <summary>
    /// Gives the proxy to use for forUrl with the same mode rules as ApplyProxy, but never loads
    /// settings or changes the mode. Null is returned for missing settings, for NO_PROXY and for
    /// any exception, such as a malformed custom URL, so callers cannot tell these cases apart.
    /// </summary>
    public static WebProxy GetWebProxy(string forUrl)
    {
      try
      {
        if (Common.ProxySettings == null || Common.ProxySettings.Mode == ProxySettings.ProxyMode.NO_PROXY)
        {
          return null;
        }

        if (Common.ProxySettings.Mode == ProxySettings.ProxyMode.CUSTOM_PROXY)
        {
          if (!string.IsNullOrEmpty(Common.ProxySettings.URL))
          {
            var proxy = new WebProxy();
            if (!string.IsNullOrEmpty(Common.ProxySettings.Username))
            {
              proxy.Credentials = new NetworkCredential(Common.ProxySettings.Username, Common.ProxySettings.Password);
            }

            proxy.Address = new Uri(Common.ProxySettings.URL);

            return proxy;
          }
        }

        return GetSystemProxy(forUrl);
      }
      catch (Exception ex)
      {
        Logger.Log("GetWebProxy exception: " + ex.Message, Logger.Verbosity.DEFAULT);
        return null;
      }
    }

    /// <summary>
    /// Copies the chosen image to "LastSignature" plus the original extension in the application
    /// data folder, overwriting any earlier copy. It then records that path in
    /// Common.UserData.SigImagePath. Example: "C:\img\sig.png" becomes the folder string followed
    /// directly by "LastSignature.png", with no separator added. Exceptions are logged and
    /// rethrown.
    /// </summary>
    public static string CreateSignatureImageCopy(string selectedImagePath)
    {
      CheckInitialized();
      if (string.IsNullOrEmpty(selectedImagePath))
        return null;

      try
      {
        string destFile = GetApplicationDataFolder() + "LastSignature" + Path.GetExtension(selectedImagePath);
        // Re-selecting the existing copy returns early, because copying a file onto itself would
        // fail.
        if (destFile.Equals(selectedImagePath))
        {
          return destFile;
        }
        Logger.Log("Copy \"" + selectedImagePath + "\" to \"" + destFile, Logger.Verbosity.DEFAULT);
        System.IO.File.Copy(selectedImagePath, destFile, true);

        Logger.Log("Saved", Logger.Verbosity.DEFAULT);
        Common.UserData.SigImagePath = destFile;

        return destFile;
      }
      catch (Exception ex)
      {
        Logger.Log("Exception thrown: " + ex.Message, Logger.Verbosity.DEFAULT);
        throw;
      }
    }
    /// <summary>
    /// Shows the dialog modeless and centered on screen. While one is open, further calls are
    /// ignored even with a different message, so HideWaitDialog must run before a new message can
    /// appear.
    /// </summary>
    public static void DisplayWaitDialog(IWin32Window owner, string msg, bool showCancel)
    {
      if (waitDialog == null)
      {
        waitDialog = new WaitDlg(msg, showCancel);
        waitDialog.StartPosition = FormStartPosition.CenterScreen;
        waitDialog.Show(owner);
      }
    }
    /// <summary>
    /// Clearing the field after Close lets the next DisplayWaitDialog create a fresh dialog; a call
    /// with nothing shown does nothing.
    /// </summary>
    public static void HideWaitDialog()
    {
      if (waitDialog != null)
      {
        waitDialog.Close();
        waitDialog = null;
      }
    }

    /// <summary>
    /// With openInApplication given, starts that program with the url as its argument. If that
    /// fails, or none is given, it passes the url to Process.Start so the system default handler
    /// opens it. If that also fails, the user sees an error message box.
    /// </summary>
    public static void OpenLink(Form form, string url, string openInApplication = null)
    {
      Logger.Log("OpenLink: {" + url +
                 ", openInApplication: " +
                 StringOrNullStr(openInApplication) +
                 "}", Logger.Verbosity.DEFAULT);
      Logger.Indent();

      bool bOpenBrowser = true;

      try
      {
        if (!string.IsNullOrEmpty(openInApplication))
        {
          try
          {
            var proc = Process.Start(
              new ProcessStartInfo
              {
                CreateNoWindow = false,
                FileName = openInApplication,
                Arguments = url
              });
            // Only a successful start of the requested program skips the default-handler step.
            bOpenBrowser = false;
          }
          catch (Exception ex)
          {
            Logger.Log("Requested application to browse url: " + ex.Message + " Use system default applications", Logger.Verbosity.DEFAULT);
          }
        }

        if (bOpenBrowser)
        {
          Process.Start(url);
        }
      }
      catch (Exception)
      {
        Logger.Log("Cannot open link: " + url, Logger.Verbosity.DEFAULT);
        DialogResult result = ShowMessage(form, Resources.Error_NoDefaultApplication, Resources.Error,
          MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        Logger.Unindent();
        Logger.Log("}", Logger.Verbosity.DEFAULT);
      }
    }

    /// <summary>
    /// Shows a modal prompt with the registration link from Get602IDRegistrationLink; the dialog
    /// result is not used.
    /// </summary>
    public static void DisplayNotRegisteredWarning (Form parent)
    {
      NotRegisteredDlg dlg = new NotRegisteredDlg(Resources.NotRegistered_NoAccount, null, Get602IDRegistrationLink(), Resources.BtnSignUp);
      DialogResult res = dlg.ShowDialog(parent);
      return;
    }

    /// <summary>
    /// Same modal prompt as above, for users without the required service, with a fixed product
    /// page and the register button text.
    /// </summary>
    public static void DisplayNonQSUserWarning(Form parent)
    {
      NotRegisteredDlg dlg = new NotRegisteredDlg(Resources.NotRegistered_NonQS, null, @"https://www.signing-products.example/cs/produkty-a-funkce/", Resources.BtnRegister);
      DialogResult res = dlg.ShowDialog(parent);
      return;
    }

    /// <summary>
    /// Returns the development registration address when RegistrySettings.IsDebugDev() is true,
    /// otherwise the production one.
    /// </summary>
    public static string Get602IDRegistrationLink()
    {
      CheckInitialized();

      if (RegistrySettings.IsDebugDev())
        return "https://dev.id-account.example/register";

      return "https://account.id-account.example/register";

    }

    /// <summary>
    /// Builds a resource-relative name under "//Resources/SignatureBackgrounds/" from the legacy
    /// signature mode. RedSeal modes give "ts.png", the BlueSeal pen-and-digits modes give
    /// "dt.png", and every other mode gives "Blank.png". The same string is used both as a
    /// manifest-resource suffix and as a relative path under the temp folder.
    /// </summary>
    public static string GetDefaultSignatureImageName()
    {
      string imageName = "//Resources/SignatureBackgrounds/";

      RegistrySettings.eLegacySignatureMode legacy = RegistrySettings.GetLegacySignatureMode();
      if (legacy == RegistrySettings.eLegacySignatureMode.RedSeal_TwoParts ||
          legacy == RegistrySettings.eLegacySignatureMode.RedSeal_ThreeParts)
      {
        Logger.Log(String.Format("GetSignatureImageResourceStream() - LegacySignatureMode: \'{0}\'.", 
          legacy), Logger.Verbosity.DEFAULT);
        imageName += "ts.png";
      }
      else if (legacy == RegistrySettings.eLegacySignatureMode.BlueSeal_Pen_Digits_TwoParts ||
               legacy == RegistrySettings.eLegacySignatureMode.BlueSeal_Pen_Digits)
      {
        Logger.Log(String.Format("GetSignatureImageResourceStream() - LegacySignatureMode: \'{0}\'.", 
          legacy), Logger.Verbosity.DEFAULT);
        imageName += "dt.png";
      }
      else
      {
        imageName += "Blank.png";
      }
      return imageName;
    }
    /// <summary>
    /// Prefixes "QuameLor.Core" to the name from GetDefaultSignatureImageName and opens that
    /// embedded resource; GetManifestResourceStream returns null when no resource has that name.
    /// </summary>
    public static Stream GetDefaultSignatureImageResourceStream(out string resourceName)
    {
      resourceName = null;
      CheckInitialized();

      resourceName = GetDefaultSignatureImageName();

      return Assembly.GetExecutingAssembly().GetManifestResourceStream("QuameLor.Core" + resourceName);
    }
    #endregion Public Methods

    /// <summary>
    /// This method loads image with default content and return path to temporary file
    /// It is used in situtaion when we need to present content which we are not able to remove from the image 
    /// like SofaSign logo, as we can still do that in SignPDF when we add logo as another signature image
    /// </summary>
    public static string GetDefaultSignatureImageFileFromResources()
    {
      // The file is placed at the temp folder plus the resource-relative name and reused when it
      // already exists with content. Otherwise its directory is created and the embedded resource
      // bytes are written to it. Any failure, including a missing resource stream, is logged and
      // gives null.
      CheckInitialized();
      try
      {
        //Check whether file already exists
        string imageFile = GetTempFolder(true) + GetDefaultSignatureImageName();
        // An existing but empty file, for example from an interrupted earlier write, is not reused
        // and is rewritten below.
        if (System.IO.File.Exists(imageFile))
        {
          Logger.Log("GetDefaultSignatureImageFileFromResources()::file already exists: " + imageFile, Logger.Verbosity.DEFAULT);
          FileInfo fileInfo = new FileInfo(imageFile);
          if (fileInfo != null)
          {
            if (fileInfo.Length > 0)
              return imageFile;
          }
        }
        Logger.Log("File does not exists...create from resources", Logger.Verbosity.DEFAULT);

        //File does not exist, it is not present, or it is empty
        Directory.CreateDirectory(Path.GetDirectoryName(imageFile));
        using (Stream imageStream = GetDefaultSignatureImageResourceStream(out var _))
        {
          using (FileStream fs = System.IO.File.Create(imageFile))
          {
            Byte[] content = new Byte[imageStream.Length];
            imageStream.Read(content, 0, content.Length);
            fs.Write(content, 0, content.Length);
            fs.Flush();
          }
        }

        Logger.Log("Saved temporary image file: " + imageFile, Logger.Verbosity.DEFAULT);
        return imageFile;
      }
      catch (Exception ex)
      {
        Logger.Log("EXCEPTION: "+ex.ToString(), Logger.Verbosity.DEFAULT);
        return null;
      }
    }
    
    /// <summary>
    /// Uses the debug UserEnv only for Login602ID or LoginSofa users and only when
    /// RegistrySettings.Debug exists; everyone else gets Prod.
    /// </summary>
    public static ServiceEnvironment GetUserEnvForCurrentLogin()
    {
      if (Common.UserData != null && 
          (Common.UserData.Type == CurrentUserData.LoginType.Login602ID || Common.UserData.Type == CurrentUserData.LoginType.LoginSofa) &&
          RegistrySettings.Debug != null)
      {
        return RegistrySettings.Debug.UserEnv;
      }
      return ServiceEnvironment.Prod;
    }

    /// <summary>
    /// Maps each known BTResultCode to its localized BTResources text.
    /// </summary>
    public static string GetLocalizedBTResult(BTResultCode code)
    {
      CheckInitialized();

      switch (code)
      {
        case BTResultCode.AliasAlreadyExists:
          return BTResources.Error_Result_AliasAlreadyExists;
        case BTResultCode.AliasNotFound:
          return BTResources.Error_Result_AliasNotFound;
        case BTResultCode.CannotLoadCertificate:
          return BTResources.Error_Result_CannotLoadCertificate;
        case BTResultCode.CannotLoadKey:
          return BTResources.Error_Result_CannotLoadKey;
        case BTResultCode.CertificateExpired:
          return BTResources.Error_Result_CertificateExpired;
        case BTResultCode.CertificateNotYetValid:
          return BTResources.Error_Result_CertificateNotYetValid;
        case BTResultCode.EmptyAlias:
          return BTResources.Error_Result_EmptyAlias;
        case BTResultCode.Exception:
          return BTResources.Error_Result_Exception;
        case BTResultCode.Failed:
          return BTResources.Error_Result_Failed;
        case BTResultCode.InvalidParameter:
          return BTResources.Error_Result_InvalidParameter;
        case BTResultCode.InvalidPassword:
          return BTResources.Error_Result_InvalidPassword;
        case BTResultCode.InvalidTicket:
          return BTResources.Error_Result_InvalidTicket;
        case BTResultCode.NoCertificateFound:
          return BTResources.Error_Result_NoCertificateFound;
        case BTResultCode.PinNotCorrect:
          return BTResources.Error_Result_PinNotCorrect;
        case BTResultCode.PinNotSet:
          return BTResources.Error_Result_PinNotSet;
        case BTResultCode.PinRequired:
          return BTResources.Error_Result_PinRequired;
        case BTResultCode.SavePasswordRequired:
          return BTResources.Error_Result_SavePasswordRequired;
        case BTResultCode.UnknownRequest:
          return BTResources.Error_Result_UnknownRequest;
        case BTResultCode.Unavailable:
          return BTResources.Error_Result_Unavailable;
        case BTResultCode.LoginRequired:
          return BTResources.Error_Result_LoginRequired;
        case BTResultCode.UnsupportedClient:
          return BTResources.Error_Result_UnsupportedClient;
        default:
          // Codes without a case fall back to the enum name, or the number for an undefined value,
          // so the text shown is not localized.
          return code.ToString();
      }

    }

  }
}
