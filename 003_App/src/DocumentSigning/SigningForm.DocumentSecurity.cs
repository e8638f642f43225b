/*
 * Works out how a PDF is protected and fills a DocumentSecurity with the result. It first tries
 * the open password held in the shared Common.DocSecurity, then keeps asking through
 * passwordDialog until the document opens or the user cancels. Next it asks the document's
 * security handler whether that password grants owner rights, decides whether it is a user or an
 * owner password, and records the permission flags and the encryption algorithm. When a document
 * turns out to have no open password, the shared Common.DocSecurity is cleared. Logger output is
 * indented for the run and unindented in the finally block.
 */
using QuameLor.Core;
using QuameLor.Core.Properties;
using pdftron.PDF;
using pdftron.SDF;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DocumentSigning
{
	public partial class SigningForm : FormWithWait
    {
        #region DECRYPTION & ANALYSE

        /// <summary>
        /// Entschlüsselt und überprüft ggf. das Dokument auf Passwortschutz.
        /// </summary>
        /// <param name="Doc">PDF document</param>
        /// <param name="FilePath">Pfad zum geöffneten Dokument auf dem Client. Wird benötigt, falls ein Passwort eingegeben werden muss</param>
        /// <param name="DocSecurity">Wird nach Aufruf mit den Sicherheitsinformationen des Dokuments gefüllt</param>
        /// <returns>false falls kein Passwort eingegeben wurde, andernfalls true</returns>
        bool TryResolveSecurity(PDFDocEx Doc, string FilePath, out DocumentSecurity DocSecurity)
        {
            Logger.Log(Language.getMsg("Log_PasswordDlg_Enter_Analyse", Util.StringValueOrNullStr(FilePath)));
            Logger.Indent(1);
            Logger.Log(Language.getMsg("Log_PasswordDlg_IsSecuredBy"));
            // A null Common.DocSecurity counts as no password, so the first init attempt uses an
            // empty string.
            string uiPass = Common.DocSecurity == null ? String.Empty : Common.DocSecurity.OpenPass;
            DocSecurity = new DocumentSecurity();

            // Assigned first so the out parameter is set even when the user cancels and false is
            // returned.
            if (!Doc.InitStdSecurityHandler(uiPass)) //password required
            {
                DocSecurity.bIsSecured = true;
                DocSecurity.HasUserPass = true;
                // Set so the dialog shows which file is asking for a password.
                passwordDialog.File = FilePath;
                DialogResult dr;
                // Repeats until a password opens the document; a wrong one shows an error and asks
                // again, and only Cancel leaves the loop.
                do
                {
                    Logger.Log(Language.getMsg("Log_PasswordDlg_Document_Secured"));
                    dr = passwordDialog.ShowDialog(this);
                    if (dr == DialogResult.Cancel)
                    { Logger.Log(Language.getMsg("Log_PasswordDlg_Document_Unsecured")); return false; }
                    Logger.Log(Language.getMsg("Log_PasswordDlg_Initialize_SecurityHandler"));
                    if (Doc.InitStdSecurityHandler(passwordDialog.Password))
                    {
                        Logger.Log(Language.getMsg("Log_PasswordDlg_Initialize_SecurityHandler_Sucess"));
                        // Only a password that passed init is kept, and the later user/owner check
                        // relies on it.
                        DocSecurity.OpenPass = passwordDialog.Password;
                        break;
                    }
                    Logger.Log(Language.getMsg("Log_PasswordDlg_Initialize_SecurityHandler_Denied"));
                    Util.ShowMessage(this, Resources.Error_WrongPassword, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                } while (true);
            }
            //A Document havs no OPW and was not opened with one - No additesional security
            else if (String.IsNullOrEmpty(Common.DocSecurity?.OpenPass)) 
            {
                // Clears the stored password on the shared object so the next document does not
                // try it.
                Logger.Log(Language.getMsg("Log_Security_Document_Unsecured_Opened_Unsecured"));
                if(Common.DocSecurity != null)
                {
                    Common.DocSecurity.OpenPass = String.Empty;
                    Common.DocSecurity.HasUserPass = false;
                }
            }
            //A Document has no OPW, but was openend with one - use opass as Upass
            else
            {
                // The init at the top succeeded with a non-empty uiPass, so that password is kept
                // as the open password.
                Logger.Log(Language.getMsg("Log_Security_Document_Unsecurd_Opened_Secured"));
                DocSecurity.bIsSecured = true;
                DocSecurity.OpenPass = uiPass;
                DocSecurity.HasUserPass = true;
            }

            try
            {
                // The using block disposes the handler, and the finally below still unindents the
                // log on every return inside it.
                using (SecurityHandler pSH = Doc.GetSecurityHandler())
                {
                    if (pSH == null) //no SecurityHandler initialized
                    {
                        // With no handler there is no encryption, so no permissions are read and
                        // the method returns success.
                        DocSecurity.HasUserPass = DocSecurity.HasOwnerPass = false;
                        Logger.Log(Language.getMsg("Log_PasswordDlg_Document_Unsecurd"));
                        return true;
                    }

                    // Owner rights can come from either password. Verifying OpenPass as the user
                    // password tells which one was typed.
                    DocSecurity.IsOwner = pSH.GetPermission(SecurityHandler.Permission.e_owner);
                    if (DocSecurity.IsOwner)
                    {
                        // In the unsecured path OpenPass is still the default from the
                        // DocumentSecurity constructor; whatever this check returns decides the
                        // branch.
                        if (Doc.VerifyUserPassword(DocSecurity.OpenPass))       //check whether entered is User password
                        {
                            Logger.Log(Language.getMsg("PasswordDlg_Owner_Log_UserPass"));
                            DocSecurity.UserPass = DocSecurity.OpenPass;
                            DocSecurity.OwnerPass = string.Empty;
                            DocSecurity.HasOwnerPass = false;
                        }

                        else // if not, it is Owner password
                        {
                            Logger.Log(Language.getMsg("PasswordDlg_Owner_Log_OwnerPass"));
                            DocSecurity.OwnerPass = DocSecurity.OpenPass;
                            DocSecurity.HasOwnerPass = true;

                            // With a valid owner password the document's user password can also be
                            // copied into the result.
                            if (Doc.VerifyOwnerPassword(DocSecurity.OpenPass))
                                DocSecurity.UserPass = Doc.UserPass;
                        }
                    }
                    else //USER
                    {
                        Logger.Log(Language.getMsg("PasswordDlg_Owner_Log_UserPass"));
                        // ORing with true always leaves the flag set.
                        DocSecurity.bIsSecured |= true;
                        DocSecurity.UserPass = DocSecurity.OpenPass;
                        // Without owner rights the document must have an owner password the user
                        // does not know.
                        DocSecurity.HasOwnerPass = true;
                    }

                    // Each permission is copied into its own flag, and only denied ones are
                    // logged.
                    Logger.Log(Language.getMsg("PasswordDlg_GetPermissionData"));
                    DocSecurity.bAllowPrint = pSH.GetPermission(SecurityHandler.Permission.e_print);
                    if (!DocSecurity.bAllowPrint) Logger.Log(Language.getMsg("PasswordDlg_e_print"));

                    DocSecurity.bAllowModify = pSH.GetPermission(SecurityHandler.Permission.e_doc_modify);
                    if (!DocSecurity.bAllowModify) Logger.Log(Language.getMsg("PasswordDlg_e_modification"));

                    DocSecurity.bAllowExtract = pSH.GetPermission(SecurityHandler.Permission.e_extract_content);
                    if (!DocSecurity.bAllowExtract) Logger.Log(Language.getMsg("PasswordDlg_e_extraction"));

                    DocSecurity.bAllowAnnotModification = pSH.GetPermission(SecurityHandler.Permission.e_mod_annot);
                    if (!DocSecurity.bAllowAnnotModification) Logger.Log(Language.getMsg("PasswordDlg_e_annot_forms"));

                    DocSecurity.bAllowFillForms = pSH.GetPermission(SecurityHandler.Permission.e_fill_forms);
                    if (!DocSecurity.bAllowFillForms) Logger.Log(Language.getMsg("PasswordDlg_e_fill_forms"));

                    DocSecurity.bAllowAccessSupport = pSH.GetPermission(SecurityHandler.Permission.e_access_support);
                    if (!DocSecurity.bAllowAccessSupport) Logger.Log(Language.getMsg("PasswordDlg_e_access_support"));

                    DocSecurity.bAllowAssembleDoc = pSH.GetPermission(SecurityHandler.Permission.e_assemble_doc);
                    if (!DocSecurity.bAllowAssembleDoc) Logger.Log(Language.getMsg("PasswordDlg_e_assemble_doc"));

                    // Only IDs 1, 2, 4 and 5 are mapped; any other ID, for example 3, is stored as
                    // Undefined.
                    switch (pSH.GetEncryptionAlgorithmID())
                    {
                        case 1:
                            DocSecurity.encAlgorithm = PDFEncryptAlg.e_RC4;
                            break;
                        case 2:
                            DocSecurity.encAlgorithm = PDFEncryptAlg.e_AES128;
                            break;
                        case 4:
                            DocSecurity.encAlgorithm = PDFEncryptAlg.e_AES256;
                            break;
                        case 5:
                            DocSecurity.encAlgorithm = PDFEncryptAlg.e_AES256R6;
                            break;
                        default:
                            DocSecurity.encAlgorithm = PDFEncryptAlg.Undefined;
                            break;
                    }
                    Logger.Log(Language.getMsg("PasswordDlg_Encrypt_Alg", DocSecurity.encAlgorithm));
                }
            }
            catch (Exception ex)
            { Logger.Log(Language.getMsg("PasswordDlg_LogCatch", ex.ToString())); }
            finally { Logger.Unindent(1); Logger.Log(Language.getMsg("PasswordDlg_ExitAnaylse_Done")); }

            // Reached both after a successful password check and after a caught exception, so true
            // means the user did not cancel, not that the analysis succeeded.
            return true;
        }
        #endregion
    }
}
