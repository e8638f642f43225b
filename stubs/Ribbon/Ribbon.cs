// Stand-in for the WinForms Ribbon controls (System.Windows.Forms.Ribbon, not served): a small
// working replacement on top of plain WinForms. The Ribbon is a control docked at the top that
// shows its tabs as a header row (with the orb menu button) and the active tab's panels; each
// panel shows its items, buttons are real buttons that raise Click or open their drop-down items.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms
{
    public enum RibbonButtonStyle
    {
        Normal,
        DropDown,
        SplitDropDown
    }

    public enum RibbonOrbStyle
    {
        Office_2007,
        Office_2010,
        Office_2013
    }

    /// <summary>A list of ribbon parts whose changes are shown by the ribbon that holds it.</summary>
    public class RibbonCollection<T> : Collection<T> where T : class
    {
        internal Ribbon Owner;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Owner?.Rebuild();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Owner?.Rebuild();
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            Owner?.Rebuild();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Owner?.Rebuild();
        }

        public void AddRange(T[] items)
        {
            foreach (T item in items)
                Add(item);
        }
    }

    public class RibbonItemCollection : RibbonCollection<RibbonItem>
    {
    }

    public class RibbonPanelCollection : RibbonCollection<RibbonPanel>
    {
    }

    public class RibbonTabCollection : RibbonCollection<RibbonTab>
    {
    }

    /// <summary>An item of a panel, a group or a menu; its shown control follows its properties.</summary>
    public abstract class RibbonItem : Component
    {
        private string mText = string.Empty;
        private bool mEnabled = true;
        private bool mVisible = true;
        private bool mChecked;
        private string mToolTip;
        private Image mImage;
        private Image mSmallImage;

        internal Ribbon Owner;
        internal Control Shown;

        public event EventHandler Click;

        public string Name { get; set; }
        public object Tag { get; set; }

        public virtual string Text
        {
            get { return mText; }
            set { mText = value ?? string.Empty; Refresh(); }
        }

        public bool Enabled
        {
            get { return mEnabled; }
            set { mEnabled = value; Refresh(); }
        }

        public bool Visible
        {
            get { return mVisible; }
            set { mVisible = value; Refresh(); }
        }

        public bool Checked
        {
            get { return mChecked; }
            set { mChecked = value; Refresh(); }
        }

        public string ToolTip
        {
            get { return mToolTip; }
            set { mToolTip = value; Refresh(); }
        }

        public Image Image
        {
            get { return mImage; }
            set { mImage = value; Refresh(); }
        }

        public Image SmallImage
        {
            get { return mSmallImage; }
            set { mSmallImage = value; Refresh(); }
        }

        /// <summary>Raises Click as a user's click does.</summary>
        public void PerformClick()
        {
            if (mEnabled)
                OnClick(EventArgs.Empty);
        }

        protected virtual void OnClick(EventArgs e)
        {
            Click?.Invoke(this, e);
        }

        internal bool HasClickHandlers
        {
            get { return Click != null; }
        }

        /// <summary>Brings the shown control in line with the properties.</summary>
        protected void Refresh()
        {
            if (Shown == null)
                return;
            Owner?.UpdateShown(this);
        }
    }

    /// <summary>A button: raises Click, or opens its drop-down items when it has some.</summary>
    public class RibbonButton : RibbonItem
    {
        private readonly RibbonItemCollection mDropDownItems = new RibbonItemCollection();

        public RibbonButton()
        {
        }

        public RibbonButton(string text)
        {
            Text = text;
        }

        public RibbonButtonStyle Style { get; set; }

        public RibbonItemCollection DropDownItems
        {
            get { return mDropDownItems; }
        }

        internal void RaiseClick()
        {
            OnClick(EventArgs.Empty);
        }
    }

    public class RibbonSeparator : RibbonItem
    {
    }

    public class RibbonLabel : RibbonItem
    {
    }

    /// <summary>A labelled text box; the text typed is TextBoxText.</summary>
    public class RibbonTextBox : RibbonItem
    {
        private string mTextBoxText = string.Empty;

        public event EventHandler TextBoxTextChanged;

        public string TextBoxText
        {
            get { return mTextBoxText; }
            set
            {
                if (mTextBoxText == (value ?? string.Empty))
                    return;
                mTextBoxText = value ?? string.Empty;
                Refresh();
                TextBoxTextChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>Items shown side by side as one item.</summary>
    public class RibbonItemGroup : RibbonItem
    {
        private readonly RibbonItemCollection mItems = new RibbonItemCollection();

        public RibbonItemCollection Items
        {
            get { return mItems; }
        }
    }

    /// <summary>An entry of the orb menu.</summary>
    public class RibbonOrbMenuItem : RibbonButton
    {
        public RibbonOrbMenuItem()
        {
        }

        public RibbonOrbMenuItem(string text) : base(text)
        {
        }
    }

    /// <summary>A recent-document entry of the orb menu.</summary>
    public class RibbonOrbRecentItem : RibbonButton
    {
        public RibbonOrbRecentItem()
        {
        }

        public RibbonOrbRecentItem(string text) : base(text)
        {
        }
    }

    /// <summary>A captioned group of items on a tab.</summary>
    public class RibbonPanel : Component
    {
        private readonly RibbonItemCollection mItems = new RibbonItemCollection();
        private string mText = string.Empty;
        private bool mVisible = true;
        private bool mEnabled = true;

        internal Ribbon Owner;

        public RibbonPanel()
        {
        }

        public RibbonPanel(string text)
        {
            mText = text ?? string.Empty;
        }

        public string Name { get; set; }
        public object Tag { get; set; }

        public RibbonItemCollection Items
        {
            get { return mItems; }
        }

        public string Text
        {
            get { return mText; }
            set { mText = value ?? string.Empty; Owner?.Rebuild(); }
        }

        public bool Visible
        {
            get { return mVisible; }
            set { mVisible = value; Owner?.Rebuild(); }
        }

        public bool Enabled
        {
            get { return mEnabled; }
            set { mEnabled = value; Owner?.Rebuild(); }
        }
    }

    /// <summary>A tab of the ribbon: a header and its panels.</summary>
    public class RibbonTab : Component
    {
        private readonly RibbonPanelCollection mPanels = new RibbonPanelCollection();
        private string mText = string.Empty;
        private bool mVisible = true;

        internal Ribbon Owner;

        public RibbonTab()
        {
        }

        public RibbonTab(string text)
        {
            mText = text ?? string.Empty;
        }

        public string Name { get; set; }
        public object Tag { get; set; }

        public RibbonPanelCollection Panels
        {
            get { return mPanels; }
        }

        public string Text
        {
            get { return mText; }
            set { mText = value ?? string.Empty; Owner?.Rebuild(); }
        }

        public bool Visible
        {
            get { return mVisible; }
            set { mVisible = value; Owner?.Rebuild(); }
        }
    }

    /// <summary>The orb's menu: its entries and the recent documents.</summary>
    public class RibbonOrbDropDown
    {
        private readonly RibbonItemCollection mMenuItems = new RibbonItemCollection();
        private readonly RibbonItemCollection mRecentItems = new RibbonItemCollection();
        private readonly RibbonItemCollection mOptionItems = new RibbonItemCollection();

        public RibbonItemCollection MenuItems
        {
            get { return mMenuItems; }
        }

        public RibbonItemCollection RecentItems
        {
            get { return mRecentItems; }
        }

        /// <summary>
        /// Option items are kept but never shown in this stub, since only MenuItems and RecentItems
        /// reach the orb menu. The Ribbon shows them as buttons at the foot of the orb menu.
        /// </summary>
        public RibbonItemCollection OptionItems
        {
            get { return mOptionItems; }
        }
    }

    /// <summary>The ribbon control: a header row of tabs (after the orb button) over the active tab's panels.</summary>
    public class Ribbon : Control
    {
        private const int HeaderHeight = 26;
        private const int BodyHeight = 96;

        private readonly RibbonTabCollection mTabs = new RibbonTabCollection();
        private readonly RibbonOrbDropDown mOrb = new RibbonOrbDropDown();
        private readonly FlowLayoutPanel mHeader = new FlowLayoutPanel();
        private readonly FlowLayoutPanel mBody = new FlowLayoutPanel();
        private readonly ToolTip mToolTip = new ToolTip();
        private RibbonTab mActiveTab;
        private bool mMinimized;
        private bool mOrbVisible = true;
        private string mOrbText = "File";
        private Image mOrbImage;
        private bool mRebuilding;
        private bool mRebuildPending;

        public event EventHandler ActiveTabChanged;

        public Ribbon()
        {
            Dock = DockStyle.Top;
            Height = HeaderHeight + BodyHeight;
            mTabs.Owner = this;
            mOrb.MenuItems.Owner = this;
            mOrb.RecentItems.Owner = this;
            mOrb.OptionItems.Owner = this;

            mHeader.Dock = DockStyle.Top;
            mHeader.Height = HeaderHeight;
            mHeader.WrapContents = false;
            mHeader.Margin = Padding.Empty;
            mHeader.Padding = new Padding(2, 1, 2, 0);

            mBody.Dock = DockStyle.Fill;
            mBody.WrapContents = false;
            mBody.AutoScroll = true;
            mBody.BackColor = SystemColors.ControlLightLight;

            Controls.Add(mBody);
            Controls.Add(mHeader);
            Rebuild();
        }

        public RibbonTabCollection Tabs
        {
            get { return mTabs; }
        }

        public RibbonOrbDropDown OrbDropDown
        {
            get { return mOrb; }
        }

        /// <summary>
        /// OrbStyle is kept but never read in this stub, so every style looks the same. The Ribbon
        /// draws the orb and the tab headers after the chosen Office style.
        /// </summary>
        public RibbonOrbStyle OrbStyle { get; set; }

        /// <summary>The tab whose panels show: the one chosen, else the first visible tab.</summary>
        public RibbonTab ActiveTab
        {
            get { return EffectiveActiveTab(); }
            set
            {
                if (value == mActiveTab)
                    return;
                mActiveTab = value;
                Rebuild();
                ActiveTabChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Only the header row shows while minimized.</summary>
        public bool Minimized
        {
            get { return mMinimized; }
            set
            {
                mMinimized = value;
                Height = HeaderHeight + (value ? 0 : BodyHeight);
                mBody.Visible = !value;
            }
        }

        public bool OrbVisible
        {
            get { return mOrbVisible; }
            set { mOrbVisible = value; Rebuild(); }
        }

        public string OrbText
        {
            get { return mOrbText; }
            set { mOrbText = value ?? string.Empty; Rebuild(); }
        }

        public Image OrbImage
        {
            get { return mOrbImage; }
            set { mOrbImage = value; Rebuild(); }
        }

        private RibbonTab EffectiveActiveTab()
        {
            if (mActiveTab != null && mTabs.Contains(mActiveTab) && mActiveTab.Visible)
                return mActiveTab;
            foreach (RibbonTab tab in mTabs)
            {
                if (tab.Visible)
                    return tab;
            }
            return null;
        }

        /// <summary>
        /// Shows a change of tabs, panels or items: the controls are built anew once the current
        /// batch of changes is done (at once when the handle is created).
        /// </summary>
        internal void Rebuild()
        {
            Adopt();
            if (!IsHandleCreated || mRebuildPending)
                return;
            mRebuildPending = true;
            BeginInvoke(new MethodInvoker(DoRebuild));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            DoRebuild();
        }

        private void DoRebuild()
        {
            mRebuildPending = false;
            if (mRebuilding || IsDisposed)
                return;
            mRebuilding = true;
            SuspendLayout();
            try
            {
                Adopt();
                mActiveTab = EffectiveActiveTab();
                BuildHeader();
                BuildBody();
            }
            finally
            {
                ResumeLayout(true);
                mRebuilding = false;
            }
        }

        /// <summary>Points every tab, panel, item and collection at this ribbon.</summary>
        private void Adopt()
        {
            foreach (RibbonTab tab in mTabs)
            {
                tab.Owner = this;
                tab.Panels.Owner = this;
                foreach (RibbonPanel panel in tab.Panels)
                {
                    panel.Owner = this;
                    AdoptItems(panel.Items);
                }
            }
            AdoptItems(mOrb.MenuItems);
            AdoptItems(mOrb.RecentItems);
            AdoptItems(mOrb.OptionItems);
        }

        private void AdoptItems(RibbonItemCollection items)
        {
            items.Owner = this;
            foreach (RibbonItem item in items)
            {
                item.Owner = this;
                item.Shown = null;
                if (item is RibbonButton button)
                    AdoptItems(button.DropDownItems);
                if (item is RibbonItemGroup group)
                    AdoptItems(group.Items);
            }
        }

        private void BuildHeader()
        {
            ClearControls(mHeader);
            if (mOrbVisible)
            {
                var orb = new Button
                {
                    Text = mOrbText,
                    Image = mOrbImage,
                    AutoSize = true,
                    Height = HeaderHeight - 4,
                    FlatStyle = FlatStyle.Flat,
                    BackColor = SystemColors.Highlight,
                    ForeColor = SystemColors.HighlightText,
                    Margin = new Padding(0, 0, 6, 0)
                };
                orb.Click += (s, e) => ShowMenu(orb, mOrb.MenuItems, mOrb.RecentItems);
                mHeader.Controls.Add(orb);
            }
            foreach (RibbonTab tab in mTabs)
            {
                if (!tab.Visible)
                    continue;
                RibbonTab target = tab;
                var header = new Button
                {
                    Text = tab.Text,
                    AutoSize = true,
                    Height = HeaderHeight - 4,
                    FlatStyle = FlatStyle.Flat,
                    Margin = new Padding(0, 0, 2, 0),
                    BackColor = tab == mActiveTab ? SystemColors.ControlLightLight : SystemColors.Control
                };
                header.FlatAppearance.BorderSize = tab == mActiveTab ? 1 : 0;
                header.Click += (s, e) => ActiveTab = target;
                header.DoubleClick += (s, e) => Minimized = !Minimized;
                mHeader.Controls.Add(header);
            }
        }

        private void BuildBody()
        {
            ClearControls(mBody);
            if (mActiveTab == null)
                return;
            foreach (RibbonPanel panel in mActiveTab.Panels)
            {
                if (!panel.Visible)
                    continue;
                var box = new Panel
                {
                    AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink,
                    Height = BodyHeight - 8,
                    BorderStyle = BorderStyle.FixedSingle,
                    Margin = new Padding(2),
                    Enabled = panel.Enabled
                };
                var caption = new Label
                {
                    Text = panel.Text,
                    Dock = DockStyle.Bottom,
                    TextAlign = ContentAlignment.MiddleCenter,
                    Height = 16,
                    ForeColor = SystemColors.GrayText
                };
                var items = new FlowLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink,
                    WrapContents = false,
                    Margin = Padding.Empty
                };
                foreach (RibbonItem item in panel.Items)
                    items.Controls.Add(CreateShown(item));
                box.Controls.Add(items);
                box.Controls.Add(caption);
                mBody.Controls.Add(box);
            }
        }

        private static void ClearControls(Control parent)
        {
            while (parent.Controls.Count > 0)
            {
                Control c = parent.Controls[0];
                parent.Controls.RemoveAt(0);
                c.Dispose();
            }
        }

        /// <summary>The control that shows an item.</summary>
        private Control CreateShown(RibbonItem item)
        {
            Control shown;
            switch (item)
            {
                case RibbonSeparator _:
                    shown = new Label { AutoSize = false, Width = 2, Height = BodyHeight - 30, BorderStyle = BorderStyle.Fixed3D };
                    break;
                case RibbonLabel _:
                    shown = new Label { AutoSize = true, TextAlign = ContentAlignment.MiddleLeft };
                    break;
                case RibbonTextBox textBox:
                    var row = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };
                    row.Controls.Add(new Label { AutoSize = true, TextAlign = ContentAlignment.MiddleLeft });
                    var edit = new TextBox { Width = 120 };
                    edit.TextChanged += (s, e) => textBox.TextBoxText = edit.Text;
                    row.Controls.Add(edit);
                    shown = row;
                    break;
                case RibbonItemGroup group:
                    var flow = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };
                    foreach (RibbonItem inner in group.Items)
                        flow.Controls.Add(CreateShown(inner));
                    shown = flow;
                    break;
                case RibbonButton button:
                    var b = new Button { AutoSize = true, FlatStyle = FlatStyle.Flat, MinimumSize = new Size(48, 0) };
                    b.FlatAppearance.BorderSize = 0;
                    b.Click += (s, e) => OnButtonClicked(button, b);
                    shown = b;
                    break;
                default:
                    shown = new Label { AutoSize = true };
                    break;
            }
            item.Owner = this;
            item.Shown = shown;
            UpdateShown(item);
            return shown;
        }

        /// <summary>Brings an item's control in line with its properties.</summary>
        internal void UpdateShown(RibbonItem item)
        {
            Control shown = item.Shown;
            if (shown == null || shown.IsDisposed)
                return;
            shown.Visible = item.Visible;
            shown.Enabled = item.Enabled;
            mToolTip.SetToolTip(shown, item.ToolTip);
            switch (item)
            {
                case RibbonTextBox textBox:
                    shown.Controls[0].Text = textBox.Text;
                    if (shown.Controls[1].Text != textBox.TextBoxText)
                        shown.Controls[1].Text = textBox.TextBoxText;
                    break;
                case RibbonButton _ when shown is Button b:
                    b.Text = item.Text;
                    b.Image = item.Image ?? item.SmallImage;
                    b.TextImageRelation = item.Image != null ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
                    b.BackColor = item.Checked ? SystemColors.GradientInactiveCaption : SystemColors.ControlLightLight;
                    b.FlatAppearance.BorderSize = item.Checked ? 1 : 0;
                    break;
                case RibbonSeparator _:
                case RibbonItemGroup _:
                    break;
                default:
                    shown.Text = item.Text;
                    break;
            }
        }

        /// <summary>A button with drop-down items opens them; any other raises its Click.</summary>
        private void OnButtonClicked(RibbonButton button, Control shown)
        {
            if (!button.Enabled)
                return;
            // A SplitDropDown button with items always opens its menu here, even when it has Click
            // handlers. The Ribbon raises Click from the button part and opens the items only from
            // the arrow part.
            if (button.DropDownItems.Count > 0 && (button.Style != RibbonButtonStyle.Normal || !button.HasClickHandlers))
                ShowMenu(shown, button.DropDownItems, null);
            else
                button.RaiseClick();
        }

        private void ShowMenu(Control anchor, RibbonItemCollection items, RibbonItemCollection recent)
        {
            var menu = new ContextMenuStrip();
            AddMenuItems(menu.Items, items);
            if (recent != null && recent.Count > 0)
            {
                menu.Items.Add(new ToolStripSeparator());
                AddMenuItems(menu.Items, recent);
            }
            menu.Closed += (s, e) => BeginInvoke(new MethodInvoker(menu.Dispose));
            menu.Show(anchor, new Point(0, anchor.Height));
        }

        private static void AddMenuItems(ToolStripItemCollection target, RibbonItemCollection items)
        {
            foreach (RibbonItem item in items)
            {
                if (!item.Visible)
                    continue;
                if (item is RibbonSeparator)
                {
                    target.Add(new ToolStripSeparator());
                    continue;
                }
                var entry = new ToolStripMenuItem(item.Text, item.SmallImage ?? item.Image)
                {
                    Enabled = item.Enabled,
                    Checked = item.Checked,
                    ToolTipText = item.ToolTip
                };
                if (item is RibbonButton button && button.DropDownItems.Count > 0)
                    AddMenuItems(entry.DropDownItems, button.DropDownItems);
                else
                    entry.Click += (s, e) => item.PerformClick();
                target.Add(entry);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                mToolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
