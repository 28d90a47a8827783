/* Stand-in for the JAWS API library jfwapi.dll, written from its callers (CSintetizer and
   003's frmPrincipal): both declare the strings with the default (ANSI) marshalling, which Mono
   on Linux passes as UTF-8. It prints what it is asked. */
#include <stdio.h>

int JFWSayString(const char *text, int interrupt)
{
    printf("[JAWS] dice%s: %s\n", interrupt ? " (interrumpe)" : "", text ? text : "");
    fflush(stdout);
    return 1;
}
