/*
 * Mutable holder for certificate renewal details passed between renewal steps. The constructor
 * sets the text, certificate, byte and target fields to null and the flags to false. It gives the
 * numeric fields negative starting values, and StageListener keeps its default of null.
 */
using System;
using SBX509;
using QuameLor.PS.Targets;

namespace QuameLor.Core.PS
{
  public class PSRenewalData
  {
    public string IssuedFor;
    public string ExpDateStr;
    public long ExpDays;
    public long ExpTimeStamp;
    public string IssuerCN;
    public string Email;
    public string SubjectDN;
    public string SubjectCN;
    public string IssuingCA;
    public string SerialNoHex;
    public int SerialNo;
    public int StatusCode;
    public TElX509Certificate ExpiringCertificate;
    public string Voucher;
    public bool Repeat;
    public bool AlreadyRenewed;
    public bool LongerValidity;
    public Action<PSCertRequestStage> StageListener;
    public byte[] CertRequestBytes;
    public PSCertTarget Target;
    public bool IsFromHSM;
    public string HSMID;

    public PSRenewalData()
    {
      this.IssuedFor = (string) null;
      this.ExpDateStr = (string) null;
      // ExpDays, ExpTimeStamp and SerialNo start at -1 rather than 0, so a real value of 0 can be
      // told apart from one never assigned.
      this.ExpDays = -1L;
      this.ExpTimeStamp = -1L;
      this.IssuerCN = (string) null;
      this.Email = (string) null;
      this.SubjectDN = (string) null;
      this.SubjectCN = (string) null;
      this.IssuingCA = (string) null;
      this.SerialNoHex = (string) null;
      this.SerialNo = -1;
      // StatusCode starts at -5, not 0, so it does not read as a zero status until it is set.
      this.StatusCode = -5;
      this.ExpiringCertificate = (TElX509Certificate) null;
      this.Voucher = (string) null;
      this.Repeat = false;
      this.AlreadyRenewed = false;
      this.Target = (PSCertTarget) null;
      this.CertRequestBytes = (byte[]) null;
      this.LongerValidity = false;
      this.IsFromHSM = false;
      this.HSMID = (string) null;
    }
  }
}
