using System;
using System.IO;
using System.Linq;
using App;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Starts the console player on a world of tests/data, as the README's start command does.</summary>
	public abstract class PlayerTest : IDisposable
	{
		protected readonly string SavesFolder = Path.Combine(Path.GetTempPath(), "saves-" + Guid.NewGuid().ToString("N"));
		protected Player Player;

		protected Player Start(string world)
		{
			Player = new Player(Path.Combine(AppContext.BaseDirectory, "data", world), SavesFolder);
			return Player;
		}

		/// <summary>Writes a save of the saves folder with these meta entries (null: a damaged file), last written minutes ago.</summary>
		protected void WriteSave(string id, string meta, int minutesAgo = 0)
		{
			Directory.CreateDirectory(SavesFolder);
			string path = Path.Combine(SavesFolder, id + ".json");
			File.WriteAllText(path, meta == null ? "{ \"Meta\": " : "{ \"Meta\": { " + meta + " }, \"Objects\": [] }");
			File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(-minutesAgo));
		}

		/// <summary>Runs the commands and returns all they printed.</summary>
		protected string Run(params string[] commands) => string.Concat(commands.Select(Player.Execute));

		public void Dispose()
		{
			if (Directory.Exists(SavesFolder)) Directory.Delete(SavesFolder, true);
		}
	}
}
