/* Stand-in for user32.dll under Mono (mapped by <dllmap> in the exe's .config): the functions the
   code calls on its paths. */
#include <stdint.h>

/* BOOL SetProcessDPIAware(void). An X11 process is never scaled by the system on its behalf, so it
   is DPI-aware already; the call succeeds. */
int32_t SetProcessDPIAware(void)
{
    return 1;
}
