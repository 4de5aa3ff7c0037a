using System;
using System.Diagnostics;
using System.Reflection;
using Gtk;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace LANRATEC.Tests
{
	// Starts GTK once for the tests that drive the window, and reads the window's own fields.
	static class Gui
	{
		static Gui ()
		{
			Application.Init ();
		}

		public static MainWindow NewWindow ()
		{
			MainWindow window = new MainWindow ();
			Pump (() => false, 200);
			return window;
		}

		// Runs the GTK loop until the condition holds or the time runs out; returns the condition.
		public static bool Pump (Func<bool> condition, int milliseconds)
		{
			Stopwatch clock = Stopwatch.StartNew ();
			while (!condition () && clock.ElapsedMilliseconds < milliseconds) {
				while (Application.EventsPending () && clock.ElapsedMilliseconds < milliseconds)
					Application.RunIteration ();
				System.Threading.Thread.Sleep (5);
			}
			return condition ();
		}

		public static T Field<T> (object owner, string name)
		{
			return (T)owner.GetType ().GetField (name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (owner);
		}

		public static string Text (MainWindow window, string textView)
		{
			return Field<TextView> (window, textView).Buffer.Text;
		}
	}
}
