/*
 * Wraps native libraries for opening, downloading, category-list handling and export, and turns
 * their integer results into bool success, with zero meaning success. The three category loaders
 * share ExtractCategories, which turns CRLF-separated text from the library into Category objects
 * that all start out selected. OpenFile and the loaders pass their results back through ref
 * parameters, so callers read the updated filename, key or list after a true return.
 */
using Welretix.UI;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Welretix
{
    class FileIO
    {
        [DllImport("qsFileOpen.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool GetFileOpenFilter(
            [MarshalAs(UnmanagedType.BStr)]out string filter
        );

        [DllImport("qsFileOpen.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ImgFile_IsAvailableAsPDF2(
            [MarshalAs(UnmanagedType.BStr)]string filename
        );

        [DllImport("qsFileDownload.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int QS_FileDownloadW(
            [MarshalAs(UnmanagedType.BStr)]out string FilePath
            );

        [DllImport("qsFileOpen.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int File_IsAvailable3(
            [MarshalAs(UnmanagedType.BStr)]string FileName
        );

        [DllImport("qsCategories.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int CLM_LoadCategoryByIDW(
            [MarshalAs(UnmanagedType.BStr)]string ListID,
            [MarshalAs(UnmanagedType.BStr)]out string Categories
        );

        [DllImport("qsCategories.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int CLM_LoadLastListW(
            [MarshalAs(UnmanagedType.BStr)]out string ListID,
            [MarshalAs(UnmanagedType.BStr)]out string Categories
        );

        [DllImport("qsCategories.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int CLM_ManageCategoryListsW(
            [MarshalAs(UnmanagedType.BStr)]string ListID
        );

        [DllImport("qsCategories.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int CLM_LoadCategoryFileW(
            [MarshalAs(UnmanagedType.BStr)]out string ListID,
            [MarshalAs(UnmanagedType.BStr)]out string Categories
            );

        [DllImport("qsExport.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern Boolean qsExportData(
            [MarshalAs(UnmanagedType.BStr)]string PDFFilename,
            [MarshalAs(UnmanagedType.BStr)]string Data
            );

        public static bool OpenFile(ref string filename)
        {
            bool ret = true;

            // A name ending in .PDF, in any letter case, is only checked for availability and
            // keeps its name; any other file is checked for a PDF counterpart and, if one exists,
            // the name is rewritten.
            if (filename.EndsWith(".PDF", StringComparison.OrdinalIgnoreCase))
            {
                if (File_IsAvailable3(filename) != 0)
                {
                    ret = false;
                }
            }
            else
            {
                // Example: "plan.tif" becomes "plan.PDF", because the file name's extension (if any)
                // is replaced by ".PDF", so the caller goes on to work with the PDF.
                if (ImgFile_IsAvailableAsPDF2(filename) == 0)
                {
                    //Let grid and engine work on PDF is avail
                    filename = System.IO.Path.ChangeExtension(filename, ".PDF");
                }
                else
                    ret = false;
            }

            return ret;
        }

        public static bool Download(ref string filename)
        {
            // filename receives the path from the library through the out argument, replacing the
            // caller's previous value.
            int result = QS_FileDownloadW(out filename);
            return result == 0;
        }

        public static bool ImportCategory(ref string categoryKey, ref List<Category> categories)
        {
            bool ret = false;
            string cats = string.Empty, key = string.Empty;
            // The list is replaced with a new empty one before the call, so on failure the caller
            // gets an empty list, not its old entries, while categoryKey stays unchanged.
            categories = new List<Category>();

            if (CLM_LoadCategoryFileW(out key, out cats) == 0)
            {
                categoryKey = key;
                ExtractCategories(cats, ref categories);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Only passes the current list key to the library's management call; it reloads no
        /// categories, so any list the caller holds is left as it was.
        /// </summary>
        public static bool CategoryMaintenance(string categoryKey)
        {
            bool ret = false;

            if (CLM_ManageCategoryListsW(categoryKey) == 0)
                ret = true;

            return ret;
        }

        /// <summary>
        /// Unlike ImportCategory, this method and LoadLastUsedCategory append to the list the
        /// caller passes, so existing entries stay unless the caller clears the list first.
        /// </summary>
        public static bool LoadCategoryList(string categoryKey, ref List<Category> categories)
        {
            bool ret = false;
            string cats = string.Empty;

            if (CLM_LoadCategoryByIDW(categoryKey, out cats) == 0)
            {
                ExtractCategories(cats, ref categories);
                ret = true;
            }

            return ret;
        }

        public static bool LoadLastUsedCategory(ref string categoryKey, ref List<Category> categories)
        {
            bool ret = false;
            string cats = string.Empty;
            string key = string.Empty;

            // categoryKey and categories change only when the library returns zero.
            if (CLM_LoadLastListW(out key, out cats) == 0)
            {
                categoryKey = key;
                ExtractCategories(cats, ref categories);
                ret = true;
            }

            return ret;
        }

        private static void ExtractCategories(string cats, ref List<Category> categories)
        {
            Category c;
            // Splitting on "\r\n" with RemoveEmptyEntries drops blank lines, so
            // "Walls\r\n\r\nDoors" yields two categories.
            string[] arrayOfCategories = cats.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string cat in arrayOfCategories)
            {
                if (!string.IsNullOrEmpty(cat))
                {
                    c = new Category();
                    c.Selected = true;
                    c.Description = cat;
                    categories.Add(c);
                }
            }
        }

        public static void ExportData(string pdfFileName, string export)
        {
            // Passes both strings unchanged to qsExportData; ExportData returns void, so its
            // callers get no result from it.
            qsExportData(pdfFileName, export);
        }
    }
}
