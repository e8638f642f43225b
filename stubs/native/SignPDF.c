/* Stand-in for the native SignPDF.dll that Dalvavia.SignPDF (006_Dalvavia/src/SignPDF.cs) calls.
 * Under Mono, Dalvavia.SignPDF.dll.config maps SignPDF.dll to this library, libSignPDF.so. It exports
 * the functions the callers reach and hands each call, with its arguments unchanged, to the managed
 * stand-in (stubs/SignPDF, SignPDF.StandIn.dll beside this library), which does the PDF and CMS work
 * in the same Mono process. The managed side gives back a table of function pointers once; it is
 * reached through Mono's embedding API, resolved in the running process. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))
#define ERR_LOAD 9

typedef void *(*mono_domain_get_fn)(void);
typedef void *(*mono_thread_attach_fn)(void *);
typedef void *(*mono_domain_assembly_open_fn)(void *, const char *);
typedef void *(*mono_assembly_get_image_fn)(void *);
typedef void *(*mono_class_from_name_fn)(void *, const char *, const char *);
typedef void *(*mono_class_get_method_from_name_fn)(void *, const char *, int);
typedef void *(*mono_runtime_invoke_fn)(void *, void *, void **, void **);
typedef void *(*mono_object_unbox_fn)(void *);

/* Order of the table the managed Exports.Table() returns. */
enum { F_SetDebugLog, F_LogOpenSSLVersion, F_Open, F_OpenMem, F_PrepareSignature, F_BuildSignature,
       F_FinalizeSignature, F_Process, F_GetLastError, F_Save, F_SaveMem, F_Close, F_SetGlobalProp, F_COUNT };

static void **table;
static pthread_once_t once = PTHREAD_ONCE_INIT;

static void load(void)
{
    mono_domain_get_fn domain_get = (mono_domain_get_fn)dlsym(RTLD_DEFAULT, "mono_domain_get");
    mono_thread_attach_fn thread_attach = (mono_thread_attach_fn)dlsym(RTLD_DEFAULT, "mono_thread_attach");
    mono_domain_assembly_open_fn assembly_open = (mono_domain_assembly_open_fn)dlsym(RTLD_DEFAULT, "mono_domain_assembly_open");
    mono_assembly_get_image_fn get_image = (mono_assembly_get_image_fn)dlsym(RTLD_DEFAULT, "mono_assembly_get_image");
    mono_class_from_name_fn class_from_name = (mono_class_from_name_fn)dlsym(RTLD_DEFAULT, "mono_class_from_name");
    mono_class_get_method_from_name_fn method_from_name = (mono_class_get_method_from_name_fn)dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
    mono_runtime_invoke_fn runtime_invoke = (mono_runtime_invoke_fn)dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
    mono_object_unbox_fn object_unbox = (mono_object_unbox_fn)dlsym(RTLD_DEFAULT, "mono_object_unbox");
    if (!domain_get || !thread_attach || !assembly_open || !get_image || !class_from_name || !method_from_name || !runtime_invoke || !object_unbox)
        return;

    /* The managed stand-in lies beside this library. */
    Dl_info info;
    if (!dladdr((void *)load, &info) || !info.dli_fname)
        return;
    const char *slash = strrchr(info.dli_fname, '/');
    size_t dir = slash ? (size_t)(slash - info.dli_fname + 1) : 0;
    static const char name[] = "SignPDF.StandIn.dll";
    char *path = malloc(dir + sizeof name);
    if (!path)
        return;
    memcpy(path, info.dli_fname, dir);
    memcpy(path + dir, name, sizeof name);

    void *domain = domain_get();
    thread_attach(domain);
    void *assembly = assembly_open(domain, path);
    free(path);
    if (!assembly)
        return;
    void *klass = class_from_name(get_image(assembly), "SignPDFStandIn", "Exports");
    void *method = klass ? method_from_name(klass, "Table", 0) : NULL;
    if (!method)
        return;
    void *exc = NULL;
    void *result = runtime_invoke(method, NULL, NULL, &exc);
    if (result && !exc)
        table = *(void ***)object_unbox(result);
}

static void *fn(int index)
{
    pthread_once(&once, load);
    return table ? table[index] : NULL;
}

/* Copies text into memory the caller releases with PdfFree. */
static char *dup_text(const char *text)
{
    char *copy = malloc(strlen(text) + 1);
    if (copy)
        strcpy(copy, text);
    return copy;
}

EXPORT void PdfSetDebugLog(const char *path)
{
    void (*f)(const char *) = fn(F_SetDebugLog);
    if (f) f(path);
}

EXPORT void PdfLogOpenSSLVersion(void)
{
    void (*f)(void) = fn(F_LogOpenSSLVersion);
    if (f) f();
}

EXPORT int PdfOpen(const char *path, void **pdf, const uint16_t *password)
{
    int (*f)(const char *, void **, const uint16_t *) = fn(F_Open);
    if (pdf) *pdf = NULL;
    return f ? f(path, pdf, password) : 0;
}

EXPORT int PdfOpenMem(const uint8_t *data, uint32_t length, void **pdf, const uint16_t *password)
{
    int (*f)(const uint8_t *, uint32_t, void **, const uint16_t *) = fn(F_OpenMem);
    if (pdf) *pdf = NULL;
    return f ? f(data, length, pdf, password) : 0;
}

EXPORT int PdfPrepareSignature(void *pdf, void *sigInfo, void **tsRequest, uint32_t *tsRequestLen)
{
    int (*f)(void *, void *, void **, uint32_t *) = fn(F_PrepareSignature);
    if (tsRequest) *tsRequest = NULL;
    if (tsRequestLen) *tsRequestLen = 0;
    return f ? f(pdf, sigInfo, tsRequest, tsRequestLen) : ERR_LOAD;
}

EXPORT int PdfBuildSignature(void *pdf, void *sigInfo, const char *algorithm, const uint8_t *signature, uint32_t signatureLen,
                             const uint8_t *x509, uint32_t x509Len, void **tsRequest, uint32_t *tsRequestLen)
{
    int (*f)(void *, void *, const char *, const uint8_t *, uint32_t, const uint8_t *, uint32_t, void **, uint32_t *) = fn(F_BuildSignature);
    if (tsRequest) *tsRequest = NULL;
    if (tsRequestLen) *tsRequestLen = 0;
    return f ? f(pdf, sigInfo, algorithm, signature, signatureLen, x509, x509Len, tsRequest, tsRequestLen) : ERR_LOAD;
}

EXPORT int PdfFinalizeSignature(void *pdf, const uint8_t *timeStamp, uint32_t timeStampLen)
{
    int (*f)(void *, const uint8_t *, uint32_t) = fn(F_FinalizeSignature);
    return f ? f(pdf, timeStamp, timeStampLen) : 0;
}

EXPORT int PdfProcess(void *pdf, const uint16_t *command, const uint16_t *param1, const uint16_t *param2, char **result)
{
    int (*f)(void *, const uint16_t *, const uint16_t *, const uint16_t *, char **) = fn(F_Process);
    if (result) *result = NULL;
    return f ? f(pdf, command, param1, param2, result) : 0;
}

EXPORT int PdfGetLastError(void *pdf, char **error)
{
    int (*f)(void *, char **) = fn(F_GetLastError);
    if (f)
        return f(pdf, error);
    if (error) *error = dup_text("The managed SignPDF stand-in (SignPDF.StandIn.dll) could not be loaded");
    return ERR_LOAD;
}

EXPORT int PdfSave(void *pdf, const char *path)
{
    int (*f)(void *, const char *) = fn(F_Save);
    return f ? f(pdf, path) : 0;
}

EXPORT int PdfSaveMem(void *pdf, uint8_t *data, uint32_t *length)
{
    int (*f)(void *, uint8_t *, uint32_t *) = fn(F_SaveMem);
    if (!f && length) *length = 0;
    return f ? f(pdf, data, length) : 0;
}

EXPORT void PdfClose(void *pdf)
{
    void (*f)(void *) = fn(F_Close);
    if (f) f(pdf);
}

/* Everything handed out (requests, results, error texts) is allocated with malloc. */
EXPORT void PdfFree(void *ptr)
{
    free(ptr);
}

EXPORT int PdfSetGlobalProp(const char *name, const char *value)
{
    int (*f)(const char *, const char *) = fn(F_SetGlobalProp);
    return f ? f(name, value) : 0;
}
