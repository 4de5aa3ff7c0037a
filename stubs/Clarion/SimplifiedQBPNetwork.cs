// Stand-in for the CLARION cognitive-architecture library: a back-propagation network that estimates the
// value of each action (simplified Q-learning), with one hidden layer of sigmoid units.
using System;
using System.Collections.Generic;
using Clarion.Framework.Core;

namespace Clarion.Framework
{
	public class SimplifiedQBPNetwork : ICommitable
	{
		public class Layer<T>
		{
			internal readonly List<T> Nodes = new List<T> ( );
			internal double[] Activations = new double [0];

			// A node added again stays one node and takes the new activation.
			public void Add ( T node, double activation )
			{
				int i = Nodes.IndexOf ( node );

				if ( i < 0 )
				{
					Nodes.Add ( node );
					Array.Resize ( ref Activations, Nodes.Count );
					i = Nodes.Count - 1;
				}
				Activations [i] = activation;
			}
		}

		public class NetworkParameters
		{
			public double LEARNING_RATE = 0.1;
			public double MOMENTUM = 0.0;
		}

		public static readonly Func<SimplifiedQBPNetwork> Factory = ( ) => new SimplifiedQBPNetwork ( );

		internal const int HiddenUnits = 20;

		public readonly Layer<DimensionValuePair> Input = new Layer<DimensionValuePair> ( );
		public readonly Layer<ExternalActionChunk> Output = new Layer<ExternalActionChunk> ( );
		public readonly NetworkParameters Parameters = new NetworkParameters ( );

		// Row h of HiddenWeights and row k of OutputWeights end with the unit's bias.
		internal double[,] HiddenWeights;
		internal double[,] OutputWeights;

		private double[,] hiddenChanges;
		private double[,] outputChanges;
		private readonly double[] hidden = new double [HiddenUnits];

		// Sizes the weights to the inputs and outputs added so far; they start small and random.
		internal void Commit ( )
		{
			Random random = new Random ( );

			HiddenWeights = new double [HiddenUnits, Input.Nodes.Count + 1];
			OutputWeights = new double [Output.Nodes.Count, HiddenUnits + 1];

			foreach ( double[,] weights in new[] { HiddenWeights, OutputWeights } )
				for ( int i = 0; i < weights.GetLength ( 0 ); i++ )
					for ( int j = 0; j < weights.GetLength ( 1 ); j++ )
						weights [i, j] = ( random.NextDouble ( ) - 0.5 ) * 0.1;

			hiddenChanges = new double [HiddenWeights.GetLength ( 0 ), HiddenWeights.GetLength ( 1 )];
			outputChanges = new double [OutputWeights.GetLength ( 0 ), OutputWeights.GetLength ( 1 )];
		}

		internal void Compute ( SensoryInformation si )
		{
			for ( int i = 0; i < Input.Nodes.Count; i++ )
				Input.Activations [i] = si [Input.Nodes [i]];

			for ( int h = 0; h < HiddenUnits; h++ )
				hidden [h] = Unit ( HiddenWeights, h, Input.Activations );

			for ( int k = 0; k < Output.Nodes.Count; k++ )
				Output.Activations [k] = Unit ( OutputWeights, k, hidden );
		}

		// Back-propagates (feedback - output) through the chosen action's output only.
		internal void Learn ( SensoryInformation si, ExternalActionChunk action, double feedback )
		{
			Compute ( si );

			int k = Output.Nodes.IndexOf ( action );
			double y = Output.Activations [k];
			double delta = ( feedback - y ) * y * ( 1 - y );

			for ( int h = 0; h < HiddenUnits; h++ )
			{
				double hiddenDelta = delta * OutputWeights [k, h] * hidden [h] * ( 1 - hidden [h] );

				Update ( OutputWeights, outputChanges, k, h, delta * hidden [h] );

				for ( int i = 0; i < Input.Nodes.Count; i++ )
					Update ( HiddenWeights, hiddenChanges, h, i, hiddenDelta * Input.Activations [i] );
				Update ( HiddenWeights, hiddenChanges, h, Input.Nodes.Count, hiddenDelta );
			}
			Update ( OutputWeights, outputChanges, k, HiddenUnits, delta );
		}

		private void Update ( double[,] weights, double[,] changes, int row, int column, double gradient )
		{
			changes [row, column] = Parameters.LEARNING_RATE * gradient + Parameters.MOMENTUM * changes [row, column];
			weights [row, column] += changes [row, column];
		}

		private static double Unit ( double[,] weights, int row, double[] inputs )
		{
			double sum = weights [row, inputs.Length];

			for ( int i = 0; i < inputs.Length; i++ )
				sum += weights [row, i] * inputs [i];

			return 1.0 / ( 1.0 + Math.Exp ( -sum ) );
		}
	}
}
