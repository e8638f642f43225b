using System;
using System.Web.Services;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Web;
using System.Xml;

namespace QuameLor.Core.HSMService
{
    [GeneratedCode("System.Web.Services", "4.8.9032.0")]
    public delegate void CreateCertCompletedEventHandler(object sender, CreateCertCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.9032.0")]
    public delegate void CreateCertRequest2CompletedEventHandler(object sender, CreateCertRequest2CompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.9032.0")]
    public delegate void CreateOrganizationCompletedEventHandler(object sender, CreateOrganizationCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.9032.0")]
    public delegate void CreateRenewRequestCompletedEventHandler(object sender, CreateRenewRequestCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.9032.0")]
    public delegate void DecryptCompletedEventHandler(object sender, DecryptCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.9032.0")]
    public delegate void DeleteCertCompletedEventHandler(object sender, DeleteCertCompletedEventArgs e);

    [GeneratedCode("System.Xml", "4.8.9032.0"), Serializable, XmlType(Namespace = "http://signing-service.example/lansatro/")]
    public enum DocType
    {
        UNKNOWN,
        CMSPKCS7,
        CMSPKCS7Ext,
        PDF,
        XML,
        XML602FORM,
        XMLISDOC,
        ASiC_S_CAdES,
        ASiC_S_XAdES,
        ASiC_S_Tst,
        ASiC_E_CAdES_Tst,
        ASiC_E_XAdES,
        MS_WORD,
        MS_EXCEL,
        MS_PWR_PNT,
        ODF,
        EML,
        MSG,
        CERTIFICATE
    }

    [GeneratedCode("System.Web.Services", "4.8.9032.0")]
    public delegate void GetCertPropertyCompletedEventHandler(object sender, GetCertPropertyCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.9032.0")]
    public delegate void GetCertificateCompletedEventHandler(object sender, GetCertificateCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.9032.0")]
    public delegate void GetVersionInfoCompletedEventHandler(object sender, GetVersionInfoCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.9032.0")]
    public delegate void ImportCertCompletedEventHandler(object sender, ImportCertCompletedEventArgs e);
}
