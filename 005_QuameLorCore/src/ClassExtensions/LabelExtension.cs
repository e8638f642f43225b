/*
 * Fades a label's text out by repainting it on a Windows Forms timer with a falling alpha value,
 * then hides the label once the alpha reaches zero. An optional second timer waits a given delay
 * and then starts the fade once. Each timer is disposed only when the label itself is disposed. A
 * duration of zero or less skips the fade and hides the label at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuameLor.Core.ClassExtensions
{
    public static class LabelExtension
    {
        /// <summary>
        ///     Screen <see cref="Label" /> fading
        /// </summary>
        /// <param name="label"><see cref="Label" /></param>
        /// <param name="duration">Fading time</param>
        /// <param name="delayMillis">Delay in milliseconds before starting fading</param>
        public static void FadeOut(this Label label, int duration = 2000, int delayMillis = 0)
        {
            var fadeAction = new Action(() =>
            {
                try
                {
                    if (duration > 0)
                    {
                        var labelColor = label.ForeColor;
                        // One step is taken every 100 ms. For example, duration 2000 with alpha
                        // 255 gives 20 steps and an increment of 12, so the alpha reaches 3 after
                        // 21 ticks and is clamped to 0 on the 22nd, about 2.2 s in all.
                        var steps = Math.Max(1, duration / 100);
                        // Integer division can leave a remainder, so the clamp to zero below is
                        // what makes alpha reach 0. The step is at least 1, so the fade always
                        // finishes even when alpha is below the step count.
                        var increment = Math.Max(1, labelColor.A / steps);
                        // Windows Forms timers raise Tick on the UI thread, so the handler can
                        // touch the label directly.
                        var fadeTimer = new Timer
                        {
                            Interval = 100,
                            Enabled = true
                        };
                        fadeTimer.Tick += delegate
                        {
                            labelColor = Color.FromArgb(Math.Max(0, labelColor.A - increment), labelColor.R,
                                labelColor.G,
                                labelColor.B);

                            using (var textBrush = new SolidBrush(labelColor))
                            {
                                using (var gfx = label.CreateGraphics())
                                {
                                    // Clearing to the background first removes the text drawn on
                                    // the previous tick, so only the new, fainter text shows.
                                    gfx.Clear(label.BackColor);
                                    gfx.DrawString(label.Text,
                                        label.Font,
                                        textBrush,
                                        label.ClientRectangle,
                                        new StringFormat(StringFormat.GenericTypographic));

                                    gfx.Dispose();
                                }
                            }

                            // Stopping the timer ends the repaint cycle; the stopped timer object
                            // stays alive until the label's Disposed event fires.
                            if (labelColor.A <= 0)
                            {
                                fadeTimer.Enabled = false;
                                label.Visible = false;
                            }
                        };
                        label.Disposed += delegate { fadeTimer.Dispose(); };
                    }
                    else
                    {
                        // A duration of zero or less means there is nothing to animate.
                        label.Visible = false;
                    }
                }
                catch (Exception e)
                {
#pragma warning disable CA1303 // Do not pass literals as localized parameters
                    Logger.Log("Exception when fading label." + e, Logger.Verbosity.DEFAULT);
#pragma warning restore CA1303 // Do not pass literals as localized parameters
                }
            });

            if (delayMillis > 0)
            {
                var delayTimer = new Timer
                {
                    Interval = delayMillis,
                    Enabled = true
                };
                // Disabling the timer after the first Tick makes the delay fire only once.
                delayTimer.Tick += delegate
                {
                    fadeAction();
                    delayTimer.Enabled = false;
                };
                label.Disposed += delegate { delayTimer.Dispose(); };
            }
            else
            {
                fadeAction();
            }
        }
    }
}
