// Stand-in for the native SignPDF.dll (see Exports.cs): the encryption of a password-protected
// document. PDFsharp opens the document with the password and its standard security handler, which
// then holds the file key, encrypts and decrypts the strings and streams of the objects the
// incremental update reads and writes (RC4, AES-128, AES-256); its per-object methods are internal
// to PDFsharp 6.2.4 and are reached by reflection.
using System;
using System.IO;
using System.Reflection;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Security;

namespace SignPDFStandIn
{
    internal sealed class PdfCrypt
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly MethodInfo Enter = Method("EnterObject", typeof(PdfObjectID));
        private static readonly MethodInfo Leave = Method("LeaveObject");
        private static readonly MethodInfo EncryptString = Method("EncryptString", typeof(byte[]).MakeByRefType());
        private static readonly MethodInfo DecryptString = Method("DecryptString", typeof(byte[]).MakeByRefType());
        private static readonly MethodInfo EncryptStream = Method("EncryptStream", typeof(byte[]).MakeByRefType(), typeof(PdfDictionary));
        private static readonly MethodInfo DecryptStream = Method("DecryptStream", typeof(byte[]).MakeByRefType(), typeof(PdfDictionary));
        private static readonly MethodInfo PrepareForReading = Method("PrepareForReading");
        private static readonly MethodInfo ValidatePassword = Method("ValidatePassword", typeof(string));

        private static MethodInfo Method(string name, params Type[] parameters) => typeof(PdfStandardSecurityHandler).GetMethod(name, Members, null, parameters, null);

        /// <summary>Kept open: its security handler holds the key of the document.</summary>
        private readonly PdfDocument _document;

        private PdfCrypt(PdfDocument document)
        {
            _document = document;
        }

        /// <summary>The encryption of the document opened with password; PDFsharp's exception when the password does not open it.</summary>
        public static PdfCrypt Open(byte[] data, string password)
        {
            var document = PdfReader.Open(new MemoryStream(data), password ?? "", PdfDocumentOpenMode.Import);
            if (Enter == null || Leave == null || EncryptString == null || DecryptString == null || EncryptStream == null || DecryptStream == null
                || PrepareForReading == null || ValidatePassword == null)
                throw new StandInException(PdfSession.ERR_UNSUPP_ENCRYPT, "The PDF encryption is not available");
            // PDFsharp lets go of the key once the document is read; the handler takes it up again.
            PrepareForReading.Invoke(document.SecurityHandler, null);
            ValidatePassword.Invoke(document.SecurityHandler, new object[] { password ?? "" });
            return new PdfCrypt(document);
        }

        public byte[] String(PdfRef owner, byte[] data, bool encrypt) => Apply(owner, encrypt ? EncryptString : DecryptString, data, false);

        public byte[] Stream(PdfRef owner, byte[] data, bool encrypt) => Apply(owner, encrypt ? EncryptStream : DecryptStream, data, true);

        private byte[] Apply(PdfRef owner, MethodInfo method, byte[] data, bool stream)
        {
            PdfStandardSecurityHandler handler = _document.SecurityHandler;
            lock (this)
            {
                Enter.Invoke(handler, new object[] { new PdfObjectID(owner.Number, owner.Generation) });
                try
                {
                    object[] args = stream ? new object[] { data.Clone(), new PdfDictionary() } : new object[] { data.Clone() };
                    method.Invoke(handler, args);
                    return (byte[])args[0];
                }
                finally
                {
                    Leave.Invoke(handler, null);
                }
            }
        }

        /// <summary>The object with its strings (and, when asked, its stream data) encrypted or decrypted for the object owner.</summary>
        public object Apply(object obj, PdfRef owner, bool encrypt, bool streamData)
        {
            switch (obj)
            {
                case PdfString s:
                    return new PdfString(String(owner, s.Bytes, encrypt), s.Hex);
                case System.Collections.Generic.List<object> a:
                    return a.ConvertAll(item => Apply(item, owner, encrypt, streamData));
                case PdfDict d:
                    var copy = new PdfDict();
                    foreach (var e in d.Entries) copy[e.Key] = Apply(e.Value, owner, encrypt, streamData);
                    return copy;
                case PdfStream st:
                    return new PdfStream((PdfDict)Apply(st.Dict, owner, encrypt, streamData), streamData ? Stream(owner, st.Data, encrypt) : st.Data);
                default:
                    return obj;
            }
        }
    }
}
