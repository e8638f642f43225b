/* Stand-in for wtsapi32.dll under Mono (mapped by <dllmap> in the .config files): the functions the
   code calls on its paths. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <pwd.h>
#include <unistd.h>

#define WTS_USER_NAME 5

/* BOOL WTSQuerySessionInformationW(HANDLE hServer, DWORD SessionId, WTS_INFO_CLASS WTSInfoClass,
   LPWSTR *ppBuffer, DWORD *pBytesReturned). Only WTSUserName is answered: Mono reports session 0
   for every process, so the session's user is the account this process runs under. The buffer is a
   NUL-terminated UTF-16LE string allocated with malloc. */
int32_t WTSQuerySessionInformationW(void *hServer, uint32_t sessionId, int32_t infoClass,
                                    uint16_t **ppBuffer, uint32_t *pBytesReturned)
{
    (void)hServer;
    (void)sessionId;
    if (ppBuffer == NULL || pBytesReturned == NULL || infoClass != WTS_USER_NAME)
        return 0;
    struct passwd *pw = getpwuid(geteuid());
    if (pw == NULL || pw->pw_name == NULL)
        return 0;
    size_t len = strlen(pw->pw_name);
    uint16_t *buffer = malloc((len + 1) * sizeof(uint16_t));
    if (buffer == NULL)
        return 0;
    /* User names are ASCII (POSIX portable file name characters). */
    for (size_t i = 0; i < len; i++)
        buffer[i] = (unsigned char)pw->pw_name[i];
    buffer[len] = 0;
    *ppBuffer = buffer;
    *pBytesReturned = (uint32_t)((len + 1) * sizeof(uint16_t));
    return 1;
}
