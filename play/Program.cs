// Starts the game: Main_Menu first, then one command a line from standard input (see README).
Host.Start();
Host.Run(System.Console.In, System.Console.Out);
