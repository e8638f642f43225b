namespace QuameLor.Core.Properties {
    public partial class Resources {
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Korespondence odeslána.
        /// </summary>
        public static string Message_ISDS_SignedIn {
            get {
                return ResourceManager.GetString("Message_ISDS_SignedIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Obnova certifikátu proběhla úspěšně..
        /// </summary>
        public static string Message_LicCert_Success {
            get {
                return ResourceManager.GetString("Message_LicCert_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Dokumenty sloučeny..
        /// </summary>
        public static string Message_Merge_Done {
            get {
                return ResourceManager.GetString("Message_Merge_Done", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Nová verze aplikace byla stažena!.
        /// </summary>
        public static string Message_NewVersion_Downloaded {
            get {
                return ResourceManager.GetString("Message_NewVersion_Downloaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Dokument neobsahuje žádné podpisy.
        /// </summary>
        public static string Message_NoSignatures {
            get {
                return ResourceManager.GetString("Message_NoSignatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný OCR proběhlo úspěšně..
        /// </summary>
        public static string Message_OCR_Complete {
            get {
                return ResourceManager.GetString("Message_OCR_Complete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Dokument úspěšně vložen do balíčku..
        /// </summary>
        public static string Message_Package_Created {
            get {
                return ResourceManager.GetString("Message_Package_Created", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Prosím, vyčkejte...
        /// </summary>
        public static string Message_PleaseWait {
            get {
                return ResourceManager.GetString("Message_PleaseWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Obnovená nebo Vám vydaná část PZRC po přenesení do paměti tokenu nelze z tokenu vymazat. Vydaný certifikát převzal do aplikace {0}..
        /// </summary>
        public static string Message_SolraLix_PKCS11_NewCertDownloaded {
            get {
                return ResourceManager.GetString("Message_SolraLix_PKCS11_NewCertDownloaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Vaše žádost byla dne {0:d.M.yyyy}
        ///ve {1:HH:mm} odeslána P.E. První certifikační autoritě a.s.{2}Č.j.: {3}. Jakmile bude
        ///připravena, budete o stažení nového kvalifikovaného certifikátu P.E.
        ///CertifikAčni autority SolraLix informování zprávou do datové schránky..
        /// </summary>
        public static string Message_SolraLix_Renewal_RequestOK {
            get {
                return ResourceManager.GetString("Message_SolraLix_Renewal_RequestOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Systémová proxy nastavena na bez proxy.
        /// </summary>
        public static string Message_Proxy_Disabled {
            get {
                return ResourceManager.GetString("Message_Proxy_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Systémová proxy nastavena na uživatelské nastavení..
        /// </summary>
        public static string Message_Proxy_SetCustom {
            get {
                return ResourceManager.GetString("Message_Proxy_SetCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Systémová proxy nastavena na proxy z IE..
        /// </summary>
        public static string Message_Proxy_SetToIE {
            get {
                return ResourceManager.GetString("Message_Proxy_SetToIE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Nastavení masky pro automatické anonymizování dokumentů bylo uloženo!.
        /// </summary>
        public static string Message_RedactMask_Saved {
            get {
                return ResourceManager.GetString("Message_RedactMask_Saved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Dokument úspěšně odebrán..
        /// </summary>
        public static string Message_Remove_OK {
            get {
                return ResourceManager.GetString("Message_Remove_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Pro stažení podpisových profilů se musíte přihlásit ke svému Online účtu s oprávněním Vzdálený podpis dokumentů.
        /// </summary>
        public static string Message_Settings_SigningProfiles_NotLoggedIn {
            get {
                return ResourceManager.GetString("Message_Settings_SigningProfiles_NotLoggedIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Máte nainstalovanou poslední verzi aplikace.
        /// </summary>
        public static string Message_Settings_UpToDate {
            get {
                return ResourceManager.GetString("Message_Settings_UpToDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Soubor nahrán do adresáře na sdíleném portálu..
        /// </summary>
        public static string Message_SharePoint_FileUploaded {
            get {
                return ResourceManager.GetString("Message_SharePoint_FileUploaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Kliknutím a tažením v ukázce dokumentu definujte pozici podpisu..
        /// </summary>
        public static string Message_Sign_CreateArea {
            get {
                return ResourceManager.GetString("Message_Sign_CreateArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Podepisování v režimu s použitím podpisového profilu {0}..
        /// </summary>
        public static string Message_Sign_UsingProfile {
            get {
                return ResourceManager.GetString("Message_Sign_UsingProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Stahování obrázku z {0}.
        /// </summary>
        public static string Message_SigningProfile_DownloadingImage {
            get {
                return ResourceManager.GetString("Message_SigningProfile_DownloadingImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Obrázek {0}, stažen z {1} a uložen do {2}.
        /// </summary>
        public static string Message_SigningProfile_ImageDownloaded {
            get {
                return ResourceManager.GetString("Message_SigningProfile_ImageDownloaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Žádost pro vzdálený podpis přijata spisovkou..
        /// </summary>
        public static string Message_SignMaster_Request_Accepted {
            get {
                return ResourceManager.GetString("Message_SignMaster_Request_Accepted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný V přílohách zpracujte {0} odeslaných souborů..
        /// </summary>
        public static string Message_SignMaster_Request_Received {
            get {
                return ResourceManager.GetString("Message_SignMaster_Request_Received", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Zpráva odeslaná spisovce uložena jako požadavek pro vzdálený podpis..
        /// </summary>
        public static string Message_SignMaster_Stored {
            get {
                return ResourceManager.GetString("Message_SignMaster_Stored", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Soubor obsahuje oddělený podpis..
        /// </summary>
        public static string Message_VerifyDetached_Success {
            get {
                return ResourceManager.GetString("Message_VerifyDetached_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Odesílám dokument do aplikace FAC. Prosím dvakrát klikněte na výsledný soubor.
        /// </summary>
        public static string Message_Wait_FAC_SendingDocument {
            get {
                return ResourceManager.GetString("Message_Wait_FAC_SendingDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Nahrávám podpisové profily..
        /// </summary>
        public static string Message_Wait_LoadingSigningProfiles {
            get {
                return ResourceManager.GetString("Message_Wait_LoadingSigningProfiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Načítám dokument ze ZFO...
        /// </summary>
        public static string Message_Wait_LocalZFO {
            get {
                return ResourceManager.GetString("Message_Wait_LocalZFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Probíhá přihlášení do online účtu..
        /// </summary>
        public static string Message_Wait_Login_Sofa {
            get {
                return ResourceManager.GetString("Message_Wait_Login_Sofa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Získávám časové razítko...
        /// </summary>
        public static string Message_Wait_RequestingTimeStamp {
            get {
                return ResourceManager.GetString("Message_Wait_RequestingTimeStamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Provádím kontrolu platnosti certifikátu...
        /// </summary>
        public static string Message_Wait_RevocationCheck {
            get {
                return ResourceManager.GetString("Message_Wait_RevocationCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Odesílám žádost o ověření podpisu přes SMS..
        /// </summary>
        public static string Message_Wait_SendingSMSRequest {
            get {
                return ResourceManager.GetString("Message_Wait_SendingSMSRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Stahuji obrázek z {0}...
        /// </summary>
        public static string Message_Wait_SigningProfile_DownloadingImage {
            get {
                return ResourceManager.GetString("Message_Wait_SigningProfile_DownloadingImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Nahrávám zvolené webové služby...
        /// </summary>
        public static string Message_WS_Available {
            get {
                return ResourceManager.GetString("Message_WS_Available", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Identifikátor občana žadatele C.
        /// </summary>
        public static string NaturalPersonIdentifier_CA {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_CA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Identifikátor ze zprostředkovaného elektronického styku.
        /// </summary>
        public static string NaturalPersonIdentifier_EID {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_EID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Identifikátor občana žadatele D.
        /// </summary>
        public static string NaturalPersonIdentifier_IDC {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_IDC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Intitulatura titulu před jménem.
        /// </summary>
        public static string NaturalPersonIdentifier_IE {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_IE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný IČ.
        /// </summary>
        public static string NaturalPersonIdentifier_IR {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_IR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Evidenční číslo žadatele.
        /// </summary>
        public static string NaturalPersonIdentifier_IX {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_IX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Identifikátor občana žadatele P.
        /// </summary>
        public static string NaturalPersonIdentifier_OP {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_OP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Otherwise.
        /// </summary>
        public static string NaturalPersonIdentifier_Other {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_Other", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Identifikátor občana žadatele PAS.
        /// </summary>
        public static string NaturalPersonIdentifier_PAS {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_PAS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Číslo pojištěnce podle zákona č. 48/1997 Sb.
        /// </summary>
        public static string NaturalPersonIdentifier_PNO {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_PNO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Příjmení rodného pohlaví.
        /// </summary>
        public static string NaturalPersonIdentifier_PS {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_PS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Identifikátor občana žadatele F.
        /// </summary>
        public static string NaturalPersonIdentifier_TAX {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_TAX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Identifikátor občana žadatele –.
        /// </summary>
        public static string NaturalPersonIdentifier_TIN {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_TIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Číslo povolení k vnitrostátnímu pobytu udělenému občanovi Evropské unie podle zákona upravujícího pobyt cizinců.
        /// </summary>
        public static string NaturalPersonIdentifier_VS {
            get {
                return ResourceManager.GetString("NaturalPersonIdentifier_VS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Nikdy.
        /// </summary>
        public static string Never {
            get {
                return ResourceManager.GetString("Never", resourceCulture);
            }
        }
        
        public static string NewVersion_Current {
            get {
                return ResourceManager.GetString("NewVersion_Current", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný http://www.solralix.cz/files/IT/files/eToken7.0/instalator_eToken_v7.0.1.30_dec2017.zip.
        /// </summary>
        public static string NewVersion_DownloadURI_eToken {
            get {
                return ResourceManager.GetString("NewVersion_DownloadURI_eToken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec s adresou ke stažení instalátoru aplikace.
        /// </summary>
        public static string NewVersion_DownloadURI_Signer {
            get {
                return ResourceManager.GetString("NewVersion_DownloadURI_Signer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný formát neznámý.
        /// </summary>
        public static string NewVersion_InstallerSize {
            get {
                return ResourceManager.GetString("NewVersion_InstallerSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný nová!.
        /// </summary>
        public static string NewVersion_New {
            get {
                return ResourceManager.GetString("NewVersion_New", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný N/A.
        /// </summary>
        public static string NewVersion_NoChangeList {
            get {
                return ResourceManager.GetString("NewVersion_NoChangeList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Ne.
        /// </summary>
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Ano, pokračovat bez licence.
        /// </summary>
        public static string NoSubs_Continue_WithoutLicense {
            get {
                return ResourceManager.GetString("NoSubs_Continue_WithoutLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Ano, pokračovat bez předplatného.
        /// </summary>
        public static string NoSubs_Continue_WithoutSubscription {
            get {
                return ResourceManager.GetString("NoSubs_Continue_WithoutSubscription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Předplatné vypršelo.
        /// </summary>
        public static string NoSubs_Label_Expired {
            get {
                return ResourceManager.GetString("NoSubs_Label_Expired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Zkušební období vypršelo.
        /// </summary>
        public static string NoSubs_Label_ExpiredTrial {
            get {
                return ResourceManager.GetString("NoSubs_Label_ExpiredTrial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Podepisováním nebo ověřováním dokumentů na Vašem účtu jste vyčerpali přidělená volná zdarma ověření..
        /// </summary>
        public static string NoSubs_Label_NotPaid_Free {
            get {
                return ResourceManager.GetString("NoSubs_Label_NotPaid_Free", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Platnost Vašeho předplatného vypršela. Nyní můžete pokračovat ve zdarma podepisování.
        /// </summary>
        public static string NoSubs_Label_NotPaid_Registered {
            get {
                return ResourceManager.GetString("NoSubs_Label_NotPaid_Registered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Prihlásit sa.
        /// </summary>
        public static string NoSubs_Login {
            get {
                return ResourceManager.GetString("NoSubs_Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Prihlásiť sa ako iný používateľ.
        /// </summary>
        public static string NoSubs_Login_OtherAccount {
            get {
                return ResourceManager.GetString("NoSubs_Login_OtherAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Platnost vašeho aktuálního předplatného vypršela. Pokud chcete v používání aplikace pokračovat, prosím, proveďte obnovu předplatného ve svém uživatelském účtu..
        /// </summary>
        public static string NoSubs_Msg_Expired {
            get {
                return ResourceManager.GetString("NoSubs_Msg_Expired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Platnost zkušebního období vypršela. Pokud chcete v používání aplikace pokračovat, prosím, proveďte zakoupení licence ve svém uživatelském účtu..
        /// </summary>
        public static string NoSubs_Msg_ExpiredTrial {
            get {
                return ResourceManager.GetString("NoSubs_Msg_ExpiredTrial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Podepisováním nebo ověřováním dokumentů na Vašem účtu jste vyčerpali přidělená volná zdarma ověření..
        /// </summary>
        public static string NoSubs_Msg_NotPaid_Free {
            get {
                return ResourceManager.GetString("NoSubs_Msg_NotPaid_Free", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Platnost vašeho aktuálního předplatného vypršela. Pokud chcete v používání aplikace pokračovat, prosím, proveďte obnovu předplatného ve svém uživatelském účtu..
        /// </summary>
        public static string NoSubs_Msg_NotPaid_Registered {
            get {
                return ResourceManager.GetString("NoSubs_Msg_NotPaid_Registered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Pokud nemáte právo spravovat licenci (nejste pracovník firmy s platnou licencí nebo si ji nemůžete v rámci firmy objednat sami), obraťte se na jiného pracovníka, který toto právo má. .
        /// </summary>
        public static string NoSubs_Purchase_Expired {
            get {
                return ResourceManager.GetString("NoSubs_Purchase_Expired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný V aplikaci je nutné použít platné předplatné nebo zkušební období. Pokud tuto licenci ve svém účtu máte, povolte v aplikaci příjem digitálních licenčních akcí. Pokud ji ve svém účtu máte, a problém přetrvává, obraťte se prosím na technickou podporu..
        /// </summary>
        public static string NoSubs_Purchase_NotPaid {
            get {
                return ResourceManager.GetString("NoSubs_Purchase_NotPaid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Platnost zkušebního období vypršela!.
        /// </summary>
        public static string NoSubs_Title_Expired {
            get {
                return ResourceManager.GetString("NoSubs_Title_Expired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Platnost zkušebního období aplikace LTPonFenritec vypršela!.
        /// </summary>
        public static string NoSubs_Title_NotPaid {
            get {
                return ResourceManager.GetString("NoSubs_Title_NotPaid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Certifikát není kvalifikovaný. .
        /// </summary>
        public static string NotAQualifiedCertificate {
            get {
                return ResourceManager.GetString("NotAQualifiedCertificate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Nedostupný.
        /// </summary>
        public static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Bez licence.
        /// </summary>
        public static string NotRegistered_NoAccount {
            get {
                return ResourceManager.GetString("NotRegistered_NoAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Bez licence (nekvalifikovaný důvěryhodný podpis).
        /// </summary>
        public static string NotRegistered_NonQS {
            get {
                return ResourceManager.GetString("NotRegistered_NonQS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Neuveden.
        /// </summary>
        public static string NotSpecified {
            get {
                return ResourceManager.GetString("NotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný eng.
        /// </summary>
        public static string OCR_Language {
            get {
                return ResourceManager.GetString("OCR_Language", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Přerušuji operaci...
        /// </summary>
        public static string PanelWait_Cancelling {
            get {
                return ResourceManager.GetString("PanelWait_Cancelling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Provádím operaci...
        /// </summary>
        public static string PanelWait_InProgress {
            get {
                return ResourceManager.GetString("PanelWait_InProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Připravuji za vás náhled... Jestliže se nepodílíte aktivně na jeho tvorbě, nejsme schopni dostatečně rychlý výsledek zajistit..
        /// </summary>
        public static string PanelWait_OfficePreview {
            get {
                return ResourceManager.GetString("PanelWait_OfficePreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Zadejte heslo nebo jiný PIN.
        /// </summary>
        public static string PasswordDlg_Label_Default {
            get {
                return ResourceManager.GetString("PasswordDlg_Label_Default", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Dokument {0} je chráněn heslem, které je pro vyhotovení náhledu nutno zadat. Aplikace s ním dále nikterak nenakládá.
        /// </summary>
        public static string PasswordDlg_Message_General {
            get {
                return ResourceManager.GetString("PasswordDlg_Message_General", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný K podepisování dokumentú musí aplikace použít uložený keypair s certifikátem {0}. Pokud keypair již nemáte, je nutné požádat o nový kvalifikovaný certifikát a nejlépe na vzdáleném úložišti. Jinak je nutno zadat PIN pro přístup ke keypairu. 
        ///UPOZORNĚNÍ: Jedná se o PIN, je nutné jej zadat bez přítomnosti čtečky certifikátů!.
        /// </summary>
        public static string PasswordDlg_Message_RemoteCertificate {
            get {
                return ResourceManager.GetString("PasswordDlg_Message_RemoteCertificate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Heslo k PDF souboru.
        /// </summary>
        public static string PasswordDlg_Title_Document {
            get {
                return ResourceManager.GetString("PasswordDlg_Title_Document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Heslo nebo PIN.
        /// </summary>
        public static string PasswordDlg_Title_General {
            get {
                return ResourceManager.GetString("PasswordDlg_Title_General", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Zadejte PIN pro keypair {0}.
        /// </summary>
        public static string PasswordDlg_Title_RemoteCertificate {
            get {
                return ResourceManager.GetString("PasswordDlg_Title_RemoteCertificate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Nemáte vyžádost o novém kvalifikovaném certifikátu od SolraLix..
        /// </summary>
        public static string SolraLix_Get_NoIssued {
            get {
                return ResourceManager.GetString("SolraLix_Get_NoIssued", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Vydané čáry nového požadavku pro tento certifikát nejsou uloženy.
        ///Vydejte znovu požadavek online nebo přenesťe soubor, který jste nechali vygenerovat na smart card při minulém vydaní..
        /// </summary>
        public static string SolraLix_Get_NoOtherIssued {
            get {
                return ResourceManager.GetString("SolraLix_Get_NoOtherIssued", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Nebyla nalezena žádná žádost o obnově.
        /// </summary>
        public static string SolraLix_GetRenewal_NoIssued {
            get {
                return ResourceManager.GetString("SolraLix_GetRenewal_NoIssued", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Vydané čáry obnoveného požadavku pro tento certifikát nejsou uloženy.
        ///Vydejte znovu požadavek online nebo přenesťe soubor, který jste nechali vygenerovat na smart card při minulém vydaní..
        /// </summary>
        public static string SolraLix_GetRenewal_NoOtherIssued {
            get {
                return ResourceManager.GetString("SolraLix_GetRenewal_NoOtherIssued", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Nemáte vyžádost o novém kvalifikovaném certifikátu od SolraLix. Nyní bude vygenerována nová žádost. Poté se pro podepisování použijte následující certifikát {0}..
        /// </summary>
        public static string SolraLix_New_Confirm {
            get {
                return ResourceManager.GetString("SolraLix_New_Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Chyba při generování nového certifikátu..
        /// </summary>
        public static string SolraLix_New_Error {
            get {
                return ResourceManager.GetString("SolraLix_New_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Vytvořen nový keypair a uložen na smart card {0}..
        /// </summary>
        public static string SolraLix_New_Generated {
            get {
                return ResourceManager.GetString("SolraLix_New_Generated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Zvolený čip / databáze / PKCS#11 úložiště neumožňuje bezpečné uložení neextrahovatelných klíčů (bude vygenerován SoftPKCS#11 keypair). Doporučujeme se vydat na PKI nebo použít bezpečnější úložiště pro keypair (čip na Bluetooth kartě)..
        /// </summary>
        public static string SolraLix_New_Generated_Bluetooth {
            get {
                return ResourceManager.GetString("SolraLix_New_Generated_Bluetooth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Žádost pro vydání nového kvalifikovaného certifikátu SolraLix přijata..
        /// </summary>
        public static string SolraLix_New_RequestAccepted {
            get {
                return ResourceManager.GetString("SolraLix_New_RequestAccepted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Nelze uložit keypair do smart card {0}..
        /// </summary>
        public static string SolraLix_New_SaveError {
            get {
                return ResourceManager.GetString("SolraLix_New_SaveError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný SolraLix Private Sign Service.
        /// </summary>
        public static string SolraLix_ProtocolName {
            get {
                return ResourceManager.GetString("SolraLix_ProtocolName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Vytvořen nový keypair (s novým PIN) a uložen na smart card {0}..
        /// </summary>
        public static string SolraLix_Renewal_Generated {
            get {
                return ResourceManager.GetString("SolraLix_Renewal_Generated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Obnoveny klíče z již uloženého keypairu na {0}..
        /// </summary>
        public static string SolraLix_Renewal_Generated_HWToken {
            get {
                return ResourceManager.GetString("SolraLix_Renewal_Generated_HWToken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Obnova kvalifikovaného certifikátu je podmíněna opětovnou kontrolou totožnosti držitele, která může být provedena v rámci osobní návštěvy v jedné z poboček Czech POINTu a to do 45 dnů od žádosti o obnovu kvalifikovaného certifikátu. Žádost je možné podat až v době, kdy je možné v aplikaci obnovit certifikát!.
        /// </summary>
        public static string SolraLix_Renewal_Message1 {
            get {
                return ResourceManager.GetString("SolraLix_Renewal_Message1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Nebylo provedeno ověření oprávněnosti požadavku. Proto je u kvalifikovaných certifikátů nutné v zákonem stanovené době provést osobní návštěvu v jedné z poboček Czech POINTu. V případě, že čas tohoto odstavení vyprší, není již možné obnovu kvalifikovaného certifikátu provést a bude nutné žádat o vydání nového certifikátu..
        /// </summary>
        public static string SolraLix_Renewal_Message2 {
            get {
                return ResourceManager.GetString("SolraLix_Renewal_Message2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný O novém certifikátu vás budeme informovat v datové schránce..
        /// </summary>
        public static string SolraLix_Renewal_Repeat {
            get {
                return ResourceManager.GetString("SolraLix_Renewal_Repeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Pro každodenní používání - podepisování bude {0} použit vędecześ keypair použit aktuálně platný keypair, dokud nestáhnete nový. 
        ///
        /// Po stáhnutí nového kvalifikovaného certifikátu bude pro každodenní používání (podepisování) použit nový keypair k atestovaci certifikátu {1}..
        /// </summary>
        public static string SolraLix_Renewal_Suffix {
            get {
                return ResourceManager.GetString("SolraLix_Renewal_Suffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný NOVÝ.
        /// </summary>
        public static string SolraLix_RequestType_New {
            get {
                return ResourceManager.GetString("SolraLix_RequestType_New", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný OBNOVA.
        /// </summary>
        public static string SolraLix_RequestType_Renewal {
            get {
                return ResourceManager.GetString("SolraLix_RequestType_Renewal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný QCAP.
        /// </summary>
        public static string SolraLix_Type_QCAP {
            get {
                return ResourceManager.GetString("SolraLix_Type_QCAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný QCAS.
        /// </summary>
        public static string SolraLix_Type_QCAS {
            get {
                return ResourceManager.GetString("SolraLix_Type_QCAS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný VCAP.
        /// </summary>
        public static string SolraLix_Type_VCAP {
            get {
                return ResourceManager.GetString("SolraLix_Type_VCAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Načítám seznam certifikátů ze smart card...
        /// </summary>
        public static string SolraLix_WaitMessage_FindingExpiring {
            get {
                return ResourceManager.GetString("SolraLix_WaitMessage_FindingExpiring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Načítám přidružený požadavek od SolraLix...
        /// </summary>
        public static string SolraLix_WaitMessage_LoadingRequests {
            get {
                return ResourceManager.GetString("SolraLix_WaitMessage_LoadingRequests", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Získání certifikátu vydaného SolraLix...
        /// </summary>
        public static string SolraLix_WaitMessage_NewGet {
            get {
                return ResourceManager.GetString("SolraLix_WaitMessage_NewGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Generuji žádost o nový kvalifikovaný certifikát SolraLix...
        /// </summary>
        public static string SolraLix_WaitMessage_NewRequest_Generating {
            get {
                return ResourceManager.GetString("SolraLix_WaitMessage_NewRequest_Generating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Odesílám žádost o nový kvalifikovaný certifikát SolraLix...
        /// </summary>
        public static string SolraLix_WaitMessage_NewRequest_Sending {
            get {
                return ResourceManager.GetString("SolraLix_WaitMessage_NewRequest_Sending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Získání certifikátu vydaného SolraLix...
        /// </summary>
        public static string SolraLix_WaitMessage_RenewalGet {
            get {
                return ResourceManager.GetString("SolraLix_WaitMessage_RenewalGet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Generuji žádost o obnovu kvalifikovaného certifikátu SolraLix...
        /// </summary>
        public static string SolraLix_WaitMessage_RenewalRequest_Generating {
            get {
                return ResourceManager.GetString("SolraLix_WaitMessage_RenewalRequest_Generating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Odesílám žádost o ovnovu kvalifikovaného certifikátu SolraLix...
        /// </summary>
        public static string SolraLix_WaitMessage_RenewalRequest_Sending {
            get {
                return ResourceManager.GetString("SolraLix_WaitMessage_RenewalRequest_Sending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhledá lokalizovaný řetězec podobný Ano, připojit k dostupnému LansaTrou v síti.
        /// </summary>
        public static string Prompt_ConnectToAvailableLansaTro {
            get {
                return ResourceManager.GetString("Prompt_ConnectToAvailableLansaTro", resourceCulture);
            }
        }
    }
}
