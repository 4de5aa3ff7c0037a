// Stand-in for the CLARION cognitive-architecture library: an agent whose action-centred subsystem chooses
// through its implicit decision network and learns from the feedback it is given.
using System;
using System.Collections.Generic;
using Clarion.Framework.Core;

namespace Clarion.Framework
{
	public class Agent
	{
		public enum InternalContainers { ACTION_RULES };

		public class AgentParameters
		{
			public double MAX_ACTIVATION = 1.0;
			public double MIN_ACTIVATION = 0.0;
		}

		public class ACSParameters
		{
			// Kept as set; the stand-in extracts no rules.
			public bool PERFORM_LANRATEC_REFINEMENT;
			public double SELECTION_TEMPERATURE = 0.1;
		}

		public class ActionCenteredSubsystem
		{
			public readonly ACSParameters Parameters = new ACSParameters ( );
		}

		public readonly IComparable Name;
		public readonly AgentParameters Parameters = new AgentParameters ( );
		public readonly ActionCenteredSubsystem ACS = new ActionCenteredSubsystem ( );

		internal SimplifiedQBPNetwork Network;

		private readonly List<ICommitable> actionRules = new List<ICommitable> ( );
		private readonly Random random = new Random ( );
		private ExternalActionChunk chosen;
		private bool dead;

		internal Agent ( IComparable name )
		{
			Name = name;
		}

		public void Commit ( SimplifiedQBPNetwork network )
		{
			network.Commit ( );
			Network = network;
		}

		public void Perceive ( SensoryInformation si )
		{
			Network.Compute ( si );
		}

		// Boltzmann selection over the outputs of the last perception.
		public ExternalActionChunk GetChosenExternalAction ( SensoryInformation si )
		{
			double[] q = Network.Output.Activations;
			double[] weight = new double [q.Length];
			double max = double.MinValue, sum = 0;

			foreach ( double value in q )
				max = Math.Max ( max, value );

			for ( int k = 0; k < q.Length; k++ )
			{
				weight [k] = Math.Exp ( ( q [k] - max ) / ACS.Parameters.SELECTION_TEMPERATURE );
				sum += weight [k];
			}

			double pick = random.NextDouble ( ) * sum;
			int chosenIndex = 0;

			while ( chosenIndex < q.Length - 1 && ( pick -= weight [chosenIndex] ) >= 0 )
				chosenIndex++;

			chosen = Network.Output.Nodes [chosenIndex];
			return chosen;
		}

		// A dead agent learns no more.
		public void ReceiveFeedback ( SensoryInformation si, double feedback )
		{
			if ( !dead )
				Network.Learn ( si, chosen, feedback );
		}

		public IEnumerable<ICommitable> GetInternals ( InternalContainers container )
		{
			return actionRules;
		}

		public void Die ( )
		{
			dead = true;
		}
	}
}
