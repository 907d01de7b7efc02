/*
 * Implements the text annotation tool: the user places an annotation on a PDF page, then a native
 * rich-text editor supplies its content. A mouse down on an annotation with no start point marks
 * it as new. Once the inherited mouse handling completes it, the mouse up opens the editor through
 * DisplayForm. An accepted edit copies RTF, text and colour into the measurement, sizes the
 * modifier's text box from the measured text, and raises ToolCompleting. A cancelled new
 * annotation raises AnnotationCancelled, and an empty result on an existing one raises
 * AnnotationToDelete.
 */
namespace Welretix.UI
{
   using System.Runtime.InteropServices;
   using System.Windows.Forms;
   using Welretix.ElementData;
   using Welretix.ElementData.Attributes;
   using Welretix.ElementData.Interfaces;
   using System;
   using System.Drawing;

   public class AnnotationTool : Tool<Annotation>
   {

      /// <summary>
      /// Raised from OnMouseUp when the editor opened for a freshly placed annotation returns false
      /// or returns no text.
      /// </summary>
      public event ChangedEventHandler AnnotationCancelled;

       /// <summary>
       /// Raised from DisplayForm when re-editing an existing annotation yields empty text; the
       /// handler decides what happens to the annotation, and DisplayForm still returns false.
       /// </summary>
       public event ChangedEventHandler AnnotationToDelete;

      #region imported functions
      [DllImport("qsAnnEdt.dll", CharSet = CharSet.Ansi,
      CallingConvention = CallingConvention.StdCall)]
      [return: MarshalAs(UnmanagedType.I1)]
      public static extern bool GetAnnotation([MarshalAs(UnmanagedType.BStr)] string InitialRTF,
          [MarshalAs(UnmanagedType.BStr)] out string OutRTF,
          [MarshalAs(UnmanagedType.BStr)] out string OutText, out int MaxFontSize);

       /// <summary>
       /// Native editor seeded with the current RTF; it returns the edited RTF, plain text, a
       /// colour as a hex string and a font size, and its one-byte boolean result false is handled
       /// as a cancel.
       /// </summary>
       [DllImport("qsAnnEdt.dll", CharSet = CharSet.Ansi,
CallingConvention = CallingConvention.StdCall)]
       [return: MarshalAs(UnmanagedType.I1)]
       public static extern bool GetAnnotationExt([MarshalAs(UnmanagedType.BStr)] string InitialRTF,
           [MarshalAs(UnmanagedType.BStr)] out string OutRTF,
           [MarshalAs(UnmanagedType.BStr)] out string OutText,
           [MarshalAs(UnmanagedType.BStr)] out string ARGBHex,
            out int MaxFontSize);
      #endregion
      #region member variables
      private string datetimeFormat = "yyyy-MM-dd";
      #endregion
      #region constructors

      /// <summary>
      /// The base constructor has already built Measurement, modifier and drawer (height 0) before
      /// LinkedID is set here; the cast truncates the width, so 2.7 becomes 2.
      /// </summary>
      public AnnotationTool(IPDFView PDFView, int pageIndex, ModifierSelectionChanged selectionChangedHandler, FontSettings fontSettings, Color colour, int version, float lineWidth, string linkedID)
         : base(PDFView, pageIndex, selectionChangedHandler, fontSettings, version, 0)
      {
         this.Measurement.LinkedID = linkedID;
         this.LineWidth = (int)lineWidth;
         this.Colour = colour;
      }

      /// <summary>
      /// Measurement must be assigned before Initialize, because Initialize attaches the action
      /// recorder to it and builds the modifier and drawer around it.
      /// </summary>
      public AnnotationTool(IPDFView pdfView,  Annotation annotation, ModifierSelectionChanged selectionChangedHandler, int version)
      {
         this.PDFView = pdfView;
         this.Measurement = annotation;
         this.Initialize(this.PDFView, selectionChangedHandler, version);
      }
      
      /// <summary>
      /// Leaves view, measurement, modifier and drawer unset, so Initialize must run before any
      /// paint or mouse call.
      /// </summary>
      public AnnotationTool()
      {
      }
      #endregion
      #region overrides

      /// <summary>
      /// True from the first mouse down on an annotation without a start point until the editor
      /// accepts; it decides whether an empty editor result means cancel or delete.
      /// </summary>
      private bool _newTool; 
      public override void OnMouseDown(AccurateMouseEventArgs e)
      {
         if (Measurement.StartPagePoint == null)
            _newTool = true;
         base.OnMouseDown(e);
      }

      public override void OnMouseUp(AccurateMouseEventArgs e)
      {
         base.OnMouseUp(e);
         // The editor opens only once after placement; after an accept _newTool is false, so later
         // mouse ups that move or resize the annotation do not reopen it.
         if (IsComplete() && _newTool)
         {
            this.SelectAll();
            if (DisplayForm())
               _newTool = false;
            else
            {
               if (_newTool && AnnotationCancelled != null) AnnotationCancelled(this, e); 
            }
         }
      }
      #endregion

      #region exposed functions

      public void Edit()
      {
         DisplayForm();
      }

      /// <summary>
      /// Returns true only when the editor returns true with non-empty text; every other path
      /// returns false without touching the measurement.
      /// </summary>
      private bool DisplayForm()
      {
         string outRTF;
         string outText;
         int newFontSize;
         string argbHex = Colour.Value.ToArgb().ToString();

         if (GetAnnotationExt(Measurement.Material, out outRTF, out outText, out argbHex, out newFontSize))
         {
            if (string.IsNullOrEmpty(outText) && _newTool)
            {
               // CANCEL button pressed
               return false;
            }
             if (string.IsNullOrEmpty(outText) && !_newTool)
             {
                 // Update from widget failed
                 if (AnnotationToDelete != null)
                 {
                     AnnotationToDelete(this, new EventArgs());
                 }
                     return false;
             }
              
            // This font is used only to measure the plain text, and the measured pixel size
            // becomes the text box size below.
            Font font = this.Measurement.FontSettings.Font(newFontSize);
            // Drops one trailing NUL character that may come back in the marshalled string, so the
            // stored RTF does not carry it.
            if (outRTF.EndsWith("\0"))
                outRTF = outRTF.Remove(outRTF.Length - 1);
            Measurement.Material = outRTF;
            Measurement.AnnotationText = outText;
            this.Colour = Color.FromArgb(Convert.ToInt32(argbHex, 16));   // the colour picked in the editor, as ARGB hex
            Measurement.FontSettings = Measurement.FontSettings;
            // set size given new font
            System.Drawing.Size newSize = TextRenderer.MeasureText(outText, font);
            ((AnnotationModifier)this.Modifier).SetTextBoxSize(newSize);

            // Raised after all measurement fields are updated, so listeners see the new text,
            // colour and size.
            OnToolCompleting();
            return true;
         }
         else
         {
            // CANCEL button pressed
            return false;
         }
      }

      /// <summary>
      /// Clearing or setting the link both raise ToolCompleting, so listeners treat a link change
      /// like any other edit.
      /// </summary>
      public void RemoveLink()
      {
         Measurement.LinkedID = String.Empty;
         OnToolCompleting();

      }

      public void CreateLink(string id)
      {
         Measurement.LinkedID = id;
         OnToolCompleting();
      }
      #endregion

      #region IMeasurementTool Members
      protected override Annotation ConstructMeasurement(int pageIndex)
      {
          return new Annotation(pageIndex);
      }

      protected override IDrawer ConstructDrawer(IPDFView PDFView)
      {
         return new AnnotationDrawer(this.Measurement, PDFView);
      }

      protected override IModifierBase ConstructModifier(IPDFView PDFView)
      {
         // The modifier reports selection changes through this tool's SelectionChangedHandler,
         // which relays them to OnSelectionChanged subscribers.
         return new AnnotationModifier(this.Measurement, PDFView, new ModifierSelectionChanged(this.SelectionChangedHandler));
      }
      #endregion

      #region Tool<Annotation> Member

      public override System.Drawing.Rectangle? GetBoundingRectangle(bool selectionOnly)
      {
         // Passes the current point count so the drawer can bound either the whole annotation or
         // only the selection.
         return this.Drawer.GetBoundingRect(Modifier, this.Measurement.Points.Count, selectionOnly);
      }

      public override bool Empty
      {
         // A tool is empty until its first mouse down gives the measurement a start point.
         get { return this.Measurement.StartPagePoint == null; }
      }

      public override bool Completable()
      {
         // At least one point is enough, while IsComplete below requires an end point.
         return this.Measurement.Points.Count >= 1;
      }

      public override bool IsComplete()
      {
         return this.Measurement.EndPagePoint != null;
      }

      #endregion



      #region overrides

      public override bool InternalLineSelected
      {
         get
         {
            int line_index = this.Modifier.Selection.SelectedLineIndex;

            // Only lines strictly between the first and the last two count; with 5 points, indices
            // 1 and 2 qualify and 0, 3 and 4 do not.
            return line_index > 0 && line_index < this.Measurement.Points.Count - 2;
         }
      }

      public override bool PointSelected
      {
         get
         {
            return Modifier.Selection.PointSelected;
         }
      }
      public override string GetName()
      {
         return "Annotation";
      }

      /// <summary>
      /// Integer form of Colour for XML, written after Version and Measurement by Order; the getter
      /// requires Colour to be set, since Nullable.Value throws when it is null.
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
            Colour = Color.FromArgb(value);
         }
      }

      public override void AutoComplete()
      {
         this.Measurement.IsClosed = true;
      }

      public void ReOpenToolToAddPoints()
      {
          this.Measurement.IsClosed = false;
      }

      #endregion

      /// <summary>
      /// Returns 1 while the field is 0; any value is stored, but only positive ones reach the
      /// drawer.
      /// </summary>
      [CustomXMLSerialisable(Order = 1)]
      public override int LineWidth
      {
         get
         {
            if (_lineWidth == 0)
               _lineWidth = 1;
            return _lineWidth;
         }
         set
         {
            this._lineWidth = value;
            if (value > 0 && Drawer != null)
               Drawer.SetLineWidth(value);
         }
      }

      private int _lineWidth;

      public override bool AllSelected
      {
         get { return this.Modifier.Selection.SelectAll; }
      }

      public override bool CanBeReOpened
      {
         get { return true; }
      }

      /// <summary>
      /// Steps the angle by 90 degrees and wraps it into 0..359, assuming it starts there: 270
      /// clockwise gives 360, then 0; 0 anticlockwise gives -90, then 270.
      /// </summary>
      public void Rotate(bool clockwise)
      {
         int rotationAngle = this.Measurement.RotationAngle;

         int angleStep;
         if (clockwise)
            angleStep = 90;
         else
            angleStep = -90;

         rotationAngle += angleStep;
         if (rotationAngle >= 360)
            rotationAngle -= 360;
         if (rotationAngle < 0)
            rotationAngle += 360;

         this.Measurement.RotationAngle = rotationAngle;
      }
   }
}
