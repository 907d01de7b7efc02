// Stand-in for the TallComponents PDF.NET WinForms viewer (commercial, not available here): the
// interactor, layer and factory types the program derives from, and the namespaces it only imports.
using System;
using TallComponents.Interaction.WinForms.Controls;
using TallComponents.Interaction.WinForms.Interactors;

namespace TallComponents.Interaction.WinForms.Events
{
    /// <summary>A viewer's mouse event as an interactor gets it.</summary>
    public class MouseEventArgs : EventArgs
    {
        public MouseEventArgs(System.Windows.Forms.MouseEventArgs e) { Event = e; }
        public System.Windows.Forms.MouseEventArgs Event { get; private set; }
    }
}

namespace TallComponents.Interaction.WinForms.Interactors
{
    using TallComponents.Interaction.WinForms.Events;

    /// <summary>Gets a viewer's mouse presses and releases while IsInteractive.</summary>
    public abstract class WinFormsInteractor
    {
        DocumentViewer _viewer;

        /// <summary>The viewer it listens to.</summary>
        public DocumentViewer Viewer
        {
            get { return _viewer; }
            set
            {
                if (_viewer != null) { _viewer.MouseDown -= Down; _viewer.MouseUp -= Up; }
                _viewer = value;
                if (_viewer != null) { _viewer.MouseDown += Down; _viewer.MouseUp += Up; }
            }
        }

        public bool IsInteractive { get; set; } = true;

        void Down(object sender, System.Windows.Forms.MouseEventArgs e) { if (IsInteractive) OnMouseDown(new MouseEventArgs(e)); }
        void Up(object sender, System.Windows.Forms.MouseEventArgs e) { if (IsInteractive) OnMouseUp(new MouseEventArgs(e)); }

        protected virtual void OnMouseDown(MouseEventArgs args) { }
        protected virtual void OnMouseUp(MouseEventArgs args) { }
    }

    public class DocumentInteractor : WinFormsInteractor
    {
        public DocumentInteractor(TallComponents.PDF.Document document) { }
    }
}

namespace TallComponents.Interaction.WinForms.Factories
{
    public abstract class DocumentInteractorFactory
    {
        /// <summary>Makes the interactor for a document (through CreateDocumentInteractor).</summary>
        public WinFormsInteractor Create(TallComponents.PDF.Document document) { return CreateDocumentInteractor(document); }

        protected virtual WinFormsInteractor CreateDocumentInteractor(TallComponents.PDF.Document document)
        {
            return new DocumentInteractor(document);
        }
    }
}

namespace TallComponents.Interaction.WinForms.Layers
{
    using TallComponents.Interaction.WinForms.Factories;

    /// <summary>Puts an interactor on a viewer.</summary>
    public abstract class WinFormsInteractorLayer
    {
        public WinFormsInteractor Interactor { get; private set; }

        /// <summary>Attaches to the viewer an interactor from the factory (a DocumentInteractor if none).</summary>
        public void Attach(DocumentViewer viewer, DocumentInteractorFactory factory)
        {
            Interactor = factory != null ? factory.Create(viewer.Document) : new DocumentInteractor(viewer.Document);
            Interactor.Viewer = viewer;
            OnAttached(EventArgs.Empty);
        }

        public void Detach()
        {
            if (Interactor == null)
                return;
            Interactor.Viewer = null;
            OnDetached(EventArgs.Empty);
            Interactor = null;
        }

        protected virtual void OnAttached(EventArgs e) { }
        protected virtual void OnDetached(EventArgs e) { }
    }
}

// Namespaces the program imports without taking anything from them.
namespace TallComponents.PDF.Layout { public static class NamespaceMarker { } }
namespace TallComponents.PDF.Controls.WinForms { public static class NamespaceMarker { } }
namespace TallComponents.PDF.Controls.WinForms.Controls { public static class NamespaceMarker { } }
namespace TallComponents.PDF.Controls.WinForms.Events { public static class NamespaceMarker { } }
namespace TallComponents.Interaction.WinForms.Actions { public static class NamespaceMarker { } }
namespace TallComponents.Interaction.WinForms.Elements { public static class NamespaceMarker { } }
namespace TallComponents.Interaction.WinForms.Visuals { public static class NamespaceMarker { } }
namespace TallComponents.Interaction.Common.Visuals.Connections { public static class NamespaceMarker { } }
namespace TallComponents.Interaction.Common.Topics { public static class NamespaceMarker { } }
namespace TallComponents.Interaction.Common.Events { public static class NamespaceMarker { } }
namespace TallComponents.Common { public static class NamespaceMarker { } }
namespace TallComponents.Common.Util { public static class NamespaceMarker { } }
namespace TallComponents.Common.IO { public static class NamespaceMarker { } }
namespace TallComponents.Common.Extensions.IO { public static class NamespaceMarker { } }
namespace TallComponents.Common.Extensions.Drawing { public static class NamespaceMarker { } }
namespace TallComponents.Common.Datatypes { public static class NamespaceMarker { } }
namespace TallComponents.Common.Datatypes.Geometry { public static class NamespaceMarker { } }
