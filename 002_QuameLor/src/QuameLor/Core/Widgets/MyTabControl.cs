using System.Windows.Forms;

namespace QuameLor.Core.Widgets
{
	public class MyTabControl : TabControl
	{
		private bool _Locked = false;

		public MyTabControl()
		{ }

		/// <summary>
		/// Locks a TabControl to its current tab.
		/// </summary>
		public bool Locked
		{
			get { return _Locked; }
			set { _Locked = value; }
		}

		/// <summary>
		/// Raises the Selecting event.
		/// </summary>
		/// <param name="e">A <see cref="TabControlCancelEventArgs"/> that contains the event data.</param>
		protected override void OnSelecting(TabControlCancelEventArgs e)
		{
			// While Locked, every selection change is cancelled and base is skipped, so Selecting
			// handlers are never raised.
			if (Locked)
			{
				e.Cancel = true;
				return;
			}
			base.OnSelecting(e);
		}
	}
}
