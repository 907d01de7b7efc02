/*
 * Stores a named paper size in inches; FromMMMeasurement converts millimetre sizes by dividing by
 * 25.4. IsSize matches a width and height when each differs by under 1% of the larger value.
 */
using System;

namespace Welretix.ElementData
{
    public class PaperSize
    {
        public string Name;
        public double Width;
        public double Height;

        public static PaperSize FromMMMeasurement(string name, double width, double height)
        {
            return new PaperSize(name, (width / 25.4), (height / 25.4));
        }

        public PaperSize(string name, double width, double height)
        {
            this.Name = name;
            this.Width = width;
            this.Height = height;
        }

        internal bool IsSize(double widthInInches, double heightInInches)
        {
            if(AreNearlySame(widthInInches, Width) && AreNearlySame(heightInInches, Height))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For example, 8.5 against 8.45 gives 0.05 / 8.5 ≈ 0.006, which is under 0.01, so they
        /// match.
        /// </summary>
        private bool AreNearlySame(double d1, double d2)
        {
            double delta = Math.Abs(d1 - d2);
            double denom = Math.Max(d1, d2);
            return ((delta / denom) < 0.01);
        }
    }

}
