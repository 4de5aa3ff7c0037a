// Stand-in for the CLARION cognitive-architecture library: the world that makes its objects and agents.
using System;
using Clarion.Framework;

namespace Clarion
{
	public static class World
	{
		// Each pair of a SensoryInformation holds one value: a later Add overwrites it.
		public enum SensoryInformationIncrementOptions { Overwriting };

		public static DimensionValuePair NewDimensionValuePair<TDim, TVal> ( TDim dimension, TVal value )
			where TDim : IComparable where TVal : IComparable
		{
			return new DimensionValuePair ( dimension, value );
		}

		public static ExternalActionChunk NewExternalActionChunk ( IComparable label )
		{
			return new ExternalActionChunk ( label );
		}

		public static Agent NewAgent ( IComparable name )
		{
			return new Agent ( name );
		}

		public static SensoryInformation NewSensoryInformation ( Agent agent, SensoryInformationIncrementOptions options )
		{
			return new SensoryInformation ( agent );
		}
	}

	public static class AgentInitializer
	{
		public static T InitializeImplicitDecisionNetwork<T> ( Agent agent, Func<T> factory ) where T : SimplifiedQBPNetwork
		{
			return factory ( );
		}
	}
}
