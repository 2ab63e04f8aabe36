/* Stand-in for the card's error-text library PfbErr32.dll, which exists only for Windows and
 * the card. It gives the texts of the error codes that the stand-in PfbMan32.c sets in errno,
 * and its own name and revision. Built into PfbErr32.dll.so by stubs/Stubs.targets. */
#include <errno.h>
#include <string.h>

static const char *texts[] = {
    0,
    "bad card handle",
    "bad parameter",
    "no driver loaded",
    "nothing waiting",
    "no answer",
    "wait cancelled"
};

static int put_text(const char *text, char *buffer, unsigned size)
{
    if (strlen(text) >= size) {
        errno = 2;
        return 0;
    }
    strcpy(buffer, text);
    return 1;
}

int PFBE_CommandError(int code, char *buffer, unsigned size)
{
    if (code < 1 || code > 6) {
        errno = 2;
        return 0;
    }
    return put_text(texts[code], buffer, size);
}

int PFBE_Version(char *buffer, unsigned short *revision, unsigned size)
{
    *revision = 0x0100;
    return put_text("PfbErr32 stand-in", buffer, size);
}
