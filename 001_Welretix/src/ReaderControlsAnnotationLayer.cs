/*
 * Stops the PDF pages in the viewer from reacting to mouse presses. The layer switches its own
 * interactor off when attached. The factory hands out CustomDocumentInteractor, which stays
 * interactive but ignores mouse down and mouse up through empty overrides.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using TallComponents.Common.Datatypes.Geometry;
using TallComponents.Common.Datatypes;
using TallComponents.Common.Util;
using TallComponents.Interaction.WinForms.Layers;
using TallComponents.Interaction.WinForms.Factories;
using TallComponents.Interaction.WinForms.Interactors;
using TallComponents.Interaction.WinForms.Events;
using TallComponents.PDF;
using TallComponents.Interaction.WinForms.Elements;
using TallComponents.Interaction;
using TallComponents.Interaction.Common.Visuals.Connections;
using TallComponents.Interaction.Common.Topics;
using TallComponents.Interaction.Common.Events;
using TallComponents.Interaction.WinForms.Visuals;

namespace Welretix
{
    /// <summary> 
    /// This layer is used to make sure the viewer doesn't respond 
    /// to clicks. 
    /// </summary> 
    class ReaderControlsAnnotationLayer : WinFormsInteractorLayer
    {

        QSThumbnailsViewer _pagesViewer = null;

        public ReaderControlsAnnotationLayer()
        {
        }
  
        protected override void OnAttached(EventArgs e)
        {
            base.OnAttached(e);
   
            // Null when the viewer is not a QSThumbnailsViewer.
            _pagesViewer = Interactor.Viewer as QSThumbnailsViewer;
            // Turns off input handling for the interactor this layer is attached to.
            Interactor.IsInteractive = false;
        }

        protected override void OnDetached(EventArgs e)
        {
            base.OnDetached(e);
        }
    }

    /// <summary> 
    /// Our own Document Interactor ... 
    /// </summary> 
    class CustomDocumentInteractor : DocumentInteractor
    {
        QSThumbnailsViewer _pagesViewer;

        public CustomDocumentInteractor(QSThumbnailsViewer pagesViewer, Document document)
            : base(document)
        {
            _pagesViewer = pagesViewer;
            updateBehavior();
        }

        void _pagesViewer_CursorChanged(object sender, EventArgs e)
        {
            updateBehavior();
        }


        private void updateBehavior()
        {
            // The interactor stays enabled; only the two mouse handlers below are silenced.
            IsInteractive = true;
        }

        /// <summary>
        /// The base handling of a press is not called, so a click on the document has no effect.
        /// </summary>
        protected override void OnMouseDown(TallComponents.Interaction.WinForms.Events.MouseEventArgs args)
        {
        }

        protected override void OnMouseUp(TallComponents.Interaction.WinForms.Events.MouseEventArgs args)
        {
        }
    }

    class ReaderControlsDocumentInteractorFactory : DocumentInteractorFactory
    {
        QSThumbnailsViewer _pagesViewer;

        public ReaderControlsDocumentInteractorFactory(QSThumbnailsViewer pagesViewer)
        {
            _pagesViewer = pagesViewer;
        }

        /// <summary>
        /// Returns CustomDocumentInteractor in place of the default document interactor and passes
        /// on the viewer given to this factory's constructor.
        /// </summary>
        protected override TallComponents.Interaction.WinForms.Interactors.WinFormsInteractor CreateDocumentInteractor(TallComponents.PDF.Document doc)
        {
            return new CustomDocumentInteractor(_pagesViewer, doc);
        }
    }
}
