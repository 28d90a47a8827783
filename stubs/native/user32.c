/* Stand-in for the two window-flashing calls of user32.dll, written from their caller
   CWindowFlicker: it prints what it is asked. */
#include <stdio.h>

typedef struct
{
    int cbSize;
    void *hwnd;
    int dwFlags;
    int uCount;
    int dwTimeout;
} FLASHWINFO;

int FlashWindow(void *hwnd, int invert)
{
    printf("[ventana] parpadea %p%s\n", hwnd, invert ? " (invierte)" : "");
    fflush(stdout);
    return 1;
}

int FlashWindowEx(FLASHWINFO *info)
{
    printf("[ventana] parpadea %p: flags %d, %d veces, cada %d ms\n", info->hwnd, info->dwFlags, info->uCount, info->dwTimeout);
    fflush(stdout);
    return 1;
}
