/*
 * Stand-in for qsFileOpen.dll (the file-open checks behind FileIO.OpenFile, and the Open dialog's
 * filter), written from FileIO.cs: File_IsAvailable3 and ImgFile_IsAvailableAsPDF2 return 0 when
 * the file can be used, GetFileOpenFilter returns true with the filter. Strings arrive as BSTRs.
 */
#include "common.h"

#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

/* 0: a regular file the program can read and write (MainForm opens it read/write);
 * 1: missing, 2: not a regular file, 3: no permission. The reason goes to stderr. */
static int file_available(const char *name)
{
	struct stat st;
	int r = 0;
	if (stat(name, &st) != 0)
		r = 1;
	else if (!S_ISREG(st.st_mode))
		r = 2;
	else if (access(name, R_OK | W_OK) != 0)
		r = 3;
	if (r)
		fprintf(stderr, "qsFileOpen: %s: %s\n", name,
		        r == 1 ? "file not found" : r == 2 ? "not a file" : "cannot be read and written");
	return r;
}

EXPORT int File_IsAvailable3(BSTR FileName)
{
	char *name = bstr_to_utf8(FileName);
	int r = *name ? file_available(name) : 1;
	free(name);
	return r;
}

/* An image or other drawing file can be worked on when its PDF exists: the same name with
 * everything from the last dot replaced by ".PDF", as FileIO.OpenFile then renames it. */
EXPORT int ImgFile_IsAvailableAsPDF2(BSTR filename)
{
	char *name = bstr_to_utf8(filename);
	char *dot = strrchr(name, '.');
	int r = 1;
	if (dot) {
		char *pdf = malloc(strlen(name) + 5);
		memcpy(pdf, name, (size_t)(dot - name));
		strcpy(pdf + (dot - name), ".PDF");
		r = file_available(pdf);
		free(pdf);
	} else {
		fprintf(stderr, "qsFileOpen: %s: no extension, so no PDF of the same name\n", name);
	}
	free(name);
	return r;
}

/* The drawings the program opens: PDFs, and images whose PDF lies beside them. */
EXPORT int GetFileOpenFilter(BSTR *filter)
{
	*filter = utf8_to_bstr(
		"Drawings (*.pdf;*.tif;*.tiff;*.png;*.jpg;*.jpeg;*.bmp;*.gif)"
		"|*.pdf;*.PDF;*.tif;*.TIF;*.tiff;*.TIFF;*.png;*.PNG;*.jpg;*.JPG;*.jpeg;*.JPEG;*.bmp;*.BMP;*.gif;*.GIF"
		"|PDF files (*.pdf)|*.pdf;*.PDF"
		"|All files (*.*)|*.*");
	return 1;
}
