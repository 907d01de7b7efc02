/*
 * Stand-in for qsExport.dll (qsExportData, which FileIO.ExportData hands the drawing's data to for
 * the outside system), written from that caller: the data is written, UTF-8, to
 * "<drawing name without extension>.export.txt" beside the PDF, replacing an earlier export.
 * Returns true when the file was written.
 */
#include "common.h"

#include <stdio.h>
#include <stdlib.h>
#include <string.h>

EXPORT int qsExportData(BSTR PDFFilename, BSTR Data)
{
	char *pdf = bstr_to_utf8(PDFFilename);
	char *data = bstr_to_utf8(Data);
	char *slash = strrchr(pdf, '/');
	char *dot = strrchr(slash ? slash : pdf, '.');
	if (dot && dot != (slash ? slash + 1 : pdf))
		*dot = 0;
	char *out = malloc(strlen(pdf) + 16);
	sprintf(out, "%s.export.txt", pdf);
	int ok = *pdf && write_file(out, data, 0) == 0;
	if (!ok)
		fprintf(stderr, "qsExport: could not write %s\n", out);
	free(out);
	free(data);
	free(pdf);
	return ok;
}
