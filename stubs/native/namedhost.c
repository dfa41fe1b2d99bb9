/*
 * Stand-in helper for the restore tool UpDateIPSW.exe: RepairIOSDevice finds the running tool by its
 * process name ("updateipsw"), and Mono names a process after /proc/<pid>/exe, which is "mono-sgen"
 * for `mono X.exe`. This small host is built as <dir>/UpDateIPSW.exe (an ELF file that Mono's
 * Process.Start runs directly) and runs the managed stand-in <dir>/UpDateIPSW.Worker.exe inside
 * its own process through the embedded Mono runtime, so the process carries the host's name.
 */
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <mono/jit/jit.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/mono-config.h>

int main(int argc, char **argv)
{
	char path[4096];
	ssize_t n = readlink("/proc/self/exe", path, sizeof(path) - 16);
	MonoDomain *domain;
	MonoAssembly *assembly;
	int rc;
	if (n <= 0)
		return 2;
	path[n] = 0;
	if (n > 4 && strcmp(path + n - 4, ".exe") == 0)
		path[n - 4] = 0;
	strcat(path, ".Worker.exe");
	mono_config_parse(NULL);
	domain = mono_jit_init(path);
	assembly = mono_domain_assembly_open(domain, path);
	if (assembly == NULL) {
		fprintf(stderr, "cannot load %s\n", path);
		return 2;
	}
	argv[0] = path;
	rc = mono_jit_exec(domain, assembly, argc, argv);
	mono_jit_cleanup(domain);
	return rc;
}
