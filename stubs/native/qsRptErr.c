/*
 * Stand-in for qsRptErr.dll (the error-report service ExceptionHandler and
 * ExceptionHandlerSingleton send their XML reports to), written from those callers: each report is
 * appended, with the time, to error-reports.log in the WelreTix folder (WELRETIX_HOME, default
 * ~/WelreTix), and stderr says where; then its message is shown to the user, and the call returns
 * once the user has closed it. Ansi strings arrive as UTF-8, DoReportW's as a BSTR.
 */
#include "common.h"

#include <stdlib.h>

EXPORT void Initialise(void)
{
	free(home_dir());
}

/* Reports the error report held in a file; 0 when it was read and written to the log. */
EXPORT int ReportErrorA(const char *filename)
{
	char *text = filename ? read_file(filename) : NULL;
	int r = text ? (append_error_report(text) == 0 ? 0 : 2) : 1;
	if (text)
		show_error_report(text);
	free(text);
	return r;
}

EXPORT void DoReportA(const char *ErrorReport)
{
	append_error_report(ErrorReport);
	show_error_report(ErrorReport);
}

EXPORT void DoReportW(BSTR ErrorReport)
{
	char *text = bstr_to_utf8(ErrorReport);
	append_error_report(text);
	show_error_report(text);
	free(text);
}
