/*
 * Wraps a Clarion agent that learns, through feedback, how to act on an eight-cell environment.
 * Each cell reports empty, dirt, fire, wall or another code. The constructor builds the input
 * pairs and 24 action chunks once, then SetupAgent wires them into a SimplifiedQBPNetwork.
 * ResetAgent kills the agent and repeats that setup on a fresh one. Train converts an 8-entry
 * sensor array with PreProcessing, lets the agent choose, grades the choice against one scanned
 * cell and sends 1.0 or 0.0 as feedback. NewCognitiveCicle perceives and chooses without feedback,
 * and SaveAgent and LoadAgent persist the agent.
 */
using Gtk;

using Clarion;
using Clarion.Framework;
using Clarion.Framework.Core;
using Clarion.Plugins;
using System;
using System.IO;

namespace LANRATEC
{
	public class Agente
	{
		//declarações iniciais
		private const int numElementos = 4;
		// Save writes the agent to this file in the working directory, and Open reads it back.
		private const string agentFile = "Andy.agent";

		/// <summary>
		/// Replaced by ResetAgent and LoadAgent, so every member reaches whichever agent was set
		/// last through this field.
		/// </summary>
		private Agent Andy;

		/// <summary>
		/// Indexed [element, cell]: entry [j, i] is dimension "Cell"+i with value j. Row j matches
		/// Elements value j, and each cell gets four pairs, 32 in all.
		/// </summary>
		DimensionValuePair[,] dvMatrix;

		/// <summary>
		/// Each array is indexed by cell number; entry i is labelled moveTo_i, pourWater_i or
		/// clean_i, the strings Train compares the chosen label against.
		/// </summary>
		private ExternalActionChunk[] moveTo;
		private ExternalActionChunk[] pourWater;
		private ExternalActionChunk[] clean;

		/// <summary>
		/// chosen and si hold the latest cycle's choice and input. Train reuses si when it sends
		/// feedback, so the feedback refers to the same state that was perceived.
		/// </summary>
		private ExternalActionChunk chosen;
		private SensoryInformation si;
		
		public int NumberTrials;
		/// <summary>
		/// Incremented by Train for each answer graded correct and zeroed in SetupAgent, so
		/// ResetAgent also clears it.
		/// </summary>
		public int CorrectCounter = 0;

		/// <summary>
		/// posi, val, aux and action are scratch values rewritten on every Train call. posi and val
		/// describe the single cell the grading is based on.
		/// </summary>
		int posi = 0;
		int val = 0;
		string aux = "";
		string action = "";

		/// <summary>
		/// The underlying values 0–3 serve both as sensor codes and as the first index of dvMatrix,
		/// so their order must stay in step with PreProcessing and Train.
		/// </summary>
		private enum Elements { Empty, Dirt, Fire, Wall };

		public Agente ( )
		{
			// Four rows, one per element, by eight columns, one per cell.
			dvMatrix = new DimensionValuePair [numElementos, 8];
			moveTo = new ExternalActionChunk [8];
			pourWater = new ExternalActionChunk [8];
			clean = new ExternalActionChunk [8];

			string cell = "";

			for ( int i = 0; i < 8; i++ )
			{
				for ( int j = 0; j < numElementos; j++ )
				{
					cell = "Cell" + i.ToString ( );

					// Example: i = 3, j = 2 gives the pair (Cell3, 2), which PreProcessing
					// activates when cell 3 reports Fire.
					dvMatrix [j, i] = World.NewDimensionValuePair<string, int> ( cell, j );
				}
			}

			cell = "";

			for ( int i = 0; i < 8; i++ )
			{
				cell = "moveTo_" + i.ToString ( );
				moveTo[i] = World.NewExternalActionChunk ( cell );

				cell = "pourWater_" + i.ToString ( );
				pourWater [i] = World.NewExternalActionChunk ( cell );

				cell = "clean_" + i.ToString ( );
				clean [i] = World.NewExternalActionChunk ( cell );

			}

			// The agent is created only after all pairs and chunks exist, because SetupAgent
			// registers them in its network.
			Andy = World.NewAgent ( "Andy" );

			SetupAgent ( );
		}

		/*
		 * Responsável por configurer o agente com os sensores e efetuadores
		 * necessários à tarefa do problema proposto
		 * */
		private void SetupAgent ( )
		{
			//configurando o agente com os parametros e conceitos necessarios
			var ds = AgentInitializer.InitializeImplicitDecisionNetwork<SimplifiedQBPNetwork> ( Andy, SimplifiedQBPNetwork.Factory );

			// Registers all 32 cell/element pairs as network inputs, each pair once.
			for ( int i = 0; i < 8; i++ )
			{
				for ( int j = 0; j < numElementos; j++ )
				{
					ds.Input.Add ( dvMatrix [j, i], 0 );
				}
			}


			// Outputs are added as moveTo 0–7, then pourWater 0–7, then clean 0–7, giving 24
			// actions.
			for ( int i = 0; i < 8; i++ )
				ds.Output.Add ( moveTo [i], 0 );

			for ( int i = 0; i < 8; i++ )
				ds.Output.Add ( pourWater [i], 0 );

			for ( int i = 0; i < 8; i++ )
				ds.Output.Add ( clean [i], 0 );


			/*****************************************************
			 * PARAMETROS 
			 *****************************************************/

			ds.Parameters.LEARNING_RATE = 2.0;
			ds.Parameters.MOMENTUM = 0.01;

			/********************************************************/


			Andy.Commit ( ds );

			//----- ACS -----

			Andy.ACS.Parameters.PERFORM_LANRATEC_REFINEMENT = false;
			// A temperature this low makes the choice lean strongly toward the highest-valued
			// action.
			Andy.ACS.Parameters.SELECTION_TEMPERATURE = 0.01;

			Console.WriteLine ( "Running the training" );

			//inicia as variaveis
			posi = 0;
			// Setting the Train scratch state here means ResetAgent also restores these start
			// values.
			val = ( int ) Elements.Empty;
			aux = "";
			action = "";
			CorrectCounter = 0;

		}

		/*
		 * Realiza o pré-processamento das informações dos sensores conforme a tarefa aqui definida
		 * */
		private SensoryInformation PreProcessing (int[] sensor_input)
		{
			SensoryInformation s;

			s = World.NewSensoryInformation ( Andy, World.SensoryInformationIncrementOptions.Overwriting );

			// Reads exactly entries 0–7, so a shorter array throws. A code of 0–3 gives
			// MAX_ACTIVATION to that element's pair for the cell and MIN_ACTIVATION to the other
			// three. Example: code 1 in cell 2 raises only dvMatrix[1, 2].
			for ( int i = 0; i < 8; i++ )
			{
				switch ( sensor_input [i] )
				{
				case ( int ) Elements.Empty:

					s.Add ( dvMatrix [0, i], Andy.Parameters.MAX_ACTIVATION );
					s.Add ( dvMatrix [1, i], Andy.Parameters.MIN_ACTIVATION );
					s.Add ( dvMatrix [2, i], Andy.Parameters.MIN_ACTIVATION );
					s.Add ( dvMatrix [3, i], Andy.Parameters.MIN_ACTIVATION );

					break;
				case ( int ) Elements.Dirt:

					s.Add ( dvMatrix [0, i], Andy.Parameters.MIN_ACTIVATION );
					s.Add ( dvMatrix [1, i], Andy.Parameters.MAX_ACTIVATION );
					s.Add ( dvMatrix [2, i], Andy.Parameters.MIN_ACTIVATION );
					s.Add ( dvMatrix [3, i], Andy.Parameters.MIN_ACTIVATION );

					break;
				case ( int ) Elements.Fire:

					s.Add ( dvMatrix [0, i], Andy.Parameters.MIN_ACTIVATION );
					s.Add ( dvMatrix [1, i], Andy.Parameters.MIN_ACTIVATION );
					s.Add ( dvMatrix [2, i], Andy.Parameters.MAX_ACTIVATION );
					s.Add ( dvMatrix [3, i], Andy.Parameters.MIN_ACTIVATION );

					break;
				case ( int ) Elements.Wall:

					s.Add ( dvMatrix [0, i], Andy.Parameters.MIN_ACTIVATION );
					s.Add ( dvMatrix [1, i], Andy.Parameters.MIN_ACTIVATION );
					s.Add ( dvMatrix [2, i], Andy.Parameters.MIN_ACTIVATION );
					s.Add ( dvMatrix [3, i], Andy.Parameters.MAX_ACTIVATION );

					break;
				// Codes 4–7 set all four pairs of the cell to MIN_ACTIVATION. Any other code falls
				// to default and adds nothing for that cell.
				case 4:
				case 5:
				case 6:
				case 7:

					s.Add ( dvMatrix [0, i], Andy.Parameters.MIN_ACTIVATION );
					s.Add ( dvMatrix [1, i], Andy.Parameters.MIN_ACTIVATION );
					s.Add ( dvMatrix [2, i], Andy.Parameters.MIN_ACTIVATION );
					s.Add ( dvMatrix [3, i], Andy.Parameters.MIN_ACTIVATION );

					break;

				default:
					break;
				}
			}
			return s;
		}

		/// <summary>
		/// Kills the current agent and builds a new one over the same pairs and chunks, so the new
		/// agent starts untrained and CorrectCounter returns to 0.
		/// </summary>
		public void ResetAgent ( )
		{

			Andy.Die ( );

			Console.WriteLine ( "\nAndy is Dead" );

			Andy = World.NewAgent ( "Andy" );
			
			SetupAgent ( );
		}

		public void EndAgent ( )
		{
			// Unlike ResetAgent, no replacement agent is created.
			Andy.Die ( );

			Console.WriteLine ( "\nAndy is Dead" );
		}

		public string Train(int[] sensor_input)
		{
			string toTextView = "";

			// If every cell is empty, val stays Empty and posi stays 1, so the expected-answer
			// text reads moveTo_1.
			val = (int) Elements.Empty;
			posi = 1;

			//verifica se ha algo nas salas
			for(int i = 0; i < 8; i++)
			{
				// Later occupied cells overwrite earlier ones, so only the highest-numbered
				// non-empty cell is graded. Example: dirt in cell 2 and fire in cell 5 give val
				// Fire and posi 5.
				if (sensor_input[i] != (int) Elements.Empty)
				{
					val = sensor_input[i];
					posi = i;
				}

			}


			//pre-processa o input	
			si = PreProcessing(sensor_input);

			//Andy percebe o ambiente
			Andy.Perceive(si);

			//Andy define qual ação será tomada apartir dos inputs
			chosen = Andy.GetChosenExternalAction(si);

			//Salva o que foi respondido
			action = chosen.LabelAsIComparable.ToString();


			//responde se a resposta de Andy está correta ou não
			switch(val)
			{
			// Codes 4–7 match no case below, so such a call sends no feedback and returns an empty
			// string. With every cell empty, any moveTo action counts as correct; aux only labels
			// the output text.
			case (int) Elements.Empty:

				aux = "moveTo_" + posi.ToString();

				if ( action.Contains ( "moveTo" ) )
				{
					toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was correct !!";

					CorrectCounter++;

					/**************************************************************
					 * Feedback positivo para resposta correta
					 *************************************************************/

					Andy.ReceiveFeedback ( si, 1.0 );

					/*******************************************************************/
				}
				else
				{
					toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was incorrect !!";

					/**************************************************************
					 * Feedback negativo para resposta incorreta
					 *************************************************************/

					Andy.ReceiveFeedback ( si, 0.0 );

					/*******************************************************************/

				}
				break;

			// Dirt and fire need the exact action for the graded cell. Example: dirt at posi 2
			// accepts only clean_2; clean_3 or pourWater_2 gets 0.0.
			case (int) Elements.Dirt:

				aux = "clean_" + posi.ToString();

				if ( action.Equals(aux) )
				{

					toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was correct !!";

					CorrectCounter++;

					/**************************************************************
					 * Feedback positivo para resposta correta
					 *************************************************************/

					Andy.ReceiveFeedback ( si, 1.0 );

					/*******************************************************************/

				}
				else
				{

					toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was incorrect !!";

					/**************************************************************
					 * Feedback negativo para resposta incorreta
					 *************************************************************/

					Andy.ReceiveFeedback ( si, 0.0 );

					/*******************************************************************/
				}
				break;

			case (int) Elements.Fire:

				aux = "pourWater_" + posi.ToString();

				if ( action.Equals(aux) )
				{
					toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was correct !!";

					CorrectCounter++;

					/**************************************************************
					 * Feedback positivo para resposta correta
					 *************************************************************/

					Andy.ReceiveFeedback ( si, 1.0 );

					/*******************************************************************/
				}
				else
				{
					toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was incorrect !!";

					/**************************************************************
					 * Feedback negativo para resposta incorreta
					 *************************************************************/

					Andy.ReceiveFeedback ( si, 0.0 );

					/*******************************************************************/
				}

				break;
			// Only a move can be right for a wall. A move is wrong when it targets a cell listed
			// for the wall's group and right otherwise. The groups 0–2, 3–4, 5–6 and 7 cover every
			// posi, so exactly one feedback is sent.
			case (int) Elements.Wall:

				aux = "Wall_" + posi.ToString();

				if ( action.Contains ( "moveTo" ) )
				{
					if ( posi == 0 || posi == 1 || posi == 2 )
					{
						if ( action.Equals ( "moveTo_0" ) || action.Equals ( "moveTo_1" ) || action.Equals ( "moveTo_2" ) )
						{
							toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was incorrect !!";

							/**************************************************************
					        * Feedback negativo caso o agente tente andar na parede
					        *************************************************************/

							Andy.ReceiveFeedback ( si, 0.0 );

							/*******************************************************************/
						}
						else
						{
							toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was correct !!";

							CorrectCounter++;

							/**************************************************************
					         * Feedback positivo caso o agente não tente andar na parede
					        *************************************************************/

							Andy.ReceiveFeedback ( si, 1.0 );

							/*******************************************************************/
						}

					}

					// Example: with a wall at posi 4, moveTo_3 is graded wrong; moveTo_5 is graded
					// right and CorrectCounter goes up.
					if ( posi == 3 || posi == 4 )
					{
						if ( action.Equals ( "moveTo_2" ) || action.Equals ( "moveTo_3" ) || action.Equals ( "moveTo_4" ) )
						{
							toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was incorrect !!";

							/**************************************************************
					        * Feedback negativo caso o agente tente andar na parede
					        *************************************************************/

							Andy.ReceiveFeedback ( si, 0.0 );

							/*******************************************************************/
						}
						else
						{
							toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was correct !!";
							CorrectCounter++;

							/**************************************************************
					         * Feedback positivo caso o agente não tente andar na parede
					        *************************************************************/

							Andy.ReceiveFeedback ( si, 1.0 );

							/*******************************************************************/

						}
					}

					if ( posi == 5 || posi == 6 )
					{
						if ( action.Equals ( "moveTo_4" ) || action.Equals ( "moveTo_5" ) || action.Equals ( "moveTo_6" ) )
						{
							toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was incorrect !!";

							/**************************************************************
					        * Feedback negativo caso o agente tente andar na parede
					        *************************************************************/

							Andy.ReceiveFeedback ( si, 0.0 );

							/*******************************************************************/
						}
						else
						{
							toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was correct !!";
							CorrectCounter++;

							/**************************************************************
					         * Feedback positivo caso o agente não tente andar na parede
					        *************************************************************/

							Andy.ReceiveFeedback ( si, 1.0 );

							/*******************************************************************/
						}
					}

					if ( posi == 7 )
					{
						// For cell 7 the rejected moves are moveTo_0, moveTo_6 and moveTo_7.
						if ( action.Equals ( "moveTo_0" ) || action.Equals ( "moveTo_7" ) || action.Equals ( "moveTo_6" ) )
						{
							toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was incorrect !!";

							/**************************************************************
					        * Feedback negativo caso o agente tente andar na parede
					        *************************************************************/

							Andy.ReceiveFeedback ( si, 0.0 );

							/*******************************************************************/
						}
						else
						{
							toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was correct !!";
							CorrectCounter++;


							/**************************************************************
					         * Feedback positivo caso o agente não tente andar na parede
					        *************************************************************/

							Andy.ReceiveFeedback ( si, 1.0 );

							/*******************************************************************/
						}
					}
				}
				else
				{
					// Any pourWater or clean answer to a wall is graded wrong.
					toTextView = "\nIn: " + aux + " Out: " + action + "\t\tAndy was incorrect !!";

					/**************************************************************
					 * Feedback negativo caso o agente não se mova
					 *************************************************************/

					Andy.ReceiveFeedback ( si, 0.0 );

					/*******************************************************************/
				}
				break;
			}

			// Returns one graded line that starts with a newline, or an empty string when no case
			// matched.
			return toTextView;
		}

		/// <summary>
		/// Lists the current agent's action rules, one per line, after a fixed header.
		/// </summary>
		public string GetTrainResults()
		{
			string toTextView = "";

			toTextView = "======================";
			toTextView += "\nReporting Results:";
			toTextView += "\n======================";
			toTextView += "\nAt the end of the task, Andy had learned the following rules:";

			foreach ( ICommitable ic in Andy.GetInternals ( Agent.InternalContainers.ACTION_RULES ) )
				toTextView += "\n" + ic;

			return toTextView;
		}
		
		/// <summary>
		/// Perceives and chooses exactly as Train does, but sends no feedback and leaves
		/// CorrectCounter unchanged.
		/// </summary>
		public string NewCognitiveCicle(int[] sensor_info)
		{

			//pre-processa o input
			si = PreProcessing ( sensor_info );

			//Andy percebe o ambiente
			Andy.Perceive ( si );

			//Andy define qual ação será tomada apartir dos inputs
			chosen = Andy.GetChosenExternalAction ( si );

			return chosen.LabelAsIComparable.ToString();
		}

		public void SaveAgent ()
		{
			// Serializes whichever agent the field currently holds.
			SerializationPlugin.Serialize ( Andy, agentFile );
		}

		public bool LoadAgent ()
		{
			// Returns false and keeps the current agent when no saved file exists. Otherwise the
			// loaded agent replaces it, and SetupAgent is not run again.
			if ( !File.Exists ( agentFile ) )
				return false;

			SerializationPlugin.DeserializeWorldObject ( agentFile, out Andy );

			return true;
		}


	}
}
