/*
 * Stand-in for Windows' advapi32.dll token calls that enable the shutdown privilege: each one
 * succeeds and fills its out values. No privilege is changed.
 */
#include <stdint.h>

int OpenProcessToken(void *processHandle, int desiredAccess, void **tokenHandle)
{
	*tokenHandle = processHandle;
	return 1;
}

int LookupPrivilegeValue(const char *systemName, const char *name, int64_t *luid)
{
	*luid = 1;
	return name != 0;
}

int AdjustTokenPrivileges(void *tokenHandle, int disableAllPrivileges, void *newState, int bufferLength, void *previousState, void *returnLength)
{
	return 1;
}
