/*
 * Works out how an opened PDF is protected and fills a DocumentSecurity with the result. It first
 * tries to unlock the document with the open password held in the shared Common.DocSecurity. If
 * that fails, it keeps asking the user through the form's passwordDialog until a password works or
 * the user cancels. Once the document is open, it reads the document's security handler to decide
 * whether the password was an owner or a user password. It then records each permission flag and
 * maps the encryption algorithm ID to a PDFEncryptAlg value. The method returns false only on
 * cancel, and it may clear the stored password in Common.DocSecurity.
 */
using System;
using System.Windows.Forms;
using pdftron.SDF;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace App.Signing
{
	public partial class SigningForm : FormWithWait
	{
		//---------------
		private bool ResolveDocumentSecurity(PDFDocEx pDoc, string m_sFilePath, out DocumentSecurity retSec)
		{
			bool bIsPDF = true;

			Logger.Log("FormWithWait.GetDocSecurity( pDoc: " + Util.StringValueOrNullStr(m_sFilePath) + " )");
			Logger.Indent();

			Logger.Log("We need to find doc's user password, if any");
			// With no stored security, an empty password is tried first, so a document that needs
			// no user password opens without any prompt.
			string sPassword = Common.DocSecurity == null ? string.Empty : Common.DocSecurity.OpenPass;

			// retSec is assigned before any return, so even on cancel the caller gets a default
			// DocumentSecurity rather than an unset out value.
			retSec = new DocumentSecurity();

			// False means the stored password did not unlock the document, so it is treated as
			// protected by a user password.
			if (pDoc.InitStdSecurityHandler(sPassword) == false)
			{
				retSec.IsSecured = true;
				retSec.HasUserPass = true;
				passwordDialog.File = m_sFilePath;
				passwordDialog.DisplayName = pDoc.DisplayName;

				// Document requires a password
				for (; ; )
				{
					// The loop ends only through the break on an accepted password or the return
					// on Cancel; a wrong password shows an error and asks again.
					Logger.Log("   Showing password dialog to get document password");
					if (passwordDialog.ShowDialog(this) == DialogResult.Cancel)
					{
						Logger.Log("   User clicked Cancel, so exit");
						return false;
					}

					Logger.Log("   Initializing document security with user-entered password");
					if (pDoc.InitStdSecurityHandler(passwordDialog.Password) == true)
					{
						Logger.Log("   Password was accepted - store password (returned in retSec.m_sOpenPass)");
						retSec.OpenPass = passwordDialog.Password;
						break;
					}

					Logger.Log("   Invalid password - continue loop as before");
					Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Error_WrongPassword,
						QuameLor.Core.Properties.Resources.Error,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else
			{
				// Document does not require a password
				if (string.IsNullOrEmpty(Common.DocSecurity?.OpenPass))
				{
					Logger.Log("   PDFTron complains about no password - strange, as we did not need pwd for doc - some partial access? (history check)");

					// Clears the stored password and user-password flag on the shared
					// Common.DocSecurity, so later code no longer treats this document as needing
					// one.
					if (Common.DocSecurity != null)
					{
						Common.DocSecurity.OpenPass = string.Empty;
						Common.DocSecurity.HasUserPass = false;	// No more user password for accessing document...
					}
				}
				else
				{
					Logger.Log("   We had a user password for this doc (history check)");
					retSec.IsSecured = true; // To force saving with modified passwords - don't want to save with no encryption
					retSec.OpenPass = sPassword; // Restore previously used password
					retSec.HasUserPass = true;
				}
			}

			try
			{
				// The handler is disposed at the end of the using block; a null handler means the
				// document has no encryption at all.
				using (SecurityHandler handler = pDoc.GetSecurityHandler())
				{
					if (handler == null)
					{
						retSec.HasUserPass = retSec.HasOwnerPass = false;
						Logger.Log("   Doc is not secured (no owner/user password)");
					}
					else
					{
						retSec.IsOwner = handler.GetPermission(SecurityHandler.Permission.e_owner);
						if (retSec.IsOwner == true)
						{
							// If the same password also passes as the user password, it is kept as
							// the user password and no owner password is recorded.
							if (pDoc.VerifyUserPassword(retSec.OpenPass))
							{
								Logger.Log("   User password entered, so set user password, remove owner password");
								retSec.UserPass = retSec.OpenPass;
								retSec.OwnerPass = String.Empty;
								retSec.HasOwnerPass = false;
							}
							else
							{
								Logger.Log("   Owner password in use - but let's find the doc's user password");
								// Otherwise the entered password is the owner password; after
								// VerifyOwnerPassword succeeds, pDoc.UserPass supplies the user
								// password.
								retSec.OwnerPass = retSec.OpenPass;
								retSec.HasOwnerPass = true;
								if (pDoc.VerifyOwnerPassword(retSec.OpenPass))
								{
									retSec.UserPass = pDoc.UserPass;
								}
							}
						}
						else
						{
							Logger.Log("   User password entered, so set user password, remove owner password");
							// bIsPDF is true throughout this method, so this always sets
							// IsSecured.
							retSec.IsSecured |= bIsPDF;
							retSec.UserPass = retSec.OpenPass;
							retSec.HasOwnerPass = true;
						}

						Logger.Log("   Look for rights we know about...");

						// Each permission is read on its own; a denied permission is stored as
						// false and logged, and is never an error.
						retSec.bAllowPrint = handler.GetPermission(SecurityHandler.Permission.e_print);
						if (!retSec.bAllowPrint)
						{
							Logger.Log("   Not allowed to print");
						}

						retSec.bAllowModify = handler.GetPermission(SecurityHandler.Permission.e_doc_modify);
						if (!retSec.bAllowModify)
						{
							Logger.Log("   Not allowed to modify the document");
						}

						retSec.bAllowExtract = handler.GetPermission(SecurityHandler.Permission.e_extract_content);
						if (!retSec.bAllowExtract)
						{
							Logger.Log("   Not allowed to extract content from the document");
						}

						retSec.bAllowAnnotModification = handler.GetPermission(SecurityHandler.Permission.e_mod_annot);
						if (!retSec.bAllowAnnotModification)
						{
							Logger.Log("   Not allowed to annotate the document");
						}

						retSec.bAllowFillForms = handler.GetPermission(SecurityHandler.Permission.e_fill_forms);
						if (!retSec.bAllowFillForms)
						{
							Logger.Log("   Not allowed to apply forms to the document");
						}

						retSec.bAllowAccessSupport = handler.GetPermission(SecurityHandler.Permission.e_access_support);
						if (!retSec.bAllowAccessSupport)
						{
							Logger.Log("   Not allowed to assemble document'");
						}

						retSec.bAllowAssembleDoc = handler.GetPermission(SecurityHandler.Permission.e_assemble_doc);
						if (!retSec.bAllowAssembleDoc)
						{
							Logger.Log("   Not allowed to assemble document'");
						}

						// IDs 1, 2, 4 and 5 map to the named algorithms; any other ID, such as 3,
						// becomes ENC_ALG_UNKNOWN.
						switch (handler.GetEncryptionAlgorithmID())
						{
							case 1:
								retSec.encAlgorithm = PDFEncryptAlg.ENC_ALG_RC4_40;
								break;
							case 2:
								retSec.encAlgorithm = PDFEncryptAlg.ENC_ALG_RC4_128;
								break;
							case 4:
								retSec.encAlgorithm = PDFEncryptAlg.ENC_ALG_AES_128;
								break;
							case 5:
								retSec.encAlgorithm = PDFEncryptAlg.ENC_ALG_AES_256;
								break;
							default:
								retSec.encAlgorithm = PDFEncryptAlg.ENC_ALG_UNKNOWN;
								break;
						}
						Logger.Log("   encAlgorithm = " + retSec.encAlgorithm);
					}
				}
			}
			catch (Exception e)
			{
				// The exception is logged and not rethrown, so the method still returns true with
				// retSec holding whatever was set before the failure.
				Logger.Log("   Exception raised while getting document rights: " + e.ToString());
			}
			finally
			{
				Logger.Unindent();
				Logger.Log("   // GetDocSecurity");
			}

			// True means the document is unlocked and retSec describes its security.
			return true;
		}
	}
}
