// Each test starts the game as the example does: a fresh temp data folder, the registered scenes
// and the menu loaded. The engine stand-in is global state, so tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
            FreshStatics();
            UnityEngine.Random.InitState(7);
            Game.Start(DataFolder);
            Host = new Commands(Console);
        }

        static System.Collections.Generic.Dictionary<FieldInfo, object> initialStatics;

        /// <summary>As in a new process: the game's static fields back to the values they started with.</summary>
        static void FreshStatics()
        {
            if (initialStatics == null)
                initialStatics = typeof(MenuScript).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                    .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
            foreach (var field in initialStatics) field.Key.SetValue(null, field.Value);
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
