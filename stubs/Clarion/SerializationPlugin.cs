// Stand-in for the CLARION cognitive-architecture library: writes an agent to a plain-text file (its name, selection
// temperature, network settings, inputs, outputs and weights) and reads it back as an agent that chooses the same way.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Clarion.Framework;

namespace Clarion.Plugins
{
	public static class SerializationPlugin
	{
		public static void Serialize ( Agent agent, string file )
		{
			SimplifiedQBPNetwork network = agent.Network;

			using ( StreamWriter writer = new StreamWriter ( file ) )
			{
				writer.WriteLine ( Write ( agent.Name ) );
				writer.WriteLine ( Write ( new[] { agent.ACS.Parameters.SELECTION_TEMPERATURE, network.Parameters.LEARNING_RATE, network.Parameters.MOMENTUM } ) );

				writer.WriteLine ( network.Input.Nodes.Count );
				foreach ( DimensionValuePair pair in network.Input.Nodes )
					writer.WriteLine ( Write ( pair.Dimension ) + "\t" + Write ( pair.Value ) );

				writer.WriteLine ( network.Output.Nodes.Count );
				foreach ( ExternalActionChunk action in network.Output.Nodes )
					writer.WriteLine ( Write ( action.LabelAsIComparable ) );

				foreach ( double[,] weights in new[] { network.HiddenWeights, network.OutputWeights } )
					for ( int i = 0; i < weights.GetLength ( 0 ); i++ )
						writer.WriteLine ( Write ( Enumerable.Range ( 0, weights.GetLength ( 1 ) ).Select ( j => weights [i, j] ) ) );
			}
		}

		public static void DeserializeWorldObject ( string file, out Agent agent )
		{
			string[] lines = File.ReadAllLines ( file );
			int line = 0;

			agent = new Agent ( Read ( lines [line++].Split ( '\t' ), 0 ) );

			double[] settings = Numbers ( lines [line++] );
			SimplifiedQBPNetwork network = SimplifiedQBPNetwork.Factory ( );
			agent.ACS.Parameters.SELECTION_TEMPERATURE = settings [0];
			network.Parameters.LEARNING_RATE = settings [1];
			network.Parameters.MOMENTUM = settings [2];

			for ( int n = int.Parse ( lines [line++] ); n > 0; n-- )
			{
				string[] fields = lines [line++].Split ( '\t' );
				network.Input.Add ( new DimensionValuePair ( Read ( fields, 0 ), Read ( fields, 2 ) ), 0 );
			}

			for ( int n = int.Parse ( lines [line++] ); n > 0; n-- )
				network.Output.Add ( new ExternalActionChunk ( Read ( lines [line++].Split ( '\t' ), 0 ) ), 0 );

			agent.Commit ( network );

			foreach ( double[,] weights in new[] { network.HiddenWeights, network.OutputWeights } )
				for ( int i = 0; i < weights.GetLength ( 0 ); i++ )
				{
					double[] row = Numbers ( lines [line++] );
					for ( int j = 0; j < row.Length; j++ )
						weights [i, j] = row [j];
				}
		}

		// A world object's value is written with its type, so that it is read back as the same value.
		private static string Write ( IComparable value )
		{
			return value.GetType ( ).FullName + "\t" + Convert.ToString ( value, CultureInfo.InvariantCulture );
		}

		private static IComparable Read ( string[] fields, int at )
		{
			return (IComparable) Convert.ChangeType ( fields [at + 1], Type.GetType ( fields [at] ), CultureInfo.InvariantCulture );
		}

		private static string Write ( IEnumerable<double> numbers )
		{
			return string.Join ( " ", numbers.Select ( x => x.ToString ( "R", CultureInfo.InvariantCulture ) ) );
		}

		private static double[] Numbers ( string line )
		{
			return line.Split ( ' ' ).Select ( x => double.Parse ( x, CultureInfo.InvariantCulture ) ).ToArray ( );
		}
	}
}
