/*
 * Stand-in support shared by the native stand-ins in this folder (not a Windows library itself):
 * BSTR strings as Mono passes them (UTF-16 after a 4-byte byte length), UTF-8 conversion, the
 * settings (environment variables) and folders the stand-ins use, small file helpers, and running
 * the stand-in dialogs program (WelretixDialogs.exe, beside the libraries) under mono.
 */
#ifndef WELRETIX_NATIVE_COMMON_H
#define WELRETIX_NATIVE_COMMON_H

#include <stdint.h>
#include <stddef.h>

typedef uint16_t *BSTR;

#define EXPORT __attribute__((visibility("default")))

/* UTF-8 copy of a BSTR (NULL gives ""); free() it. */
char *bstr_to_utf8(const uint16_t *b);
/* A new BSTR holding the UTF-8 text (malloc'd with its length word, as Mono frees it). */
BSTR utf8_to_bstr(const char *s);

/* Settings and folders (malloc'd strings). */
char *program_dir(void);        /* folder of the running .exe, else of these libraries */
char *library_dir(void);        /* folder holding these libraries */
char *home_dir(void);           /* WELRETIX_HOME, default $HOME/WelreTix (created) */
char *setting_dir(const char *env, const char *base, const char *sub); /* env, else base/sub */
char *path_join(const char *a, const char *b);
int make_dirs(const char *path);

/* Files: read whole file (NULL on failure), write/append text (0 on success). */
char *read_file(const char *path);
int write_file(const char *path, const char *text, int append);
int copy_file(const char *from, const char *to);

/* Runs WelretixDialogs.exe with the arguments (NULL-terminated) and waits; returns its exit code
 * (0 = OK, 1 = Cancel) or -1 when it cannot be run. */
int run_dialog(const char *const args[]);
/* A fresh temporary folder for a dialog's files; remove_tree removes it again. */
char *make_temp_dir(void);
void remove_tree(const char *dir);

/* Appends an error report, with the time, to error-reports.log in home_dir() (0 on success). */
int append_error_report(const char *report);
/* Shows the error report's message to the user (WelretixDialogs.exe "report") until it is closed. */
void show_error_report(const char *report);
/* "YYYY-MM-DD HH:MM:SS" local time into buf (at least 20 bytes). */
void now_text(char *buf);
#endif
