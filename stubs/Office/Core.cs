// Stand-in for Office's shared object model (office.dll, Microsoft.Office.Core): no Office here.
// Command bars hold their controls as plain state; the host raises a button's Click through Execute().
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// Bars and controls are kept in plain lists, and each control records its parent collection so
    /// that Delete can remove it.
    /// </summary>
    public enum MsoTriState { msoTrue = -1, msoFalse = 0 }

    public enum MsoControlType { msoControlButton = 1, msoControlPopup = 10 }

    public enum MsoButtonStyle { msoButtonAutomatic = 0, msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3 }

    public enum MsoBarPosition { msoBarLeft = 0, msoBarTop = 1 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public class CommandBars : IEnumerable
    {
        private readonly object _application;
        private readonly List<CommandBar> _bars = new List<CommandBar>();

        public CommandBars(object application, params string[] names)
        {
            _application = application;
            foreach (string name in names)
                Add(name, MsoBarPosition.msoBarTop, true, false);
        }

        public CommandBar this[object Index]
        {
            // Index is cast to string, so a number throws here, while Office also accepts a
            // one-based integer index.
            get { return _bars.Find(b => b.Name == (string)Index); }
        }

        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            CommandBar bar = new CommandBar(_application, (string)Name);
            _bars.Add(bar);
            return bar;
        }

        public IEnumerator GetEnumerator() { return _bars.GetEnumerator(); }
    }

    public class CommandBar
    {
        public string Name;
        public bool Visible;
        public CommandBarControls Controls;

        public CommandBar(object application, string name)
        {
            Name = name;
            Controls = new CommandBarControls(application);
        }
    }

    public class CommandBarControls : IEnumerable
    {
        private readonly object _application;
        internal readonly List<CommandBarControl> Items = new List<CommandBarControl>();

        public CommandBarControls(object application) { _application = application; }

        public int Count { get { return Items.Count; } }

        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            // Id, Before and Temporary are ignored, so the control is always appended at the end,
            // whereas Office inserts it before the Before position.
            CommandBarControl ctrl = (MsoControlType)Type == MsoControlType.msoControlPopup
                ? (CommandBarControl)new CommandBarPopup(_application) : new CommandBarButton();
            ctrl.Application = _application;
            ctrl.Parent = this;
            Items.Add(ctrl);
            return ctrl;
        }

        // a copy, so that a control may delete itself while the collection is walked
        public IEnumerator GetEnumerator() { return new List<CommandBarControl>(Items).GetEnumerator(); }
    }

    public class CommandBarControl
    {
        public object Application;
        public CommandBarControls Parent;
        public string Caption;
        public string TooltipText;
        public bool Enabled = true;

        public void Delete(object Temporary)
        {
            Parent.Items.Remove(this);
        }

        public virtual void Execute() { }
    }

    public class CommandBarButton : CommandBarControl
    {
        public int FaceId;
        public MsoButtonStyle Style;
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        public override void Execute()
        {
            bool cancelDefault = false;
            if (Click != null)
                Click(this, ref cancelDefault);
        }
    }

    public class CommandBarPopup : CommandBarControl
    {
        public CommandBarControls Controls;

        public CommandBarPopup(object application) { Controls = new CommandBarControls(application); }
    }
}
