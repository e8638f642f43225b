/*
 * Wraps a Windows Forms timer that counts its own ticks and hands the running count to a handler
 * given at start. Each tick increments the counter and then invokes the handler. Dispose stops the
 * timer and drops the handler and count.
 */
using System;
using System.Windows.Forms;

namespace CertificateFilters
{
    internal class CounterTimer : IDisposable
    {
        private System.Windows.Forms.Timer _timer;

        internal delegate void TickHandler(CounterTimer sender, int counter);
        private event TickHandler _tick;
        private int _counter;

        internal int Interval
        {
            get { return _timer.Interval; }
        }

        internal CounterTimer(int interval)
        {
            _counter = 0;

            _timer = new System.Windows.Forms.Timer()
                    { Interval = interval, Enabled = false };
            _timer.Tick += OnTimerTick;
                
        }

        /// <summary>
        /// Ignored while running. Stop leaves handlers attached, so each later Start adds one more.
        /// </summary>
        internal void Start(TickHandler handler)
        {
            if (_timer.Enabled)
                return;

            _tick += handler;
            _timer.Start();
        }

        internal void Stop()
        {
            _timer?.Stop();
        }

        public void Dispose()
        {
            Stop();
            _timer = null;
            _tick = null;
            _counter = 0;
        }

        private void OnTimerTick(object sender, System.EventArgs e)
        {
            // Stop does not reset the counter, so counting continues across restarts.
            _counter++;
            _tick?.Invoke(this, _counter);
        }
    }
}
