/*
 * Stand-in for qsRptErrAnsi.dll (the Ansi error-report entry ExceptionHandler imports), written from
 * that caller: the report is appended to the same error-reports.log as qsRptErr's.
 */
#include "common.h"

EXPORT void DoReport(const char *ErrorReport)
{
	append_error_report(ErrorReport);
}
