/*
 * Stand-in support shared by the native stand-ins in this folder (not a Windows library itself);
 * see common.h.
 */
#include "common.h"

#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <ftw.h>
#include <libgen.h>
#include <limits.h>
#include <spawn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/wait.h>
#include <unistd.h>
#include <pthread.h>
#include <time.h>

extern char **environ;

char *bstr_to_utf8(const uint16_t *b)
{
	size_t n = b ? ((const uint32_t *)b)[-1] / 2 : 0;
	char *out = malloc(n * 3 + 1), *o = out;
	for (size_t i = 0; i < n; i++) {
		uint32_t c = b[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && b[i + 1] >= 0xDC00 && b[i + 1] < 0xE000) {
			c = 0x10000 + ((c - 0xD800) << 10) + (b[i + 1] - 0xDC00);
			i++;
		}
		if (c < 0x80) {
			*o++ = (char)c;
		} else if (c < 0x800) {
			*o++ = (char)(0xC0 | (c >> 6));
			*o++ = (char)(0x80 | (c & 0x3F));
		} else if (c < 0x10000) {
			*o++ = (char)(0xE0 | (c >> 12));
			*o++ = (char)(0x80 | ((c >> 6) & 0x3F));
			*o++ = (char)(0x80 | (c & 0x3F));
		} else {
			*o++ = (char)(0xF0 | (c >> 18));
			*o++ = (char)(0x80 | ((c >> 12) & 0x3F));
			*o++ = (char)(0x80 | ((c >> 6) & 0x3F));
			*o++ = (char)(0x80 | (c & 0x3F));
		}
	}
	*o = 0;
	return out;
}

BSTR utf8_to_bstr(const char *s)
{
	const unsigned char *p = (const unsigned char *)(s ? s : "");
	size_t len = strlen((const char *)p);
	uint32_t *block = malloc(4 + (len + 1) * 2 * sizeof(uint16_t));
	uint16_t *out = (uint16_t *)(block + 1);
	size_t n = 0;
	while (*p) {
		uint32_t c = *p++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		if (more)
			c &= 0x3F >> more;
		while (more-- && (*p & 0xC0) == 0x80)
			c = (c << 6) | (*p++ & 0x3F);
		if (c >= 0x10000) {
			c -= 0x10000;
			out[n++] = (uint16_t)(0xD800 + (c >> 10));
			out[n++] = (uint16_t)(0xDC00 + (c & 0x3FF));
		} else {
			out[n++] = (uint16_t)c;
		}
	}
	out[n] = 0;
	block[0] = (uint32_t)(n * 2);
	return out;
}

char *path_join(const char *a, const char *b)
{
	char *r;
	if (asprintf(&r, "%s/%s", a, b) < 0)
		return NULL;
	return r;
}

int make_dirs(const char *path)
{
	char *p = strdup(path);
	for (char *s = p + 1; *s; s++) {
		if (*s == '/') {
			*s = 0;
			mkdir(p, 0755);
			*s = '/';
		}
	}
	int r = mkdir(p, 0755) == 0 || errno == EEXIST ? 0 : -1;
	free(p);
	return r;
}

char *library_dir(void)
{
	Dl_info info;
	char buf[PATH_MAX];
	if (dladdr((void *)library_dir, &info) && info.dli_fname && realpath(info.dli_fname, buf))
		return strdup(dirname(buf));
	return strdup(".");
}

char *program_dir(void)
{
	/* The program is the first .exe on mono's command line. */
	char buf[8192], real[PATH_MAX];
	int fd = open("/proc/self/cmdline", O_RDONLY);
	ssize_t n = fd >= 0 ? read(fd, buf, sizeof buf - 1) : -1;
	if (fd >= 0)
		close(fd);
	for (ssize_t i = 0; n > 0 && i < n; i += strlen(buf + i) + 1) {
		buf[n] = 0;
		size_t l = strlen(buf + i);
		if (l > 4 && strcasecmp(buf + i + l - 4, ".exe") == 0 && realpath(buf + i, real))
			return strdup(dirname(real));
	}
	return library_dir();
}

char *home_dir(void)
{
	const char *h = getenv("WELRETIX_HOME");
	char *d;
	if (h && *h) {
		d = strdup(h);
	} else {
		const char *u = getenv("HOME");
		d = path_join(u && *u ? u : "/tmp", "WelreTix");
	}
	make_dirs(d);
	return d;
}

char *setting_dir(const char *env, const char *base, const char *sub)
{
	const char *v = getenv(env);
	if (v && *v)
		return strdup(v);
	return path_join(base, sub);
}

char *read_file(const char *path)
{
	FILE *f = fopen(path, "rb");
	if (!f)
		return NULL;
	size_t cap = 4096, len = 0, r;
	char *buf = malloc(cap + 1);
	while ((r = fread(buf + len, 1, cap - len, f)) > 0) {
		len += r;
		if (len == cap)
			buf = realloc(buf, (cap *= 2) + 1);
	}
	fclose(f);
	buf[len] = 0;
	return buf;
}

int write_file(const char *path, const char *text, int append)
{
	FILE *f = fopen(path, append ? "ab" : "wb");
	if (!f)
		return -1;
	size_t len = strlen(text);
	int ok = fwrite(text, 1, len, f) == len;
	return (fclose(f) == 0 && ok) ? 0 : -1;
}

int copy_file(const char *from, const char *to)
{
	FILE *in = fopen(from, "rb");
	if (!in)
		return -1;
	FILE *out = fopen(to, "wb");
	if (!out) {
		fclose(in);
		return -1;
	}
	char buf[65536];
	size_t r;
	int ok = 1;
	while ((r = fread(buf, 1, sizeof buf, in)) > 0)
		ok &= fwrite(buf, 1, r, out) == r;
	fclose(in);
	return (fclose(out) == 0 && ok) ? 0 : -1;
}

char *make_temp_dir(void)
{
	const char *t = getenv("TMPDIR");
	char *d;
	if (asprintf(&d, "%s/welretix-dlg-XXXXXX", t && *t ? t : "/tmp") < 0)
		return NULL;
	if (!mkdtemp(d)) {
		free(d);
		return NULL;
	}
	return d;
}

static int remove_entry(const char *p, const struct stat *s, int flag, struct FTW *f)
{
	(void)s; (void)flag; (void)f;
	return remove(p);
}

void remove_tree(const char *dir)
{
	if (dir)
		nftw(dir, remove_entry, 8, FTW_DEPTH | FTW_PHYS);
}

int run_dialog(const char *const args[])
{
	/* The dialogs program runs under the same mono that runs the caller, else mono from PATH. */
	char mono[PATH_MAX];
	ssize_t n = readlink("/proc/self/exe", mono, sizeof mono - 1);
	mono[n > 0 ? n : 0] = 0;
	if (n <= 0 || !strstr(basename(mono), "mono"))
		strcpy(mono, "mono");
	const char *env = getenv("WELRETIX_DIALOGS");
	char *dir = library_dir();
	char *exe = env && *env ? strdup(env) : path_join(dir, "WelretixDialogs.exe");
	free(dir);

	const char *argv[32];
	int a = 0;
	argv[a++] = mono;
	argv[a++] = exe;
	for (int i = 0; args[i] && a < 31; i++)
		argv[a++] = args[i];
	argv[a] = NULL;

	pid_t pid;
	int status = -1;
	int r = strchr(mono, '/') ? posix_spawn(&pid, mono, NULL, NULL, (char *const *)argv, environ)
	                          : posix_spawnp(&pid, mono, NULL, NULL, (char *const *)argv, environ);
	free(exe);
	if (r != 0)
		return -1;
	while (waitpid(pid, &status, 0) < 0 && errno == EINTR)
		;
	return WIFEXITED(status) ? WEXITSTATUS(status) : -1;
}

void now_text(char *buf)
{
	time_t t = time(NULL);
	struct tm tm;
	localtime_r(&t, &tm);
	strftime(buf, 20, "%Y-%m-%d %H:%M:%S", &tm);
}

int append_error_report(const char *report)
{
	static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
	char when[20], *head;
	char *dir = home_dir();
	char *path = path_join(dir, "error-reports.log");
	now_text(when);
	if (asprintf(&head, "==== WelreTix error report %s ====\n", when) < 0)
		head = NULL;
	pthread_mutex_lock(&lock);
	int r = head ? write_file(path, head, 1) : -1;
	if (r == 0)
		r = write_file(path, report ? report : "", 1);
	if (r == 0)
		r = write_file(path, "\n", 1);
	pthread_mutex_unlock(&lock);
	fprintf(stderr, r == 0 ? "WelreTix: error report written to %s\n"
	                       : "WelreTix: could not write the error report to %s\n", path);
	free(head);
	free(path);
	free(dir);
	return r;
}

void show_error_report(const char *report)
{
	char *tmp = make_temp_dir();
	if (!tmp)
		return;
	char *in = path_join(tmp, "in.txt");
	if (write_file(in, report ? report : "", 0) == 0) {
		const char *args[] = { "report", tmp, "Error report", NULL };
		run_dialog(args);
	}
	free(in);
	remove_tree(tmp);
	free(tmp);
}
