using System;
using System.Drawing.Printing;

namespace Welretix.UI
{
  public class PageSettingsChangedEventArgs : EventArgs
  {
    public PageSettingsChangedEventArgs(PageSettings page)
    {
      Page = page;
    }
    /// <summary>
    /// A full winforms PageSettings object that contain current printer and page settings.
    /// </summary>
    public PageSettings Page { get; set; }

  }
}
