/* Stand-in for shell32.dll under Mono (mapped by <dllmap> in QuameLor.Core.dll.config): the functions
   the code calls on its paths. */
#include <stdint.h>
#include <stddef.h>

/* HRESULT_FROM_WIN32(ERROR_FILE_NOT_FOUND). */
#define E_FILE_NOT_FOUND ((int32_t)0x80070002u)

/* HRESULT SHGetKnownFolderPath(REFKNOWNFOLDERID rfid, DWORD dwFlags, HANDLE hToken, PWSTR *ppszPath).
   The code asks for FOLDERID_LocalAppDataLow (the low-integrity folder of Internet Explorer's
   protected mode). A Linux user has no Windows known folders, so every folder is reported the way
   Windows reports a known folder that does not exist on the system: the error HRESULT and no path
   (*ppszPath NULL, nothing for the caller to free). */
int32_t SHGetKnownFolderPath(const void *rfid, uint32_t dwFlags, void *hToken, uint16_t **ppszPath)
{
    (void)rfid;
    (void)dwFlags;
    (void)hToken;
    if (ppszPath != NULL)
        *ppszPath = NULL;
    return E_FILE_NOT_FOUND;
}
