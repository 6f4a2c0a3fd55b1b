/*
 * Stand-in for \Firmware\SecureFWUpdaterUtility.dll, the library that reads the tuner device's
 * firmware version, which these machines lack. The device's version is the text
 * "major.minor.build" in firmware.txt in the current directory (0.0.0 when there is none);
 * the firmware updater's stand-in writes it.
 */
#include <stdio.h>

static unsigned int version[3];

int InitUtility(void)
{
	FILE *f = fopen("firmware.txt", "r");
	version[0] = version[1] = version[2] = 0;
	if (f != NULL) {
		if (fscanf(f, "%u.%u.%u", &version[0], &version[1], &version[2]) != 3)
			version[0] = version[1] = version[2] = 0;
		fclose(f);
	}
	return 1;
}

int CheckCurVersion(unsigned int major, unsigned int minor, unsigned int build)
{
	return version[0] == major && version[1] == minor && version[2] == build;
}

void Dispose(void)
{
}
