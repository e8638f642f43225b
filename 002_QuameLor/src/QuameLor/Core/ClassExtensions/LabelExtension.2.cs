/*
 * Adds a FadeOut extension that hides a WinForms label after an optional delay, either at once or
 * by redrawing its text with falling alpha. The fade work sits in the delegate valamire, which
 * runs directly or from a one-shot delay timer. Both timers are disposed from the label's Disposed
 * event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuameLor.Core.ClassExtensions
{
    public static class LabelExtension
    {
        public static void FadeOut(this Label label, int duration = 2000, int delayMillis = 0)
        {
            Action valamire = delegate
            {
                try
                {
                    if (duration > 0)
                    {
                        Color startColor = label.ForeColor;
                        // delta is the tick count at the fixed 100 ms interval, and deltaAlpha is
                        // the alpha removed per tick. With duration 2000 and an opaque color,
                        // delta is 20 and deltaAlpha is 12, so alpha reaches 0 after 22 ticks,
                        // about 2.2 seconds.
                        int delta = Math.Max(1, duration / 100);
                        int deltaAlpha = Math.Max(1, startColor.A / delta);
                        Timer timer = new Timer();
                        timer.Tick += delegate (object sender, EventArgs e)
                        {
                            startColor = Color.FromArgb(Math.Max(0, startColor.A - (int)deltaAlpha), (int)startColor.R, (int)startColor.G, (int)startColor.B);
                            using (SolidBrush b = new SolidBrush(startColor))
                            {
                                // The text is painted straight onto the label's surface in the
                                // faded color; label.ForeColor itself is never changed.
                                Graphics graph = label.CreateGraphics();
                                graph.Clear(label.BackColor);
                                graph.DrawString(label.Text, label.Font, b, label.ClientRectangle, new StringFormat(StringFormat.GenericTypographic));
                                graph.Dispose();
                            }
                            if (startColor.A <= 0)
                            {
                                timer.Enabled = false;
                                label.Visible = false;
                            }
                        };
                        timer.Interval = 100;
                        timer.Enabled = true;
                        label.Disposed += delegate { timer.Dispose(); };
                    }
                    else
                    {
                        // A zero or negative duration hides the label at once, with no timer.
                        label.Visible = false;
                    }
                }
                catch (Exception ex)
                {
					Logger.Log("Label fadeout failed: " + ex.ToString(), Logger.Verbosity.DEFAULT);
				}
            };

            if (delayMillis > 0)
            {
                Timer timer = new Timer();
                timer.Tick += delegate (object sender, EventArgs e)
                {
                    valamire();
                    // The delay timer disables itself after its first tick, so the fade starts
                    // only once.
                    timer.Enabled = false;
                };
                timer.Interval = delayMillis;
                timer.Enabled = true;
                label.Disposed += delegate { timer.Dispose(); };
            }
            else
            {
                valamire();
            }
        }
    }
}
