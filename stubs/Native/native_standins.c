/*
 * Stand-in for two native calls that the game's scripts make through [DllImport], built into
 * one small shared library (libnative_standins.so); stubs/Plugins/NativeStandIns.cs points the
 * game assembly's "Kernel32.dll" and "__Internal" imports at it.
 *
 *  - GlobalMemoryStatusEx: the Windows Kernel32 call read by Phoenix.Utilities.MemoryManager.
 *    Reports this machine's memory from /proc/meminfo: physical memory is MemTotal and
 *    MemAvailable, the page file is the swap (SwapTotal, SwapFree), the virtual address space
 *    is the 47-bit user space of a 64-bit process less what this process maps (VmSize in
 *    /proc/self/status).
 *  - PosCloudActivate: the cloud-save plug-in's call ("__Internal", Phoenix.Ui.PosSaveGameCloud).
 *    Reports the cloud save folder named by the environment variable POS_CLOUD_SAVE_DIR,
 *    creating it when it is missing. With the variable unset or empty, or when the folder
 *    can't be made, it reports an empty path and answers false: cloud saving is off and the
 *    game saves into its local folder.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/types.h>

/* The layout MemoryManager declares: 64 bytes. */
typedef struct
{
	int32_t dwLength;
	int32_t dwMemoryLoad;
	int64_t ullTotalPhys;
	int64_t ullAvailPhys;
	int64_t ullTotalPageFile;
	int64_t ullAvailPageFile;
	int64_t ullTotalVirtual;
	int64_t ullAvailVirtual;
	int64_t ullAvailExtendedVirtual;
} MEMORYSTATUSEX;

/* User address space of a 64-bit process (47 bits), as a 64-bit Windows process has 128 TB. */
#define USER_ADDRESS_SPACE (((int64_t)1 << 47) - 4096)

/* Reads the "<key>: <n> kB" lines of a /proc file; each key found gets its value in bytes. */
static int read_kb_values(const char *path, const char **keys, int64_t *values, int count)
{
	FILE *file = fopen(path, "r");
	char line[256];
	int found = 0;
	if (file == NULL)
		return 0;
	while (fgets(line, sizeof line, file) != NULL)
	{
		for (int i = 0; i < count; i++)
		{
			size_t keyLength = strlen(keys[i]);
			if (strncmp(line, keys[i], keyLength) == 0 && line[keyLength] == ':')
			{
				values[i] = strtoll(line + keyLength + 1, NULL, 10) * 1024;
				found++;
			}
		}
	}
	fclose(file);
	return found;
}

int GlobalMemoryStatusEx(MEMORYSTATUSEX *status)
{
	const char *memKeys[] = { "MemTotal", "MemAvailable", "SwapTotal", "SwapFree" };
	int64_t mem[4] = { 0, 0, 0, 0 };
	const char *selfKeys[] = { "VmSize" };
	int64_t self[1] = { 0 };

	/* As Windows does, the call fails unless the caller set dwLength to the structure size. */
	if (status == NULL || status->dwLength != (int32_t)sizeof(MEMORYSTATUSEX))
		return 0;
	if (read_kb_values("/proc/meminfo", memKeys, mem, 4) < 2)
		return 0;
	read_kb_values("/proc/self/status", selfKeys, self, 1);

	status->ullTotalPhys = mem[0];
	status->ullAvailPhys = mem[1];
	status->ullTotalPageFile = mem[2];
	status->ullAvailPageFile = mem[3];
	status->ullTotalVirtual = USER_ADDRESS_SPACE;
	status->ullAvailVirtual = USER_ADDRESS_SPACE - self[0];
	status->ullAvailExtendedVirtual = 0;
	status->dwMemoryLoad = mem[0] > 0 ? (int32_t)(100 - mem[1] * 100 / mem[0]) : 0;
	return 1;
}

/* Makes the folder and its missing parents. */
static int make_folder(const char *path)
{
	char partial[4096];
	size_t length = strlen(path);
	if (length == 0 || length >= sizeof partial)
		return 0;
	for (size_t i = 1; i <= length; i++)
	{
		if (path[i] == '/' || path[i] == '\0')
		{
			memcpy(partial, path, i);
			partial[i] = '\0';
			if (mkdir(partial, 0777) != 0 && errno != EEXIST)
				return 0;
		}
	}
	struct stat info;
	return stat(path, &info) == 0 && S_ISDIR(info.st_mode);
}

int PosCloudActivate(char *builder, int maxCount)
{
	const char *folder = getenv("POS_CLOUD_SAVE_DIR");
	if (builder == NULL || maxCount <= 0)
		return 0;
	builder[0] = '\0';
	/* A path that doesn't fit the caller's buffer whole is of no use: reported as no cloud. */
	if (folder == NULL || folder[0] == '\0' || (int)strlen(folder) >= maxCount)
		return 0;
	if (!make_folder(folder))
		return 0;
	strcpy(builder, folder);
	return 1;
}
