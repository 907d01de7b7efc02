/*
 * Holds the main form's shared objects and flags as plain fields behind get/set properties, so
 * other code can pass one object around instead of many separate values. Nothing is created or
 * validated here: every reference starts null and each flag starts false until a caller assigns
 * it, and only the previous page index gets a starting value.
 */
using System.Collections.Generic;
using Welretix.UI;
using System.IO;

namespace Welretix
{
    /// <summary>
    /// Encapsulation of basic data associated with the main application form.
    /// </summary>
    internal class MainFormData
    {
        /// <summary>
        /// None of these references is checked when it is assigned, so code reading them must
        /// handle null until the form has set them.
        /// </summary>
        Controller controller;
        PrintTool printTool;
        TallPdfView view;

        // The filename of the document being worked on
        string docName;

        AutoSaver autoSaver;

        // The stream associated with the document
        FileStream docStream;

        // A record of whether the form's data or controls have been loaded.
        bool loaded;

        // To determine when to auto-scroll, we need to know what page we were last on.
        int previousPage;

        /// <summary>
        /// Backs the LoadedPrintTab property and starts false, so the print tab counts as not yet
        /// loaded.
        /// </summary>
        bool loadedPrintTab;

        // The categories
        List<Category> categoryList;

        public MainFormData()
        {
            // Starting at -1 means no page has been recorded yet, so the first comparison with any
            // page index of zero or more finds a difference.
            PreviousPageIndex = -1;
        }

        #region Properties

        /// <summary>
        /// Controller. See class Controller
        /// </summary>
        public Controller Controller
        {
            get { return controller; }
            set { controller = value; }
        }

        /// <summary>
        /// PrintTool. See class PrintTool
        /// </summary>
        public PrintTool PrintTool
        {
            get { return printTool; }
            set { printTool = value; }
        }

        /// <summary>
        /// The Tall Pdf View control.
        /// </summary>
        public TallPdfView TallPdfView
        {
            get { return view; }
            set { view = value; }
        }

        /// <summary>
        /// The document's name.
        /// </summary>
        public string DocumentName
        {
            get { return docName; }
            set { docName = value; }
        }

        /// <summary>
        /// The auto saver for the data...
        /// </summary>
        public AutoSaver Autosaver
        {
            get { return autoSaver; }
            set { autoSaver = value; }
        }

        /// <summary>
        /// The associated document stream.
        /// </summary>
        public FileStream DocumentStream
        {
            // Only passes the stream through; nothing in this class opens, closes or disposes it,
            // so closing it stays with the code that assigns or replaces it.
            get { return docStream; }
            set { docStream = value; }
        }

        /// <summary>
        /// Has the load been completed successfully?
        /// </summary>
        public bool LoadComplete
        {
            get { return loaded; }
            set { loaded = value; }
        }


        /// <summary>
        /// The previous page index. Used to determine page turns.
        /// </summary>
        public int PreviousPageIndex
        {
            get { return previousPage; }
            set { previousPage = value; }
        }

        /// <summary>
        /// Have we loaded the print tab already?
        /// </summary>
        public bool LoadedPrintTab
        {
            get { return loadedPrintTab; }
            set { loadedPrintTab = value; }
        }

        /// <summary>
        /// The Category List.
        /// </summary>
        public List<Category> Categories
        {
            // Null until assigned; the getter returns the stored list itself, so changes made
            // through it show up for every holder of this object.
            get { return categoryList; }
            set { categoryList = value; }
        }

        #endregion
    }
}
