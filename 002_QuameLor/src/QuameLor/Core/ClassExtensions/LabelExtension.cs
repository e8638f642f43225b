/*
 * Fades a label out by redrawing its text with falling alpha on a WinForms timer every 100 ms,
 * then hides it. An optional delay is handled by a second, one-shot timer. Both timers are
 * disposed together with the label.
 */
using System;
using System.Windows.Forms;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using static System.Windows.Forms.LinkLabel;

namespace QuameLor.Core.ClassExtensions
{
    public static class LabelExtension
    {
        public static void FadeOut(this Label label, int duration = 2000, int delayMillis = 0)
        {
            var animateAction = new Action(() =>
            {
                
                try
                {
                    if (duration > 0)
                    {
                        var c = label.ForeColor;
                        // For duration 2000 and alpha 255, f is 20 and step is 12. Alpha reaches 0
                        // on the 22nd tick, after about 2.2 seconds. The Max(1, …) guards keep f
                        // and step from being zero for short durations or faint colours.
                        var f = Math.Max(1, duration / 100);
                        var step = Math.Max(1, c.A / f);

                        var timer = new Timer();
                        timer.Tick += (s, e) =>
                        {
                            // Alpha is clamped at 0; only the local copy c changes, never
                            // label.ForeColor itself.
                            c = System.Drawing.Color.FromArgb(Math.Max(0, c.A - step), c.R, c.G, c.B);
                            using (var b = new System.Drawing.SolidBrush(c))
                            {
                                using (var g = label.CreateGraphics())
                                {
                                    // Paints straight onto the label's surface, clearing to its
                                    // BackColor first so the previous, stronger text is covered.
                                    g.Clear(label.BackColor);
                                    g.DrawString(label.Text, label.Font, b, label.ClientRectangle, new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic));
                                }
                            }
                            // Once fully transparent, the timer stops and the label is hidden.
                            if (c.A <= 0)
                            {
                                timer.Enabled = false;
                                label.Visible = false;
                            }
                        };
                        timer.Interval = 100;
                        timer.Enabled = true;
                        label.Disposed += (s, e) => timer.Dispose();
                    }
                    else
                        label.Visible = false;
                }
                catch (Exception ex)
                {
                    // Covers only the timer setup; the Tick handler runs later, outside this try.
                    Logger.Log($"LabelExtension.FadeOut error: {ex.ToString()}", Logger.Verbosity.DEFAULT);
                }
            });

            // The delay timer runs animateAction once and then disables itself.
            if (delayMillis > 0)
            {
                var timer = new Timer();
                timer.Tick += (tickSender, tickEvent) =>
                {
                    animateAction();
                    timer.Enabled = false;
                };
                timer.Interval = delayMillis;
                timer.Enabled = true;
                label.Disposed += (s, e) => timer.Dispose();
            }
            else
            {
                animateAction();
            }
        }

    }
}
