/* Stand-in for crypt32.dll under Mono (mapped by <dllmap> in QuameLor.Core.dll.config): the functions
   the code calls on its paths. */
#include <errno.h>
#include <stdint.h>

/* CRYPT_E_NOT_FOUND: the property is not set on the certificate context. */
#define CRYPT_E_NOT_FOUND 0x80092004u

/* BOOL CertGetCertificateContextProperty(PCCERT_CONTEXT pCertContext, DWORD dwPropId, void *pvData,
   DWORD *pcbData). Mono's certificates carry no CryptoAPI context: no property (key provider info,
   SHA-1 hash, ...) is ever attached to them, and their private keys live in Mono's own key store. So
   every property is reported as not set, as Windows reports a property a context lacks: FALSE, with
   CRYPT_E_NOT_FOUND as the last error (Mono reads it from errno) and *pcbData left unchanged. */
int32_t CertGetCertificateContextProperty(void *pCertContext, uint32_t dwPropId, void *pvData, uint32_t *pcbData)
{
    (void)pCertContext;
    (void)dwPropId;
    (void)pvData;
    (void)pcbData;
    errno = (int)CRYPT_E_NOT_FOUND;
    return 0;
}
