/*
 * Tests Agente directly, with a seeded Random so every run draws the same samples. Sample builds
 * an eight-cell ring and Epoch feeds a batch through Train, turning CorrectCounter into a
 * percentage and then zeroing it so each epoch counts on its own. The tests check three things:
 * each answer is graded by rules restated here, accuracy rises over 20 epochs and drops after
 * ResetAgent, and SaveAgent and LoadAgent round-trip the agent through "Andy.agent" in the working
 * directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LANRATEC.Tests
{
	public class AgenteTests
	{
		// One sample as MainWindow.Train makes it: one random element (0 to 3) in one random cell of the ring.
		static int[] Sample (Random random)
		{
			int[] ring = new int [8];
			// The element may be 0, so a sample can be all zeros.
			ring [random.Next (8)] = random.Next (4);
			return ring;
		}

		// The percentage of correct answers in an epoch of Train calls.
		static int Epoch (Agente agent, int trials, Random random)
		{
			for (int j = 0; j < trials; j++)
				agent.Train (Sample (random));
			// Integer division truncates, so 2999 correct of 3000 gives 99.
			int percent = 100 * agent.CorrectCounter / trials;
			agent.CorrectCounter = 0;
			return percent;
		}

		[Fact]
		public void TrainGradesEveryAnswerByTheRules ()
		{
			Agente agent = new Agente ();
			Random random = new Random (1);
			int correct = 0;

			for (int n = 0; n < 3000; n++) {
				int[] ring = Sample (random);
				// FindIndex gives -1 for an all-zero ring, and Math.Max turns that into cell 0,
				// whose 0 then expects a moveTo. For example, {0,0,0,2,0,0,0,0} gives cell 3.
				int cell = Math.Max (0, Array.FindIndex (ring, element => element != 0));
				Match line = Regex.Match (agent.Train (ring), @"^\nIn: \w+ Out: (\w+)_(\d)\t\tAndy was (correct|incorrect) !!$");
				string kind = line.Groups [1].Value;
				int target = int.Parse (line.Groups [2].Value);
				// For element 3, the target must avoid a group of three cells around the cell.
				// Cell 5 bans {4,5,6}, and cell 7 wraps to {6,7,0}.
				int[] banned = cell <= 2 ? new[] { 0, 1, 2 } : cell <= 4 ? new[] { 2, 3, 4 } : cell <= 6 ? new[] { 4, 5, 6 } : new[] { 6, 7, 0 };
				bool expected = ring [cell] == 0 ? kind == "moveTo"
					: ring [cell] == 1 ? kind == "clean" && target == cell
					: ring [cell] == 2 ? kind == "pourWater" && target == cell
					: kind == "moveTo" && !banned.Contains (target);

				Assert.True (line.Success);
				Assert.Equal (expected ? "correct" : "incorrect", line.Groups [3].Value);
				correct += expected ? 1 : 0;
			}
			// CorrectCounter is never reset here, so it must equal the number of answers graded
			// correct across all 3000 calls.
			Assert.Equal (correct, agent.CorrectCounter);
		}

		[Fact]
		public void TrainingLearnsAndResetAgentForgets ()
		{
			Agente agent = new Agente ();
			Random random = new Random (2);
			int[] epochs = Enumerable.Range (0, 20).Select (i => Epoch (agent, 3000, random)).ToArray ();

			// The message lists every epoch's percentage when the assertion fails.
			Assert.True (epochs [0] < 60 && epochs [19] > 85, string.Join (" ", epochs));
			agent.ResetAgent ();
			// After ResetAgent, 300 trials must score under 60 again.
			Assert.True (Epoch (agent, 300, random) < 60);
		}

		// Save writes the agent; Open with no file leaves it as it was; a new Agente that opens the file is the saved one.
		[Fact]
		public void SaveAndOpenKeepTheTrainedAgent ()
		{
			Agente trained = new Agente ();
			Random random = new Random (3);
			for (int i = 0; i < 20; i++)
				Epoch (trained, 3000, random);
			trained.SaveAgent ();
			byte[] saved = File.ReadAllBytes ("Andy.agent");
			File.Delete ("Andy.agent");
			// With the file deleted, LoadAgent must return false and leave the agent as it was,
			// which the identical bytes of the next save confirm.
			Assert.False (trained.LoadAgent ());
			trained.SaveAgent ();
			Assert.Equal (saved, File.ReadAllBytes ("Andy.agent"));

			Agente opened = new Agente ();
			Assert.True (opened.LoadAgent ());
			File.Delete ("Andy.agent");
			// Saving the loaded agent must reproduce the trained agent's file byte for byte.
			opened.SaveAgent ();
			Assert.Equal (saved, File.ReadAllBytes ("Andy.agent"));
			Assert.True (Epoch (opened, 300, random) > 80);
			File.Delete ("Andy.agent");
		}
	}
}
