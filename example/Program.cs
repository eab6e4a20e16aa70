using Example;

// The start: builds the scene, then reads one command a line from standard input.
string SaveFolder = (args.Length > 0) ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "flying-police-car");
Directory.CreateDirectory(SaveFolder);
var Game = new Commands(SaveFolder);
Console.Write(Game.Run("show"));
string Line;
while (!Game.Quit && (Line = Console.ReadLine()) != null)
	Console.Write(Game.Run(Line));
