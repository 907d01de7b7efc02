/*
 * Each property returns one of the embedded margin-preset images by passing its resource key to
 * GetBitmap, which asks a shared ResourceManager for the object and casts it to Bitmap. The
 * ResourceManager is built on first use and then kept, and Culture, when set, selects which
 * localized resource set GetObject searches. Portrait and landscape variants of each preset come
 * in pairs, so the caller chooses by orientation.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Welretix.Properties
{
    /// <summary>
    /// The program's images (Resources.resx): the pictures of the print tab's margin presets,
    /// portrait and landscape. They are blank placeholders.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Null until ResourceManager is first read; after that it holds the one instance every
        /// lookup uses.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name must equal the embedded resource's full name, or every lookup
                // fails with MissingManifestResourceException.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Welretix.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Left null, GetObject falls back to the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        private static Bitmap GetBitmap(string name)
        {
            // GetObject yields null for a key that is absent, so the property returns null; an
            // object of another type makes the cast throw InvalidCastException.
            return (Bitmap)ResourceManager.GetObject(name, Culture);
        }

        /// <summary>
        /// Each key string must match its resource name exactly, case and spelling included,
        /// because GetObject looks it up as given.
        /// </summary>
        internal static Bitmap PRINT_PrintSetup_Margins_Normal
        {
            get { return GetBitmap("PRINT_PrintSetup_Margins_Normal"); }
        }

        internal static Bitmap PRINT_PrintSetup_Margins_Lanscape_Normal
        {
            get { return GetBitmap("PRINT_PrintSetup_Margins_Lanscape_Normal"); }
        }

        internal static Bitmap PRINT_PrintSetup_Margins_Narrow
        {
            get { return GetBitmap("PRINT_PrintSetup_Margins_Narrow"); }
        }

        internal static Bitmap PRINT_PrintSetup_Margins_Landscape_Narrow
        {
            get { return GetBitmap("PRINT_PrintSetup_Margins_Landscape_Narrow"); }
        }

        internal static Bitmap PRINT_PrintSetup_Margins_Moderate
        {
            get { return GetBitmap("PRINT_PrintSetup_Margins_Moderate"); }
        }

        internal static Bitmap PRINT_PrintSetup_Margins_Landscape_Moderate
        {
            get { return GetBitmap("PRINT_PrintSetup_Margins_Landscape_Moderate"); }
        }

        internal static Bitmap PRINT_PrintSetup_Margins_Wide
        {
            get { return GetBitmap("PRINT_PrintSetup_Margins_Wide"); }
        }

        internal static Bitmap PRINT_PrintSetup_Margins_Landscape_Wide
        {
            get { return GetBitmap("PRINT_PrintSetup_Margins_Landscape_Wide"); }
        }

        internal static Bitmap PRINT_PrintSetup_Margins_None_Portrait
        {
            get { return GetBitmap("PRINT_PrintSetup_Margins_None_Portrait"); }
        }

        internal static Bitmap PRINT_PrintSetup_Margins_None_landscape
        {
            get { return GetBitmap("PRINT_PrintSetup_Margins_None_landscape"); }
        }

        internal static Bitmap PRINT_PrintSetup_Margins_Custom
        {
            get { return GetBitmap("PRINT_PrintSetup_Margins_Custom"); }
        }

        internal static Bitmap PRINT_PrintSetup_Margins_Landscape_Custom
        {
            get { return GetBitmap("PRINT_PrintSetup_Margins_Landscape_Custom"); }
        }
    }
}
