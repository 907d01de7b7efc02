/*
 * Holds the selection within one path: a point index, a line index or select-all, with -1 meaning
 * no index and DisplayText as a separate flag. The setters keep these exclusive: setting a point
 * or line index to a new value other than -1 clears the other index and SelectAll, and turning
 * SelectAll on clears both indexes. Each setter raises OnSelectionChanged only when its own value
 * changes, so one assignment can raise several events, those of the cleared members first.
 */
using Welretix.ElementData.Interfaces;

namespace Welretix.UI
{
    internal class Selection : ISelection 
    {
        public event SelectionChanged OnSelectionChanged;
        private int m_selectedPointIndex = -1;
        private int m_selectedLineIndex = -1;
        private bool m_selectAll;
        private bool m_DisplayText;

        public Selection(SelectionChanged selectionChangedHandler)
        {
            if (selectionChangedHandler != null)
            {
                OnSelectionChanged += selectionChangedHandler;
            }
        }

        public int SelectedPointIndex 
        {
            get
            {
                return this.m_selectedPointIndex;
            }
            set 
            {
                var selChanged = (m_selectedPointIndex != value);
                m_selectedPointIndex = value;
                if (this.PointSelected &&
                    selChanged)
                {
                    this.SelectedLineIndex = -1;
                    this.SelectAll = false;
                }

                if (selChanged &&
                    this.OnSelectionChanged != null)
                {
                    OnSelectionChanged();
                }
            }
        }
        
        public int SelectedLineIndex 
        {
            get
            {
                return this.m_selectedLineIndex;
            }
            set 
            {
                var selChanged = (m_selectedLineIndex != value);
                m_selectedLineIndex = value;
                if (this.LineSelected &&
                    selChanged)
                {
                    this.SelectedPointIndex = -1;
                    this.SelectAll = false;
                }

                if (selChanged &&
                    this.OnSelectionChanged != null)
                {
                    OnSelectionChanged();
                }
            }
        }

        /// <summary>
        /// Each member that actually changes raises its own event, so this can raise up to three;
        /// nothing cascades because all are cleared.
        /// </summary>
        public void Clear()
        {
            this.SelectedPointIndex = -1;
            this.SelectedLineIndex = -1;
            this.SelectAll = false;
        }

        /// <summary>
        /// True only when no index is set and SelectAll is off.
        /// </summary>
        public bool Empty
        {
            get
            {
                if (SelectAll) { return false; }
                if (PointSelected) { return false; }
                if (LineSelected) { return false; }
                return true;
            }
        }

        public bool PointSelected 
        {
            get { return !(this.SelectedPointIndex == -1); }
        }


        public bool LineSelected {
            get { return !(this.SelectedLineIndex == -1); }
        }


        public bool SelectAll
        {
            get
            {
                return m_selectAll;
            }

            set
            {
                var selChanged = (m_selectAll != value);
                m_selectAll = value;
                if (this.SelectAll &&
                    selChanged)
                {
                    this.SelectedLineIndex = -1;
                    this.SelectedPointIndex = -1;
                }

                if (selChanged &&
                    this.OnSelectionChanged != null)
                {
                    OnSelectionChanged();
                }
            }
        }

        /// <summary>
        /// A plain flag; changing it raises no event.
        /// </summary>
        public bool DisplayText
        {
            get
            {
                return m_DisplayText;
            }

            set
            {
                m_DisplayText = value;
            }
        }
    }
}
