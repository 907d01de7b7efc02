/*
 * Stand-in for qsTrace.dll (the trace log ExceptionHandler.LogException writes painting errors to),
 * written from that caller: StartLog(name) opens <name>.log in the WelreTix folder (WELRETIX_HOME,
 * default ~/WelreTix) for appending, Log adds a timed entry, StopLog closes it. A Log without
 * StartLog goes to Welretix.log.
 */
#include "common.h"

#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static FILE *log_file;

static void open_log(const char *name)
{
	char *dir = home_dir(), *file, *path;
	if (asprintf(&file, "%s.log", name && *name ? name : "Welretix") < 0)
		file = NULL;
	path = file ? path_join(dir, file) : NULL;
	if (log_file)
		fclose(log_file);
	log_file = path ? fopen(path, "a") : NULL;
	free(path);
	free(file);
	free(dir);
}

EXPORT void StartLog(const char *aLogName)
{
	pthread_mutex_lock(&lock);
	open_log(aLogName);
	pthread_mutex_unlock(&lock);
}

EXPORT void Log(const char *Msg)
{
	char when[20];
	now_text(when);
	pthread_mutex_lock(&lock);
	if (!log_file)
		open_log(NULL);
	if (log_file) {
		fprintf(log_file, "%s %s\n", when, Msg ? Msg : "");
		fflush(log_file);
	}
	pthread_mutex_unlock(&lock);
}

EXPORT void StopLog(void)
{
	pthread_mutex_lock(&lock);
	if (log_file)
		fclose(log_file);
	log_file = NULL;
	pthread_mutex_unlock(&lock);
}
