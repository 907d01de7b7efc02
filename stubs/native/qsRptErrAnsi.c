/*
 * Stand-in for qsRptErrAnsi.dll (the Ansi error-report entry ExceptionHandler imports), written from
 * that caller: the report is appended to the same error-reports.log as qsRptErr's, and its message
 * shown to the user as qsRptErr shows it.
 */
#include "common.h"

EXPORT void DoReport(const char *ErrorReport)
{
	append_error_report(ErrorReport);
	show_error_report(ErrorReport);
}
