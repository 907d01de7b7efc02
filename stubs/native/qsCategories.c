/*
 * Stand-in for qsCategories.dll (the category lists FileIO loads, imports and manages), written from
 * FileIO.cs. A list is a text file "<ListID>.txt", one category a line, in the categories folder
 * (WELRETIX_CATEGORY_DIR, default "Categories" beside the program); its ID is its name. Categories
 * go back CRLF-separated. The last list loaded, imported or edited is remembered in the file
 * "last-list" there. 0 means success.
 */
#include "common.h"

#include <libgen.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char *category_dir(void)
{
	char *prog = program_dir();
	char *dir = setting_dir("WELRETIX_CATEGORY_DIR", prog, "Categories");
	free(prog);
	return dir;
}

static int valid_id(const char *id)
{
	return id && *id && *id != '.' && !strchr(id, '/') && !strchr(id, '\\');
}

static char *list_path(const char *dir, const char *id)
{
	char *file = malloc(strlen(id) + 5);
	sprintf(file, "%s.txt", id);
	char *path = path_join(dir, file);
	free(file);
	return path;
}

/* The text's non-empty lines, trimmed, joined by sep. */
static char *categories_of(const char *text, const char *sep)
{
	char *out = malloc(strlen(text) * 2 + 1), *o = out;
	const char *p = text;
	*o = 0;
	while (*p) {
		const char *end = p + strcspn(p, "\r\n");
		const char *a = p, *b = end;
		while (a < b && (*a == ' ' || *a == '\t'))
			a++;
		while (b > a && (b[-1] == ' ' || b[-1] == '\t'))
			b--;
		if (b > a) {
			if (o != out)
				o += sprintf(o, "%s", sep);
			memcpy(o, a, (size_t)(b - a));
			o += b - a;
			*o = 0;
		}
		p = end + strspn(end, "\r\n");
	}
	return out;
}

static void remember(const char *dir, const char *id)
{
	char *path = path_join(dir, "last-list");
	write_file(path, id, 0);
	free(path);
}

/* Reads list id from dir into *Categories (CRLF-separated); 0 when the list exists. */
static int load(const char *dir, const char *id, BSTR *Categories)
{
	char *path = valid_id(id) ? list_path(dir, id) : NULL;
	char *text = path ? read_file(path) : NULL;
	int r = 1;
	if (text) {
		char *cats = categories_of(text, "\r\n");
		*Categories = utf8_to_bstr(cats);
		remember(dir, id);
		free(cats);
		r = 0;
	}
	free(text);
	free(path);
	return r;
}

/* Writes the categories (any line ends) as list id; 0 on success. */
static int save(const char *dir, const char *id, const char *text)
{
	if (!valid_id(id) || make_dirs(dir) != 0)
		return 1;
	char *path = list_path(dir, id), *cats = categories_of(text, "\n");
	size_t n = strlen(cats);
	cats = realloc(cats, n + 2);
	if (n)
		strcpy(cats + n, "\n");
	int r = write_file(path, cats, 0) == 0 ? 0 : 1;
	if (r == 0)
		remember(dir, id);
	free(cats);
	free(path);
	return r;
}

EXPORT int CLM_LoadCategoryByIDW(BSTR ListID, BSTR *Categories)
{
	char *dir = category_dir(), *id = bstr_to_utf8(ListID);
	*Categories = NULL;
	int r = load(dir, id, Categories);
	if (r)
		*Categories = utf8_to_bstr("");
	free(id);
	free(dir);
	return r;
}

EXPORT int CLM_LoadLastListW(BSTR *ListID, BSTR *Categories)
{
	char *dir = category_dir(), *path = path_join(dir, "last-list");
	char *last = read_file(path);
	char *id = last ? categories_of(last, "") : strdup("");
	int r = load(dir, id, Categories);
	*ListID = utf8_to_bstr(r == 0 ? id : "");
	if (r)
		*Categories = utf8_to_bstr("");
	free(id);
	free(last);
	free(path);
	free(dir);
	return r;
}

/* Lets the user edit the list (its name and its categories); a new name saves a new list. */
EXPORT int CLM_ManageCategoryListsW(BSTR ListID)
{
	char *dir = category_dir(), *id = bstr_to_utf8(ListID), *tmp = make_temp_dir();
	int r = 1;
	if (tmp) {
		char *name = path_join(tmp, "name.txt"), *in = path_join(tmp, "in.txt");
		char *out = path_join(tmp, "out.txt"), *ok = path_join(tmp, "ok");
		char *current = valid_id(id) ? list_path(dir, id) : NULL;
		char *text = current ? read_file(current) : NULL;
		write_file(name, id, 0);
		write_file(in, text ? text : "", 0);
		const char *args[] = { "list", tmp, "Category list", NULL };
		run_dialog(args);
		char *flag = read_file(ok), *newName = read_file(name), *cats = read_file(out);
		if (flag && newName && cats) {
			char *newId = categories_of(newName, "");
			r = save(dir, newId, cats);
			free(newId);
		}
		free(flag); free(newName); free(cats); free(text); free(current);
		free(name); free(in); free(out); free(ok);
		remove_tree(tmp);
		free(tmp);
	}
	free(id);
	free(dir);
	return r;
}

/* Lets the user pick a list file anywhere; it is added to the lists under its own name. */
EXPORT int CLM_LoadCategoryFileW(BSTR *ListID, BSTR *Categories)
{
	char *dir = category_dir(), *tmp = make_temp_dir();
	int r = 1;
	*ListID = NULL;
	*Categories = NULL;
	if (tmp) {
		char *out = path_join(tmp, "out.txt"), *ok = path_join(tmp, "ok");
		const char *args[] = { "open", tmp, "Import a category list",
		                       "Category lists (*.txt)|*.txt;*.TXT|All files (*.*)|*.*", NULL };
		run_dialog(args);
		char *flag = read_file(ok), *chosen = read_file(out);
		char *text = flag && chosen ? read_file(chosen) : NULL;
		if (text) {
			char *id = strdup(basename(chosen));
			char *dot = strrchr(id, '.');
			if (dot && dot != id)
				*dot = 0;
			if (save(dir, id, text) == 0 && load(dir, id, Categories) == 0) {
				*ListID = utf8_to_bstr(id);
				r = 0;
			}
			free(id);
		}
		free(flag); free(chosen); free(text); free(out); free(ok);
		remove_tree(tmp);
		free(tmp);
	}
	if (r) {
		*ListID = utf8_to_bstr("");
		*Categories = utf8_to_bstr("");
	}
	free(dir);
	return r;
}
