/*
 * Stand-in for qsFileDownload.dll (QS_FileDownloadW, behind FileIO.Download), written from that
 * caller. The download server cannot be had: a folder stands for it (WELRETIX_SERVER_DIR, default
 * ~/WelreTix/Server). The user picks a drawing there (WelretixDialogs.exe "pick"); it is copied
 * into the local download folder (WELRETIX_DOWNLOAD_DIR, default ~/WelreTix/Downloads) and its local
 * path returned. Returns 0 on success, non-zero when nothing was picked or the copy failed.
 */
#include "common.h"

#include <libgen.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

EXPORT int QS_FileDownloadW(BSTR *FilePath)
{
	char *home = home_dir();
	char *server = setting_dir("WELRETIX_SERVER_DIR", home, "Server");
	char *local = setting_dir("WELRETIX_DOWNLOAD_DIR", home, "Downloads");
	char *tmp = make_temp_dir();
	int r = 1;
	*FilePath = NULL;
	if (tmp) {
		char *out = path_join(tmp, "out.txt"), *ok = path_join(tmp, "ok");
		const char *args[] = { "pick", tmp, "Download a drawing", server, NULL };
		run_dialog(args);
		char *flag = read_file(ok), *chosen = read_file(out);
		if (flag && chosen) {
			char *copy = strdup(chosen);
			char *target = path_join(local, basename(copy));
			if (make_dirs(local) == 0 && copy_file(chosen, target) == 0) {
				*FilePath = utf8_to_bstr(target);
				r = 0;
			} else {
				fprintf(stderr, "qsFileDownload: could not copy %s to %s\n", chosen, target);
				r = 2;
			}
			free(target);
			free(copy);
		}
		free(flag); free(chosen); free(out); free(ok);
		remove_tree(tmp);
		free(tmp);
	}
	if (r)
		*FilePath = utf8_to_bstr("");
	free(server); free(local); free(home);
	return r;
}
