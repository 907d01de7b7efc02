/*
 * Holds a fixed catalogue of named paper sizes, built once in the static constructor, and offers
 * two lookups: by name through a case-insensitive dictionary, and by dimensions through a linear
 * scan of the list. Entries are added in a set order, and that order decides which of two equally
 * sized entries FindBySize returns. Nothing is added to or removed from the catalogue after
 * construction.
 */
using System;
using System.Collections.Generic;

namespace Welretix.ElementData 
{
    /// <summary>
    /// http://en.wikipedia.org/wiki/Paper_size
    /// 
    /// R-A-n A-R-n SR-A-n    national raw sizes
    /// RA-n   AR-n  SRA-n    national trimmed sizes
    /// SR-n    –     –       worldwide raw sizes
    /// R-n         –         nations raw sizes
    /// RA-n       A-n     SRA-n worldwide trimmed sizes
    /// NR-n        –          -  worldwide non-trimmed sizes
    /// DL         -        -
    /// F4         -        -
    /// </summary>
    public class PaperSizes
    {
        /// <summary>
        /// Keyed by the lower-cased name and filled from Sizes at the end of the static
        /// constructor, so every list entry can also be found by name.
        /// </summary>
        static Dictionary<string, PaperSize> dict = new Dictionary<string, PaperSize>();
        /// <summary>
        /// List order is the search order for FindBySize.
        /// </summary>
        private static List<PaperSize> Sizes { get; set; }
        static PaperSizes()
        {
            Sizes = new List<PaperSize>();
            // The A, B and C series and the A0 multiples are built with FromMMMeasurement, while
            // the North American and Imperial groups below pass their figures straight to the
            // constructor.
            Sizes.Add(PaperSize.FromMMMeasurement("A0", 841, 1189));
            Sizes.Add(PaperSize.FromMMMeasurement("A1", 594, 841));
            Sizes.Add(PaperSize.FromMMMeasurement("A2", 420, 594));
            Sizes.Add(PaperSize.FromMMMeasurement("A3", 297, 420));
            Sizes.Add(PaperSize.FromMMMeasurement("A4", 210, 297));
            Sizes.Add(PaperSize.FromMMMeasurement("A5", 148.5, 210));
            Sizes.Add(PaperSize.FromMMMeasurement("A6", 105, 148.5));
            Sizes.Add(PaperSize.FromMMMeasurement("A7", 74, 105));
            Sizes.Add(PaperSize.FromMMMeasurement("A8", 52, 74));
            Sizes.Add(PaperSize.FromMMMeasurement("A9", 37, 52));
            Sizes.Add(PaperSize.FromMMMeasurement("A10", 26, 37));
            Sizes.Add(PaperSize.FromMMMeasurement("B0", 1000, 1414));
            Sizes.Add(PaperSize.FromMMMeasurement("B1", 707, 1000));
            Sizes.Add(PaperSize.FromMMMeasurement("B2", 500, 707));
            Sizes.Add(PaperSize.FromMMMeasurement("B3", 353, 500));
            Sizes.Add(PaperSize.FromMMMeasurement("B4", 250, 353));
            Sizes.Add(PaperSize.FromMMMeasurement("B5", 176, 250));
            Sizes.Add(PaperSize.FromMMMeasurement("B6", 125, 176));
            Sizes.Add(PaperSize.FromMMMeasurement("B7", 88, 125));
            Sizes.Add(PaperSize.FromMMMeasurement("B8", 62, 88));
            Sizes.Add(PaperSize.FromMMMeasurement("B9", 44, 62));
            Sizes.Add(PaperSize.FromMMMeasurement("B10", 31, 44));
            Sizes.Add(PaperSize.FromMMMeasurement("C0", 917, 1297));
            Sizes.Add(PaperSize.FromMMMeasurement("C1", 648, 917));
            Sizes.Add(PaperSize.FromMMMeasurement("C2", 458, 648));
            Sizes.Add(PaperSize.FromMMMeasurement("C3", 324, 458));
            Sizes.Add(PaperSize.FromMMMeasurement("C4", 228, 324));
            Sizes.Add(PaperSize.FromMMMeasurement("C5", 162, 229));
            Sizes.Add(PaperSize.FromMMMeasurement("C6", 114, 162));
            Sizes.Add(PaperSize.FromMMMeasurement("C7", 81, 114.9));
            Sizes.Add(PaperSize.FromMMMeasurement("C8", 57, 81));
            Sizes.Add(PaperSize.FromMMMeasurement("C9", 40, 57));
            Sizes.Add(PaperSize.FromMMMeasurement("C10", 28, 40));
            Sizes.Add(PaperSize.FromMMMeasurement("2A0", 1189, 1682));
            Sizes.Add(PaperSize.FromMMMeasurement("4A0", 1682, 2378));

            // North American Size (001)
            Sizes.Add(new PaperSize("Letter", 8.5, 11));
            Sizes.Add(new PaperSize("Legal", 8.5, 14));
            Sizes.Add(new PaperSize("Junior Legal", 8, 5));
            Sizes.Add(new PaperSize("Ledger", 17, 11));
            Sizes.Add(new PaperSize("Tabloid", 11, 17));
            Sizes.Add(new PaperSize("ANSI A", 8.5, 11));
            Sizes.Add(new PaperSize("ANSI B", 11, 17));
            Sizes.Add(new PaperSize("ANSI C", 17, 22));
            Sizes.Add(new PaperSize("ANSI D", 22, 34));
            Sizes.Add(new PaperSize("ANSI E", 34, 44));
            Sizes.Add(new PaperSize("Arch A", 9, 12));
            Sizes.Add(new PaperSize("Arch B", 12, 18));
            Sizes.Add(new PaperSize("Arch C", 18, 24));
            Sizes.Add(new PaperSize("Arch D", 24, 36));
            Sizes.Add(new PaperSize("Arch E", 36, 48));
            Sizes.Add(new PaperSize("Arch E1", 30, 42));

            // British / Imperial Size (004) c.1800 - c.1960
            Sizes.Add(new PaperSize("Emperor", 48, 72));
            Sizes.Add(new PaperSize("Antiquarian", 31, 53));
            Sizes.Add(new PaperSize("Grand eagle", 28.75, 42));
            Sizes.Add(new PaperSize("Double elephant", 26.75, 40));
            Sizes.Add(new PaperSize("Atlas", 26, 34));
            Sizes.Add(new PaperSize("Colombier", 23.5, 34.5));
            Sizes.Add(new PaperSize("Double demy", 22.5, 35.5));
            Sizes.Add(new PaperSize("Imperial", 22, 30));
            Sizes.Add(new PaperSize("Double large post", 21, 33));
            Sizes.Add(new PaperSize("Elephant", 23, 28));
            Sizes.Add(new PaperSize("Princess", 21.5, 28));
            Sizes.Add(new PaperSize("Cartridge", 21, 26));
            Sizes.Add(new PaperSize("Royal", 20, 25));
            Sizes.Add(new PaperSize("Sheet, half post", 19.5, 23.5));
            Sizes.Add(new PaperSize("Double post", 19, 30.5));
            Sizes.Add(new PaperSize("Super royal", 19, 27));
            Sizes.Add(new PaperSize("Medium", 17.5, 23));
            Sizes.Add(new PaperSize("Demy", 17.5, 22.5));
            Sizes.Add(new PaperSize("Large post", 16.5, 21));
            Sizes.Add(new PaperSize("Copy draught", 16, 20));
            Sizes.Add(new PaperSize("Post", 15.5, 19.25));
            Sizes.Add(new PaperSize("Crown", 15, 20));
            Sizes.Add(new PaperSize("Pinched post", 14.75, 18.5));
            Sizes.Add(new PaperSize("Foolscap", 13.5, 17));
            Sizes.Add(new PaperSize("Small foolscap", 13.25, 16.5));
            Sizes.Add(new PaperSize("Brief", 13.5, 16));
            Sizes.Add(new PaperSize("Pott", 12.5, 15));

            // Envelope
            Sizes.Add(PaperSize.FromMMMeasurement("DL", 110, 220));
            Sizes.Add(PaperSize.FromMMMeasurement("F4", 210, 330));

            // Other Sizes
            Sizes.Add(PaperSize.FromMMMeasurement("RA0", 860, 1220));
            Sizes.Add(PaperSize.FromMMMeasurement("RA1", 610, 860));
            Sizes.Add(PaperSize.FromMMMeasurement("RA2", 430, 610));
            Sizes.Add(PaperSize.FromMMMeasurement("RA3", 305, 430));
            Sizes.Add(PaperSize.FromMMMeasurement("RA4", 215, 305));
            Sizes.Add(PaperSize.FromMMMeasurement("SRA0", 900, 1280));
            Sizes.Add(PaperSize.FromMMMeasurement("SRA1", 640, 900));
            Sizes.Add(PaperSize.FromMMMeasurement("SRA2", 450, 640));
            Sizes.Add(PaperSize.FromMMMeasurement("SRA3", 320, 450));
            Sizes.Add(PaperSize.FromMMMeasurement("SRA4", 225, 320));
            Sizes.Add(PaperSize.FromMMMeasurement("A3+", 329, 483));
            // dict.Add throws on a repeated key, so two entries whose names differ only by case
            // would make the static constructor fail and the type unusable.
            foreach (var paper in Sizes)
            {
                dict.Add(paper.Name.ToLower(), paper);
            }
        }

        /// <summary>
        /// Tries every entry in the given orientation before any entry with width and height
        /// swapped: for 17 by 11 every IsSize(17, 11) call comes before any IsSize(11, 17), so a
        /// match as given beats a rotated match earlier in the list. Returns null when neither pass
        /// matches.
        /// </summary>
        public static PaperSize FindBySize(double widthInInches, double heightInInches)
        {
            foreach (var paperSize in Sizes)
            {
                if (paperSize.IsSize(widthInInches, heightInInches)) return paperSize;
            }
            foreach (var paperSize in Sizes)
            {
                if (paperSize.IsSize(heightInInches, widthInInches)) return paperSize;
            }
            return null;
        }

        /// <summary>
        /// Lower-cases the name to match how the keys were stored, so lookups ignore case; an
        /// unknown name leaves ret null, and a null name throws from ToLower.
        /// </summary>
        public static PaperSize Find(string name)
        {
            PaperSize ret = null;
            dict.TryGetValue(name.ToLower(), out ret);
            return ret;
        }
    }
}
