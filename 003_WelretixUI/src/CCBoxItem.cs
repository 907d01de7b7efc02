/*
 * Holds one combo box entry: a name, an integer value, a selection flag and an arbitrary tag
 * object, with a ToString that reports the first three as one labelled string.
 */
using System;

namespace Welretix.UI
{
    /// <summary>
    /// Represents an item for the iCheckedComboBox combo box.
    /// </summary>
    public class CCBoxItem
    {
        private int val;
        private String name;
        private bool selected;
        /// <summary>
        /// The Tag property reads and writes this same field.
        /// </summary>
        public object tag;

        public int Value
        {
            get { return val; }
            set { val = value; }
        }

        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        public Object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public CCBoxItem()
        {
        }

        public CCBoxItem(String name, int val, bool selected)
        {
            this.name = name;
            this.val = val;
            this.Selected = selected;
        }

        public override string ToString()
        {
            // For name "A", value 3 and selected true, this gives name: 'A', value: 3, selected:
            // True.
            return String.Format("name: '{0}', value: {1}, selected: {2}", name, val, Selected);
        }
    }
}
