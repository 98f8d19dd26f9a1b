// The start: dotnet run --project app -- [WORLD.json] [--saves DIR], then one command a line.
using System;
using System.IO;

namespace App
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string world = "data/world.json";
			string saves = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--saves" && i + 1 < args.Length) saves = args[++i];
				else world = args[i];
			}
			if (!File.Exists(world))
			{
				Console.Error.WriteLine($"error: no world file '{world}'");
				return 1;
			}
			var player = new Player(world, saves);
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				Console.Write(player.Execute(line));
			}
			return 0;
		}
	}
}
