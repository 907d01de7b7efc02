using System.Diagnostics;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System;

namespace Welretix.UI
{
  /// <summary>
  /// Proxy for the PageSetting object to prevent thread deadlock
  /// in XP due to a bug in using the PageSettings from a background thread
  /// instead of the UI thread.
  /// </summary>
  public class PageSettingsProxy
  {
    #region Fields

    private PageSettings m_settings;
    private object m_lock = new object();

    private Margins m_margins;
    private Rectangle m_bounds;
    private bool m_landscape;

    // volatile since dirty-flag reads are not locked
    private volatile bool m_initStarted;

    private PaperSize m_paperSize;

    #endregion

    #region Constructors

    public PageSettingsProxy()
    {
      Initialize();
    }

    public PageSettingsProxy(PageSettings settings)
    {
      this.m_settings = settings;
      Initialize();
    }
    #endregion

    #region Methods

    // kick off the initial background fetch
    private void Initialize()
    {
      m_initStarted = false;
      InitInThread();

      // wait for the local cached vars to get initialized before allowing the   
      // property accesses to return local cached values.
      while (!m_initStarted)
      {
        Thread.Sleep(1);
      }
    }

    private void InitInThread()
    {
      Thread th = new Thread(InitThreadProc);
      th.IsBackground = true;
      th.Start();
    }

    /// <summary>
    /// Occurs on a background thread - all access
    /// to non-local members are locked.
    /// </summary>
    private void InitThreadProc()
    {
      try
      {
        // scoping avoids Monitor-exception-leak
        lock (m_lock)
        {
          m_initStarted = true; // dirty-flag
          // initialize settings if not set in the constructor
          if (m_settings == null) m_settings = new PageSettings();

          SetPageSettings();
        }
      }
      catch (Exception obEx)
      {
        Trace.WriteLine("failed to fetch printer settings in the background : " + obEx.ToString());
      }
    }

    private void SetPageSettings()
    {
      m_margins = m_settings.Margins;
      // the whole paper, turned as printed (Mono's PageSettings.Bounds leaves the margins out)
      PaperSize paper = m_settings.PaperSize;
      m_bounds = m_settings.Landscape ? new Rectangle(0, 0, paper.Height, paper.Width) : new Rectangle(0, 0, paper.Width, paper.Height);
      m_landscape = m_settings.Landscape;
      m_paperSize = m_settings.PaperSize;
    }

    #endregion

    #region Properties
    /// <summary>
    /// Gets the bounds of the specified printer for this page.
    /// </summary>
    public Rectangle Bounds
    {
      get
      {
        Rectangle tmp;
        // scoping avoids Monitor-exception-leak
        lock (m_lock)
        {
          tmp = m_bounds;
        }
        return tmp;
      }
    }

    /// <summary>
    /// Gets or sets whether the page should be printed in landscape orientation.
    /// </summary>
    public bool Landscape
    {
      get
      {
        bool tmp;
        // scoping avoids Monitor-exception-leak
        lock (m_lock)
        {
          tmp = m_landscape;
        }
        return tmp;
      }
      set
      {
        // scoping avoids Monitor-exception-leak
        lock (m_lock)
        {
          m_landscape = value;
        }
      }
    }

    /// <summary>
    /// Gets the margins for the page.
    /// </summary>
    public Margins Margins
    {
      get
      {
        Margins tmp;
        // scoping avoids Monitor-exception-leak
        lock (m_lock)
        {
          tmp = m_margins;
        }
        return tmp;
      }
    }

    /// <summary>
    /// Gets the size of the paper to use for the page.
    /// </summary>
    public PaperSize PaperSize
    {
      get
      {
        PaperSize tmp;
        // scoping avoids Monitor-exception-leak
        lock (m_lock)
        {
          tmp = m_paperSize;
        }
        return tmp;

      }
    }
    /// <summary>
    /// Use internal PageSettings of the proxy
    /// </summary>
    /// <returns>A PageSettings (same as main application uses)</returns>
    public PageSettings GetInternalSettings()
    {
      PageSettings tmp;
      // scoping avoids Monitor-exception-leak 
      lock (m_lock)
      {
        m_settings.Landscape = m_landscape;
        tmp = m_settings;
      }
      return tmp;
    }
    #endregion

    #region Methods
    public void ReInit()
    {
      Initialize();
    }

    public void ReInit(PageSettings pageSettings)
    {
      // scoping avoids Monitor-exception-leak
      lock (m_lock)
      {
        m_settings = pageSettings;
        SetPageSettings();
      }
    }
    #endregion

  }
}
