/* Stand-in for the window-flashing call of user32.dll, written from its caller
   CWindowFlicker: it prints what it is asked. */
#include <stdio.h>

int FlashWindow(void *hwnd, int invert)
{
    printf("[ventana] parpadea %p%s\n", hwnd, invert ? " (invierte)" : "");
    fflush(stdout);
    return 1;
}
