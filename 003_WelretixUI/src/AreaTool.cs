/*
 * Drives creation and editing of an area measurement: it supplies the Area model, its AreaDrawer
 * and an AreaModifier, and exposes the modifier's selection state to the surrounding tool
 * framework. A new area grows point by point until AutoComplete closes it by appending a
 * termination copy of the start point; ReOpenToolToAddPoints and ReOpenToolToInsert undo that
 * closing so editing can continue. Hit testing checks the base point and line tests first, then
 * whether the click falls inside the polygon. ReadXml restores the tool from XML by matching child
 * element names to custom-serialisable properties and skipping unknown elements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Welretix.ElementData.Interfaces;
using Welretix.ElementData;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Welretix.ElementData.Attributes;
using System.Linq;

namespace Welretix.UI
{
    [Serializable]
    public class AreaTool : Tool<Area>
    {
        public AreaTool(
                IPDFView pdfView,
                int pageNum,
                ModifierSelectionChanged selectionChangedHandler,
                FontSettings fontSettings,
                Color colour,
                int version,
                float lineWidth,
                double height)
            : base(pdfView, pageNum, selectionChangedHandler, fontSettings, version, height)
        {
            Colour = colour; // This is here so that in 2.4 measurements will read in without the Attribute and still get a colour (Otherwise it will be set to Black by the measurement constructor)
        }

        public AreaTool()
            : base()
        {
            // To allow IXmlSerializable
        }

        /// <summary>
        /// Stores the colour as a packed ARGB integer so it round-trips through XmlSerializer as a
        /// plain int.
        /// </summary>
        [CustomXMLSerialisable(Order = 10)]
        public int ToolColour
        {
            get
            {
                return Colour.Value.ToArgb();
            }
            set
            {
                Colour = System.Drawing.Color.FromArgb(value);
            }
        }

        /// <summary>
        /// Wraps an existing path in a new Area; a colour already set on the tool overrides the
        /// path's and the area's own before the drawer and modifier are built by Initialize.
        /// </summary>
        public AreaTool(IPDFView pdfView, Path path, ModifierSelectionChanged selectionChangedHandler, int version )
        {
            PDFView = pdfView;
            if ( Colour != null )
            {
                path.Colour = Colour.Value;
            }
            Measurement = new Area(path);
            if (Colour != null)
            {
                Measurement.Colour = Colour.Value;
            }

            Initialize(PDFView, selectionChangedHandler, version);
        }

        protected override Area ConstructMeasurement(int pageIndex)
        {
            return new Area(pageIndex);
        }

        protected override IDrawer ConstructDrawer(IPDFView PDFView)
        {
            return new AreaDrawer(Measurement, PDFView);
        }

        /// <summary>
        /// The insert event is relayed through AreaModifier_PointInserted so listeners subscribe to
        /// the tool rather than its modifier.
        /// </summary>
        protected override IModifierBase ConstructModifier(IPDFView PDFView)
        {
            AreaModifier ret = new AreaModifier(Measurement, PDFView, new ModifierSelectionChanged(SelectionChangedHandler));
            ret.PointInserted += AreaModifier_PointInserted;
            return ret;
        }

        public void AreaModifier_PointInserted()
        {
            if ( PointInserted != null )
            {
                PointInserted();
            }
        }

        public event InsertPoint PointInserted;

        public override Rectangle? GetBoundingRectangle(bool selectionOnly)
        {
            return Drawer.GetBoundingRect(Modifier, Measurement.Lines.Count, selectionOnly);            
        }

        /// <summary>
        /// An area counts as empty until a first point has been placed.
        /// </summary>
        public override bool Empty
        {
            get
            {
                return Measurement.StartPagePoint == null;
            }
        }

        /// <summary>
        /// Two lines are the minimum from which AutoComplete can close a shape.
        /// </summary>
        public override bool Completable()
        {
            return Measurement.Lines.Count > 1;
        }

        /// <summary>
        /// Complete either when explicitly closed or when the user has clicked back onto the start
        /// point, which the modifier reports as ReturnedToStart.
        /// </summary>
        public override bool IsComplete()
        {
            if (Measurement.IsClosed)
            {
                return true;
            }

            AreaModifier areaModifier = Modifier as AreaModifier;
            if (( areaModifier != null ) && (areaModifier.ReturnedToStart))
            {
                return true;
            }

            return false;
        }

        public override bool InternalLineSelected
        {
            get
            { 
                int selectedIndex = Modifier.Selection.SelectedLineIndex;

                // This will be -1  if not line segment selected
                if ( selectedIndex > 0 && selectedIndex < Measurement.PathPoints.Count - 2 )
                {
                     return true;
                }

                return false;
            }
        }

        public override bool LineSelected
        {
            get
            {
                return Modifier.Selection.LineSelected;
            }
        }

        public override bool PointSelected
        {
            get
            {
                return Modifier.Selection.PointSelected;
            }
        }

        public override int SelectedPointIndex
        {
            get
            {
                return Modifier.Selection.SelectedPointIndex;
            }
        }

        public override int SelectedLineIndex
        {
            get
            {
                return Modifier.Selection.SelectedLineIndex;
            }
        }

        public override string GetName()
        {
            return "Area";
        }

        /// <summary>
        /// The base test runs first so hits on points and lines fill in the indices and distance;
        /// only when it misses is the polygon interior checked, with indices left at -1.
        /// </summary>
        public override bool GetHitTestInfo(PagePoint pagePoint, out int pt_index, out int line_index, out double distance)
        {
            bool retVal = false; ;
            double ulx_pp = 0;
            double uly_pp = 0;
            double brx_pp = 0;
            double bry_pp = 0;
            bool first = false;

            Path path = ((IModifier)Modifier).GetPath();

            pt_index = -1;
            distance = double.MaxValue;
            line_index = -1;

            if (base.GetHitTestInfo(pagePoint, out pt_index, out line_index, out distance))
            {
                return true;
            }

            // Bounding box of every line end, used to reject clicks far from the area before the
            // costlier interior test.
            foreach (Line line in path.Lines)
            {
                if (!first)
                {
                    first = true;
                    ulx_pp = line.StartPagePoint.PageX;
                    uly_pp = line.StartPagePoint.PageY;
                }

                ulx_pp = Math.Min(ulx_pp, line.StartPagePoint.PageX);
                ulx_pp = Math.Min(ulx_pp, line.EndPagePoint.PageX);
                uly_pp = Math.Min(uly_pp, line.StartPagePoint.PageY);
                uly_pp = Math.Min(uly_pp, line.EndPagePoint.PageY);
                brx_pp = Math.Max(brx_pp, line.StartPagePoint.PageX);
                brx_pp = Math.Max(brx_pp, line.EndPagePoint.PageX);
                bry_pp = Math.Max(bry_pp, line.StartPagePoint.PageY);
                bry_pp = Math.Max(bry_pp, line.EndPagePoint.PageY);
            }

            if (pagePoint.PageX < ulx_pp || pagePoint.PageX > brx_pp ||
                pagePoint.PageY < uly_pp || pagePoint.PageY > bry_pp)
            {
                return false;
            }

            retVal = base.GetHitTestInfo(pagePoint, out pt_index, out line_index, out distance);
            if (retVal)
            {
                return true;
            }
            
            List<PagePoint> points = new List<PagePoint>();

            // Gathers each distinct vertex in path order; dropping repeats keeps the closing copy
            // of the start point from adding a zero-length edge.
            foreach (Line line in path.Lines)
            {
                if (!points.Contains(line.StartPagePoint))
                {
                    points.Add(line.StartPagePoint);
                }
                if (!points.Contains(line.EndPagePoint))
                {
                    points.Add(line.EndPagePoint);
                }
            }

            int i, j, nvert = points.Count;      

            // Even-odd ray test: each edge crossed by a horizontal ray running right from the
            // click toggles the result. Example: square (0,0),(10,0),(10,10),(0,10) and click
            // (5,5); only the edge at x=10 lies to the right, one crossing, so the click is
            // inside.
            for (i = 0, j = nvert- 1; i < nvert; j = i++) 
            {
                if ( ( ( points[i].PageY > pagePoint.PageY ) != ( points[j].PageY > pagePoint.PageY ) )
                    && ( pagePoint.PageX < ( points[j].PageX - points[i].PageX ) * 
                    ( pagePoint.PageY - points[i].PageY ) / ( points[j].PageY - points[i].PageY ) + points[i].PageX) ) 
                {
                        retVal = !retVal;                    
                }
            }

            return retVal;

        }

        /// <summary>
        /// Closes the path by appending a termination copy of its start point, unless the path has
        /// too few points or its end is already the start object.
        /// </summary>
        public override void AutoComplete()
        {
            PagePoint start = null;
            PagePoint end = null;
            PathModifier modifier = (PathModifier)Modifier;
            modifier.InsertIndex = -1; // v2 may have set InsertIndex to something other than -1 if the last line was selected, and inserts are only valid when closed
            Path path = modifier.GetPath();
            if ( path.PathPoints.Count > 3 ) // Start and End may be the same so need more than 3 points
            { 
                start = path.StartPagePoint;
                end = path.EndPagePoint;
            }
            
            // Reference comparison: a path whose end is already the start object needs no extra
            // point.
            if (start != null && end != null && start != end)
            {
                path.Add(new TerminationPagePoint(start), true);
            }
            Measurement.IsClosed = true;
            OnToolCompleting();
        }

        /// <summary>
        /// Removes the closing point so new points append after the last real vertex: either a
        /// TerminationPagePoint from AutoComplete or, with more than 3 points, a last point at the
        /// start's location. Both closed flags are cleared so IsComplete reports false again.
        /// </summary>
        public void ReOpenToolToAddPoints()
        {
            Path path = ((IModifier)Modifier).GetPath();
            // Delete the termination point
            PagePoint end = path.EndPagePoint;
            Modifier.Selection.SelectedPointIndex = -1;
            if (end != null && end is TerminationPagePoint)
            {
                path.DeletePoint(end);
            }
            else if (end != null && path.PathPoints.Count > 3 && end.PointF == path.StartPagePoint.PointF)
            {
                path.PathPoints.RemoveAt(path.PathPoints.Count - 1);   // closed by a click on its start: a copy of it
            }
            Measurement.IsClosed = false;
            ((AreaModifier)Modifier).ReturnedToStart = false;
        }

        /// <summary>
        /// Passing -1 only clears the point selection; any other index opens the area and tells the
        /// modifier to insert new points at that position.
        /// </summary>
        public void ReOpenToolToInsert(int pointIndex)
        {
            Modifier.Selection.SelectedPointIndex = pointIndex;
            if (pointIndex != -1)
            {
                Measurement.IsClosed = false;
                Path path = ((IModifier)Modifier).GetPath();
                AreaModifier modifier = (AreaModifier)Modifier;
                modifier.InsertIndex = pointIndex;
            }
        }

        /// <summary>
        /// Deletes the last point when it lies on the first, undoing a closing point added by the
        /// automatic completion of older files so the path can be closed again the current way.
        /// </summary>
        public void RemoveV2AutoComplete()
        {
            PagePoint end = null;
            Path path = ((IModifier)Modifier).GetPath();
            if (path.Lines.Count >= 2 && path.PathPoints[0].PointF == path.PathPoints[path.PathPoints.Count -1].PointF)
            {
                end = path.Lines[path.Lines.Count -1].EndPagePoint;
                path.DeletePoint(end);
            }
        }

        public override bool AllSelected
        {
            get
            {
                return Modifier.Selection.SelectAll;
            }
        }

        public override bool CanBeReOpened
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Maps the given value onto the fill alpha by multiplying by 2.5 and rounding to even, so
        /// 40 gives 100, 100 gives 250 and 1 gives 2. It has no effect until the drawer exists.
        /// </summary>
        public int BackgroundOpacity
        {
            set
            {
                if (Drawer != null && Drawer is AreaDrawer)
                {
                    (Drawer as AreaDrawer).FillTransparancy = (int)Math.Round(value * 2.5, 0);
                }
            }
        }

        /// <summary>
        /// Property names found by GetTypePropertyDic serve as keys, since two custom-serialisable
        /// properties may share a type.
        /// </summary>
        public override void ReadXml(XmlReader reader)
		{
            Dictionary<string, Type> propertyTypeDic = new Dictionary<string, Type>();
            Dictionary<string, PropertyInfo> propertyInfoDic = new Dictionary<string, PropertyInfo>();

            GetTypePropertyDic(GetType(), ref propertyTypeDic, ref propertyInfoDic);

            // An empty element has no body or end tag, so after stepping past it there is nothing
            // more to read.
            bool isEmpty = reader.IsEmptyElement;

			// Move from Start Tag to Body
			reader.Read();

			if (isEmpty)
			{
				return;
			}

            // Counts unknown elements entered but not yet closed, so their end tags can be
            // consumed together.
            int unknownElementDepth = 0;

            try
            {
                // Body 
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    string name = reader.Name;

                    if (propertyTypeDic != null && 
                        propertyTypeDic.ContainsKey(name))
                    {
                        // A custom XML Serialisable property in our list
                        XmlSerializer deserialize = new XmlSerializer(propertyTypeDic[name]);
                        reader.ReadStartElement(name);
                        object temp = null;
                        try
                        {
                            // A value that fails to deserialize leaves temp null, so the property
                            // keeps its current value and reading continues.
                            temp = deserialize.Deserialize(reader);
                        }
                        catch
                        {
                        }
                        reader.ReadEndElement();
                        if (temp != null && propertyInfoDic != null && propertyInfoDic.ContainsKey(name))
                        {
                            // Using name as key rather than type because two custom XML Serialisable properties might be the same type
                            propertyInfoDic[name].SetValue(this, temp, null);
                        }
                    }
                    else if (reader.IsStartElement())
                    {
                        // Else read around the element
                        reader.ReadStartElement(name);
                        unknownElementDepth++;
                    }
                    else
                    {
                        // A node with no name, such as text inside an unknown element, is stepped
                        // over before the end tags are consumed.
                        if (string.IsNullOrWhiteSpace(name))
                        {
                            reader.Read();
                        }

                        for (int i = 0; i < unknownElementDepth; i++)
                        {
                            reader.ReadEndElement();
                        }
                        unknownElementDepth = 0;
                    }
                    // Skips whitespace and comments so the loop condition always sees an element
                    // or end tag.
                    reader.MoveToContent();
                }
                // Consumes the tool's own end tag, leaving the reader after this element for the
                // caller.
                reader.ReadEndElement();
            }
            catch (Exception exception)
            {
                throw exception;
            }
		}
    }
}
