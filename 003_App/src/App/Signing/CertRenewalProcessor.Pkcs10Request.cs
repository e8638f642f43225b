/*
 * Builds PKCS#10 certificate requests, creates the RSA key pairs behind them on a PKCS#11 token,
 * exports a request with its private key as PEM, lists request entries kept in a
 * password-protected ZIP store, and renames or removes token keys by ID.
 * GenerateCertificateRequest is the central step. It fills the shared cachedCertRequest, which
 * ExportRequestStream and TryExportRequest then write out. CreateTokenKeyPair and
 * CreateRenewalKeyPair first open the token storage and a session and generate a key inside the
 * token, and only then pass that key to GenerateCertificateRequest so the request reuses it. On an
 * exception, each request-building method sets cachedCertRequest to null, records the error
 * through SetLastResult, and returns null or false instead of throwing.
 */
using QuameLor.Core;
using QuameLor.Core.ASN1;
using QuameLor.Core.ASN1.Model;
using QuameLor.Core.Logging;
using QuameLor.Core.PS;
using QuameLor.PKCS11;
using QuameLor.PKCS11.Tokens;
using SBArcZip;
using SBPKCS10;
using SBPKCS11Base;
using SBPKCS11CertStorage;
using SBPKCS7Utils;
using SBPublicKeyCrypto;
using SBX509;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace App.Signing
{
    // Implementace PKCS#10 žádosti s možností zachování RSA klíčového páru
    public static partial class CertRenewalProcessor
    {
        /// <summary>
        /// Returns ZIP entry names chosen by requestType; with includeModifiedDate each name gets a
        /// separator and the entry's modification date appended. A missing store, a store that will
        /// not open, or an exception all yield a list rather than an exception; after an exception
        /// it holds whatever was collected up to that point.
        /// </summary>
        public static List<string> ListPendingRequestFiles(PSPendingRequestType requestType, bool includeModifiedDate)
        {
            // Přečte z archivu ZIP názvy souborů žádostí s možností získání i datumu poslední změny
            Logger.Log(StringTable.GetString2(278369) + requestType.ToString() + StringTable.GetString2(28296) + includeModifiedDate.ToString() + StringTable.GetString2(2623), Logger.Verbosity.DEBUG);
            // Every exit path, early returns included, passes through the finally block, whose
            // Unindent undoes this Indent.
            Logger.Indent();

            // Declared before the try so the catch block can close whichever of the two was
            // already opened.
            CertificateStoreStream store = null;
            TElZipReader zipReader = null;
            List<string> fileNames = new List<string>();

            try
            {
                // Ověří existenci souboru
                if (!StoreExists())
                {
                    Logger.Log(StringTable.GetString2(275128), Logger.Verbosity.DEBUG);

                    // A missing store is not treated as an error here: no last result is set and
                    // the empty list is returned.
                    return fileNames;
                }

                // Otevře soubor ZIP pro čtení
                store = OpenStore(null);
                if (store == null)
                {
                    // Úložiště se nepodařilo otevřít.
                    Logger.Log(StringTable.GetString2(278111), Logger.Verbosity.DEBUG);
                    // Unlike a missing store, a store that exists but cannot be opened is recorded
                    // as a StoreOpenError.
                    SetLastResult(new ResultError(RetCodes.StoreOpenError, ResourceStrings.Error_StoreOpenError));
                    return fileNames;
                }

                zipReader = new TElZipReader();

                if (!zipReader.Opened)
                {
                    Logger.Log(StringTable.GetString2(274332), Logger.Verbosity.DEBUG);
                    // The ZIP password is chosen by the store's version, so it must be set before
                    // Open reads the archive.
                    zipReader.Password = GetStorePassword(store.Version);
                    zipReader.Open(store);
                }

                // Inicializace
                string fileName = "";
                TElZipArchiveDirectoryEntry entry = null;

                // Pro všechny položky v souboru
                for (int i = 0; i < zipReader.Directory.EntriesCount; i++)
                {
                    // Získá objekt položky a název souboru pro čitelnost
                    entry = zipReader.Directory.get_Entries(i);
                    // Null entries and entries without a name are skipped, so one bad entry does
                    // not stop the listing.
                    if (entry == null)
                    {
                        Logger.Log(StringTable.GetString2(278420), Logger.Verbosity.DEBUG);
                        continue;
                    }
                    fileName = entry.FileName;
                    if (fileName == null)
                    {
                        Logger.Log(StringTable.GetString2(278489), Logger.Verbosity.DEBUG);
                        continue;
                    }

                    // Filtrace položek
                    if (requestType == PSPendingRequestType.NewRequestsOnly)
                    {
                        // A renewal entry is recognised only by its name starting with one fixed
                        // prefix. NewRequestsOnly drops those names, RenewalRequestsOnly keeps
                        // only those, and any other value keeps every entry. If only the second of
                        // two entries carries the prefix, the first filter returns the first entry
                        // and the second filter returns the second.
                        if (fileName.StartsWith(StringTable.GetString2(276510)))
                            continue;
                    }
                    else if (requestType == PSPendingRequestType.RenewalRequestsOnly)
                    {
                        if (!fileName.StartsWith(StringTable.GetString2(276510)))
                            continue;
                    }

                    // Případně informaci o datumu poslední změny souboru
                    if (includeModifiedDate)
                        fileName = fileName + StringTable.GetString2(278548) + entry.FileDateModified.ToString();

                    // Přidá informaci o položce do seznamu
                    fileNames.Add(fileName);
                }

                Logger.Log(StringTable.GetString2(274679), Logger.Verbosity.DEBUG);

                // Closing here covers the success path; the catch block does the same on failure.
                zipReader.Close();
                store.Dispose();
            }
            catch (Exception ex)
            {
                // The exception is only logged; no last result is set, so a caller cannot tell a
                // failed listing from a short one.
                Logger.Log(StringTable.GetString2(9841) + ex.ToString(), Logger.Verbosity.DEBUG);
                if (zipReader != null)
                    zipReader.Close();
                if (store != null)
                    store.Dispose();
            }
            finally
            {
                Logger.Log(string.Format(StringTable.GetString2(278555), fileNames.Count), Logger.Verbosity.DEBUG);
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(278590), Logger.Verbosity.DEBUG);
            }

            return fileNames;
        }

        public static bool IsKeyMatch(string requestFile, string keyId)
        {
            return false;
        }

        /// <summary>
        /// Generates a new request with a newly created key, because no key material is passed, and
        /// writes the request PEM and then the private key PEM into a new MemoryStream. Returns
        /// null when generation fails, and GenerateCertificateRequest has already recorded that
        /// error.
        /// </summary>
        private static MemoryStream ExportRequestStream()
        {
            Logger.Log(StringTable.GetString2(278633), Logger.Verbosity.DEBUG);
            Logger.Indent();

            try
            {
                if (GenerateCertificateRequest())
                {
                    MemoryStream stream = new MemoryStream();
                    Logger.Log(StringTable.GetString2(278702), Logger.Verbosity.DEBUG);
                    cachedCertRequest.SaveToStreamPEM(stream);
                    // The key PEM is written from byte 2000 onward. If the request PEM is shorter,
                    // MemoryStream fills the gap with zeros. The stream is returned positioned
                    // after the key, so a reader must rewind it first.
                    stream.Position = 2000;

                    Logger.Log(StringTable.GetString2(278767), Logger.Verbosity.DEBUG);
                    // The private key PEM is protected with a passphrase taken from the string
                    // table.
                    cachedCertRequest.SaveKeyToStreamPEM(stream, StringTable.GetString2(276906));
                    OnRequestUpdated();
                    return stream;
                }

                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(9841) + ex.ToString(), Logger.Verbosity.DEBUG);
                // Clearing the cache makes a later TryExportRequest return false instead of
                // exporting a request whose export just failed.
                cachedCertRequest = null;
                SetLastResult(new ResultError(RetCodes.Exception, ex.Message));
                return null;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(278830), Logger.Verbosity.DEBUG);
            }
        }

        /// <summary>
        /// Writes the already cached request and its key into the caller's stream in the same
        /// layout as ExportRequestStream, without generating anything. Returns false when nothing
        /// is cached, for example after any failed generation.
        /// </summary>
        private static bool TryExportRequest(ref MemoryStream stream)
        {
            Logger.Log(StringTable.GetString2(278895), Logger.Verbosity.DEBUG);
            Logger.Indent();

            try
            {
                if (cachedCertRequest != null)
                {
                    Logger.Log(StringTable.GetString2(278702), Logger.Verbosity.DEBUG);
                    cachedCertRequest.SaveToStreamPEM(stream);
                    stream.Position = 2000;

                    Logger.Log(StringTable.GetString2(278767), Logger.Verbosity.DEBUG);
                    cachedCertRequest.SaveKeyToStreamPEM(stream, StringTable.GetString2(276906));
                    OnRequestUpdated();
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(9841) + ex.ToString(), Logger.Verbosity.DEBUG);
                cachedCertRequest = null;
                SetLastResult(new ResultError(RetCodes.Exception, ex.Message));
                return false;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(278980), Logger.Verbosity.DEBUG);
            }
        }

        /// <summary>
        /// Replaces cachedCertRequest with a freshly built and signed request. Given keyMaterial,
        /// the request is bound to that key instead of a new one. Given keyIdentifier, the request
        /// also carries an attribute holding it. Returns true on success; on an exception the cache
        /// is null and the error is recorded.
        /// </summary>
        public static bool GenerateCertificateRequest(TElRSAKeyMaterial keyMaterial = null, string keyIdentifier = null)
        {
            Logger.Log(StringTable.GetString2(279061), Logger.Verbosity.DEBUG);
            Logger.Indent();

            int publicKeyAlgorithm = 0;
            int signatureAlgorithm = 8;

            // The key length comes from a registry setting; the out value is discarded. The key
            // pair methods read the same setting, so their token keys use the same length.
            int nSolraLixKeyLengthPkc10 = QuameLor.Core.RegistrySettings.GetSolraLixKeyLength(out _);

            try
            {
                // The previous cached request is replaced before any step that can fail, so after
                // a failure nothing is cached.
                cachedCertRequest = new TElCertificateRequest();

                Logger.Log(StringTable.GetString2(279112), Logger.Verbosity.DEBUG);
                cachedCertRequest.Subject.Add(SBConstants.__Global.SB_CERT_OID_COMMON_NAME, SBStrUtils.__Global.StrToUTF8(StringTable.GetString2(169045)), 19);

                // Pokud mám vstupní klíč, vyžaduju, aby se v žádosti použil stejný klíč!
                if (keyMaterial != null)
                {
                    // PreserveKeyMaterial keeps Generate from replacing this key, so the request
                    // is signed with the token key created by the callers.
                    cachedCertRequest.SetKeyMaterial(keyMaterial);
                    cachedCertRequest.PreserveKeyMaterial = true;
                }

                // Identifikátor klíče se do žádosti přidá jako atribut
                if (keyIdentifier != null)
                {
                    // Encoding.ASCII turns any non-ASCII character into '?', so the identifier
                    // should be plain ASCII.
                    ASN1Object keyIdentifierValue = new ASN1OctetString(Encoding.ASCII.GetBytes(keyIdentifier));

                    // Grows the attribute list by one and fills the new last slot: first its value
                    // (the DER-encoded OCTET STRING), then its type OID. With no prior attributes,
                    // Count becomes 1 and slot 0 is filled.
                    cachedCertRequest.Attributes.Count++;
                    cachedCertRequest.Attributes.get_Values(cachedCertRequest.Attributes.Count - 1).Add(keyIdentifierValue.getEncoded()); // Hodnota atributu

                    cachedCertRequest.Attributes.set_Attributes(cachedCertRequest.Attributes.Count - 1, SBStrUtils.__Global.StrToOID(StringTable.GetString2(279171))); // Typ atributu
                }

                // The OR adds flag value 2 while keeping any extension flags already included.
                cachedCertRequest.Extensions.Included |= 2;
                cachedCertRequest.Options = 1;

                Logger.Log(string.Format(StringTable.GetString2(279226), publicKeyAlgorithm, nSolraLixKeyLengthPkc10, signatureAlgorithm), Logger.Verbosity.DEBUG);
                // Generate builds and signs the request using the two algorithm codes and the key
                // length logged just above.
                cachedCertRequest.Generate(publicKeyAlgorithm, nSolraLixKeyLengthPkc10, signatureAlgorithm);
                OnRequestUpdated();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(9841) + ex.ToString(), Logger.Verbosity.DEBUG);
                cachedCertRequest = null;
                SetLastResult(new ResultError(RetCodes.Exception, ex.Message));
                return false;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(279301), Logger.Verbosity.DEBUG);
            }
        }

        // Vygeneruje a uloží RSA klíč (resp. klíčový pár) pro účely žádosti o certifikát
        private static string CreateTokenKeyPair(PendingCertRequest request)
        {
            // Requires request.Target to be a TokenCertTarget with a token. Any other target
            // throws, and the catch turns that into a null result with the error recorded.
            Logger.Log(StringTable.GetString2(279348), Logger.Verbosity.DEBUG);
            Logger.Indent();

            string KeyName = null;

            try
            {
                if (!(request.Target is TokenCertTarget target) 
                    || (target.Token == null))
                    throw new EElPKCS11ModuleError(StringTable.GetString2(279413));

                if (!target.Token.Storage.Opened)
                {
                    // Only opens storage that is closed. CreateRenewalKeyPair calls Storage.Open
                    // directly instead of Token.OpenStorage.
                    target.Token.OpenStorage(true);
                }

                TElPKCS11SessionInfo session = null;

                // Otevři sessionku
                if (target.Token.Storage.SessionCount > 0)
                {
                    // An existing session is reused as is, without logging in. Only a newly opened
                    // session logs in (user type 1) with the password obtained from the token
                    // through CertificateRequestForm.Instance.
                    session = target.Token.Storage.get_Session(0);
                }
                else
                {
                    session = target.Token.Storage.OpenSession(target.Token.SlotID, false);
                    session.Login(1, target.Token.GetPassword(CertificateRequestForm.Instance));
                }

                // DateTime.Now.Ticks makes each generated name differ from earlier ones. The name
                // is stored in request.Tag and also returned.
                KeyName = string.Format(StringTable.GetString2(279452), request.CertType.ToString(), DateTime.Now.Ticks);
                request.Tag = KeyName;

                // Generování RSA klíčového páru
                TElRSAKeyMaterial keyMaterial = new TElRSAKeyMaterial(session.CryptoProvider);
                // The key ID is the UTF-8 bytes of the name. ReplaceKeyIdentifier and
                // RemoveKeysWithPrefix decode IDs with UTF-8 too, so a leading part of this name
                // works as a removal prefix.
                keyMaterial.KeyID = System.Text.Encoding.UTF8.GetBytes(KeyName);

                
                int nSolraLixKeyLength = QuameLor.Core.RegistrySettings.GetSolraLixKeyLength(out _);
                // The key is generated through the session's crypto provider, i.e. inside the
                // token.
                keyMaterial.Generate(nSolraLixKeyLength);
                

                try { 
                    // The refresh only updates the storage's object list. A failure is ignored,
                    // since the key already exists and the request can still be built from
                    // keyMaterial.
                    target.Token.Storage.RefreshObjectList(); 
                }
                catch (Exception)
                {
                    // Chyba při obnovení seznamu objektů se ignoruje
                }


                // Vygenerování a uložení žádosti
                if (GenerateCertificateRequest(keyMaterial, target.Token.GetKeyContainerId()))
                    return KeyName;

                // Reached only when GenerateCertificateRequest failed; that method has already
                // recorded the error.
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(9841) + ex.ToString(), Logger.Verbosity.DEBUG);
                // The cache is cleared even when the exception came before any request was
                // generated.
                cachedCertRequest = null;
                SetLastResult(new ResultError(RetCodes.Exception, ex.Message));
                return null;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(279503), Logger.Verbosity.DEBUG);
            }
        }



        // Vygeneruje a uloží RSA klíč (resp. klíčový pár) pro účely žádosti o OBNOVU certifikátu.
        // Metoda se liší od metody "CreateTokenKeyPair" v tom, že ID klíče je sestaveno
        // z jiných hodnot.
        private static string CreateRenewalKeyPair(PSRenewalData renewalData)
        {
            // Same flow as CreateTokenKeyPair, with two differences. The key name is built from
            // the renewal's IssuedFor, SerialNoHex and the current ticks. After a successful
            // request, the certificate being renewed is looked up on the token.
            Logger.Log(StringTable.GetString2(279564), Logger.Verbosity.DEBUG);
            Logger.Indent();

            string KeyName = null;
            try
            {
                if (!(renewalData.Target is TokenCertTarget target) 
                    || target.Token == null)
                    throw new EElPKCS11ModuleError(StringTable.GetString2(279413));

                if (!target.Token.Storage.Opened)
                {
                    // Opens the storage directly instead of through Token.OpenStorage as
                    // CreateTokenKeyPair does.
                    target.Token.Storage.Open();
                }

                // Abstrakce session tokenu
                TElPKCS11SessionInfo session = null;

                // Vytvoř nebo otevři session
                if (target.Token.Storage.SessionCount > 0)
                {
                    session = target.Token.Storage.get_Session(0);
                }
                else
                {
                    session = target.Token.Storage.OpenSession(target.Token.SlotID, false);
                    session.Login(1, target.Token.GetPassword(CertificateRequestForm.Instance));
                }

                KeyName = string.Format(StringTable.GetString2(279643),
                    renewalData.IssuedFor, renewalData.SerialNoHex, DateTime.Now.Ticks);

                TElRSAKeyMaterial keyMaterial = new TElRSAKeyMaterial(session.CryptoProvider);
                keyMaterial.KeyID = System.Text.Encoding.UTF8.GetBytes(KeyName);

                
                int nSolraLixKeyLength = QuameLor.Core.RegistrySettings.GetSolraLixKeyLength(out _);
                keyMaterial.Generate(nSolraLixKeyLength);
                

                try
                {
                    target.Token.Storage.RefreshObjectList();
                }
                catch (Exception)
                {
                    // Chyba při obnovení seznamu objektů se ignoruje
                }

                // Vygenerování a uložení žádosti
                string pin = target.Token.GetKeyContainerId();

                // The token's key container ID becomes the request's key-identifier attribute.
                if (GenerateCertificateRequest(keyMaterial, pin))
                {
                    // Vyhledá v tokenu obnovovaný certifikát podle sériového čísla
                    int nIdx = 0;
                    // Linear search of the token's certificates by serial number. The comparison
                    // is exact and ordinal, so SerialNoHex must use the same hex formatting as
                    // BytesToHex with these flags. Without a match, ExpiringCertificate is left
                    // unchanged and the key name is still returned. A null SerialNoHex throws here
                    // and ends in a null result.
                    while (nIdx < target.Token.Storage.Count)
                    {
                        TElX509Certificate certificate = target.Token.Storage.get_Certificates(nIdx);
                        string SerialNoHex = QuameLor.Core.Util.BytesToHex(certificate.SerialNumber, false, false);
                        if (renewalData.SerialNoHex.Equals(SerialNoHex))
                        {
                            renewalData.ExpiringCertificate = certificate;
                            break;
                        }
                        nIdx++;
                    }

                    return KeyName;
                }

                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(9841) + ex.ToString(), Logger.Verbosity.DEBUG);
                cachedCertRequest = null;
                SetLastResult(new ResultError(RetCodes.Exception, ex.Message));
                return null;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(279722), Logger.Verbosity.DEBUG);
            }
        }

        /// <summary>
        /// Finds the key with the given (incorrect) ID in the token storage
        /// and sets the expected ID on it.
        /// </summary>
        /// <param name="storage">Token Storage to search </param>
        /// <param name="currentKeyId">ID of the key - incorrect</param>
        /// <param name="expectedKeyId">ID of the key - expected</param>
        /// <returns>True - key found - updated (its ID)</returns>
        [Obsolete]
        public static bool ReplaceKeyIdentifier(TElPKCS11CertStorage storage, string currentKeyId, string expectedKeyId)
        {
            // Scans keys from the last index down and renames only the first match found, then
            // returns true. A match whose key is null ends the search with false. Exceptions are
            // logged and also give false.
            try
            {
                if (storage == null || !storage.Opened)
                    return false;

                for (int n = storage.KeyCount - 1; n >= 0; n--)
                {
                    byte[] keyId = storage.get_KeyIDs(n);

                    if (System.Text.Encoding.UTF8.GetString(keyId).Equals(currentKeyId))
                    {
                        TElRSAKeyMaterial key = (TElRSAKeyMaterial)storage.get_Keys(n);
                        if (key == null)
                            break;

                        // The new ID is written as UTF-8, the same encoding used to compare IDs
                        // above. The object list is refreshed afterwards.
                        key.KeyID = System.Text.Encoding.UTF8.GetBytes(expectedKeyId);

                        storage.RefreshObjectList();

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(279797) + ex.ToString(), Logger.Verbosity.DEBUG);
            }

            return false;
        }

        /// <summary>
        /// Removes from the token storage all keys whose ID starts with the given prefix.
        /// </summary>
        /// <param name="storage">Token Storage to search</param>
        /// <param name="keyIdPrefix">Key-ID prefix</param>
        public static void RemoveKeysWithPrefix(TElPKCS11CertStorage storage, string keyIdPrefix)
        {
            // A blank prefix is refused because every string starts with the empty string, so it
            // would remove every key.
            if (storage == null || !storage.Opened || string.IsNullOrWhiteSpace(keyIdPrefix))
                return;

            // Walking downward means removing index n cannot shift the indices still to be
            // visited. For IDs A1, B, A2 and prefix A: index 2 is removed, index 1 is kept, index
            // 0 is removed.
            for (int n = storage.KeyCount - 1; n >= 0; n--)
            {
                byte[] keyId = storage.get_KeyIDs(n);

                // IDs are decoded as UTF-8 to match how the key pair methods encode them. The
                // one-argument StartsWith compares by the current culture.
                if (System.Text.Encoding.UTF8.GetString(keyId).StartsWith(keyIdPrefix))
                    storage.RemoveKey(n);
            }
        }
    }
}
