/*
 * Connects a PDF view to a collection of measurement tools: it turns mouse and key input into
 * creating, selecting and editing tools, paints them page by page, and records most changes as
 * actions in the view's action recorder. Each mouse event first passes through UpdateLocation,
 * which may move the point onto the active tool's constraint line and then snap it to a nearby
 * line. Only then is the point converted to page coordinates and passed to the active tool. The
 * selection is one list whose last entry is ActiveTool, and setting ActiveTool replaces the whole
 * selection and raises toolChange. Collection events mark the controller dirty and keep each
 * page's scale settings in step with the calibration tools that are added or removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

using Welretix.ElementData;
using Welretix.ElementData.Interfaces;

using TallComponents.PDF;

namespace Welretix.UI
{
	public class Controller
	{
		#region Fields
		/// <summary>
		/// Half the arm length, in client pixels, of the red cross drawn at the snap point. It also
		/// sets the snap icon's repaint area and the snapping distance threshold.
		/// </summary>
		private const int snapCrossSize = 5;
		/// <summary>
		/// Client-coordinate position of the current snap or constraint point, or null when no
		/// point is snapped. OnPaint draws it and GetFuturePoint prefers it over the raw mouse
		/// position.
		/// </summary>
		private Point? m_snapPoint;
		#endregion Fields

		// Determines the tool being currently used for drawing
        private CustomMode m_toolMode;

		/// <summary>
		/// Category identifier of the loaded document, assigned by LoadTools.
		/// </summary>
		public string DocumentCategoryID;

		/// <summary>   Active tool modifiers (snap to line, etc) </summary>
		private ToolModifiers m_toolModifiers;

        /// <summary>
        /// Raised by CreateToolCancelledHandler for every cancel event it receives, whatever the
        /// sender.
        /// </summary>
        public event Welretix.ElementData.Interfaces.ChangedEventHandler CalibrationChanged;

		/// <summary>
		/// Raised after a tool is finished by mouse-up in a drawing mode, with the mode that was
		/// active at that moment.
		/// </summary>
		public event ToolCompletedEvent CompletedTool;
		/// <summary>
		/// Forwards each tool's own ToolCompleting event (see Tool_ToolCompleting).
		/// </summary>
		public event ToolCompleting ToolCompleting;

		#region Properties
        public CustomMode CustomMode
        {
            get
            {
                return this.m_toolMode;
            }
            // Changing the mode drops the current selection through ActiveTool, so a half-drawn
            // tool is deselected. ReEditTool writes m_toolMode directly to switch mode without
            // losing the tool it reopens.
            set
            {
                if (this.m_toolMode != value)
                {
                    this.m_toolMode = value;
                    this.ActiveTool = null;
                }
            }
        }
        public System.Drawing.Color ToolColour { get; set; }
		public FontSettings FontSettings { get; set; }
		public FontSettings AnnotationFontSetting { get; set; }

		/// <summary>
		/// Set whenever a tool is added or removed or one of its measurements reports a change. It
		/// is never reset here.
		/// </summary>
		public bool IsDirty { get; set; }
        public int LineWidth { get; set; }

		/// <summary>
		/// Default height passed to each new path, line, area, count and summary tool.
		/// </summary>
		public double Height { get; set; }
	    public IPDFView PDFView { get; set; }
        public ToolCollection Tools { get; private set; }
		private ucDimensionsView SummaryView { get; set; }
		#endregion Properties

	    /// <summary> Constructor  </summary>
	    public Controller(IPDFView pdfView, ucDimensionsView summaryView, ModifierSelectionChanged selectionChangedHandler, 
            int lineWidth, eOperationMode operationMode, int currentToolVersion)
	    {
			// Subscribes the caller's handler, so selection changes reported by tools through
			// SelectionChangedHandler reach it.
			OnSelectionChanged += new ModifierSelectionChanged(selectionChangedHandler);

			this.PDFView = pdfView;
            this.Tools = new ToolCollection();
	        // Must run after the collection exists, because it subscribes to that instance's
	        // events. LoadTools and Clear call it again whenever they replace the collection.
	        this.AttachCollectionEvents();

			this.SummaryView = summaryView;
			if (this.SummaryView != null)
			{
				// Gives the summary view a back-reference so it can reach the controller's tools
				// and selection.
				this.SummaryView.Controller = this;
			}

			this._currentToolVersion = currentToolVersion;
	        this.LineWidth = lineWidth;
			this._operationMode = operationMode;
	    }

	    private void AttachCollectionEvents()
	    {
            this.Tools.OnToolAdded += new ToolCollection.ToolAddedHandler(this.Tools_OnToolAdded);
            this.Tools.OnToolRemoved += new ToolCollection.ToolRemovedHandler(this.Tools_OnToolRemoved);
	    }

        /// <summary>
        /// Keeps the page's scale settings free of a calibration that has been removed. The removal
        /// itself always marks the document dirty.
        /// </summary>
        private void Tools_OnToolRemoved(IMeasurementTool removedTool)
        {
            this.IsDirty = true;
            if (removedTool is CalibrationTool && this.PDFView != null)
            {
                 this.PDFView.ScaleSettings(removedTool.PageIndex).RemoveCalibration(removedTool);
            }
        }

		/// <summary>
		/// Marks the document dirty whenever any measurement reports a change. It is subscribed to
		/// each tool added to the collection and to each loaded tool.
		/// </summary>
		void IMeasurement_OnMeasurementModified(object sender)
		{
			this.IsDirty = true;
		}

        /// <summary>
        /// Subscribes to the new tool's measurement so later edits set IsDirty, and registers a
        /// calibration with its page's scale settings.
        /// </summary>
        private void Tools_OnToolAdded(IMeasurementTool addedTool)
        {
			if (addedTool.IMeasurement != null)
			{
				addedTool.IMeasurement.OnMeasurementModified += new MeasurementModificationHandler(this.IMeasurement_OnMeasurementModified);
			}

            this.IsDirty = true;
            if (addedTool is CalibrationTool && this.PDFView != null)
            {
                this.PDFView.ScaleSettings(addedTool.PageIndex).AddCalibration(addedTool);
            }
        }

		/// <summary>
		/// Raised with the whole selection list every time ActiveTool is set, and whenever
		/// AddActiveTool adds something.
		/// </summary>
		public event ActiveToolChange toolChange;
		/// <summary>
		/// Created lazily by the ActiveTools and ActiveTool accessors. The last element is what
		/// ActiveTool returns.
		/// </summary>
		private List<IMeasurementTool> m_activeTools = null;
        /// <summary>
        /// Gets the most recently selected tool, or null when the selection is empty.
        /// </summary>
        public IMeasurementTool ActiveTool 
		{
			get 
			{
				if (m_activeTools == null)
				{
					m_activeTools = new List<IMeasurementTool>();
				}

				IMeasurementTool ret = null;
				if (m_activeTools.Count > 0)
				{
					ret = m_activeTools[m_activeTools.Count - 1];
				}

				return ret;
			}
			set
			{
				if (m_activeTools == null)
				{
					m_activeTools = new List<IMeasurementTool>();
				}
				// Deselects and repaints the old selection unless it is exactly the one tool being
				// set. Reassigning the single selected tool therefore keeps its selection state
				// instead of calling DeselectAll on it.
				if((m_activeTools.Count > 1)  ||
					((m_activeTools.Count == 1) && (!m_activeTools.Contains(value))))
				{
					this.ActiveTools_Clear();
				}
				// Clears again, because the branch above is skipped when the list is empty or
				// already holds only this tool.
				m_activeTools.Clear();
				if (value != null)
				{
					m_activeTools.Add(value);
				}

				if(this.toolChange != null)
				{
					this.toolChange(m_activeTools);
				}
			}
		}
		/// <summary>
		/// Reads each tool's bounding rectangle before DeselectAll, so the area that showed the
		/// selection markers is the area repainted.
		/// </summary>
		public void ActiveTools_Clear()
		{
			foreach(IMeasurementTool tool in m_activeTools)
			{
                Rectangle? lastRect = tool.GetBoundingRectangle(true);

				tool.DeselectAll();
                if (lastRect != null)
                {
                    PDFView.Invalidate(lastRect);
                }

			}

			m_activeTools.Clear();
		}
	    public List<IMeasurementTool> ActiveTools 
		{
			get 
			{
				if (m_activeTools == null)
				{
					m_activeTools = new List<IMeasurementTool>();
				}
				return m_activeTools;
			}
		}
		/// <summary>
		/// Adds one tool to a multi-selection. A tool that is already selected causes no change and
		/// no toolChange event.
		/// </summary>
		public void AddActiveTool(IMeasurementTool tool)
		{
			if (m_activeTools.Contains(tool) == false)
			{
				foreach (IMeasurementTool existingTool in this.ActiveTools)
				{
                    Rectangle? lastRect = existingTool.GetBoundingRectangle(true);

					tool.SelectAll();
                    if (lastRect != null)
                    {
                        PDFView.Invalidate(lastRect);
                    }
				}

				m_activeTools.Add(tool);

				if(this.toolChange != null)
				{
					this.toolChange(m_activeTools);
				}
			}
		}
		/// <summary>
		/// Adds several tools, skipping any already selected. Unlike the single-tool overload, it
		/// raises toolChange even when nothing was added.
		/// </summary>
		public void AddActiveTool(List<IMeasurementTool> tools)
		{
            foreach (IMeasurementTool tool in tools)
            {
                if (m_activeTools.Contains(tool) == false)
                {
                    foreach (IMeasurementTool existingTool in this.ActiveTools)
                    {
                        Rectangle? lastRect = existingTool.GetBoundingRectangle(true);

                        tool.SelectAll();
                        if (lastRect != null)
                        {
                            PDFView.Invalidate(lastRect);
                        }
                    }
                    m_activeTools.Add(tool);
                }
            }
            if (this.toolChange != null)
            {
                this.toolChange(m_activeTools);
            }
		}

		#region Event Handlers
        public void KeyPressed(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // CompleteShape always switches to SelectTool mode. The saved mode is restored
                    // so the user keeps drawing with the same tool after pressing Escape.
                    if (this.ActiveTool != null)
                    {
                        CustomMode mode = this.CustomMode;
                        this.CompleteShape();
                        this.CustomMode = mode;
                    }
                    this.ActiveTool = null;
                    break;

                case Keys.Delete:
                    // Deletes every selected tool as one recorded action, then clears the
                    // selection.
                    this.PDFView.ActionRecorder.Add(new DeleteToolAction(this, this.ActiveTools), true);
                    this.ActiveTool = null;
                    break;

                case Keys.Back:
                    if (this.ActiveTool != null)
                    {
						// Grouping is switched on so the point removal and any resulting tool
						// deletion are recorded together.
						PDFView.ActionRecorder.GroupActions = true;

                        // Walks the selection from the last tool back to the first. The first tool
                        // that becomes Empty after losing a point is deleted, and the break ends
                        // the walk.
                        for (int i = this.ActiveTools.Count - 1; i > -1; i--)
                        {
                            IMeasurementTool activeTool = this.ActiveTools[i];

							activeTool.KeyPressed(e.KeyCode);
                            if (activeTool.Empty)
                            {
                                List<IMeasurementTool> tools = new List<IMeasurementTool>();
                                tools.Add(activeTool);
                                this.PDFView.ActionRecorder.Add(new DeleteToolAction(this, tools), true);
                                this.ActiveTool = null;
                                break;
                            }
                        }

						PDFView.ActionRecorder.GroupActions = false;
                    }
                    break;
            }
        }

        public void OnPaintPage(PaintEventArgs e, int pageIndex, Keys keys, bool displayAnnotations, bool displayCounts, bool displayAreaText, bool displayCountText, bool displayPathText, bool displayLineText)
        {
            PointF testPt = new PointF(10, 10);
            PagePoint p1 = new PagePoint(pageIndex, 0, 0);
            if (this.PDFView.ScaleSettings(pageIndex).PageScale.HasValue)
            {
                this.PDFView.Client2Page(testPt);
            }

            // Draws a tool if it is visible or currently selected, so hiding a selected tool does
            // not make it vanish while it is being worked on.
            foreach (IMeasurementTool tool in this.Tools.Tools)
            {
                if (tool.Hidden == false || this.ActiveTools.Contains(tool))
                {
                    // The text flag is picked by the first matching type test. Any other tool type
                    // is drawn without text.
                    bool drawText = false;
                    if (tool is AreaTool)
                    {
                        drawText = displayAreaText;
                    }
                    else if (tool is SingleLineTool)
                    {
                        drawText = displayLineText;
                    }
                    else if (tool is PathTool)
                    {
                        drawText = displayPathText;
                    }
                    else if (tool is CountTool)
                    {
                        drawText = displayCountText;
                    }

                    // Only selected tools in a drawing mode get a preview point, so a shape being
                    // drawn can show its next segment towards the cursor.
                    bool useMousePoint = this.ActiveTools.Contains(tool) && (this.CustomMode != CustomMode.SelectTool);
                    PagePoint mousePoint = useMousePoint ? GetFuturePoint() : null;

                    tool.OnPaint(e, pageIndex, mousePoint, drawText);
                }
            }
        }

        /// <summary>
        /// Returns the page point the next click would add. The snap point is preferred over the
        /// last raw mouse position, and null is returned when neither exists or the position is off
        /// every page.
        /// </summary>
        private PagePoint GetFuturePoint()
        {
            PointF[] points = null;
            PointF mousePos;
            if (this.m_snapPoint != null)
            {
                mousePos = this.m_snapPoint.Value;
            }
            else if (this.LastMousePosition != null)
            {
                mousePos = this.LastMousePosition.Value;
            }
            else
            {
                return null;
            }

            int pageIndex = PDFView.GetPageIndexFromClientPt(mousePos);
            if (pageIndex == -1)
            {
                return null;
            }

            TallComponents.PDF.Page pdfPage = PDFView.GetPage(pageIndex);
            points = new PointF[] { new PointF(mousePos.X, mousePos.Y) };
            // Inverting the page-to-client matrix maps the client position back into page space.
            // The matrix is disposed when the block ends.
            using (System.Drawing.Drawing2D.Matrix m2c = PDFView.Page2ClientTransform(pdfPage))
            {
                m2c.Invert();
                m2c.TransformPoints(points);
            }

            return new PagePoint(pageIndex, points[0]);
        }

        public void OnPaint(PaintEventArgs e, Keys keys)
        {
            if (this.m_snapPoint != null)
            {
                using (Pen p = new Pen(Color.Red, 1))
                {
                    // Draws the two diagonals of an X centred on the snap point. With
                    // snapCrossSize 5 and the point (100, 50), they run from (95,45) to (105,55)
                    // and from (95,55) to (105,45).
                    e.Graphics.DrawLine(p, this.m_snapPoint.Value.X - snapCrossSize, this.m_snapPoint.Value.Y - snapCrossSize, this.m_snapPoint.Value.X + snapCrossSize, this.m_snapPoint.Value.Y + snapCrossSize);
                    e.Graphics.DrawLine(p, this.m_snapPoint.Value.X - snapCrossSize, this.m_snapPoint.Value.Y + snapCrossSize, this.m_snapPoint.Value.X + snapCrossSize, this.m_snapPoint.Value.Y - snapCrossSize);
                }
            }
        }

        public void OnMouseLeave(EventArgs e)
        {
            if (this.ActiveTool != null)
            {
                this.ActiveTool.OnMouseLeave();
            }
        }

        public void OnMouseDown(MouseEventArgs e)
        {
            // The wrapper lets UpdateLocation rewrite the location and attach snap information
            // before the tool sees the event.
            this.OnMouseDownImpl(new AccurateMouseEventArgs(e));
        }

        void OnMouseDownImpl (AccurateMouseEventArgs ea)
        {
            // ignore the mouse click when outside of page
            int pageIndex = this.PDFView.GetPageIndexFromClientPt(ea.Location);
            if (pageIndex < 0) { return; }

            // Snapping and constraints run before the page conversion, so p is the adjusted point
            // rather than the raw click position.
            this.UpdateLocation(ea, false);
            Welretix.ElementData.PagePoint p = this.PDFView.Client2Page(pageIndex, ea.Location);
            bool toolSelected = false;

			if (this.CustomMode == CustomMode.SelectTool)
			{
				int out_pt_index, out_line_index;
				double dist;
				IMeasurementTool tool = this.GetToolByHitTest(p, out out_pt_index, out out_line_index, out dist);

				// Ctrl-click extends the selection only in the dimension summary mode. The
				// equality test means Ctrl together with another modifier key does not count.
				if ((Control.ModifierKeys == Keys.Control) && tool != null && ((_operationMode == eOperationMode.UserDimensionSummary)))
				{
					this.AddActiveTool(tool);
				}
				else
                {
                    // A click that hits nothing sets ActiveTool to null, which clears the
                    // selection.
                    this.ActiveTool = tool;
                }

				if (tool != null)
				{
					ActiveTool.AllowSelection = true;
					toolSelected = true;
				}
			}

			// Tool creation and the tool's own mouse-down handling are recorded inside one group.
			PDFView.ActionRecorder.GroupActions = true;

            if (!toolSelected)
            {
                CreateNewToolIfNeeded(pageIndex, p);// this must call completable to get correct calibration
            }

            if (this.ActiveTool != null)
            {
                this.ActiveTool.OnMouseDown(ea);
            }

			PDFView.ActionRecorder.GroupActions = false;

			this.PDFView.Invalidate(null);

            // Captures the mouse so the matching mouse-up reaches the controller even if the
            // pointer leaves the view.
            this.PDFView.Capture = true;
        }

        /// <summary>
        /// Chooses the tool with the smallest hit distance. The out parameters hold whatever the
        /// last tool tested wrote, not necessarily the values of the tool that is returned.
        /// </summary>
        private IMeasurementTool GetToolByHitTest(PagePoint p, out int pt_index, out int line_index, out double currentDistance)
        {
            IMeasurementTool toolToSelect = null;
            double closestDistance = double.MaxValue;
			pt_index = -1;
			line_index = -1;
			currentDistance = double.MaxValue;

            foreach (IMeasurementTool tool in Tools.Tools)
            {
                if (tool.GetHitTestInfo(p, out pt_index, out line_index, out currentDistance))
                {
                    if (currentDistance < closestDistance)
                    {
                        // A hit inside an area or annotation, with neither a point nor a line
                        // index, selects the whole tool without lowering closestDistance. A later
                        // tool with a nearer point or line hit can still replace it.
                        if (tool is AreaTool || tool is AnnotationTool)
						{
							if (line_index == -1 && pt_index == -1)
							{
								tool.SelectAll();
								toolToSelect = tool;
								continue;	// do not shift closest distance
							}
						}

                        closestDistance = currentDistance;
                        toolToSelect = tool;
                    }
                }
            }

            return toolToSelect;
        }

        private IMeasurementTool GetToolByHitTest(PagePoint p)
        {
            int pt_index;
            int line_index;
            double distance;

            return this.GetToolByHitTest(p, out pt_index, out line_index, out distance);
        }

        private void UpdateLocation(AccurateMouseEventArgs ea, bool isMoving)
        {
            // set the modifiers on the event args
            ea.ToolModifiers = this.m_toolModifiers;

            // get the line we should constrain the mouse position to
            Line constraintLine = null;
            if (this.ActiveTool != null)
            {
                // Passes true only while dragging with the left button held, so a tool can return
                // a different constraint for drags than for clicks and hovering.
                constraintLine = this.ActiveTool.GetConstraintLine(isMoving && ((ea.Button & MouseButtons.Left) != 0));
                if (constraintLine != null)
                {
                    // where do we need to move this point to be on line
                    PagePoint existingPoint = PDFView.Client2Page(ea.Location);
                    if (existingPoint != null)
                    {
                        // The point is projected onto the constraint line, and the snap cross is
                        // placed where the projected point lands.
                        Line.NearestPointInfo info = constraintLine.CaclulateNearestPoint(existingPoint);
                        if (info != null)
                        {
                            existingPoint = info.NearestPointOnLine;
                            ea.Location = PDFView.Page2Client(existingPoint);
                            this.SetSnapPoint(ea);
                        }
                    }
                }
            }

            // Check to see whether to snap to specified point
            if ((this.m_toolModifiers & ToolModifiers.Snap) != 0)
            {
                // get the new location, then get the nearest line and change the current mouse location to be on that line
                this.SnapMousePositionToLine(ea, constraintLine);
                this.SetSnapPoint(ea);
            }
            else
            {
                // clear the snap point
                this.m_snapPoint = null;
            }
        }

        private void SetSnapPoint(AccurateMouseEventArgs ea)
        {
            // Truncates to whole pixels, so a location of (10.7, 20.2) gives the point (10, 20).
            this.m_snapPoint = new Point((int)ea.Location.X, (int)ea.Location.Y);
        }

        /// <summary>
        /// A new tool is created when nothing is active, when the click is on a different page from
        /// the active tool, or when the active tool is complete. Otherwise clicks keep going to the
        /// active tool.
        /// </summary>
        private void CreateNewToolIfNeeded(int pageIndex, PagePoint pagePoint)
        {
            if (this.ActiveTool == null || this.ActiveTool.PageIndex != pageIndex || this.ActiveTool.IsComplete())
            {
                this.ActiveTool = this.CreateNewTool(pageIndex, pagePoint);
                if (this.ActiveTool != null)
				{
                    // Recording the new tool as an action makes its creation undoable.
                    // CompleteShape and CreateToolCancelledHandler search for this action to
                    // remove it.
                    this.PDFView.ActionRecorder.Add(new AddToolAction(this, ActiveTool), true);
				}
            }
        }

        public event ModifierSelectionChanged OnSelectionChanged;

        /// <summary>
        /// Relays a modifier selection change from any tool to the subscribers of
        /// OnSelectionChanged.
        /// </summary>
        public void SelectionChangedHandler(IModifierBase modifier)
        {
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(modifier);
            }
        }

        private IMeasurementTool CreateNewTool(int pageIndex, PagePoint pagePoint)
        {
            // Every tool created here reports selection changes back through the controller, not
            // directly to outside subscribers.
            ModifierSelectionChanged selectionChangeHandler = new ModifierSelectionChanged(this.SelectionChangedHandler);

            switch (this.CustomMode)
            {
                case Welretix.UI.CustomMode.PathTool:
                    PathTool pathTool = new PathTool(this.PDFView, pageIndex, selectionChangeHandler, this.FontSettings, this.ToolColour, this._currentToolVersion, this.LineWidth, this.Height);
                    pathTool.ToolCompleting += Tool_ToolCompleting;
                    return pathTool;
                case Welretix.UI.CustomMode.LineTool:
                    SingleLineTool sliTool = new SingleLineTool(this.PDFView, pageIndex, selectionChangeHandler, this.FontSettings, this.ToolColour, this._currentToolVersion, this.LineWidth, this.Height);
                    sliTool.ToolCompleting += Tool_ToolCompleting;
                    return sliTool;

                case Welretix.UI.CustomMode.CalibrationTool:
                    // Calibration tools take no height. A cancelled calibration is routed to
                    // CreateToolCancelledHandler.
                    CalibrationTool calTool = new CalibrationTool(this.PDFView, pageIndex, selectionChangeHandler, this.FontSettings, this.ToolColour, this._currentToolVersion, this.LineWidth);
                    calTool.CalibrationCancelled += new ChangedEventHandler(this.CreateToolCancelledHandler);
                    calTool.ToolCompleting += Tool_ToolCompleting;
                    return calTool;

                case Welretix.UI.CustomMode.AreaTool:
                    AreaTool areaTool = new AreaTool(this.PDFView, pageIndex, selectionChangeHandler, this.FontSettings, this.ToolColour, this._currentToolVersion, this.LineWidth, this.Height);
                    areaTool.ToolCompleting += Tool_ToolCompleting;
                    return areaTool;

                case Welretix.UI.CustomMode.CountTool:
                    CountTool countTool = new CountTool(this.PDFView, pageIndex, selectionChangeHandler, this.FontSettings, this.ToolColour, this._currentToolVersion, this.LineWidth, this.Height);
                    countTool.ToolCompleting += Tool_ToolCompleting;
                    return countTool;

                case Welretix.UI.CustomMode.Annotation:
                    string measureID = string.Empty;
                    // An annotation placed on a non-annotation tool is linked to that tool's
                    // measurement ID. Otherwise it starts unlinked with an empty ID.
                    IMeasurementTool tool = GetToolByHitTest(pagePoint);
                    if (tool != null && (tool is AnnotationTool == false))
                    {
                        measureID = tool.IMeasurement.ID;
                    }
                    AnnotationTool annotation = new AnnotationTool(PDFView, pageIndex, selectionChangeHandler, AnnotationFontSetting, this.ToolColour, this._currentToolVersion, this.LineWidth, measureID);
                    annotation.ToolCompleting += Tool_ToolCompleting;
                    annotation.AnnotationCancelled += new ChangedEventHandler(this.CreateToolCancelledHandler);
                    annotation.AnnotationToDelete += new ChangedEventHandler(this.ToolToDeleteHandler);
                    return annotation;

                default:
                    return null; // selection mode - no tool to create
            }
        }

        /// <summary>
        /// Builds a summary tool from the current selection as it stands at the time of the call.
        /// The tool is returned but not added to Tools here.
        /// </summary>
        public IMeasurementTool CreateNewDimensionSummaryTool(int pageIndex)
        {
            ModifierSelectionChanged selectionChangeHandler = new ModifierSelectionChanged(this.SelectionChangedHandler);
            MeasurementSummary summary = new MeasurementSummary(pageIndex);

            MeasurementSummaryTool summaryTool = new MeasurementSummaryTool(this.PDFView, pageIndex, summary, selectionChangeHandler, this._currentToolVersion, this.Height);
            summaryTool.CalulateSummary(ActiveTools);

            return summaryTool;
        }

        public IMeasurementTool CreateNewUserCalibrationTool(int pageIndex)
        {
            ModifierSelectionChanged selectionChangeHandler = new ModifierSelectionChanged(this.SelectionChangedHandler);

            return new CalibrationToolUserDefined(this.PDFView, pageIndex, selectionChangeHandler, this.FontSettings, this.ToolColour, this._currentToolVersion);
        }

        /// <summary>
        /// Returns true only in select mode. It sets the move cursor if any tool is hit and the
        /// arrow cursor otherwise, and in other modes leaves the cursor to the caller.
        /// </summary>
        public bool GetCursor(MouseEventArgs e, ref Cursor cursor)
        {
            AccurateMouseEventArgs ea = new AccurateMouseEventArgs(e);

            int pageIndex = this.PDFView.GetPageIndexFromClientPt(ea.Location);
            if (pageIndex < 0) { return false; }
            Welretix.ElementData.PagePoint p = this.PDFView.Client2Page(pageIndex, ea.Location);

            if (this.CustomMode == CustomMode.SelectTool)
            {
                foreach (IMeasurementTool tool in this.Tools.Tools)
                {
                    int pt_index, line_index;
                    double dist;
                    if (tool.GetHitTestInfo(p, out pt_index, out line_index, out dist))
                    {
                        if (this.m_selectMoveCursor == null)
                        {
                            // Loaded once from an embedded resource named relative to the
                            // Controller type, then cached in m_selectMoveCursor.
                            this.m_selectMoveCursor = new Cursor(this.GetType(), "SelectMoveCursor.cur");
                        }
                        cursor = this.m_selectMoveCursor;
                        return true;
                    }
                }
                cursor = Cursors.Arrow;
                return true;
            }

            return false;
        }

        private Cursor m_selectMoveCursor;
        public void OnMouseMove(MouseEventArgs e)
        {
            this.OnMouseMoveImpl(new AccurateMouseEventArgs(e));
        }

        PointF? LastMousePosition { get; set; }

        /// <summary>
        /// Builds one rectangle to repaint. It covers the old and new snap icons, the old and new
        /// mouse areas, and the active tool's bounds before and after it handles the move.
        /// </summary>
        void OnMouseMoveImpl(AccurateMouseEventArgs ea)
        {
            Rectangle? invalidationRect = null;

            // This runs before UpdateLocation so it captures the old snap point, and the next call
            // captures the new one.
            invalidationRect = this.InvalidateSnapPointIcon(invalidationRect);

            this.UpdateLocation(ea, true);

            invalidationRect = this.InvalidateSnapPointIcon(invalidationRect);

            invalidationRect = this.InvalidateMousePosition(invalidationRect);

            LastMousePosition = ea.Location;

            invalidationRect = this.InvalidateMousePosition(invalidationRect);

			// In validation mode the active tool is not repainted or moved.
			if(ActiveTool != null && this._operationMode != eOperationMode.MeasurementValidation)
            {
                // work out the new area to invalidate
            	invalidationRect = this.MergeInvalidateRects(invalidationRect, ActiveTool.GetBoundingRectangle(true));

                // Tools receive move events only while a button is held. Plain hovering only
                // repaints the preview area.
                if (ea.Button != MouseButtons.None)
                {
                    this.ActiveTool.OnMouseMove(ea);
                    invalidationRect = this.MergeInvalidateRects(invalidationRect, ActiveTool.GetBoundingRectangle(true));
                }
            }

            // Invalidate rectangle covered by mouse.
            if (invalidationRect != null)
            {
                this.PDFView.Invalidate(invalidationRect);
            }
        }

        /// <summary>
        /// Adds a 100-pixel square centred on the last mouse position in drawing modes, where the
        /// preview follows the cursor. For a position of (200.4, 150) the square starts at (151,
        /// 100), because invalidationSize / 2 is the integer 50.
        /// </summary>
        private Rectangle? InvalidateMousePosition(Rectangle? invalidationRect)
        {
            if (this.LastMousePosition.HasValue && this.CustomMode != CustomMode.SelectTool)
            {
                int invalidationSize = 100;

                invalidationRect = this.MergeInvalidateRects(
                    invalidationRect,
                    new Rectangle((int)Math.Ceiling(this.LastMousePosition.Value.X - (invalidationSize / 2)),
                                                        (int)Math.Ceiling(this.LastMousePosition.Value.Y - (invalidationSize / 2)),
                                                        invalidationSize,
                                                        invalidationSize));
            }

            return invalidationRect;
        }

        /// <summary>
        /// Adds the 10-by-10 square that starts snapCrossSize pixels up and left of the snap point.
        /// </summary>
        private Rectangle? InvalidateSnapPointIcon(Rectangle? invalidationRect)
        {
            if (this.m_snapPoint != null)
            {
                invalidationRect = this.MergeInvalidateRects(invalidationRect, new Rectangle(this.m_snapPoint.Value.X - snapCrossSize, this.m_snapPoint.Value.Y - snapCrossSize,
                                                    (snapCrossSize * 2), (snapCrossSize * 2)));
            }

            return invalidationRect;
        }

        /// <summary>
        /// Moves the event location onto the nearest line found on the page, taking all tools and
        /// the active tool into account. The location is left unchanged when it is off page or no
        /// line is near enough.
        /// </summary>
        private void SnapMousePositionToLine(AccurateMouseEventArgs ea, Line constraintLine)
        {
            int pageIndex = this.PDFView.GetPageIndexFromClientPt(ea.Location);
            if (pageIndex == -1)
            {
                return;
            }

            INearestLineFinder finder = this.PDFView.GetLineFinderForPage(pageIndex);
            PagePoint testPoint = this.PDFView.Client2Page(pageIndex, ea.Location);
            Line.NearestPointInfo info = finder.GetNearestLine(testPoint, this.Tools.ToListITool(), this.ActiveTool);

            if (info != null)
            {
                PagePoint pointToUse = info.NearestPointOnLine;

                // The threshold is 25 client pixels converted to page units. At zoom factor 2, a
                // line more than 12.5 page units away is ignored.
                if (info.PageDistance > (snapCrossSize * 5.0) / this.PDFView.ZoomFactor)
                {
                    return;
                }

                // constrain the point to be on the constraintLine
                if (constraintLine != null)
                {
                    // With a constraint line, the snapped point is where the constraint meets the
                    // found line. Lines that do not intersect cancel the snap.
                    pointToUse = constraintLine.GetIntersectionWith(info.ReferenceLine);
                    if (pointToUse == null)
                    {
                        return;
                    }
                }

                // set the mouse position to the new point
                ea.Location = PDFView.Page2Client(pointToUse);
				// Records which line was snapped to, so the tool receiving the event can use it.
				ea.SnappedToLine = info.ReferenceLine;
            }
        }

		/// <summary>   
        /// Merges the two specified rectangles to generate a the smallest rectangle containing both the original two rectangles. 
        /// We check for rectangels without weight because PDFView.Invalidate() will invalidate the entire PDF page if a rectangle without 
        /// weight is passed to it. 
        /// </summary>
        private Rectangle? MergeInvalidateRects(Rectangle? invalidationRect, Rectangle? newRect)
        {
            if (invalidationRect == null)
            {
                // A null on either side acts as "no area". For example, (0,0,10,10) merged with
                // (20,20,5,5) gives (0,0,25,25).
                return newRect;
            }

            if (newRect == null)
            {
                return invalidationRect;
            }

            return Rectangle.Union(invalidationRect.Value, newRect.Value);
        }

        public void OnMouseUp(MouseEventArgs e)
        {
            this.OnMouseUpImpl(new AccurateMouseEventArgs(e));
        }

        void OnMouseUpImpl(AccurateMouseEventArgs ea)
        {
            this.UpdateLocation(ea, false);
			// In validation mode tools do not receive mouse-up events.
			if (this.ActiveTool != null && this._operationMode != eOperationMode.MeasurementValidation)
            {
                this.ActiveTool.OnMouseUp(ea);
                // ActiveTool is read again after the tool's handler runs. In select mode a
                // complete tool stays selected so it can be edited.
                if (this.ActiveTool != null && this.ActiveTool.IsComplete() && this.CustomMode != CustomMode.SelectTool)
                {
                    CustomMode mode = this.CustomMode;
                    if (this.ActiveTool is PathTool)
                    {
                        ((PathTool)this.ActiveTool).AutoComplete();
                    }
                    // Clearing the selection does not change the mode, so the next click starts a
                    // new tool of the same kind.
                    this.ActiveTool = null;

                    if (this.CompletedTool != null)
                    {
                        this.CompletedTool(mode);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the tool collection with loaded tools. Each tool is reinitialised against this
        /// view, and the handlers that Tools_OnToolAdded would attach are hooked up here. It
        /// returns true when a page-0 calibration supplied pageScale and units.
        /// </summary>
        public bool LoadTools(ToolCollection tools, ref double? pageScale, ref LengthUnits units, string categoryID)
        {
			this.Tools = tools;
			bool hasCalibration = false;
			bool gotDefaultUnits = true;

			this.AttachCollectionEvents();
			this.DocumentCategoryID = categoryID;

            foreach (IMeasurementTool tool in this.Tools.Tools)
            {
                tool.Initialize(this.PDFView, new ModifierSelectionChanged(this.SelectionChangedHandler), tool.Version);
				if (tool.IMeasurement != null)
				{
					tool.IMeasurement.OnMeasurementModified += new MeasurementModificationHandler(this.IMeasurement_OnMeasurementModified);
				}
                
                if (tool is CalibrationTool)
                {
                    CalibrationTool calTool = (CalibrationTool)tool;
                    // Only the first calibration on page 0 sets pageScale and units.
                    // gotDefaultUnits is cleared after it.
                    if (( gotDefaultUnits == true) && calTool.PageIndex == 0)
					{
						pageScale = calTool.GetPageScale();
						units = calTool.EnteredUnits;
						gotDefaultUnits = false;
						hasCalibration = true;
					}

					// A default calibration on page 0 overrides units but not pageScale, because
					// the scale it returns is discarded.
					if(calTool.DefaultCalibration && calTool.PageIndex == 0)
					{
						calTool.GetPageScale();
						units = calTool.EnteredUnits;
					}

                    if (this.PDFView != null)
                    {
                        this.PDFView.ScaleSettings(tool.PageIndex).AddCalibration(tool);
                    }
                }
				else if (tool is AnnotationTool)
				{
					AnnotationTool annotTool = (AnnotationTool)tool;
					annotTool.AnnotationToDelete += new ChangedEventHandler(this.ToolToDeleteHandler);
				}
            }
			return hasCalibration;	// True if a calibration was loaded successfully
        }

        /// <summary>
        /// Turns the flags in toolModifiers on or off, leaving the others unchanged. For example,
        /// turning Snap on and later off restores the earlier flags.
        /// </summary>
        public void SetToolModifiers(ToolModifiers toolModifiers, bool turnOn)
        {
            if (turnOn)
            {
                // load the lines 
                if (toolModifiers == ToolModifiers.Snap)
                {
                    this.PDFView.GetLineFinderForPage(this.PDFView.GetCurrentPageIndex()).LoadLines();
                }

                this.m_toolModifiers |= toolModifiers;
            }
            else
            {
                this.m_toolModifiers &= ~toolModifiers;
            }
        }

        public void Clear()
        {
            // The selection is cleared first, so its tools are deselected and repainted before the
            // collection is replaced. IsDirty is left unchanged.
            this.ActiveTool = null;
			this.Tools = new ToolCollection();
			this.AttachCollectionEvents();
        }

		/// <summary>
		/// The tool must not be null, because SelectAll is called on it unconditionally.
		/// </summary>
		public void SelectAll(IMeasurementTool tool)
		{
			if (this.ActiveTool != tool)
			{
				this.ActiveTool = tool;
			}

			tool.SelectAll();
		}

		/// <summary>
		/// Deletes every tool on the current page as one recorded action and clears that page's
		/// scale settings, all inside one action group.
		/// </summary>
		public void WipeCurrentPage()
		{
			this.PDFView.ActionRecorder.GroupActions = true;
			int currentPageIndex = this.PDFView.GetCurrentPageIndex();
			
			List<IMeasurementTool> currentToolDeleteList = new List<IMeasurementTool>();
            // Iterates in reverse, so the delete list holds the page's tools from last to first.
            for (int i = this.Tools.Tools.Count - 1; i >= 0; i--)
            {
                IMeasurementTool tool = this.Tools.Tools[i];
                if (tool.PageIndex == currentPageIndex)
				{
					currentToolDeleteList.Add(tool);
				}
			}

            if (currentToolDeleteList.Count > 0)
            {
                this.PDFView.ActionRecorder.Add(new DeleteToolAction(this, currentToolDeleteList), true);
            }

            this.PDFView.ScaleSettings(currentPageIndex).Clear();
			this.PDFView.ActionRecorder.GroupActions = false;
		}

		/// <summary>
		/// Finishes the active tool when the user ends drawing. A tool that cannot be completed is
		/// discarded along with its add-tool and add-point actions, and an incomplete area, path,
		/// count or line is auto-completed.
		/// </summary>
		public void CompleteShape()
		{
            if (this.ActiveTool != null)
            {
                if (this.ActiveTool.Completable() == false)
                {
                    // Walks the actions in reverse so removing entries does not shift the indices
                    // still to be visited.
                    for (int i = ActiveTool.IMeasurement.GetActionRecorder().Actions.Count - 1; i >= 0; i--)
                    {
                        IAction a = ActiveTool.IMeasurement.GetActionRecorder().Actions[i];
                        if (a is AddPointAction)
                        {
                            AddPointAction ap = (AddPointAction)a;
                            if (ap.Path == ActiveTool.IMeasurement)
                            {
                                PDFView.ActionRecorder.Remove(a);
                            }
                        }
                        else if (a is AddToolAction)
                        {
                            AddToolAction at = (AddToolAction)a;
                            if (at.MeasurementTool == ActiveTool)
                            {
                                PDFView.ActionRecorder.Remove(a);
                            }
                        }
                    }

                    this.Tools.Tools.Remove(ActiveTool);
                }
                    // area must always be completed
                else if ((this.ActiveTool is AreaTool) && (!this.ActiveTool.IsComplete()))
                {
                    AreaTool area = (AreaTool)this.ActiveTool;
                    area.AutoComplete();
                }
                else if ((this.ActiveTool is PathTool) && (!this.ActiveTool.IsComplete()))
                {
                    PathTool path = (PathTool)this.ActiveTool;
                    path.AutoComplete();
                }
                else if ((this.ActiveTool is CountTool) && (!this.ActiveTool.IsComplete()))
                {
                    CountTool count = (CountTool)this.ActiveTool;
                    count.AutoComplete();
                }
                else if ((this.ActiveTool is SingleLineTool) && (!this.ActiveTool.IsComplete()))
                {
                    SingleLineTool line = (SingleLineTool)this.ActiveTool;
                    line.AutoComplete();
                }
                // Always ends in select mode. If the mode changes, the CustomMode setter also
                // clears ActiveTool.
                this.CustomMode = Welretix.UI.CustomMode.SelectTool;
            }
		}

        /// <summary>
        /// Reopens the selected tool for more editing. Areas and paths either insert at pointIndex
        /// or append points, counts always append, and annotations re-enter edit mode.
        /// </summary>
        public void ReEditTool(bool insert, int pointIndex)
        {
            if (this.ActiveTool != null)
            {
                if (this.ActiveTool is AnnotationTool)
                {
                    AnnotationTool annotationTool = (AnnotationTool)this.ActiveTool;
                    // Unsubscribing before subscribing leaves exactly one handler attached,
                    // however many times the annotation is re-edited.
                    annotationTool.ToolCompleting -= Tool_ToolCompleting;
                    annotationTool.AnnotationCancelled -= new ChangedEventHandler(this.CreateToolCancelledHandler);

                    annotationTool.ToolCompleting += Tool_ToolCompleting;
                    annotationTool.AnnotationCancelled += new ChangedEventHandler(this.CreateToolCancelledHandler);

                    annotationTool.Edit();
                }
                else if (this.ActiveTool is AreaTool)
                {
                    AreaTool areaTool = (AreaTool)this.ActiveTool;
                    this.m_toolMode = CustomMode.AreaTool;   // clicks add points to it, as while it was drawn
                    areaTool.AllowSelection = false;
                    if (insert)
                    {
                        areaTool.ReOpenToolToInsert(pointIndex);
                    }
                    else
                    {
                        areaTool.ReOpenToolToAddPoints();
                    }
                }
                else if (this.ActiveTool is PathTool)
                {
                    PathTool pathTool = (PathTool)this.ActiveTool;
                    this.m_toolMode = CustomMode.PathTool;   // clicks add points to it, as while it was drawn
                    pathTool.AllowSelection = false;
                    if (insert)
                    {
                        pathTool.ReOpenToolToInsert(pointIndex);
                    }
                    else
                    {
                        pathTool.ReOpenToolToAddPoints();
                    }
                }
                else if (this.ActiveTool is CountTool)
                {
                    CountTool countTool = (CountTool)this.ActiveTool;
                    this.m_toolMode = CustomMode.CountTool;   // clicks add points to it, as while it was drawn
                    countTool.AllowSelection = false;
                    // Count tools ignore insert and pointIndex and only append points.
                    countTool.ReOpenToolToAddPoints();
                }
            }
        }

        /// <summary>
        /// For a cancelled calibration or annotation, removes the recorded actions that created the
        /// active tool, removes the sender from the collection and clears the selection.
        /// </summary>
        public void CreateToolCancelledHandler(object sender, EventArgs e)
        {
            if (sender is CalibrationTool || sender is AnnotationTool)
            {
                // remove the add point and add tool actions
                for (int i = ActiveTool.IMeasurement.GetActionRecorder().Actions.Count - 1; i >= 0; i--)
                {
                    IAction a = ActiveTool.IMeasurement.GetActionRecorder().Actions[i];
                    if (a is AddPointAction)
                    {
                        AddPointAction ap = (AddPointAction)a;
                        if (ap.Path == ActiveTool.IMeasurement)
                        {
                            PDFView.ActionRecorder.Remove(a);
                        }
                    }
                    else if (a is AddToolAction)
                    {
                        AddToolAction at = (AddToolAction)a;
                        if (at.MeasurementTool == ActiveTool)
                            PDFView.ActionRecorder.Remove(a);
                    }
                }

                this.Tools.Tools.Remove(sender as IMeasurementTool);
                this.ActiveTool = null;
            }

            if (this.CalibrationChanged != null)
            {
                this.CalibrationChanged(sender, e);
            }
        }
		/// <summary>
		/// Deletes the current ActiveTool as a recorded action when an annotation requests
		/// deletion. The sender is used only for the type check.
		/// </summary>
		public void ToolToDeleteHandler(object sender, EventArgs e)
		{
			if (sender is AnnotationTool)
			{
                this.PDFView.ActionRecorder.Add(new DeleteToolAction(this, this.ActiveTool), true);
                this.ActiveTool = null;
			}
		}
		#endregion

		#region Public Methods

		/// <param name="kind">When given, only the selected tools of this type are coloured.</param>
		public void SetToolColour(Color colour, Type kind = null)
		{
			// kind is compared with the exact runtime type, so a subclass of kind is not matched.
			// Nothing is recorded when no selected tool matches.
			List<IMeasurementTool> tools = this.ActiveTools.FindAll(t => kind == null || t.GetType() == kind);
			if (tools.Count > 0)
			{
                PDFView.ActionRecorder.Add(new ChangeToolColourAction(this, tools, colour), true);
			}
		}

        /// <summary>
        /// Applies to every selected tool as one recorded action. Nothing happens when the
        /// selection is empty.
        /// </summary>
        public void SetLineWidth(int lineWidth)
        {
            if (ActiveTool != null)
            {
                PDFView.ActionRecorder.Add(new ChangeLineWidthAction(this, this.ActiveTools, lineWidth), true);
            }
        }

        public void SetHeight(double height)
        {
            if (ActiveTool != null)
            {
                PDFView.ActionRecorder.Add(new ChangeHeightAction(this, this.ActiveTools, height), true);
            }
        }

        /// <summary>
        /// Links every selected annotation to the measurement of the first selected path or area.
        /// For a selection of annotation A, area X and annotation B, both A and B get X's ID.
        /// </summary>
        public void LinkTools()
        {
			string measureID = string.Empty;
			List<IMeasurementTool> toolList = new List<IMeasurementTool>();

			foreach (IMeasurementTool tool in this.ActiveTools)
			{
				if (tool is PathTool || tool is AreaTool)
				{
					measureID = tool.IMeasurement.ID;
					break;
				}
			}

			if (!(string.IsNullOrEmpty(measureID)))
			{
				foreach (IMeasurementTool tool in this.ActiveTools)
				{
					if (tool is AnnotationTool)
					{
						toolList.Add(tool);
					}
				}
			}
			if (toolList.Count > 0 && !(string.IsNullOrEmpty(measureID)))
			{
				PDFView.ActionRecorder.Add(new LinkToolAction(this, toolList, measureID), true);
			}
		}
		/// <summary>
		/// Records a link action with an empty ID for every selected annotation, which detaches
		/// them from their measurements.
		/// </summary>
		public void UnLinkTools()
		{
			List<IMeasurementTool> toolList = new List<IMeasurementTool>();

			foreach (IMeasurementTool tool in this.ActiveTools)
			{
				if (tool is AnnotationTool)
				{
					toolList.Add(tool);
				}
			}

			if (toolList.Count > 0)
			{
				PDFView.ActionRecorder.Add(new LinkToolAction(this, toolList, string.Empty), true);
			}

		}

		#endregion

		/// <summary>
		/// Passes a tool's completing notification on to the controller's own ToolCompleting
		/// subscribers.
		/// </summary>
		public void Tool_ToolCompleting(IMeasurementTool tool)
		{
			if (this.ToolCompleting != null)
			{
				this.ToolCompleting(tool);
			}
		}

        /// <summary>
        /// Hides or shows every selected tool as one undoable action.
        /// </summary>
        public void SetActiveToolVisibility(bool hidden)
        {
            if (this.ActiveTools.Count > 0)
            {
                PDFView.ActionRecorder.Add(new VisibilityChangedAction(this, this.ActiveTools, hidden), true);
            }
        }

        /// <summary>
        /// Sets Hidden directly on every calibration tool. No action is recorded and nothing is
        /// repainted here.
        /// </summary>
        public void SetCalibrationToolVisibility(bool hidden)
        {
            foreach (IMeasurementTool tool in this.Tools.Tools)
            {
                if (tool is CalibrationTool)
                {
                    tool.Hidden = hidden;
                }
            }
        }
        /// <summary>
        /// Version number handed to every tool created by the controller.
        /// </summary>
        private int _currentToolVersion;
        /// <summary>
        /// Controls whether Ctrl-click multi-selection is allowed and whether tools react to mouse
        /// moves and mouse-up.
        /// </summary>
        private eOperationMode _operationMode;
    }
}
