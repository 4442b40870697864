// Each test starts the game as the example does: a fresh temp data folder, the registered scenes
// and the menu loaded. The engine stand-in is global state, so tests run one at a time.
using System;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        protected readonly StringWriter Console = new StringWriter();
        protected readonly Commands Host;

        protected GameTest()
        {
            EngineHost.Out = TextWriter.Null;
            UnityEngine.Random.InitState(7);
            Game.Start(DataFolder);
            Host = new Commands(Console);
        }

        protected string DatabasePath { get { return Path.Combine(DataFolder, "dodgballArenaDB.db"); } }

        /// <summary>Runs example commands, one a line.</summary>
        protected void Run(params string[] lines)
        {
            foreach (string line in lines) Host.Execute(line);
        }

        protected static GameObject Find(string name) { return Commands.Find(name); }

        protected static T Camera<T>() where T : Component { return UnityEngine.Camera.main.GetComponent<T>(); }

        public virtual void Dispose()
        {
            Assert.Empty(EngineHost.Errors);
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }
    }
}
