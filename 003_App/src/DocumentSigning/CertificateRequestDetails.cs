/*
 * Holds a person's name, email and certificate type, fixed at construction, plus a subject, a
 * target and a stage-change callback that callers set later.
 */
using System;

using QuameLor.Core.PS;
using QuameLor.PS.Targets;

namespace DocumentSigning
{
	public class CertificateRequestDetails 
	{
		public string PersonName {get; private set;}
		public string Email {get; private set;}
		public PSPendingRequest.CertificateType CertType {get; private set;}
		
		public string Subject;
		public PSCertTarget Target;
		
		public Action<PSCertRequestStage> StageChanged; 

		public CertificateRequestDetails(string personName, string email, PSPendingRequest.CertificateType type)
		{
			PersonName = personName;
			Email = email;
			CertType = type;
		}
	}
}
