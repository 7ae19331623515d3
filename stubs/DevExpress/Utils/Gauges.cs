// Stand-in for the DevExpress WinForms suite: gauges (DevExpress.XtraGauges). Only the state indicator gauge: a lamp whose colour shows its StateIndex.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevExpress.XtraGauges.Base
{
    /// <summary>A gauge a GaugeControl holds and paints.</summary>
    public interface IGauge
    {
        void Draw(Graphics g);
        Control Owner { get; set; }
    }
}

namespace DevExpress.XtraGauges.Win
{
    using DevExpress.XtraGauges.Base;

    public class GaugeCollection : Collection<IGauge>
    {
        readonly GaugeControl owner;
        internal GaugeCollection(GaugeControl owner) { this.owner = owner; }

        public void AddRange(IGauge[] gauges) { foreach (IGauge g in gauges) Add(g); }

        protected override void InsertItem(int index, IGauge item) { base.InsertItem(index, item); item.Owner = owner; owner.Invalidate(); }
    }

    /// <summary>A control that paints its gauges, each within its Bounds.</summary>
    public class GaugeControl : Control
    {
        readonly GaugeCollection gauges;

        public GaugeControl()
        {
            gauges = new GaugeCollection(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        public GaugeCollection Gauges { get { return gauges; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (IGauge g in gauges) g.Draw(e.Graphics);
        }
    }
}

namespace DevExpress.XtraGauges.Win.Gauges.State
{
    using DevExpress.XtraGauges.Base;

    public class StateIndicatorComponentCollection : Collection<StateIndicatorComponent>
    {
        readonly StateIndicatorGauge owner;
        internal StateIndicatorComponentCollection(StateIndicatorGauge owner) { this.owner = owner; }

        public void AddRange(StateIndicatorComponent[] indicators) { foreach (StateIndicatorComponent i in indicators) Add(i); }

        protected override void InsertItem(int index, StateIndicatorComponent item) { base.InsertItem(index, item); item.Gauge = owner; owner.Invalidate(); }
    }

    /// <summary>A gauge of state indicators. Each fills the middle four fifths of Bounds.</summary>
    public class StateIndicatorGauge : Component, IGauge
    {
        readonly StateIndicatorComponentCollection indicators;
        Rectangle bounds;

        public StateIndicatorGauge() { indicators = new StateIndicatorComponentCollection(this); }

        public string Name { get; set; } = "";
        public Rectangle Bounds { get { return bounds; } set { bounds = value; Invalidate(); } }
        public StateIndicatorComponentCollection Indicators { get { return indicators; } }
        public Control Owner { get; set; }

        internal void Invalidate() { if (Owner != null) Owner.Invalidate(); }

        public void Draw(Graphics g)
        {
            Rectangle b = bounds.IsEmpty && Owner != null ? Owner.ClientRectangle : bounds;
            RectangleF r = new RectangleF(b.X + b.Width * 0.1f, b.Y + b.Height * 0.1f, b.Width * 0.8f, b.Height * 0.8f);
            foreach (StateIndicatorComponent i in indicators) i.Draw(g, r);
        }
    }

    /// <summary>A lamp whose colour is that of its StateIndex: 0 off (grey), 1 red, 2 yellow, 3 green, further ones repeat red to green.</summary>
    public class StateIndicatorComponent : Component
    {
        /// <summary>
        /// The four colours are fixed here and StateIndex only picks one of them, whereas in the
        /// library a StateIndicatorComponent has a States collection and StateIndex chooses the
        /// state from it whose shape is drawn.
        /// </summary>
        static readonly Color[] colors = { Color.DimGray, Color.Red, Color.Gold, Color.LimeGreen };
        int stateIndex;

        public string Name { get; set; } = "";
        internal StateIndicatorGauge Gauge { get; set; }

        public int StateIndex
        {
            get { return stateIndex; }
            set { stateIndex = value; if (Gauge != null) Gauge.Invalidate(); }
        }

        /// <summary>The colour the lamp shows for its StateIndex.</summary>
        public Color StateColor
        {
            get { return stateIndex <= 0 ? colors[0] : colors[1 + (stateIndex - 1) % 3]; }
        }

        internal void Draw(Graphics g, RectangleF r)
        {
            if (r.Width < 2 || r.Height < 2) return;
            Color c = StateColor;
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddEllipse(r);
                using (PathGradientBrush brush = new PathGradientBrush(path))
                {
                    brush.CenterColor = ControlPaint.Light(c, 0.8f);
                    brush.SurroundColors = new Color[] { ControlPaint.Dark(c, 0.1f) };
                    brush.CenterPoint = new PointF(r.X + r.Width * 0.4f, r.Y + r.Height * 0.35f);
                    g.FillPath(brush, path);
                }
                using (Pen pen = new Pen(Color.FromArgb(64, 64, 64), Math.Max(1f, r.Width / 30f))) g.DrawPath(pen, path);
            }
        }
    }
}
