using System.Windows.Forms;

namespace Welretix
{
    /// <summary>
    /// The ribbon's list of the document's categories, each with a check box that shows or hides
    /// the measurements of that category (MainForm.DisplayCategories fills it, ItemCheck reports
    /// a change).
    /// </summary>
    public class ucCategoryList : CheckedListBox
    {
        public ucCategoryList()
        {
            CheckOnClick = true;
            IntegralHeight = false;
        }

        /// <summary>
        /// Removes every category from the list.
        /// </summary>
        public void ClearList()
        {
            Items.Clear();
        }
    }
}
