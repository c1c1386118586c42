/* Stand-in for the two kernel32.dll calls that Collector makes, GlobalMemoryStatusEx and GetSystemTimes,
   reading Linux's /proc. Built as libkernel32.so beside ValvoMex.exe, whose config maps kernel32.dll to it. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

typedef struct { uint32_t length, load; uint64_t total, available, totalPage, availablePage, totalVirtual, availableVirtual, extended; } MEMORY;

int GlobalMemoryStatusEx(MEMORY *m)
{
    char line[256], key[64]; unsigned long long kb; int found = 0;
    FILE *f = fopen("/proc/meminfo", "r");
    if (!f) return 0;
    while (fgets(line, sizeof line, f))
        if (sscanf(line, "%63s %llu", key, &kb) == 2) {
            if (!strcmp(key, "MemTotal:")) { m->total = kb * 1024; found |= 1; }
            else if (!strcmp(key, "MemAvailable:")) { m->available = kb * 1024; found |= 2; }
        }
    fclose(f);
    return found == 3;
}

/* Times in 100 ns units, as Windows counts them; Windows counts idle time inside kernel time. */
int GetSystemTimes(int64_t *idle, int64_t *kernel, int64_t *user)
{
    unsigned long long u, n, s, i, w, irq, soft; int ok;
    FILE *f = fopen("/proc/stat", "r");
    if (!f) return 0;
    ok = fscanf(f, "cpu %llu %llu %llu %llu %llu %llu %llu", &u, &n, &s, &i, &w, &irq, &soft) == 7;
    fclose(f);
    if (!ok) return 0;
    int64_t unit = 10000000 / sysconf(_SC_CLK_TCK);
    *idle = (i + w) * unit; *kernel = (s + irq + soft + i + w) * unit; *user = (u + n) * unit;
    return 1;
}
