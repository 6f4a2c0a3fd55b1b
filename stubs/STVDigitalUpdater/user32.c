/*
 * Stand-in for Windows' user32.dll ExitWindowsEx: prints the flags it was asked for and accepts
 * the request. It does not shut anything down.
 */
#include <stdio.h>

int ExitWindowsEx(int flag, int reserved)
{
	printf("ExitWindowsEx %d\n", flag);
	fflush(stdout);
	return 1;
}
