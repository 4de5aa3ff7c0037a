/*
 * Drives MainWindow through its own widgets, reached by private field name through Gui.Field.
 * Gui.Pump runs the GTK loop so that updates the window posts are handled before assertions read
 * the text. Training runs on the window's trainThread, which tests Join with a time limit so that
 * a hang fails the test instead of blocking it. Each test destroys its window at the end.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Gtk;
using Xunit;

namespace LANRATEC.Tests
{
	// The window as MainClass opens it, driven through its own buttons and tabs.
	public class WindowTests
	{
		// The training thread has ended before its last epoch.
		static bool TrainingEndedEarly (MainWindow window)
		{
			// Join returns false if the thread is still running after 5 s. The 100 ms pump then
			// lets the loop handle pending events before the text is read.
			bool ended = Gui.Field<Thread> (window, "trainThread").Join (5000);
			Gui.Pump (() => false, 100);
			// "Epoca 20/20" appears only once the last epoch line has been written.
			return ended && !Gui.Text (window, "txtOut").Contains ("Epoca 20/20");
		}

		[Fact]
		public void StartShowsTheTrainingGridAndTheReadyMessage ()
		{
			MainWindow window = Gui.NewWindow ();
			Gdk.Pixbuf[] icons = Gui.Field<Gdk.Pixbuf[]> (window, "iconList");
			Image[,] grid = Gui.Field<Image[,]> (window, "worldImagesMatrixTrain");
			Notebook tabs = Gui.Field<Notebook> (window, "notebook1");

			Assert.Equal ("Andy está pronto para ser treinado", Gui.Text (window, "txtOut"));
			Assert.Equal (new[] { "Treinar", "Usar agente" }, tabs.Children.Select (page => tabs.GetTabLabelText (page)));
			Assert.True (Gui.Field<Button> (window, "btnSave").Visible && Gui.Field<Button> (window, "btnOpen").Visible);
			// Assert.Same compares references, so the grid must show the very Pixbuf objects held
			// in iconList: icon 4 at the centre and icon 0 elsewhere.
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
					Assert.Same (icons [i == 1 && j == 1 ? 4 : 0], grid [i, j].Pixbuf);
			window.Destroy ();
		}

		// Each of the 20 epoch lines counts exactly the 10 trials, and Start clicked again during the run starts no
		// second training; a second Start after a finished run trains again.
		[Fact]
		public void StartTrainsTwentyEpochsEachTime ()
		{
			MainWindow window = Gui.NewWindow ();
			// Ten trials per epoch keeps each run short.
			Gui.Field<Entry> (window, "txtNumTrials").Text = "10";

			for (int run = 0; run < 2; run++) {
				Gui.Field<Button> (window, "btnStartTrain").Click ();
				// The second click comes before any pumping. A second training would write more
				// than the 20 epoch lines counted below.
				Gui.Field<Button> (window, "btnStartTrain").Click ();
				Assert.Equal ("Trainning Andy...", Gui.Text (window, "txtOut"));
				// Waits up to 20 s and expects the newest epoch line at the start of the text.
				Assert.True (Gui.Pump (() => Gui.Text (window, "txtOut").StartsWith ("Epoca 20/20"), 20000));
				Gui.Pump (() => false, 200);

				// Multiline anchors each pattern to a line. Exactly 20 matches on the second run
				// also shows that the text was cleared at Start rather than appended to.
				MatchCollection lines = Regex.Matches (Gui.Text (window, "txtOut"), @"^Epoca \d+/20, Andy obtive (\d+) corretas de um total de 10 amostras \((\d+)%\)$", RegexOptions.Multiline);
				Assert.Equal (20, lines.Count);
				Assert.All (lines.Cast<Match> (), line => Assert.True (int.Parse (line.Groups [1].Value) <= 10 && int.Parse (line.Groups [2].Value) <= 100));
				// After the last epoch, the label reads 10 ticks of 10, or 100 %.
				Assert.Equal ("Tick # 10 ( 100 % )", Gui.Field<Label> (window, "lblNumTicksTrain").Text);
			}
			window.Destroy ();
		}

		[Fact]
		public void StopEndsARunningTraining ()
		{
			MainWindow window = Gui.NewWindow ();
			Gui.Field<Button> (window, "btnStartTrain").Click ();
			Gui.Pump (() => false, 300);
			Gui.Field<Button> (window, "btnStopTrain").Click ();

			Assert.True (TrainingEndedEarly (window));
			// After Stop, the trials entry is editable again and Start stays hidden.
			Assert.True (Gui.Field<Entry> (window, "txtNumTrials").IsEditable);
			Assert.False (Gui.Field<Button> (window, "btnStartTrain").Visible);
			window.Destroy ();
		}

		[Fact]
		public void VerResultadoShowsTheReport ()
		{
			MainWindow window = Gui.NewWindow ();
			// The report is expected to hold only its header, with no rules listed.
			Gui.Field<Button> (window, "button1").Click ();

			Assert.Equal ("======================\nReporting Results:\n======================\n" +
				"At the end of the task, Andy had learned the following rules:", Gui.Text (window, "txtOut"));
			window.Destroy ();
		}

		[Fact]
		public void UsarAgenteBuildsTheWorldAndTicksMakeTheAgentAct ()
		{
			MainWindow window = Gui.NewWindow ();
			Notebook tabs = Gui.Field<Notebook> (window, "notebook1");
			Gui.Field<Button> (window, "btnStartTrain").Click ();
			tabs.CurrentPage = 1;
			// The test later writes into this array and expects the window to see the change, so
			// the window must keep using the same array.
			int[,] world = Gui.Field<int[,]> (window, "worldMatrix");

			// Start does nothing while a training runs.
			Gui.Field<Button> (window, "btnStartSim").Click ();
			// For 1.5 s, txtSimResult must stay empty while training runs.
			Assert.False (Gui.Pump (() => Gui.Text (window, "txtSimResult").Length > 0, 1500));
			Gui.Field<Button> (window, "btnStopTrain").Click ();
			Assert.True (Gui.Field<Thread> (window, "trainThread").Join (5000));
			int[] cells = world.Cast<int> ().ToArray ();

			for (int i = 0; i < 15; i++)
				Assert.True (world [0, i] == 3 && world [14, i] == 3 && world [i, 0] == 3 && world [i, 14] == 3);
			Assert.True (Enumerable.Range (4, 6).All (y => world [9, y] == 3) && world [4, 5] == 3 && world [5, 5] == 3);
			// Across the whole 15 by 15 matrix, exactly three cells hold 1, three hold 2 and one
			// holds 4.
			Assert.Equal (new[] { 3, 3, 1 }, new[] { 1, 2, 4 }.Select (element => cells.Count (cell => cell == element)));

			Gui.Field<Button> (window, "btnStartSim").Click ();
			Assert.True (Gui.Pump (() => Gui.Text (window, "txtSimResult").Length > 0, 5000));
			Gui.Field<Button> (window, "btnStopSim").Click ();
			Assert.Matches (@"^Entrada: ([0-4],){8}\nAndy was (correct|wrong) \((Move To|Clean on|Pour Water on) [0-7] \)", Gui.Text (window, "txtSimResult"));
			// The position is read after Stop. Its grid cell must come to show icon 4.
			System.Drawing.Point robot = Gui.Field<System.Drawing.Point> (window, "agentPosi");
			Assert.True (Gui.Pump (() => Gui.Field<Image[,]> (window, "worldImagesMatrix") [robot.X, robot.Y].Pixbuf == Gui.Field<Gdk.Pixbuf[]> (window, "iconList") [4], 1000));

			// With no empty cell left, the tick that is due to add dirt and fire still ends.
			for (int x = 0; x < 15; x++)
				for (int y = 0; y < 15; y++)
					world [x, y] = world [x, y] == 0 ? 3 : world [x, y];
			typeof (MainWindow).GetField ("numTicksDirt", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (window, 3);
			typeof (MainWindow).GetField ("numTicksFire", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (window, 7);
			// Simulate is invoked on a background thread, so if it hangs, Join times out and the
			// thread does not keep the test process alive.
			Thread tick = new Thread (() => typeof (MainWindow).GetMethod ("Simulate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke (window, null)) { IsBackground = true };
			tick.Start ();
			Assert.True (tick.Join (5000));

			tabs.CurrentPage = 0;
			// Returning to tab 0 must set isTrainning again.
			Assert.True (Gui.Field<bool> (window, "isTrainning"));
			window.Destroy ();
		}

		[Fact]
		public void ClosingEndsARunningTrainingAndQuits ()
		{
			MainWindow window = Gui.NewWindow ();
			Gui.Field<Button> (window, "btnStartTrain").Click ();
			GLib.Timeout.Add (300, () => {
				// After 300 ms, a Delete event is sent to the window as if the user had closed it.
				window.ProcessEvent (Gdk.EventHelper.New (Gdk.EventType.Delete));
				return false;
			});
			// This guard quits the loop after 20 s in case closing the window never ends it.
			uint guard = GLib.Timeout.Add (20000, () => {
				Application.Quit ();
				return false;
			});
			Application.Run ();

			// Remove returns true only while the guard is still pending, which proves the loop
			// ended because the window was closed, not because of the guard.
			Assert.True (GLib.Source.Remove (guard));
			Assert.True (TrainingEndedEarly (window));
			window.Destroy ();
		}
	}
}
