using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.SignatureValidityResolvers;
using QuameLor.Core.SignatureValidityResolvers.Results.Custom;
using QuameLor.Core.SignatureValidityResolvers.Results.Internal;

namespace App.Signing
{
    /// <summary>
    /// The list of a document's signatures with the details of the selected one and the overall
    /// result of the verification (GlobalValidationResult). A custom result (e.g. a KB action)
    /// offers its button, which calls the confirmed handler; the disclaimer link calls the
    /// disclaimer handler.
    /// </summary>
    public class SignatureDialog : Form
    {
        public delegate void SignatureSelectedHandler(DocumentSignature signature);

        public delegate void SignatureConfirmedHandler(SignatureDialog dialog);

        public delegate void SignatureDisclaimerHandler(SignatureDialog dialog);

        private readonly List<DocumentSignature> signatures;
        private readonly bool expandLastSignature;
        private readonly bool validateSignatures;
        private SignatureSelectedHandler selectedHandler;
        private SignatureConfirmedHandler confirmedHandler;
        private SignatureDisclaimerHandler disclaimerHandler;

        /// <summary>
        /// The overall result: not signed without signatures; a custom result of the resolver when
        /// a signature has one; valid when every signature is valid; else the result of the
        /// signature with the highest priority.
        /// </summary>
        public ValidationResult GlobalValidationResult { get; private set; }

        private SignatureDialog(List<DocumentSignature> signatures, bool expandLastSignature, bool validateSignatures)
        {
            // A null list is taken as no signatures, so the title, the list and the overall result
            // all fall to the not-signed case.
            this.signatures = signatures ?? new List<DocumentSignature>();
            this.expandLastSignature = expandLastSignature;
            this.validateSignatures = validateSignatures;
            // The controls must exist before FillList and ShowGlobalResult write into them, and
            // GlobalValidationResult must be set before ShowGlobalResult reads it.
            InitializeComponent();
            GlobalValidationResult = ResolveGlobalResult(this.signatures);
            FillList();
            ShowGlobalResult();
        }

        /// <summary>
        /// The dialog for signatures already read. expandLastSignature selects the newest
        /// signature (a verification started from outside); validateSignatures shows the
        /// verification status of each signature.
        /// </summary>
        public static SignatureDialog Create(List<DocumentSignature> signatures, bool expandLastSignature, bool validateSignatures)
        {
            return new SignatureDialog(signatures, expandLastSignature, validateSignatures);
        }

        /// <summary>
        /// The dialog for a document to verify: its signatures are read from the document's
        /// content (a PDF or an Office document) and validated.
        /// </summary>
        public static SignatureDialog Create(VerificationParams verificationParams, bool expandLastSignature)
        {
            // A dialog built from a document always shows each signature's status. An already
            // validated document also selects the newest signature. Null params give an empty list
            // with nothing expanded.
            return new SignatureDialog(ReadSignatures(verificationParams), expandLastSignature || (verificationParams?.IsValidated ?? false), true);
        }

        private static List<DocumentSignature> ReadSignatures(VerificationParams verificationParams)
        {
            // With no params or no stream there is nothing to read, and the dialog shows the
            // not-signed result.
            if (verificationParams?.Input_DocumentStream == null)
                return new List<DocumentSignature>();
            // The stream may already have been read, so it is rewound. A stream that cannot seek
            // is read from where it stands.
            if (verificationParams.Input_DocumentStream.CanSeek)
                verificationParams.Input_DocumentStream.Position = 0;
            if (verificationParams.Input_Type == QuameLor.LTDService.DocType.PDF)
            {
                // The registry setting picks which reader parses PDF signatures.
                return RegistrySettings.GetForceSignPDF()
                    ? Common.Signer.GetPDFSignatures_SignPDF(verificationParams.Input_DocumentStream, false)
                    : Common.Signer.GetPDFSignatures_SBB(verificationParams.Input_DocumentStream);
            }
            // Every type other than PDF goes to the Office reader.
            return Common.Signer.GetOfficeSignatures(verificationParams.Input_DocumentStream);
        }

        private static ValidationResult ResolveGlobalResult(List<DocumentSignature> signatures)
        {
            if (signatures.Count == 0)
                return new DocumentNotSignedValidationResult();
            // Signatures without a result are left out of the priority choice. They still count in
            // the all-valid check below, which reads Status, not ValidationResult.
            List<ValidationResult> results = signatures.Select(s => s.ValidationResult).Where(r => r != null).ToList();
            _SigInfoValidityResolver resolver = Common.GetCurrentDocInfoSignatureValidityResolver();
            // Without a resolver, the first non-null result is taken as the top one. When no
            // signature has a result, top is null, and ShowGlobalResult shows that as
            // indeterminate.
            ValidationResult top = resolver != null ? resolver.GetHighestPriorityResult(results) : results.FirstOrDefault();
            // A custom result wins even when every signature is valid, so its action button is
            // still offered.
            if (top is CustomValidationResult)
                return top;
            if (signatures.All(s => s.Status == ValidationResult.eStatus.Valid))
                return new DocumentValidValidationResult();
            return top;
        }

        public void SetSignatureSelectedHandler(SignatureSelectedHandler handler)
        {
            selectedHandler = handler;
        }

        public void SetConfirmedHandler(SignatureConfirmedHandler handler)
        {
            confirmedHandler = handler;
            // The confirm button is visible only while a handler is set, so the result is shown
            // again. A null handler hides the button.
            ShowGlobalResult();
        }

        public void SetDisclaimerHandler(SignatureDisclaimerHandler handler)
        {
            disclaimerHandler = handler;
            // The link shows while it can be clicked or has text. Clearing the handler while the
            // text is empty hides it.
            disclaimerLinkLabel.Visible = handler != null || !string.IsNullOrEmpty(disclaimerLinkLabel.Text);
        }

        public void SetSignatureDisclaimerHandler(SignatureDisclaimerHandler handler)
        {
            SetDisclaimerHandler(handler);
        }

        /// <summary>
        /// The disclaimer shown under the list (e.g. that an offline verification checks less).
        /// </summary>
        public void SetDisclaimer(string text)
        {
            disclaimerLinkLabel.Text = text ?? string.Empty;
            // This keeps the same rule as SetDisclaimerHandler, so the two setters can be called
            // in either order.
            disclaimerLinkLabel.Visible = !string.IsNullOrEmpty(text) || disclaimerHandler != null;
        }

        /// <summary>
        /// The user confirmed the action of a KB result: the dialog waits, its controls disabled,
        /// until the document is processed again (EnableControls, or the dialog is closed).
        /// </summary>
        public void ConfirmKbValidation()
        {
            Logger.Log("SignatureDialog: KB action confirmed (" + GlobalValidationResult?.Name + ")", Logger.Verbosity.Normal);
            // Nothing in this class enables the controls again. They stay disabled until
            // EnableControls is called.
            SetControlsEnabled(false);
        }

        public void EnableControls()
        {
            SetControlsEnabled(true);
        }

        private void SetControlsEnabled(bool enabled)
        {
            UseWaitCursor = !enabled;
            signaturesListView.Enabled = enabled;
            confirmButton.Enabled = enabled;
            disclaimerLinkLabel.Enabled = enabled;
            closeButton.Enabled = enabled;
        }

        private void FillList()
        {
            // The number of seals decides the wording of the title.
            int sealCount = signatures.Count(s => s.IsSeal());
            Text = GetTitle(signatures.Count, sealCount);
            signaturesListView.Items.Clear();
            foreach (DocumentSignature signature in signatures)
            {
                DocumentSignature.eTimeSource source;
                ListViewItem item = new ListViewItem(signature.SignerCN ?? string.Empty);
                // The time uses the short "g" form in the app's culture. Its source is shown only
                // in the details.
                item.SubItems.Add(signature.GetTimeToDisplayAndSource(out source).ToString("g", LocaleSettings.Culture));
                item.SubItems.Add(GetSignatureTypeText(signature));
                // Without validation, no status colour or tooltip is set.
                if (validateSignatures)
                {
                    item.ForeColor = signature.GetValidityColor();
                    item.ToolTipText = signature.ValidationResult?.Name ?? signature.ValidityStatusString;
                }
                // The Tag holds the signature so the selection and certificate handlers can get it
                // back.
                item.Tag = signature;
                signaturesListView.Items.Add(item);
            }
            // The details stay empty until a signature is selected.
            detailsListView.Items.Clear();
        }

        /// <summary>
        /// The first signature (the newest with expandLastSignature) is selected when the dialog
        /// opens, after the caller has set its handlers.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (signaturesListView.Items.Count > 0)
            {
                // Selecting here rather than in the constructor lets the selection event reach a
                // handler set after Create. With 3 items and expandLastSignature, item 2 is
                // selected.
                int index = expandLastSignature ? signaturesListView.Items.Count - 1 : 0;
                signaturesListView.Items[index].Selected = true;
                signaturesListView.EnsureVisible(index);
            }
        }

        private static string GetTitle(int count, int sealCount)
        {
            if (count == 0)
                return ErrorMessages2.Signatures_Title_NotFound;
            // With one item, mixed cannot be true. 2 to 4 items take the Few forms and 5 or more
            // the Many forms, each formatted with the count. For example, 3 signatures of which 1
            // is a seal give FewSignaturesOrSeals with 3.
            bool allSeals = sealCount == count;
            bool mixed = sealCount > 0 && !allSeals;
            if (count == 1)
                return allSeals ? ErrorMessages2.Signatures_Title_OneSeal : ErrorMessages2.Signatures_Title_OneSignature;
            if (count < 5)
                return string.Format(mixed ? ErrorMessages2.Signatures_Title_FewSignaturesOrSeals : allSeals ? ErrorMessages2.Signatures_Title_FewSeals : ErrorMessages2.Signatures_Title_FewSignatures, count);
            return string.Format(mixed ? ErrorMessages2.Signatures_Title_ManySignaturesOrSeals : allSeals ? ErrorMessages2.Signatures_Title_ManySeals : ErrorMessages2.Signatures_Title_ManySignatures, count);
        }

        private static string GetSignatureTypeText(DocumentSignature signature)
        {
            switch (signature.SigType)
            {
                case DocumentSignature.PDFSigType.TimeStamp:
                    return ErrorMessages2.SignaturesDlg_TimeStamp;
                case DocumentSignature.PDFSigType.Seal:
                    return ErrorMessages2.SignaturesDlg_Seal;
                case DocumentSignature.PDFSigType.SealWithTS:
                    return ErrorMessages2.SignaturesDlg_SealWithTS;
                case DocumentSignature.PDFSigType.SigTS:
                    return ErrorMessages2.SignaturesDlg_SignatureWithTS;
                // Types not listed fall back to seal or signature according to IsSeal.
                default:
                    return signature.IsSeal() ? ErrorMessages2.SignaturesDlg_Seal : ErrorMessages2.SignaturesDlg_Signature;
            }
        }

        private void ShowGlobalResult()
        {
            ValidationResult result = GlobalValidationResult;
            string text;
            // The custom check comes before any status check, because a custom result shows the
            // perform-action text whatever its status. A null result counts as indeterminate.
            if (result is DocumentNotSignedValidationResult)
                text = ErrorMessages2.Signature_TotalStatus_NotSigned;
            else if (result is CustomValidationResult)
                text = ErrorMessages2.Signature_TotalStatus_Indeterminate_PerformAction;
            else if (result == null || result.Status == ValidationResult.eStatus.Indeterminate)
                text = ErrorMessages2.Signature_TotalStatus_Indeterminate;
            else if (result.Status == ValidationResult.eStatus.Valid)
                text = ErrorMessages2.Signature_TotalStatus_Valid;
            else
                text = ErrorMessages2.Signature_TotalStatus_Invalid;
            globalStatusLabel.Text = text;
            globalStatusLabel.ForeColor = DocumentSignature.GetColorForSignatureStatus(result?.Status ?? ValidationResult.eStatus.Indeterminate);

            // The result's button (e.g. the KB action) is offered when somebody handles it.
            confirmButton.Visible = confirmedHandler != null && !string.IsNullOrEmpty(result?.ButtonText);
            // The text is set even while the button is hidden.
            confirmButton.Text = result?.ButtonText ?? string.Empty;
        }

        private void OnSelectedSignatureChanged(object sender, EventArgs e)
        {
            // The list allows one selection at most, so the count is 0 or 1. A cleared selection
            // passes null to ShowDetails and to the handler, so handlers must accept null.
            DocumentSignature signature = signaturesListView.SelectedItems.Count == 1 ? signaturesListView.SelectedItems[0].Tag as DocumentSignature : null;
            ShowDetails(signature);
            selectedHandler?.Invoke(signature);
        }

        private void ShowDetails(DocumentSignature signature)
        {
            detailsListView.Items.Clear();
            if (signature == null)
                return;
            DocumentSignature.eTimeSource source;
            DateTimeOffset time = signature.GetTimeToDisplayAndSource(out source);
            // The full "F" date and time, followed by where the time came from: the timestamp or
            // the computer clock.
            AddDetail(ErrorMessages2.SignaturesDlg_Key_SigningTime, time.ToString("F", LocaleSettings.Culture) + " ("
                + (source == DocumentSignature.eTimeSource.TimeStamp ? ErrorMessages2.SignaturesDlg_SignatureTimeSource_TimeStamp : ErrorMessages2.SignaturesDlg_SignatureTimeSource_ComputerClock) + ")");
            // The localized eIDAS type is preferred. When it is null, the list's type text is
            // used.
            AddDetail(ErrorMessages2.SignaturesDlg_Key_SignatureType, DocumentSignature.GetLocalizedEIDASType(signature.eIDASType) ?? GetSignatureTypeText(signature));
            AddDetail(ErrorMessages2.SignaturesDlg_Key_CertificateType, DocumentSignature.GetLocalizedCertType(signature.CertType, signature.IsSeal(), signature.IsOnQSCDevice));
            // With neither on a QSCD nor compliant, the value is null and AddDetail drops the row.
            AddDetail(ErrorMessages2.SignaturesDlg_Key_QCSD, signature.IsOnQSCDevice ? ErrorMessages2.SignaturesDlg_QSCD : signature.IsQSCCompliant ? ErrorMessages2.SignaturesDlg_QSCD_Compliant : null);
            // Organization "A" with an empty OrgUnit gives "A". Both empty gives "", and the row
            // is skipped.
            AddDetail(ErrorMessages2.SignaturesDlg_Key_Organization, JoinNonEmpty(signature.Organization, signature.OrgUnit));
            AddDetail(ErrorMessages2.SignaturesDlg_Key_SerialNumber, signature.SerialNo);
            AddDetail(ErrorMessages2.SignaturesDlg_Key_Reason, signature.Reason);
            AddDetail(ErrorMessages2.SignaturesDlg_Key_Location, signature.Location);
            string mpsv;
            if (signature.TryGetOtherData(DocumentSignature.OtherDataKeys.MPSV_IK, out mpsv))
                AddDetail(ErrorMessages2.SignaturesDlg_Key_MPSV, mpsv);
            if (signature.HasFurtherChanges)
                AddDetail(ErrorMessages2.SignaturesDlg_Key_FurtherChanges, ErrorMessages2.Warning_SignatureBreach);
            // The issuer's label is its format string with an empty argument, trimmed.
            AddDetail(string.Format(ErrorMessages2.SignaturesDlg_Issuer, string.Empty).Trim(), signature.IssuerCN);
            if (validateSignatures)
                AddDetail(ErrorMessages2.LTV_VerificationResult, signature.ValidationResult?.Name ?? signature.ValidityStatusString);
            certificateButton.Enabled = signature.X509 != null && signature.X509.Length > 0;
        }

        private void AddDetail(string key, string value)
        {
            // Empty values add no row, so only known fields are listed.
            if (string.IsNullOrEmpty(value))
                return;
            ListViewItem item = new ListViewItem(key ?? string.Empty);
            item.SubItems.Add(value);
            detailsListView.Items.Add(item);
        }

        private static string JoinNonEmpty(params string[] parts)
        {
            return string.Join(", ", parts.Where(p => !string.IsNullOrEmpty(p)));
        }

        /// <summary>
        /// Shows the signing certificate of the selected signature in the certificate details
        /// window.
        /// </summary>
        private void OnCertificateClick(object sender, EventArgs e)
        {
            // The selection is read again instead of relying on the button state.
            DocumentSignature signature = signaturesListView.SelectedItems.Count == 1 ? signaturesListView.SelectedItems[0].Tag as DocumentSignature : null;
            if (signature?.X509 == null || signature.X509.Length == 0)
                return;
            try
            {
                SBX509.TElX509Certificate certificate = new SBX509.TElX509Certificate();
                // A failure to load or show the certificate is logged and reported, and this
                // dialog stays open.
                certificate.LoadFromBuffer(signature.X509);
                using (CertDetailsDlg dialog = new CertDetailsDlg(certificate))
                {
                    dialog.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("SignatureDialog: the certificate cannot be shown: " + ex.Message, Logger.Verbosity.Normal);
                Util.ShowMessage(this, ex.Message, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void OnConfirmClick(object sender, EventArgs e)
        {
            confirmedHandler?.Invoke(this);
        }

        private void OnDisclaimerClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            disclaimerHandler?.Invoke(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout: the details list stretches with the form, the disclaimer and the button row stay
        /// anchored to the bottom, and the minimum size is 480 by 360.
        /// </summary>
        private void InitializeComponent()
        {
            globalStatusLabel = new Label();
            signaturesListView = new ListView();
            detailsListView = new ListView();
            disclaimerLinkLabel = new LinkLabel();
            certificateButton = new Button();
            confirmButton = new Button();
            closeButton = new Button();
            SuspendLayout();

            globalStatusLabel.Font = new Font(Font, FontStyle.Bold);
            globalStatusLabel.Location = new Point(12, 9);
            globalStatusLabel.Size = new Size(600, 22);
            globalStatusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            globalStatusLabel.Name = "globalStatusLabel";

            signaturesListView.View = View.Details;
            signaturesListView.FullRowSelect = true;
            signaturesListView.MultiSelect = false;
            signaturesListView.HideSelection = false;
            signaturesListView.ShowItemToolTips = true;
            signaturesListView.Columns.Add(ErrorMessages2.Signature_Text_SignedBy, 250);
            signaturesListView.Columns.Add(ErrorMessages2.SignaturesDlg_Key_SigningTime, 160);
            signaturesListView.Columns.Add(ErrorMessages2.SignaturesDlg_Key_SignatureType, 170);
            signaturesListView.Location = new Point(12, 36);
            signaturesListView.Size = new Size(600, 150);
            signaturesListView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            signaturesListView.Name = "signaturesListView";
            signaturesListView.SelectedIndexChanged += OnSelectedSignatureChanged;

            detailsListView.View = View.Details;
            detailsListView.HeaderStyle = ColumnHeaderStyle.None;
            detailsListView.FullRowSelect = true;
            detailsListView.Columns.Add(string.Empty, 200);
            detailsListView.Columns.Add(string.Empty, 380);
            detailsListView.Location = new Point(12, 194);
            detailsListView.Size = new Size(600, 190);
            detailsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            detailsListView.Name = "detailsListView";

            disclaimerLinkLabel.Location = new Point(12, 390);
            disclaimerLinkLabel.Size = new Size(600, 20);
            disclaimerLinkLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            disclaimerLinkLabel.Name = "disclaimerLinkLabel";
            disclaimerLinkLabel.Visible = false;
            disclaimerLinkLabel.LinkClicked += OnDisclaimerClick;

            certificateButton.Location = new Point(12, 416);
            certificateButton.Size = new Size(110, 25);
            certificateButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            certificateButton.Name = "certificateButton";
            certificateButton.Text = ErrorMessages2.SigningProfile_Info_Certificate;
            certificateButton.Enabled = false;
            certificateButton.Click += OnCertificateClick;

            confirmButton.Location = new Point(322, 416);
            confirmButton.Size = new Size(194, 25);
            confirmButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            confirmButton.Name = "confirmButton";
            confirmButton.Visible = false;
            confirmButton.Click += OnConfirmClick;

            closeButton.DialogResult = DialogResult.Cancel;
            closeButton.Location = new Point(522, 416);
            closeButton.Size = new Size(90, 25);
            closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            closeButton.Name = "closeButton";
            closeButton.Text = QuameLor.Core.Properties.Resources.BtnClose;

            CancelButton = closeButton;
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(624, 453);
            MinimumSize = new Size(480, 360);
            Controls.Add(globalStatusLabel);
            Controls.Add(signaturesListView);
            Controls.Add(detailsListView);
            Controls.Add(disclaimerLinkLabel);
            Controls.Add(certificateButton);
            Controls.Add(confirmButton);
            Controls.Add(closeButton);
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "SignatureDialog";
            ResumeLayout(false);
        }

        private IContainer components = null;
        private Label globalStatusLabel;
        private ListView signaturesListView;
        private ListView detailsListView;
        private LinkLabel disclaimerLinkLabel;
        private Button certificateButton;
        private Button confirmButton;
        private Button closeButton;
    }
}
