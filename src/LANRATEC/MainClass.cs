/*
 * Starts Gtk, shows the main window and runs the event loop.
 */
using Gtk;

namespace LANRATEC
{
	class MainClass
	{
		public MainClass ()
		{
		}

		public static void Main (string[] args)
		{
			Application.Init ();
			MainWindow win = new MainWindow ();
			win.Show ();
			Application.Run ();

		}
	}

}
