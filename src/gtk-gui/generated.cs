// Support class that the GUI designer's code in gtk-gui/MainWindow.cs calls.

namespace Stetic
{
	internal class Gui
	{
		// The project registers no icons of its own, so there is nothing to set up.
		internal static void Initialize (Gtk.Widget iconRenderer)
		{
		}
	}

	internal class IconLoader
	{
		// Renders a stock icon, such as "gtk-floppy", from the widget's theme.
		public static Gdk.Pixbuf LoadIcon (Gtk.Widget widget, string name, Gtk.IconSize size)
		{
			return widget.RenderIcon (name, size, null);
		}
	}
}
