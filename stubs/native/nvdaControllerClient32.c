/* Stand-in for the NVDA controller client library nvdaControllerClient32.dll, written from its
   caller CSintetizer. speakText gets UTF-16LE text ending in a zero unit and prints it as UTF-8.
   testIfRunning answers 0 (running) only when NVDA_STUB_RUNNING=1 is in the environment. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static void put_utf8(unsigned long c)
{
    if (c < 0x80) putchar((int)c);
    else if (c < 0x800) { putchar(0xC0 | (c >> 6)); putchar(0x80 | (c & 0x3F)); }
    else if (c < 0x10000) { putchar(0xE0 | (c >> 12)); putchar(0x80 | ((c >> 6) & 0x3F)); putchar(0x80 | (c & 0x3F)); }
    else { putchar(0xF0 | (c >> 18)); putchar(0x80 | ((c >> 12) & 0x3F)); putchar(0x80 | ((c >> 6) & 0x3F)); putchar(0x80 | (c & 0x3F)); }
}

int nvdaController_speakText(const unsigned char *text)
{
    unsigned long c, lo;
    printf("[NVDA] dice: ");
    while (text && (c = text[0] | (text[1] << 8)) != 0)
    {
        text += 2;
        lo = text[0] | (text[1] << 8);
        if (c >= 0xD800 && c < 0xDC00 && lo >= 0xDC00 && lo < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (lo - 0xDC00);
            text += 2;
        }
        put_utf8(c);
    }
    putchar('\n');
    fflush(stdout);
    return 0;
}

int nvdaController_cancelSpeech(void)
{
    printf("[NVDA] silencio\n");
    fflush(stdout);
    return 0;
}

int nvdaController_testIfRunning(void)
{
    const char *v = getenv("NVDA_STUB_RUNNING");
    return (v && strcmp(v, "1") == 0) ? 0 : 1753;
}
