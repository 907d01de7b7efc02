/*
 * Column settings: a name, a width and a display position.
 */
using System;
using DevComponents.DotNetBar;

namespace Welretix.UI
{
    [Serializable]
    public class SummaryColumn
    {
        public string ColumnName { get; set; }

        public int Width { get; set; }

        public int DisplayIndex { get; set; }

        public SummaryColumn() { }

        public SummaryColumn(string name, int width, int displayIndex)
        {
            this.ColumnName = name;
            this.Width = width;
            this.DisplayIndex = displayIndex;
        }

        /// <summary>
        /// Two columns are equal when their names match; width and display index are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            SummaryColumn _SummaryColumnObj = obj as SummaryColumn;
            if (_SummaryColumnObj == null)
                return false;

            return this.ColumnName == _SummaryColumnObj.ColumnName;
        }

        /// <summary>
        /// Typed overload with the same name-only rule, so it avoids the cast.
        /// </summary>
        public bool Equals(SummaryColumn p)
        {
            if (p == null)
                return false;
            return this.ColumnName == p.ColumnName;
        }
    }
}
