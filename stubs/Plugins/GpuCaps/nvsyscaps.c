/* Stand-in for the native GPU-vendor caps library "nvsyscaps" that the game's nvsyscaps class calls
   through DllImport: it answers as a machine without that vendor's chip. Build it as a shared library
   next to the game (Linux: cc -shared -fPIC -o libnvsyscaps.so nvsyscaps.c). */

/* The caps are read; -1 would mean they could not be. */
int nv_init_syscaps(void) { return 0; }

/* -1: not that vendor's system-on-chip (the game's Nv_TegraSocFamily.TEGRA_SOC_NOTNV). */
int nv_get_soc_family(void) { return -1; }

/* -1: not that vendor's GPU (the game's Nv_TegraGpuFamily.TEGRA_GPU_NOTNV). */
int nv_get_gpu_family(void) { return -1; }
