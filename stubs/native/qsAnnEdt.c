/*
 * Stand-in for qsAnnEdt.dll (the annotation editor AnnotationTool opens), written from that caller:
 * a dialog (WelretixDialogs.exe "annotation") starts from InitialRTF, where the person types the
 * note and sets font, size and colour. OK returns true with the RTF, the plain text, the colour of
 * the note's first character as ARGB hex (e.g. FF0000FF) and the largest font size used; Cancel
 * returns false.
 */
#include "common.h"

#include <stdbool.h>
#include <stdlib.h>
#include <string.h>

static char *answer(const char *dir, const char *name)
{
	char *path = path_join(dir, name);
	char *text = read_file(path);
	free(path);
	return text ? text : strdup("");
}

static bool edit(BSTR InitialRTF, BSTR *OutRTF, BSTR *OutText, BSTR *ARGBHex, int *MaxFontSize)
{
	*OutRTF = NULL;
	*OutText = NULL;
	if (ARGBHex)
		*ARGBHex = NULL;
	*MaxFontSize = 0;

	char *dir = make_temp_dir();
	if (!dir)
		return false;
	char *rtf = bstr_to_utf8(InitialRTF), *in = path_join(dir, "in.rtf"), *ok = path_join(dir, "ok");
	bool done = false;
	if (write_file(in, rtf, 0) == 0) {
		const char *args[] = { "annotation", dir, NULL };
		run_dialog(args);
		char *flag = read_file(ok);
		if (flag) {
			char *outRtf = answer(dir, "out.rtf"), *outText = answer(dir, "out.txt");
			char *colour = answer(dir, "colour.txt"), *size = answer(dir, "size.txt");
			*OutRTF = utf8_to_bstr(outRtf);
			*OutText = utf8_to_bstr(outText);
			if (ARGBHex)
				*ARGBHex = utf8_to_bstr(colour);
			*MaxFontSize = atoi(size);
			free(outRtf); free(outText); free(colour); free(size); free(flag);
			done = true;
		}
	}
	remove_tree(dir);
	free(rtf); free(in); free(ok); free(dir);
	return done;
}

EXPORT bool GetAnnotation(BSTR InitialRTF, BSTR *OutRTF, BSTR *OutText, int *MaxFontSize)
{
	return edit(InitialRTF, OutRTF, OutText, NULL, MaxFontSize);
}

EXPORT bool GetAnnotationExt(BSTR InitialRTF, BSTR *OutRTF, BSTR *OutText, BSTR *ARGBHex, int *MaxFontSize)
{
	return edit(InitialRTF, OutRTF, OutText, ARGBHex, MaxFontSize);
}
