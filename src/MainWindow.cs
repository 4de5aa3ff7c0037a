using System;
using System.Drawing;
using Gtk;
using System.Timers;
using System.Threading;
using System.Linq;
using LANRATEC;

public partial class MainWindow: Gtk.Window
{	
	/// <summary>
	/// Grid size for the simulation world; ResetWorld walls off row and column 0 and worldWidth-1,
	/// so robots, dirt and fire only land on indices 1 to 13.
	/// </summary>
	const int worldWidth = 15;
	const int worldHeight = 15;
	/// <summary>
	/// Must equal the number of Elements values, because iconList is indexed by (int)Elements.
	/// </summary>
	const uint numElements = 5; //Represent the number of different objects
	/// <summary>
	/// Milliseconds between simulation ticks.
	/// </summary>
	const int timerInterval = 500;
	/// <summary>
	/// Number of training epochs; each epoch runs numTrials samples.
	/// </summary>
	const int numTimes = 20;
	
	private int numTrials = 100; 
	/// <summary>
	/// Delay in milliseconds after each training sample; 0 means no delay.
	/// </summary>
	private int velocidade = 0;
	
	private System.Timers.Timer timer;
	private TextBuffer buffer;
	private TextBuffer buffer2;
	
	private int val1 = 0;
	private int val2 = 0;
	private int val3 = 0;
	
	private int progress = 0;
	
	private Gdk.Pixbuf[] iconList;
	
	private Gtk.Image[,] worldImagesMatrix;
	private int[,] worldMatrix;
	
	private Gtk.Image[,] worldImagesMatrixTrain;
	private int[,] worldMatrixTrain;
	
	/// <summary>
	/// Holds the last drawn contents of worldMatrix, so DrawWorld only changes the images of cells
	/// that differ.
	/// </summary>
	private int[,] pastWorldMatrix;
	
	/// <summary>
	/// Eight neighbour readings, clockwise from the north-west, in the same order
	/// GetAbsolutePosition uses.
	/// </summary>
	private int[] sensorInfo;
	private Point agentPosi;
	private int numTicksDirt;
	private int numTicksFire;
	private int numTotalTicks;
	
	private bool isTrainning;
	
	private Random r;
	
	private Agente Andy;
	Thread trainThread;
			
	/// <summary>
	/// Ends the agent and stops a running training thread before quitting; otherwise that thread
	/// could keep updating widgets after the window is gone.
	/// </summary>
	protected void OnDeleteEvent (object sender, DeleteEventArgs a)
	{
		Andy.EndAgent();
		
		if (trainThread != null && trainThread.IsAlive)
		{
			trainThread.Abort();
		}
		
		Application.Quit ();
		a.RetVal = true;
	}

	public MainWindow():base (Gtk.WindowType.Toplevel)
	{
		Build ();
		StartWorld();
	}
	
	/// <summary>
	/// Builds both grids and their images, creates the timer, the training thread and the agent,
	/// and then draws the training view.
	/// </summary>
	private void StartWorld()
	{
		buffer = txtOut.Buffer;
		buffer2 = txtSimResult.Buffer;
		

		Gdk.Color color = new Gdk.Color(73,73,73);
		eventbox1.ModifyBg(StateType.Normal,color);
		eventbox2.ModifyBg(StateType.Normal,color);
		
		// Elements values are used directly as indexes into this array.
		iconList = new Gdk.Pixbuf[numElements];
		
		iconList[(int)Elements.Empty] = new Gdk.Pixbuf("Images/empty.jpg",30,30);
		iconList[(int)Elements.Dirt] = new Gdk.Pixbuf("Images/dirt.jpg",30,30);
		iconList[(int)Elements.Fire] = new Gdk.Pixbuf("Images/fire.jpg",30,30);
		iconList[(int)Elements.Wall] = new Gdk.Pixbuf("Images/wall.jpg",30,30);
		iconList[(int)Elements.Robot] = new Gdk.Pixbuf("Images/robot.jpg",30,30); 
				
		worldImagesMatrix = new Gtk.Image[worldWidth,worldHeight];
		worldMatrix = new int[worldWidth,worldHeight];
		
		worldImagesMatrixTrain = new Gtk.Image[3,3];
		worldMatrixTrain = new int[3,3];
		
		pastWorldMatrix = new int[worldWidth,worldHeight];	
		
		sensorInfo = new int[8];
		agentPosi = new Point(-1,-1);

		numTicksDirt = 0;
		numTicksFire = 0;
		numTotalTicks = 0;
		isTrainning = true;
		
		// Fills the 3x3 training grid. The table is attached as column i, row j, so the first
		// index of each matrix is X.
		for(uint i=0;i<3;++i)
		{
			for(uint j=0;j<3;++j)
			{
				worldMatrixTrain[i,j] = (int)Elements.Empty;
				worldImagesMatrixTrain[i,j] = new Gtk.Image();
				worldImagesMatrixTrain[i,j].Pixbuf = iconList[(int)Elements.Empty];
				table1.Attach(worldImagesMatrixTrain[i,j],i,i+1,j,j+1);
				
				worldImagesMatrixTrain[i,j].Show();				
			}
		}
		
		for(uint i=0;i<worldWidth;++i)
		{
			for(uint j=0;j<worldHeight;++j)
			{
				worldMatrix[i,j] = (int)Elements.Empty;
				pastWorldMatrix[i,j] = (int)Elements.Empty;
				worldImagesMatrix[i,j] = new Gtk.Image();
				worldImagesMatrix[i,j].Pixbuf = iconList[(int)Elements.Empty];
				table2.Attach(worldImagesMatrix[i,j],i,i+1,j,j+1);
				worldImagesMatrix[i,j].Show();
			}
		}
		
		// System.Timers.Timer raises Elapsed on a thread-pool thread, so all widget updates from
		// Simulate go through Application.Invoke.
		timer = new System.Timers.Timer(timerInterval);
		
		timer.Elapsed += OnTimerTick;
		timer.Stop();	
		
		// Seeded with the current millisecond (0 to 999), so at most 1000 different worlds can
		// come from a fresh start.
		r = new Random(DateTime.Now.Millisecond);
		
		ResetWorld();
		
		// Each Start makes a thread of its own; this one lets Stop and closing find a thread before any Start.
		trainThread = new Thread(new ThreadStart(Train));
		
		Andy = new Agente();
		
		txtOut.Buffer.Clear();
		buffer.Text = "Andy está pronto para ser treinado";
	}
	
	/// <summary>
	/// Clears the simulation grid and rebuilds the world for the current mode. It also resets the
	/// dirt and fire tick counters.
	/// </summary>
	private void ResetWorld()
	{
		numTicksDirt    = 0;
		numTicksFire    = 0;
		numTotalTicks   = 0;
		
		for(int i=0;i<worldWidth;++i)
		{
			for(int j=0;j<worldHeight;++j)
			{
				worldMatrix[i,j] = (int)Elements.Empty;
			}
		}
		
		// Simulation mode uses a walled border, two inner wall segments, three fires, three dirt
		// cells and one robot on random empty inner cells.
		if(!isTrainning)
		{			
			for(int i = 0;i<worldWidth;++i)
			{
				worldMatrix[0,i] = (int)Elements.Wall;
				worldMatrix[worldWidth-1,i] = (int)Elements.Wall;
				worldMatrix[i,0] = (int)Elements.Wall;
				worldMatrix[i,worldHeight-1] = (int)Elements.Wall;
			}
			
			worldMatrix[9,4] = (int)Elements.Wall;
			worldMatrix[9,5] = (int)Elements.Wall;
			worldMatrix[9,6] = (int)Elements.Wall;
			worldMatrix[9,7] = (int)Elements.Wall;
			worldMatrix[9,8] = (int)Elements.Wall;
			worldMatrix[9,9] = (int)Elements.Wall;
			
			worldMatrix[4,5] = (int)Elements.Wall;
			worldMatrix[5,5] = (int)Elements.Wall;
			
			int px = 0;
			int py = 0;
			
			//Fire
			for(int i=0;i<3;++i)
			{
				do
				{
					// Random.Next has an exclusive upper bound, so these values fall in 1 to 13
					// and never land on the border wall.
					px = r.Next(1,worldWidth-1);
					py = r.Next(1,worldHeight-1);
				}while(worldMatrix[px,py] != (int)Elements.Empty);
				
				worldMatrix[px,py] = (int)Elements.Fire;
				
				//Dirt
				do
				{
					px = r.Next(1,worldWidth-1);
					py = r.Next(1,worldHeight-1);
				}while(worldMatrix[px,py] != (int)Elements.Empty);
				
				worldMatrix[px,py] = (int)Elements.Dirt;
			}
			
			
			px = 0;
			py = 0;
			
			//Robot
			do
			{
				px = r.Next(1,worldWidth-1);
				py = r.Next(1,worldHeight-1);
			}while(worldMatrix[px,py] != (int)Elements.Empty);
			
			agentPosi.X = px;
			agentPosi.Y = py;
			
			worldMatrix[agentPosi.X,agentPosi.Y] = (int)Elements.Robot;
		}
		else
		{
			// In training mode the robot always stays in the centre of the 3x3 grid.
			agentPosi.X = 1;
			agentPosi.Y = 1;
			
			worldMatrixTrain[agentPosi.X,agentPosi.Y] = (int)Elements.Robot;		
		}	
		
		DrawWorld();
	}
	
	/// <summary>
	/// Runs on the GTK thread through Application.Invoke, because it can be called from the timer
	/// thread or the training thread.
	/// </summary>
	private void DrawWorld()
	{
		Application.Invoke (delegate {
			if(!isTrainning)
			{
				for(int i=0;i<worldWidth;++i)
				{
					for(int j=0;j<worldHeight;++j)
					{	
						// Only changed cells are redrawn. This works because every image starts
						// Empty and pastWorldMatrix starts at 0.
						if(pastWorldMatrix[i,j] != worldMatrix[i,j])
						{
							switch (worldMatrix[i,j]) 
							{
							case (int)Elements.Empty:
								worldImagesMatrix[i,j].Pixbuf = iconList[(int)Elements.Empty];
								break;
							case (int)Elements.Dirt:
								worldImagesMatrix[i,j].Pixbuf = iconList[(int)Elements.Dirt];
								break;
							case (int)Elements.Fire:
								worldImagesMatrix[i,j].Pixbuf = iconList[(int)Elements.Fire];
								break;
							case (int)Elements.Wall:
								worldImagesMatrix[i,j].Pixbuf = iconList[(int)Elements.Wall];
								break;
							case (int)Elements.Robot:
								worldImagesMatrix[i,j].Pixbuf = iconList[(int)Elements.Robot];
								break;
							default:
								break;
							}					
						}
					}
				}
				
				for(int i=0;i<worldWidth;++i)
				{
					for(int j=0;j<worldHeight;++j)
					{	
						pastWorldMatrix[i,j] = worldMatrix[i,j];						
					}
				}
			}
			else
			{
				// The training grid has only nine cells, so it is redrawn in full every time.
				for(int i=0;i<3;++i)
				{
					for(int j=0;j<3;++j)
					{
						switch (worldMatrixTrain[i,j]) 
						{
						case (int)Elements.Empty:
							worldImagesMatrixTrain[i,j].Pixbuf = iconList[(int)Elements.Empty];
							break;
						case (int)Elements.Dirt:
							worldImagesMatrixTrain[i,j].Pixbuf = iconList[(int)Elements.Dirt];
							break;
						case (int)Elements.Fire:
							worldImagesMatrixTrain[i,j].Pixbuf = iconList[(int)Elements.Fire];
							break;
						case (int)Elements.Wall:
							worldImagesMatrixTrain[i,j].Pixbuf = iconList[(int)Elements.Wall];
							break;
						case (int)Elements.Robot:
							worldImagesMatrixTrain[i,j].Pixbuf = iconList[(int)Elements.Robot];
							break;
						default:
							break;
						}	
					}
				}
			}		

		});
	}
	
	/// <summary>
	/// These values are also used as raw numbers (0 to 4) in the matrices and in sensorInfo.
	/// </summary>
	private enum Elements
	{
		Empty = 0, Dirt = 1, Fire = 2, Wall = 3, Robot = 4
	};

	/// <summary>
	/// Turns a sensor index (0 to 7, clockwise from north-west) into grid coordinates. Y grows
	/// southward. For example, index 3 at (5,5) gives (6,5). Any other index leaves the result at
	/// (0,0).
	/// </summary>
	private Point GetAbsolutePosition(int relative_position, Point current_point)
	{
		Point absPoint = new Point();
		
		//translate to absolute coordinate system
		switch (relative_position) 
		{
		case 0: //noroeste
			absPoint.X = current_point.X-1;
			absPoint.Y = current_point.Y-1;
			break;
		case 1: //norte
			absPoint.X = current_point.X;
			absPoint.Y = current_point.Y-1;
			break;
		case 2://nordeste
			absPoint.X = current_point.X+1;
			absPoint.Y = current_point.Y-1;
			break;
		case 3://este
			absPoint.X = current_point.X+1;
			absPoint.Y = current_point.Y;
			break;
		case 4://sudeste
			absPoint.X = current_point.X+1;
			absPoint.Y = current_point.Y+1;
			break;
		case 5://sur
			absPoint.X = current_point.X;
			absPoint.Y = current_point.Y+1;
			break;
		case 6://suhoeste
			absPoint.X = current_point.X-1;
			absPoint.Y = current_point.Y+1;
			break;
		case 7://oeste
			absPoint.X = current_point.X-1;
			absPoint.Y = current_point.Y;
			break;
		}
		
		return absPoint;
	}
	
	/// <summary>
	/// Leaves the grid unchanged if dest is on the border, outside it, or not empty.
	/// </summary>
	private void MoveElement(Point origin, Point dest)
	{
		//if the dest coordinate is a valid world point and this
		//point isn't occupied by any other element then move it
		if( ( dest.X > 0) && 
		   (dest.X < (worldWidth - 1)) &&
		   (dest.Y > 0) &&
		   (dest.Y < (worldHeight - 1)) && 
		   worldMatrix[dest.X,dest.Y] == (int)Elements.Empty )
		{
			int e = worldMatrix[origin.X,origin.Y];
			
			worldMatrix[origin.X,origin.Y] = (int)Elements.Empty;
			worldMatrix[dest.X,dest.Y] = e;			
		}
	}
	
	 
	/// <summary>
	/// Fills sensorInfo from the cells around agentPosi. In simulation mode only one reading is
	/// kept.
	/// </summary>
	private void GetSensorInformation()
	{
		if(isTrainning == true)
		{
			//Vamos fixar o agente na posicão 1,1 (Trainning mode)
			agentPosi.X = 1;
			agentPosi.Y = 1;
			
			sensorInfo[0] = worldMatrixTrain[agentPosi.X-1,agentPosi.Y-1]; //NorthWest
			sensorInfo[1] = worldMatrixTrain[agentPosi.X,agentPosi.Y-1]; //North
			sensorInfo[2] = worldMatrixTrain[agentPosi.X+1,agentPosi.Y-1]; //NorthEast
			sensorInfo[3] = worldMatrixTrain[agentPosi.X+1,agentPosi.Y]; //East
			sensorInfo[4] = worldMatrixTrain[agentPosi.X+1,agentPosi.Y+1];//SouthEast
			sensorInfo[5] = worldMatrixTrain[agentPosi.X,agentPosi.Y+1];//South
			sensorInfo[6] = worldMatrixTrain[agentPosi.X-1,agentPosi.Y+1];//SouthWest
			sensorInfo[7] = worldMatrixTrain[agentPosi.X-1,agentPosi.Y];//West
		}
		else
		{
			bool store = false;
			
			//get all sensor information
			sensorInfo[0] = worldMatrix[agentPosi.X-1,agentPosi.Y-1]; //NorthWest
			sensorInfo[1] = worldMatrix[agentPosi.X,agentPosi.Y-1]; //North
			sensorInfo[2] = worldMatrix[agentPosi.X+1,agentPosi.Y-1]; //NorthEast
			sensorInfo[3] = worldMatrix[agentPosi.X+1,agentPosi.Y]; //East
			sensorInfo[4] = worldMatrix[agentPosi.X+1,agentPosi.Y+1];//SouthEast
			sensorInfo[5] = worldMatrix[agentPosi.X,agentPosi.Y+1];//South
			sensorInfo[6] = worldMatrix[agentPosi.X-1,agentPosi.Y+1];//SouthWest
			sensorInfo[7] = worldMatrix[agentPosi.X-1,agentPosi.Y];//West
			
			//test if there is something very near
			//test if there is fire near
			for(int i=0;i<8;++i)
			{
				// Priority is fire, then dirt, then wall. Only the first match in index order is
				// kept, and the other seven readings are set to empty.
				if(sensorInfo[i] == (int)Elements.Fire)//see some fire
				{
					//remove all others
					for(int j=0;j<8;++j)
					{
						sensorInfo[j] = (int)Elements.Empty; //empty
					}
					
					//store this information
					sensorInfo[i] = (int)Elements.Fire;
					
					store = true;
					
					break;
				}
			}
			
			//if nothing has been found yet
			if(!store)
			{
				//test if there is dirt near
				for(int i=0;i<8;++i)
				{
					if(sensorInfo[i] == (int)Elements.Dirt)//see some dirt
					{
						//remove all others
						for(int j=0;j<8;++j)
						{
							sensorInfo[j] = (int)Elements.Empty; //empty
						}
						
						//store this information
						sensorInfo[i] = (int)Elements.Dirt;
						
						store = true;
						
						break;
					}
				}
				
				if(!store)
				{
					//test if there is an obstacle near
					for(int i=0;i<8;++i)
					{
						if(sensorInfo[i] == (int)Elements.Wall)//see some obstacle
						{
							//remove all others
							for(int j=0;j<8;++j)
							{
								sensorInfo[j] = (int)Elements.Empty; //empty
							}
							
							//store this information
							sensorInfo[i] = (int)Elements.Wall;
							
							store = true;
							
							break;
						}
					}
				}
			}
		}//else istrainning
	}
	
	
	//Evento de dar TICK quando em modo de simulacao
	private void OnTimerTick(object source, ElapsedEventArgs e)
	{
		Simulate ();
	}
	
	/// <summary>
	/// Runs on trainThread. Each sample puts one random value from 0 to 3 into a random empty cell
	/// next to the centre, then passes the eight readings to the agent.
	/// </summary>
	private void Train()
	{
		for(int i = 0; i < numTimes; i++) //Number of times
		{
			for(int j = 0; j < numTrials; j++) //Number of trials
			{
				// The label counts the samples run so far, so the last sample of each epoch shows 100%.
				progress = (int)(((double)(j+1)/numTrials)*100);
				string tick = "Tick # " + (j+1).ToString() + " ( " + progress.ToString() + " % )";
				
				Application.Invoke (delegate {
					lblNumTicksTrain.Text =  tick;
				});
				//Clear the trainning world
				for(uint k = 0; k < 3; k++)
				{
					for(uint l = 0; l < 3; l++)
					{
						worldMatrixTrain[val1,val2] = (int)Elements.Empty;
					}
				}
			
				//Andy position
				worldMatrixTrain[1,1] = (int)Elements.Robot;
				
				do
				{
					val1 = r.Next(0,3);
					val2 = r.Next(0,3);
				}while(worldMatrixTrain[val1,val2] != (int)Elements.Empty);	
				
				// The upper bound is exclusive, so Robot (4) is never placed; 0 leaves the cell
				// empty.
				val3 = r.Next(0,4); //4 represent number of elements
				
				worldMatrixTrain[val1,val2] = val3;
				
			
				GetSensorInformation(); //Get sensor information
			
				Andy.Train(sensorInfo);
			
				DrawWorld (); //Draw Trainning World
				
				if(velocidade > 0)
				{
					Thread.Sleep(velocidade);
				}
			}

			// For example, 90 correct out of 100 shows as 90%.
			string output = "Epoca " + (i+1) + "/" + numTimes + ", " + 
				"Andy obtive " + Andy.CorrectCounter + " corretas de um total de " + numTrials +
				" amostras (" + (int)Math.Round(((double)Andy.CorrectCounter/numTrials)*100) + "%)";
			
			// The counter is reset so that each epoch reports only its own results.
			Andy.CorrectCounter = 0;
			
			Application.Invoke (delegate {
				buffer.Text = output + "\n" + buffer.Text;
			});
		}
	}
	
	/// <summary>
	/// One simulation step: new dirt every 4 ticks, new fire every 8, then sense, act and draw.
	/// </summary>
	private void Simulate()
	{
		numTotalTicks++;
		numTicksDirt++;
		numTicksFire++;
		
		Application.Invoke (delegate {
			lblNumTicksSim.Text = "Tick # " + numTotalTicks.ToString();
		});
		
		//indicate when to put dirt onto the world; with no empty cell left it waits for one
		if(numTicksDirt >= 4 && worldMatrix.Cast<int>().Contains((int)Elements.Empty))
		{
			int px = 0;
			int py = 0;
			
			do
			{
				px = r.Next(1,worldWidth-1);
				py = r.Next(1,worldHeight-1);
			}while(worldMatrix[px,py] != (int)Elements.Empty);
			
			worldMatrix[px,py] = (int)Elements.Dirt;
			
			numTicksDirt = 0;
		}
		
		//indicate when to put fire onto the world; with no empty cell left it waits for one
		if(numTicksFire >= 8 && worldMatrix.Cast<int>().Contains((int)Elements.Empty))
		{
			int px = 0;
			int py = 0;
			
			do
			{
				px = r.Next(1,worldWidth-1);
				py = r.Next(1,worldHeight-1);
			}while(worldMatrix[px,py] != (int)Elements.Empty);
			
			worldMatrix[px,py] = (int)Elements.Fire;
			
			numTicksFire = 0;
		}
		
		//update sensor
		GetSensorInformation();
		
		//get the next action
		string result = Andy.NewCognitiveCicle(sensorInfo);
		
		//Processa a nova ação
		ExecuteAction(result);
		
		DrawWorld();
	}
	
	/// <summary>
	/// The action name chooses the operation. Its last character must be a digit from 0 to 7, used
	/// as the direction; any other character makes int.Parse throw.
	/// </summary>
	private void ExecuteAction(string action)
	{
		int actionType = 0;
		int actionPosition = 1;
		
		if(action.Contains("moveTo_"))
			actionType = 0;
		else if(action.Contains("clean_"))
			actionType = 1;
		else if(action.Contains("pourWater_"))
			actionType = 2;
		
		string entradas = "";

		for(int i=0;i<8;++i)
		{
			entradas += sensorInfo[i] + ",";			
		}

		entradas = "Entrada: " + entradas + "\n";
		
		// Only one digit is read, so directions above 9 cannot be expressed.
		char c = action[(action.Length-1)];
		
		actionPosition = int.Parse(c.ToString());
		
		//move operator
		switch (actionType) 
		{
		case 0:
			Point tmp = GetAbsolutePosition(actionPosition,agentPosi);
			
			// A move is counted as correct only when the target cell is empty; otherwise the robot
			// stays where it is.
			if(worldMatrix[tmp.X,tmp.Y] == (int)Elements.Empty)
			{
				entradas = entradas + "Andy was correct (Move To " + actionPosition.ToString() + " )\n \n";
				
				MoveElement(agentPosi,tmp);
				agentPosi = tmp;
			}
			else
			{
				entradas = entradas + "Andy was wrong (Move To " + actionPosition.ToString() + " )\n \n";
			}
			
			break;
		
		case 1: //clean
			
			tmp = GetAbsolutePosition(actionPosition,agentPosi);
			
			if(worldMatrix[tmp.X,tmp.Y] == (int)Elements.Dirt)
			{
				entradas = entradas + "Andy was correct (Clean on " + actionPosition.ToString() + " )\n \n";
				
				// The target is emptied first, so MoveElement accepts it and the robot moves into
				// the cleaned cell.
				worldMatrix[tmp.X,tmp.Y] = (int)Elements.Empty;
				MoveElement(agentPosi,tmp); //move
				agentPosi = tmp;
			}
			else
			{
				entradas = entradas + "Andy was wrong (Clean on " + actionPosition.ToString() + " )\n \n";
			}
			
			break;
		
		case 2: //pour
			
			tmp = GetAbsolutePosition(actionPosition,agentPosi);
			
			if(worldMatrix[tmp.X,tmp.Y] == (int)Elements.Fire)
			{
				entradas = entradas + "Andy was correct (Pour Water on " + actionPosition.ToString() + " )\n \n";
				
				worldMatrix[tmp.X,tmp.Y] = (int)Elements.Empty;
				MoveElement(agentPosi,tmp);
				agentPosi = tmp;
			}
			else
			{
				entradas = entradas + "Andy was wrong (Pour Water on " + actionPosition.ToString() + " )\n \n";
			}
			
			break;
		}
		
		Application.Invoke (delegate {
			buffer2.Text = entradas + buffer2.Text;
		});
	}
	
    /// <summary>
    /// Stops the simulation timer before changing mode, so a tick does not run on a world that is
    /// being rebuilt.
    /// </summary>
    protected void OnNotebook1SwitchPage (object o, SwitchPageArgs args)
	{
        timer.Stop();

		if(notebook1.CurrentPage == 0)
		{
			table2.Hide();
			table1.Show();
			isTrainning = true;
		}
		else
		{
			table1.Hide();
			table2.Show();
			isTrainning = false;
		}
		
		ResetWorld();
    }

	/// <summary>
	/// Throws if the trial count text is not an integer. Does nothing while a training runs.
	/// </summary>
	protected void OnBtnStartTrainClicked (object sender, EventArgs e)
	{
		if(trainThread.IsAlive)
			return;
		
		txtNumTrials.IsEditable = false;
		
		numTrials = int.Parse(txtNumTrials.Text);
		
		Andy.NumberTrials = numTrials;
		
		isTrainning = true;

		buffer.Text = "Trainning Andy...";

		// Stop and closing abort this thread. The abort ends here: one left unhandled can crash Mono as
		// the thread exits (seen on Arm).
		trainThread = new Thread(delegate() {
			try { Train(); } catch(ThreadAbortException) { Thread.ResetAbort(); }
		});
		trainThread.Start();
	}
	
	protected void OnBtnStopTrainClicked (object sender, EventArgs e)
	{
		txtNumTrials.IsEditable = true;
		
		if(trainThread.IsAlive)
		{
			trainThread.Abort();
		}
		
		btnStartTrain.Hide();
	}
	
	/// <summary>
	/// Ticks use the world built when the simulation tab was selected. Does nothing while a training
	/// runs, since both would move the robot and use the agent.
	/// </summary>
	protected void OnBtnStartSimClicked (object sender, EventArgs e)
	{
		if(trainThread.IsAlive)
			return;
		
		isTrainning = false;
		
		timer.Start();
	}
	
	protected void OnBtnStopSimClicked (object sender, EventArgs e)
	{
		timer.Stop();
	}
	
	protected void OnButton1Clicked (object sender, EventArgs e)
	{
		txtOut.Buffer.Clear();
		buffer.Text = Andy.GetTrainResults();
	}
	
	protected void OnBtnSaveClicked (object sender, EventArgs e)
	{
		Andy.SaveAgent();
	}
	
	protected void OnBtnOpenClicked (object sender, EventArgs e)
	{
		Andy.LoadAgent();
	}
}
