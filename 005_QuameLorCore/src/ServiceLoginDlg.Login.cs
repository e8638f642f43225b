using System;
using System.Windows.Forms;

namespace QuameLor.Core {
  public partial class ServiceLoginDlg {

    /// <summary>
    /// The login button (also pressed by Enter in the SMS and token code boxes). The entered values
    /// are snapshot for the workers; SMS, token and MEP sign-in run on their worker and close the
    /// dialog with OK from its completion handler, while name/password and certificate logins
    /// close it at once.
    /// </summary>
    private void bUsernameLogin_Click(object sender, EventArgs e)
    {
      strUsername = tbUsername.Text;
      strPassword = tbPassword.Text;
      strSMSCheckCode = tbSMSCheckCode.Text;
      strTokenCheckCode = tbTokenCheckCode.Text;
      strMEPCheckCode = tbMEPCheckCode.Text;

      var auth = m_sendData != null ? m_sendData.auth : CustomUrlScheme.AuthMethod.NONE;

      if (auth == CustomUrlScheme.AuthMethod.CERT)
      {
        // Certificate login needs a chosen certificate; without one the certificate dialog is
        // offered first.
        if (Certificate == null)
          bSelectCertificate_click(sender, e);
        if (Certificate == null)
          return;
        dialogLoginOk();
      }
      else if (auth == CustomUrlScheme.AuthMethod.SMS)
      {
        if (bWorkerRequestAuthSMS != null && !bWorkerRequestAuthSMS.IsBusy)
        {
          BeginWaiting(null, false);
          bWorkerRequestAuthSMS.RunWorkerAsync();
        }
      }
      else if (auth == CustomUrlScheme.AuthMethod.TOKEN)
      {
        if (bWorkerRequestAuthToken != null && !bWorkerRequestAuthToken.IsBusy)
        {
          BeginWaiting(null, false);
          bWorkerRequestAuthToken.RunWorkerAsync();
        }
      }
      else if (auth == CustomUrlScheme.AuthMethod.MEP)
      {
        if (bWorkerRequestAuthMEP != null && !bWorkerRequestAuthMEP.IsBusy)
        {
          BeginWaiting(null, false);
          bWorkerRequestAuthMEP.RunWorkerAsync();
        }
      }
      else
      {
        dialogLoginOk();
      }
    }
  }
}
