/*
 * Holds annotation font choices and turns them into drawing fonts. The XML serializer skips
 * FontFamily and FontColour. They travel instead as FontName, which is resolved against the
 * installed fonts, and as LastUsedFontColour, an ARGB integer. Font builds a Font from the family
 * name and size, trying Regular, then Bold, then Italic, and falls back to Microsoft Sans Serif;
 * IsFontInstalled decides whether each try succeeds.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Welretix.ElementData.Attributes;
using System.Xml.Serialization;

namespace Welretix.ElementData
{
    [CustomXMLSerialzable]
    [Serializable]
    public class FontSettings
    {
        public int FontSize { get; set; }
        public HorizontalAlignment Justification { get; set; }

        public FontStyle FontStyle { get; set; }

        [XmlIgnore]
        public FontFamily FontFamily { get; set; }

        [XmlIgnore]
        public Color FontColour { get; set; }


        /// <summary>
        /// Carries FontColour through XML as a packed ARGB integer; the default red is -65536
        /// (0xFFFF0000).
        /// </summary>
        public int LastUsedFontColour
        {
            get
            {
                return FontColour.ToArgb();
            }
            set
            {
                FontColour = Color.FromArgb(value);
            }

        }



        public FontSettings()
        {
            // FontFamily is left null, so FontName reads empty and Font() needs a name set first.
            FontColour = Color.Red;
            FontSize = 11;
            FontStyle = System.Drawing.FontStyle.Regular;
            Justification = HorizontalAlignment.Left;
        }

        public FontSettings(FontSettings fontSettings)
        {
            FontColour = fontSettings.FontColour;
            FontSize = fontSettings.FontSize;
            FontStyle = fontSettings.FontStyle;
            Justification = fontSettings.Justification;
            FontFamily = fontSettings.FontFamily;
        }


        public string FontName
        {
            get
            {
                if (FontFamily != null)
                { 
                    return FontFamily.Name;
                }
                else
                {
                    return String.Empty;
                }
            }
            set
            {
                // A name that is not installed resolves to the family of Control.DefaultFont
                // rather than to null.
                FontFamily = GetFontFamilyForName(value);
            }
        }


        private FontFamily GetFontFamilyForName(string fontName)
        {
            // Scans the installed families for an exact, case-sensitive name match.
            FontFamily[] families;
            using (System.Drawing.Text.InstalledFontCollection oFC = new System.Drawing.Text.InstalledFontCollection())
            {
                families = oFC.Families;
            }

            int numFamilies = families.Length;

            for (int j = 0; j < numFamilies; j++)
            {
                if (families[j].Name == fontName)
                {
                    return families[j];
                }
            }

            // Return the default font, if not found
            return Control.DefaultFont.FontFamily;
        }

        public Font Font()
        {
            // Uses the family name and FontSize; the FontStyle property is not applied here.
            return GetFont(FontFamily.Name,FontSize);
        }
        public Font Font(float emSize)
        {
            return GetFont(FontFamily.Name, emSize);
        }

        /// <summary>
        /// Get Font Using Label font 
        /// Which applies font style depending on installed files.. 
        /// </summary>
        /// <param name="fontName"></param>
        /// <param name="emSize"></param>
        /// <returns></returns>
        private Font GetFont(string fontName, float emSize)
        {
            FontStyle fstyle;

            // Picks the first of Regular, Bold and Italic that the family supports, since some
            // families lack a regular face.
            fstyle = FontStyle.Regular;
            bool fExists = IsFontInstalled(fontName, fstyle);
            if (fExists)
            {
                return new Font(fontName, emSize, fstyle);
            }

            fstyle = FontStyle.Bold;
            fExists = IsFontInstalled(fontName, fstyle);
            if (fExists)
            {
                return new Font(fontName, emSize, fstyle);
            }

            fstyle = FontStyle.Italic;
            fExists = IsFontInstalled(fontName, fstyle);
            if (fExists)
            {
                return new Font(fontName, emSize, fstyle);
            }

            //default to a generic font
            return new Font("Microsoft Sans Serif", emSize);
        }
        /// <summary>
        /// Checks whether the font can be loaded in the given style
        /// </summary>
        /// <param name="fontName"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        public bool IsFontInstalled(string fontName, FontStyle style)
        {
            // The default font is used if the
            // parameters are invalid, or can't load the
            // desired font.
            bool result = false;
            try
            {
                // GDI+ substitutes another family for an unknown name, so a name mismatch means
                // the font is not installed; a style the family lacks throws and is treated as
                // false.
                using (Font fnt = new Font(fontName, 8, style))
                {
                    result = (0 == string.Compare(fontName, fnt.Name, StringComparison.InvariantCultureIgnoreCase));
                }
            }
            catch { }
            return result;
        }
    }
}
