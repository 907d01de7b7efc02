/*
 * Drives the print-preview side of the main form's ribbon: switching the viewer into and out of
 * preview, margin presets, paper size and orientation, the row/column layout, scale fitting, and
 * starting a print or export. Entering or leaving preview saves the outgoing viewer zoom and
 * scroll position and restores the incoming one, so the home view and the print view each keep
 * their own place. Margin, orientation and paper handlers all follow the same order: update
 * MainFormData.PrintTool.PageSettings, refresh the ribbon labels and check marks from it, then
 * either resize the print page (page-layout mode) or recompute the scale for the current print
 * rect, and finally repaint the viewer. The persisted margin in
 * Program.ConfigSettings.CurrentMargin seeds the page settings when the print tab loads and is
 * rewritten when a preset is clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TallComponents.PDF;
using TallComponents.PDF.Shapes;
using TallComponents.Common;
using TallComponents.Common.Extensions.Drawing;
using TallComponents.Common.Extensions.IO;
using TallComponents.Common.IO;
using TallComponents.Interaction.WinForms.Controls;
using TallComponents.Interaction.WinForms;

using DevComponents.DotNetBar;

using QS = Welretix.ElementData;
using Welretix.Properties;
using Welretix.UI;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Text;

namespace Welretix
{
  partial class MainForm
  {
    enum ShowToolAction
    {
      /// <summary>
      /// Undefined is pinned to 0 so a default-initialised value reads as Undefined; the remaining
      /// members follow as 1 to 6 in declaration order.
      /// </summary>
      Undefined = 0,
      All,
      Lines,
      Paths,
      Areas,
      Counts,
      Annotations
    }

    #region Member Attributes

    // True when displaying the Welretix Print Preview
    private bool PrintPreview { get; set; }

    #endregion

    #region Events

      /// <summary>
      /// Clearing both saved points makes the next switch into either view fall back to
      /// FitEntirePage, because restoring checks only the scroll points for null, never the zoom
      /// factors.
      /// </summary>
      public void ResetPersistedZoom()
      {
        // Clears the persisted reposition info
        m_PrintScrollPoint = null;
        m_HomeScrollPoint = null;
      }

    /// <summary>
    /// The ribbon panel's visibility is the single switch for preview mode: shown means entering
    /// preview, hidden means returning to the home view.
    /// </summary>
    private void ribbonPanelScalePrint_VisibleChanged(object sender, EventArgs e)
    {
      PrintPreview = ribbonPanelScalePrint.Visible;

      // Swap out the viewer placement gsState
      if (ribbonPanelScalePrint.Visible)
      {
        // before going to Print Preview, save the home view size/loc
        m_HomeZoomFactor = pagesViewer.ZoomFactor;
        // A non-null point is what marks the home view as saved; the zoom factor stored beside it
        // is only used when this point exists.
        m_HomeScrollPoint = new PointF( (float)pagesViewer.VisibleLeft, (float)pagesViewer.VisibleTop );

        // Preview always starts in pan-grab mode with the print select button checked.
        pagesViewer.CursorMode = CursorMode.PanGrab;
        buttonItemPrintSelect.Checked = true;

        // Load the previous print view info, if exists
        if (m_PrintScrollPoint != null)
        {
          // Zoom is restored before the offsets, so the offsets are applied at the zoom they were
          // saved with.
          pagesViewer.ZoomFactor = m_PrintZoomFactor;
          pagesViewer.VisibleLeft = m_PrintScrollPoint.Value.X;
          pagesViewer.VisibleTop = m_PrintScrollPoint.Value.Y;
        }
        else
          pagesViewer.DisplayMode = ZoomMode.FitEntirePage;
      }
      else
      {
        // Save the current print view info
        m_PrintZoomFactor = pagesViewer.ZoomFactor;
        m_PrintScrollPoint = new PointF( (float)pagesViewer.VisibleLeft, (float)pagesViewer.VisibleTop );

        // Leaving preview always drops back to the movement tool, whatever tool was active in
        // preview.
        EnterToolMode(CustomMode.MovementTool);

        // Load the ribbon bar with the last home view ratios
        if (m_HomeScrollPoint != null)
        {
          pagesViewer.ZoomFactor = m_HomeZoomFactor;
          pagesViewer.VisibleLeft = m_HomeScrollPoint.Value.X;
          pagesViewer.VisibleTop = m_HomeScrollPoint.Value.Y;
        }
        else
          pagesViewer.DisplayMode = ZoomMode.FitEntirePage;
      }

      // Without document data there is no print tool, so only the viewer state above is switched.
      if (MainFormData != null)
      {
        if (ribbonPanelScalePrint.Visible)
        {
          // The print page is resized to the current page settings each time preview opens, and
          // selection is turned on so the print rect can be picked straight away.
          MainFormData.PrintTool.ResizePrintPage();

          RectangleF r = MainFormData.PrintTool.PrintPageRect;

          MainFormData.PrintTool.SelectMode = true;
        }
      }

      pagesViewer.Invalidate( true );
    }

    private void textBoxColumns_InputTextChanged(object sender)
    {
      // set the column count for the print layout
      try
      {
        MainFormData.PrintTool.Columns = (int)Convert.ToDouble(textBoxColumns.ControlText);
        pagesViewer.Invalidate( true );
      }
      catch{}
    }

    private void textBoxRows_InputTextChanged(object sender)
    {
      // set the row count for the print layout
      try
      {
        // Same parsing as the column box: decimals are truncated and unparsable input leaves the
        // row count unchanged without a repaint.
        MainFormData.PrintTool.Rows = (int)Convert.ToDouble(textBoxRows.ControlText);
        pagesViewer.Invalidate( true );
      }
      catch{}
    }


      // Perform the Print
    private void buttonPrint_Click(object sender, EventArgs e)
    {
      // Prints with the controller's current tools passed along as a list.
      MainFormData.PrintTool.Print(MainFormData.Controller.Tools.ToListITool());
    }

    private void buttonPrintDocument_Click(object sender, EventArgs e)
    {
      // The document is fitted with BestFit first, so this button always prints at the best-fit
      // scale rather than the scale chosen in the combo box.
      FitDocumentScale( ePrintScaleFitMethod.BestFit );
      MainFormData.PrintTool.Print(MainFormData.Controller.Tools.ToListITool());
    }

    private void buttonItemPrintSetup_Click(object sender, EventArgs e)
    {
      MainFormData.PrintTool.PrinterSetup();
    }

    private void buttonPaperSize_Click(object sender, EventArgs e)
    {
      PageSetup();
    }

    private void buttonItemPrintSelect_CheckedChanged(object sender, EventArgs e)
    {
      // Guarded because the button can change state before any document data exists.
      if( MainFormData != null )
        MainFormData.PrintTool.SelectMode = buttonItemPrintSelect.Checked;
    }

    private void buttonOrientation_Click(object sender, System.EventArgs e)
    {
      // Reset paper size, margins
      PageSettings pageSettings = MainFormData.PrintTool.PageSettings.GetInternalSettings();
      // Only the horizontal button selects landscape; any other sender, including the vertical
      // button, sets portrait.
      pageSettings.Landscape = (buttonOrientationHorizontal == sender);
      // ReInit runs after the orientation change and before Margins, PaperSize and Landscape are
      // read back, so the ribbon shows values for the new orientation.
      MainFormData.PrintTool.PageSettings.ReInit();
      LoadMarginMenu();
      UpdateMarginsListInRibbon( MainFormData.PrintTool.PageSettings.Margins );
      UpdatePaperSizeListInRibbon( MainFormData.PrintTool.PageSettings.PaperSize );
      UpdatePaperOrientation( MainFormData.PrintTool.PageSettings.Landscape );
      // Only page-layout mode resizes the print page here; other modes keep their rect and scale.
      if( buttonPageLayout.Checked )
        MainFormData.PrintTool.ResizePrintPage();
      pagesViewer.Invalidate( true );
    }

    /// <summary>
    /// Builds the button's markup text: the bold preset name, then two rows (Top/Bottom,
    /// Left/Right) whose fixed-width spans keep the values lined up across all margin buttons.
    /// </summary>
    private void LoadMarginButton( ButtonItem button, string name, string top, string left, string bottom, string right, Bitmap image )
    {
      StringBuilder sb = new StringBuilder();
      sb.Append( "<b>" ); // the text approx lengths
      sb.Append( name );
      sb.Append( "</b><br/><span width=\"20\">Top:</span><span width=\"50\" align=\"right\">" );
      sb.Append( top );
      sb.Append( "</span> <span width=\"10\"> </span><span width=\"40\">Bottom:</span><span width=\"50\" align=\"right\">" );
      sb.Append( bottom );
      sb.Append( "</span><br/><span width=\"20\">Left:</span><span width=\"50\" align=\"right\">" );
      sb.Append( left );
      sb.Append( "</span> <span width=\"10\"> </span><span width=\"40\">Right:</span><span width=\"50\" align=\"right\">" );
      sb.Append( right );
      sb.Append( "</span>" );

      button.Text = sb.ToString();
      button.Image = image;
    }

    /// <summary>
    /// Applies the persisted margin to the print tool's page settings, then either resizes the
    /// print page or recomputes the scale for the existing rect on the current page.
    /// </summary>
    private void LoadPrintTab()
    {
      LoadMarginMenu();
      
      // Loading the tab menus is making use of our margins setting, so update
      // the Ribbon margins label onece the page is loaded, ie. ribbon shows
      UpdateMarginsListInRibbon( Program.ConfigSettings.CurrentMargin );
      if (MainFormData != null)
      {
        // Copied side by side from the persisted margin, so the print tool starts each tab load
        // with the last saved margins.
        MainFormData.PrintTool.PageSettings.Margins.Top = Program.ConfigSettings.CurrentMargin.Top;
        MainFormData.PrintTool.PageSettings.Margins.Left = Program.ConfigSettings.CurrentMargin.Left;
        MainFormData.PrintTool.PageSettings.Margins.Bottom = Program.ConfigSettings.CurrentMargin.Bottom;
        MainFormData.PrintTool.PageSettings.Margins.Right = Program.ConfigSettings.CurrentMargin.Right;

        if ( buttonPageLayout.Checked )
          MainFormData.PrintTool.ResizePrintPage();
        else
          MainFormData.PrintTool.SetPrintScaleForRect( MainFormData.PrintTool.PrintPageRect, MainFormData.TallPdfView.GetCurrentPageIndex() );
        pagesViewer.Invalidate( true );
      }
    }

    /// <summary>
    /// Defaults a missing persisted margin to 100 on every side, which in System.Drawing.Printing
    /// units (hundredths of an inch) is one inch, matching the Normal preset.
    /// </summary>
    private void LoadMarginMenu()
    {
      if( Program.ConfigSettings.CurrentMargin == null )
        Program.ConfigSettings.CurrentMargin = new Margins( 100, 100, 100, 100 );


      // New Margin
      UpdateCurrentMarginButton( Program.ConfigSettings.CurrentMargin );


      // Load images for menu rows
      if (MainFormData != null)
      {
        bool landscape = MainFormData.PrintTool.PageSettings.Landscape;

        // Preset labels are fixed text; the values match those set in buttonMargins_Click, for
        // example 100 hundredths of an inch shown as 2.54 cm.
        LoadMarginButton(buttonMarginsNormal,
                          "Normal",
                          "2.54 cm", "2.54 cm", "2.54 cm", "2.54 cm",
                          landscape ? Resources.PRINT_PrintSetup_Margins_Lanscape_Normal : Resources.PRINT_PrintSetup_Margins_Normal);

        LoadMarginButton(buttonMarginsNarrow,
                          "Narrow",
                          "1.27 cm", "1.27 cm", "1.27 cm", "1.27 cm",
                          landscape ? Resources.PRINT_PrintSetup_Margins_Landscape_Narrow : Resources.PRINT_PrintSetup_Margins_Narrow);

        LoadMarginButton(buttonMarginsModerate,
                          "Moderate",
                          "2.54 cm", "1.91 cm", "2.54 cm", "1.91 cm",
                          landscape ? Resources.PRINT_PrintSetup_Margins_Landscape_Moderate : Resources.PRINT_PrintSetup_Margins_Moderate);

        LoadMarginButton(buttonMarginsWide,
                          "Wide",
                          "2.54 cm", "5.08 cm", "2.54 cm", "5.08 cm",
                          landscape ? Resources.PRINT_PrintSetup_Margins_Landscape_Wide : Resources.PRINT_PrintSetup_Margins_Wide);

        LoadMarginButton(buttonMarginZero,
                          "Zero",
                          "0 cm", "0 cm", "0 cm", "0 cm",
                          landscape ? Resources.PRINT_PrintSetup_Margins_None_landscape : Resources.PRINT_PrintSetup_Margins_None_Portrait);
      }
    }

    private void buttonMarginsCustom_Click(object sender, EventArgs e)
    {
      // Setup the dialog
      PageSetup();
    }

    /// <summary>
    /// The dialog edits the print tool's internal PageSettings, and PaperChanged runs only when the
    /// user confirms with OK; the dialog is disposed in both cases.
    /// </summary>
    private void PageSetup()
    {
      PageSetupDialog setup = new PageSetupDialog();
      setup.AllowPrinter = true;
      setup.PageSettings = MainFormData.PrintTool.PageSettings.GetInternalSettings();
      setup.EnableMetric = true;

      if (setup.ShowDialog() == DialogResult.OK)
      {
        // Update the margins button, and all
        PaperChanged(setup.PageSettings);
      }
      setup.Dispose();
    }

    private void UpdatePaperOrientation( bool landscape )
    {
      buttonOrientationHorizontal.Checked = landscape;
      buttonOrientationVertical.Checked = !landscape;
    }

    /// <summary>
    /// Shows the paper's name only; size and orientation are not part of the label.
    /// </summary>
    private void UpdatePaperSizeListInRibbon(PaperSize paperSize)
    {
      labelPaperSize.Text = paperSize.PaperName;
    }


    /*
     *  Note - this ugly function exists as we appear to have many Margin values that are 
     *  similar, but not identical in the lower bits. So, we
     *  check only the basic values to see if they'll match a standard margins
     */
    private void UpdateMarginsListInRibbon(Margins margins)
    {
      // Nornal

      if( margins.Top == 100 && margins.Bottom == 100 ) // 2.54cm
      {
        // Only Top and Bottom decide the branch: with both at 100, Left/Right of 100, 75 or 200
        // pick Normal, Moderate or Wide, while any other side pair falls through to Custom.
        if( margins.Left == 100 && margins.Right == 100 )
        {
          buttonMarginsNormal.Checked = true;
          return;
        }
        else if( margins.Left == 75 && margins.Right == 75 ) // 1.91cm
        {
          buttonMarginsModerate.Checked = true;
          return;
        }
        else if( margins.Left == 200 && margins.Right == 200 ) // 5.08cm
        {
          buttonMarginsWide.Checked = true;
          return;
        }
      }
      else
      {
        // Narrow and Zero need all four sides equal to 50 or 0; mixed values such as Top 50 with
        // Bottom 100 reach neither branch and end as Custom.
        if( margins.Top == 50 && margins.Bottom == 50 && margins.Left == 50 && margins.Right == 50 ) // 1.27cm
        {
          buttonMarginsNarrow.Checked = true;
          return;
        }
        else if( margins.Top == 0 && margins.Bottom == 0 && margins.Left == 0 && margins.Right == 0 )
        {
          buttonMarginZero.Checked = true;
          return;
        }
      }

      // Default to Custom if not matched
      buttonMarginsCustom.Checked = true;
    }

    /// <summary>
    /// Refreshes the "Current Margin" button with the given margins in centimetres, using the
    /// landscape or portrait custom image.
    /// </summary>
    private void UpdateCurrentMarginButton( Margins curMargin )
    {
      if (MainFormData != null)
      {
        bool landscape = MainFormData.PrintTool.PageSettings.Landscape;

        LoadMarginButton(buttonMarginsCurrent,
                          "Current Margin",
                          GetLengthInCm(curMargin.Top),
                          GetLengthInCm(curMargin.Left),
                          GetLengthInCm(curMargin.Bottom),
                          GetLengthInCm(curMargin.Right),
                          landscape ? Resources.PRINT_PrintSetup_Margins_Landscape_Custom : Resources.PRINT_PrintSetup_Margins_Custom);
      }
    }

    /// <summary>
    /// Margins are in hundredths of an inch, so the value is divided by 100, converted to
    /// millimetres and then to centimetres with two decimals; at 25.4 mm per inch, 100 becomes 1
    /// inch, 25.4 mm and "2.54 cm", formatted in the current culture.
    /// </summary>
    private string GetLengthInCm(int marginLength)
    {
      double mm = QS.LengthUnits.Inches.ConvertLengthToMM(marginLength / 100f);
      return (QS.LengthUnits.Centimeters.ConvertLengthFromMM(mm).ToString("F2") + " cm");

    }

    /// <summary>
    /// Each preset writes all four sides; the Current button and any unmatched sender leave the
    /// margins untouched but still go through the save-and-refresh steps below.
    /// </summary>
    private void buttonMargins_Click( object sender, EventArgs e )
    {
      // User has clicked one of the margin presets, set correct values

      if (sender == buttonMarginsNormal)
      {
        // Normal
          MainFormData.PrintTool.PageSettings.Margins.Top = 100;
          MainFormData.PrintTool.PageSettings.Margins.Left = 100;
          MainFormData.PrintTool.PageSettings.Margins.Bottom = 100;
          MainFormData.PrintTool.PageSettings.Margins.Right = 100;
      }
      else if (sender == buttonMarginsNarrow)
      {
        // Narrow
        MainFormData.PrintTool.PageSettings.Margins.Top = 50;
        MainFormData.PrintTool.PageSettings.Margins.Left = 50;
        MainFormData.PrintTool.PageSettings.Margins.Bottom = 50;
        MainFormData.PrintTool.PageSettings.Margins.Right = 50;
      }
      else if (sender == buttonMarginsModerate)
      {
        // Moderate - 0.75in = 1.91
          MainFormData.PrintTool.PageSettings.Margins.Top = 100;
          MainFormData.PrintTool.PageSettings.Margins.Left = 75;
          MainFormData.PrintTool.PageSettings.Margins.Bottom = 100;
          MainFormData.PrintTool.PageSettings.Margins.Right = 75;
      }
      else if (sender == buttonMarginsWide)
      {
        // Wide - 2in = 5.08
          MainFormData.PrintTool.PageSettings.Margins.Top = 100;
          MainFormData.PrintTool.PageSettings.Margins.Left = 200;
          MainFormData.PrintTool.PageSettings.Margins.Bottom = 100;
          MainFormData.PrintTool.PageSettings.Margins.Right = 200;
      }
      else if (sender == buttonMarginsCurrent)
      {
        // User changed Through Tool or Page Setup, so nothing to adjust here
      }
      else if (sender == buttonMarginZero)
      {
        // Zero
        MainFormData.PrintTool.PageSettings.Margins.Top = 0;
        MainFormData.PrintTool.PageSettings.Margins.Left = 0;
        MainFormData.PrintTool.PageSettings.Margins.Bottom = 0;
        MainFormData.PrintTool.PageSettings.Margins.Right = 0;
      }

          // The resulting margins are persisted and saved before the current-margin button and the
          // print page are refreshed.
          Program.ConfigSettings.CurrentMargin = MainFormData.PrintTool.PageSettings.Margins;
          Program.SaveSettings();

          UpdateCurrentMarginButton( MainFormData.PrintTool.PageSettings.Margins);


          // Same choice as in LoadPrintTab: page-layout mode resizes the page, otherwise the scale
          // is recomputed to fit the existing print rect on the current page.
          if (buttonPageLayout.Checked)
            MainFormData.PrintTool.ResizePrintPage();
          else
          {
            MainFormData.PrintTool.SetPrintScaleForRect(MainFormData.PrintTool.PrintPageRect, MainFormData.TallPdfView.GetCurrentPageIndex());
          }
          pagesViewer.Invalidate(true);
    }

    private void buttonItemPrintFitWidth_Click(object sender, EventArgs e)
    {
      // Want to zoom the optimum amount and Remove the area we're not interested in ...
      FitDocumentScale( ePrintScaleFitMethod.FitWidth );
    }

    private void buttonItemPrintBestFit_Click(object sender, EventArgs e)
    {
      FitDocumentScale( ePrintScaleFitMethod.BestFit );
    }

    private void buttonCustomPrint_Click(object sender, EventArgs e)
    {
      UncheckAllTools( buttonCustomPrint );

      // Drawing a user-defined print rect follows the custom-print button's checked state.
      MainFormData.PrintTool.DrawUserDefinedPrintRect = buttonCustomPrint.Checked;

      pagesViewer.Invalidate( true );
    }

    private void buttonPageLayout_Click(object sender, EventArgs e)
    {
      UncheckAllTools( buttonPageLayout );

      // The flag is read from the custom-print button, not from the page-layout button, so it
      // reflects that button's state after UncheckAllTools has run.
      MainFormData.PrintTool.DrawUserDefinedPrintRect = buttonCustomPrint.Checked;
      pagesViewer.Invalidate( true );
    }

    #endregion

    #region Methods

    // Sets the print scale so the current page fits the printer page
    private void FitDocumentScale(ePrintScaleFitMethod fitMethod)
    {
      // Get the page size from the current page
      double printScale;
      double screenPagePointWidth;
      double screenPagePointHeight;

      TallComponents.PDF.Page curPage = MainFormData.TallPdfView.GetCurrentPage();
      // For pages rotated Left or Right the displayed width is the page's height, so the sizes are
      // swapped: a 612 by 792 page rotated Right is fitted as 792 wide and 612 high.
      if (curPage.Orientation == TallComponents.PDF.Orientation.Left || curPage.Orientation == TallComponents.PDF.Orientation.Right)
      {
        screenPagePointWidth = curPage.Height;
        screenPagePointHeight = curPage.Width;
      }
      else
      {
        screenPagePointWidth = curPage.Width;
        screenPagePointHeight = curPage.Height;
      }

      printScale = MainFormData.PrintTool.GetPrintScale(fitMethod,
                                                        curPage.Index,
                                                        screenPagePointWidth,
                                                        screenPagePointHeight);

      // Set the Combo-box to the selected scale        
      ScaleComboBoxItem selScale = new ScaleComboBoxItem();
      // The scale is rounded up, e.g. 37.2 becomes 38; an existing combo item with that factor is
      // reused (the last match wins), and a new item is added only when none matched, so repeated
      // fits don't add duplicates.
      selScale.ActualScaleFactor = Math.Ceiling(printScale);
      foreach (ScaleComboBoxItem item in comboPrintScale.Items)
        if (item.ActualScaleFactor == selScale.ActualScaleFactor)
          selScale = item;
      if (!comboPrintScale.Items.Contains(selScale))
        comboPrintScale.Items.Add(selScale);
      comboPrintScale.SelectedItem = selScale;

      // The print rect is reset before the new scale is assigned, so the rect is rebuilt for the
      // fitted scale.
      MainFormData.PrintTool.ResetPrintPageRect();

      MainFormData.PrintTool.PrintScale = selScale.ActualScaleFactor;
      pagesViewer.Invalidate( true );
    }




    #endregion


    // Event handler for any Paper change
    public void PaperChaneged_eventHandler(object sender, PageSettingsChangedEventArgs e)
    {
      // Forwards the changed page settings to PaperChanged.
      PaperChanged(e.Page);
    }

    private void PaperChanged(PageSettings page)
    {
        // The scale is captured before ReInit so page-layout mode can put it back after the page
        // is resized.
        double oldScale = MainFormData.PrintTool.PrintScale;
        MainFormData.PrintTool.PageSettings.ReInit(page);
        LoadMarginMenu();
        UpdateMarginsListInRibbon(page.Margins);
        UpdatePaperSizeListInRibbon(page.PaperSize);
        UpdatePaperOrientation(page.Landscape);
        if (buttonPageLayout.Checked)
          MainFormData.PrintTool.ResizePrintPage();
        if (buttonCustomPrint.Checked)
        {
          // In custom-print mode the user's rect is saved, the scale is recomputed for it on the
          // current page, and the rect is then written back, so the drawn area stays put while the
          // scale follows the new paper.
          RectangleF rf = MainFormData.PrintTool.PrintPageRect;
          MainFormData.PrintTool.SetPrintScaleForRect(MainFormData.PrintTool.PrintPageRect, MainFormData.TallPdfView.GetCurrentPageIndex());
          MainFormData.PrintTool.PrintPageRect = rf;
        }
        else if (buttonPageLayout.Checked)
        {
          // ensure the print rect is consistent with last document page size
          MainFormData.PrintTool.PrintScale = oldScale;
        }
        pagesViewer.Invalidate(true);
    }

    private void buttonItemPrintToFile_Click( object sender, EventArgs e )
    {
      // Printing to file goes through ExportPage with true instead of the printer path used by the
      // print buttons.
      ExportPage(true);
    }
  }
}
