// Stand-in for the VSTO runtime (Microsoft.Office.Tools, .Ribbon and .Excel), which is not on these
// machines: the add-in's base class, the ribbon and the controls that EAT's designer code creates.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    public abstract class AddInBase
    {
        readonly IServiceProvider serviceProvider;

        protected AddInBase(Excel.ApplicationFactory factory, IServiceProvider serviceProvider) { this.serviceProvider = serviceProvider; }

        /// <summary>Called by the host once the add-in is made, before any ribbon.</summary>
        protected internal virtual void Initialize() { }

        /// <summary>
        /// This stub ignores the cookie and asks the service provider for the type alone; VSTO
        /// looks a host item up by type and cookie.
        /// </summary>
        protected T GetHostItem<T>(Type type, string cookie) => (T)serviceProvider.GetService(type);
    }
}

namespace Microsoft.Office.Tools.Excel
{
    public class ApplicationFactory
    {
        public RibbonFactory GetRibbonFactory() => new RibbonFactory();
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControl Control { get; internal set; }
    }

    public class RibbonUIEventArgs : EventArgs { }

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() => new RibbonTab();
        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
        public RibbonButton CreateRibbonButton() => new RibbonButton();
        public RibbonSplitButton CreateRibbonSplitButton() => new RibbonSplitButton();
        public RibbonMenu CreateRibbonMenu() => new RibbonMenu();
        public RibbonButtonGroup CreateRibbonButtonGroup() => new RibbonButtonGroup();
        public RibbonSeparator CreateRibbonSeparator() => new RibbonSeparator();
    }

    public class RibbonControl
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
        public event RibbonControlEventHandler Click;

        /// <summary>
        /// Here Click fires only through this call; in VSTO, Office fires it when the user presses
        /// the control.
        /// </summary>
        internal void PerformClick() => Click?.Invoke(this, new RibbonControlEventArgs { Control = this });
    }

    public class RibbonTab : RibbonControl
    {
        public IList<RibbonControl> Groups => Items;
    }

    public class RibbonGroup : RibbonControl { }

    public class RibbonButton : RibbonControl { }

    public class RibbonSplitButton : RibbonControl { }

    public class RibbonMenu : RibbonControl { }

    public class RibbonButtonGroup : RibbonControl { }

    public class RibbonSeparator : RibbonControl { }

    public class RibbonBase : Component
    {
        protected RibbonBase(RibbonFactory factory) { Factory = factory; }

        public RibbonFactory Factory { get; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        public string Name { get; set; }
        public string RibbonType { get; set; }
        public event RibbonUIEventHandler Load;

        internal void PerformLoad() => Load?.Invoke(this, new RibbonUIEventArgs());
    }
}
