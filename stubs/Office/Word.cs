// Stand-in for Microsoft Word's object model (Microsoft.Office.Interop.Word): no Word here.
// Only the members that the add-in and MSWordClass call: one application with its open documents,
// page setup in points (Word's defaults), a picture's size read from its image file, header text and shapes,
// views and panes, and command bars. The host reads this state back.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public enum WdViewType { wdNormalView = 1, wdOutlineView = 2, wdPrintView = 3 }

    public enum WdSeekView { wdSeekMainDocument = 0, wdSeekCurrentPageHeader = 9, wdSeekCurrentPageFooter = 10 }

    public enum WdSpecialPane { wdPaneNone = 0 }

    public class Application
    {
        public string Version;
        public bool Visible;
        public string StatusBar;
        public Template NormalTemplate = new Template();
        public List<Document> Documents = new List<Document>();
        public Window ActiveWindow = new Window();
        public Selection Selection;
        public CommandBars CommandBars;

        public Application(string version)
        {
            Version = version;
            Selection = new Selection(this);
            CommandBars = new CommandBars(this, "Menu Bar", "Standard");
        }

        public Document ActiveDocument
        {
            get
            {
                if (Documents.Count == 0)
                    throw new COMException("This command is not available because no document is open.");
                // The last document in the list stands as active, whichever window is active,
                // whereas Word returns the document of the active window.
                return Documents[Documents.Count - 1];
            }
        }
    }

    public class Template
    {
        public bool Saved;
    }

    public class Document
    {
        public string FullName;
        public bool Saved = true;
        public PageSetup PageSetup = new PageSetup();
        public List<Section> Sections = new List<Section>();
        public Shapes Shapes = new Shapes();
        /// <summary>
        /// This stub keeps one header per document, shared by all its sections and pages. Word has
        /// no Document.Header and keeps headers for each section and kind under Sections and
        /// Headers.
        /// </summary>
        public HeaderFooter Header = new HeaderFooter();

        public Document(string fullName)
        {
            FullName = fullName;
            Sections.Add(new Section { PageSetup = PageSetup });
        }
    }

    public class Section
    {
        public PageSetup PageSetup;
    }

    // US Letter with Word's default margins and header and footer distances, in points
    public class PageSetup
    {
        public float PageWidth = 612f;
        public float PageHeight = 792f;
        public float LeftMargin = 72f;
        public float RightMargin = 72f;
        public float TopMargin = 72f;
        public float BottomMargin = 72f;
        public float HeaderDistance = 36f;
        public float FooterDistance = 36f;
        public int DifferentFirstPageHeaderFooter;
    }

    // a range over the header's text: the whole of it until collapsed
    public class Range
    {
        internal HeaderFooter Owner;
        internal bool Collapsed;

        /// <summary>
        /// The direction is ignored here and only the flag is set, whereas Word moves the range to
        /// its start or end.
        /// </summary>
        public void Collapse(ref object Direction) { Collapsed = true; }
    }

    public class HeaderFooter
    {
        public string Text = "";
        public Range Range { get { return new Range { Owner = this }; } }
        public Shapes Shapes = new Shapes();
    }

    public class Shape
    {
        internal Shapes Owner;
        public string FileName;
        public float Left;
        public float Top;
        public float Width;
        public float Height;
        public MsoTriState Visible = MsoTriState.msoTrue;

        // a picture's size in points, from its pixels and resolution
        internal Shape(string fileName)
        {
            FileName = fileName;
            using (Image image = Image.FromFile(fileName))
            {
                Width = image.Width * 72f / image.HorizontalResolution;
                Height = image.Height * 72f / image.VerticalResolution;
            }
        }

        public void Delete()
        {
            Owner.Items.Remove(this);
        }
    }

    public class Shapes
    {
        public readonly List<Shape> Items = new List<Shape>();

        internal Shape Add(Shape shape, object left, object top, object width, object height)
        {
            if (!(left is Missing)) shape.Left = Convert.ToSingle(left);
            if (!(top is Missing)) shape.Top = Convert.ToSingle(top);
            if (!(width is Missing)) shape.Width = Convert.ToSingle(width);
            if (!(height is Missing)) shape.Height = Convert.ToSingle(height);
            shape.Owner = this;
            Items.Add(shape);
            return shape;
        }

        public Shape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Left, ref object Top,
            ref object Width, ref object Height, ref object Anchor)
        {
            return Add(new Shape(FileName), Left, Top, Width, Height);
        }

        public Shape AddPicture(string FileName, object LinkToFile, object SaveWithDocument, object Left, object Top,
            object Width, object Height, ref object Anchor)
        {
            return Add(new Shape(FileName), Left, Top, Width, Height);
        }
    }

    public class InlineShape
    {
        private readonly Shapes _shapes;
        private readonly Shape _shape;

        internal InlineShape(Shapes shapes, Shape shape) { _shapes = shapes; _shape = shape; }

        public Shape ConvertToShape()
        {
            return _shapes.Add(_shape, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
        }
    }

    public class InlineShapes
    {
        private readonly Shapes _shapes;

        internal InlineShapes(Shapes shapes) { _shapes = shapes; }

        // as in Word, a picture added over a range that is not collapsed replaces the range's text
        public InlineShape AddPicture(string FileName, object LinkToFile, object SaveWithDocument, ref object Range)
        {
            if (!((Range)Range).Collapsed)
                ((Range)Range).Owner.Text = "";
            // The picture joins the header's Shapes only when ConvertToShape is called, and the
            // link and save arguments are ignored. In Word, the inline picture is in the text as
            // soon as it is added.
            return new InlineShape(_shapes, new Shape(FileName));
        }
    }

    public class Selection
    {
        private readonly Application _application;

        internal Selection(Application application) { _application = application; }

        // the selection stands in the active document's header
        public HeaderFooter HeaderFooter { get { return _application.ActiveDocument.Header; } }

        public InlineShapes InlineShapes { get { return new InlineShapes(HeaderFooter.Shapes); } }

        /// <summary>
        /// The body is empty, so the selection does not change, whereas Word collapses it to its
        /// start or end.
        /// </summary>
        public void Collapse(ref object Direction) { }
    }

    public class View
    {
        public WdViewType Type = WdViewType.wdPrintView;
        public WdSeekView SeekView = WdSeekView.wdSeekMainDocument;
        public WdSpecialPane SplitSpecial = WdSpecialPane.wdPaneNone;
    }

    public class Pane
    {
        public View View;

        /// <summary>
        /// The body is empty, so the pane stays in Panes and ActivePane, whereas Word closes it.
        /// </summary>
        public void Close() { }
    }

    public class Window
    {
        public View View = new View();
        public Pane ActivePane;
        public List<Pane> Panes = new List<Pane>();

        public Window()
        {
            ActivePane = new Pane { View = View };
            Panes.Add(ActivePane);
        }
    }
}
