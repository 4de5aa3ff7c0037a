// Stand-in for the CLARION cognitive-architecture library: inputs, actions and what an agent senses.
// They are values: the same dimension and value, or the same label, name the same object.
using System;
using System.Collections.Generic;

namespace Clarion.Framework.Core
{
	// What is committed to an agent: its networks and its rules.
	public interface ICommitable
	{
	}
}

namespace Clarion.Framework
{
	public class DimensionValuePair
	{
		public readonly IComparable Dimension;
		public readonly IComparable Value;

		internal DimensionValuePair ( IComparable dimension, IComparable value )
		{
			Dimension = dimension;
			Value = value;
		}

		public override bool Equals ( object obj )
		{
			DimensionValuePair other = obj as DimensionValuePair;
			return other != null && Dimension.Equals ( other.Dimension ) && Value.Equals ( other.Value );
		}

		public override int GetHashCode ( )
		{
			return Dimension.GetHashCode ( ) * 31 + Value.GetHashCode ( );
		}
	}

	public class ExternalActionChunk
	{
		public IComparable LabelAsIComparable { get; private set; }

		internal ExternalActionChunk ( IComparable label )
		{
			LabelAsIComparable = label;
		}

		public override bool Equals ( object obj )
		{
			ExternalActionChunk other = obj as ExternalActionChunk;
			return other != null && LabelAsIComparable.Equals ( other.LabelAsIComparable );
		}

		public override int GetHashCode ( )
		{
			return LabelAsIComparable.GetHashCode ( );
		}
	}

	public class SensoryInformation
	{
		private readonly Agent agent;
		private readonly Dictionary<DimensionValuePair, double> activations = new Dictionary<DimensionValuePair, double> ( );

		internal SensoryInformation ( Agent agent )
		{
			this.agent = agent;
		}

		public void Add ( DimensionValuePair pair, double activation )
		{
			activations [pair] = activation;
		}

		// A pair that was not given counts as the agent's MIN_ACTIVATION.
		internal double this [DimensionValuePair pair]
		{
			get
			{
				double activation;
				return activations.TryGetValue ( pair, out activation ) ? activation : agent.Parameters.MIN_ACTIVATION;
			}
		}
	}
}
