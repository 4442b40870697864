// Each test starts the game as the example does: a fresh temp data folder, the registered scenes
// and the menu loaded. The engine stand-in is global state, so tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;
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

        /// <summary>Runs SQL on the player's database, its values passed as @v0, @v1...; the first row's values, space separated.</summary>
        protected string Db(string sql, params object[] values)
        {
            return (string)Query(sql, values, cmd =>
            {
                using (var r = cmd.ExecuteReader())
                    return r.Read() ? string.Join(" ", Enumerable.Range(0, r.FieldCount).Select(i => r.GetValue(i))) : "";
            });
        }

        /// <summary>The value of a column of the player's row.</summary>
        protected object Column(string column) { return Query("SELECT " + column + " FROM basic_info", new object[0], cmd => cmd.ExecuteScalar()); }

        /// <summary>Sets columns of the player's row ("a, b") to the values.</summary>
        protected void SetProfile(string columns, params object[] values)
        {
            Db("UPDATE basic_info SET " + string.Join(", ", columns.Split(", ").Select((c, i) => c + " = @v" + i)), values);
        }

        object Query(string sql, object[] values, Func<SqliteCommand, object> run)
        {
            using (var db = new SqliteConnection("URI=file:" + DatabasePath))
            {
                db.Open();
                SqliteCommand cmd = db.CreateCommand();
                cmd.CommandText = sql;
                for (int i = 0; i < values.Length; i++) cmd.Parameters.Add(new SqliteParameter("@v" + i, values[i]));
                return run(cmd);
            }
        }

        /// <summary>Runs example commands, one a line.</summary>
        protected void Run(params string[] lines)
        {
            foreach (string line in lines) Host.Execute(line);
        }

        protected static GameObject Find(string name) { return Commands.Find(name); }

        /// <summary>The name the example's commands know an object by ("name#2" for the second).</summary>
        protected static string Name(GameObject go)
        {
            int n = EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.name == go.name).ToList().IndexOf(go) + 1;
            return "\"" + go.name + (n > 1 ? "#" + n : "") + "\"";
        }

        /// <summary>A ball at the player's feet: the camera hands it over, the crouch clip puts it in the hand.</summary>
        protected void PlayerTakes(GameObject ball)
        {
            ball.transform.position = Find("Player").transform.position + new Vector3(0.2f, 0.1f, 0.3f);
            ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Run("wait 1.1");
        }

        /// <summary>Puts the object at a place, as a walk or a flight would bring it; the engine finds its contacts in the next frame.</summary>
        protected void Bring(GameObject mover, Vector3 to)
        {
            mover.transform.position = to;
            Run("wait 0.02");
        }

        /// <summary>A flying ball reaches the character, at the height thrown balls fly.</summary>
        protected void Hit(GameObject ball, GameObject character) { Bring(ball, character.transform.position + Vector3.up * 0.65f); }

        /// <summary>A forward swipe, the throw clip's release, and the ball reaching the target.</summary>
        protected void Throw(GameObject ball, GameObject target)
        {
            Run("swipe 960 200 960 350", "wait 0.42");
            Hit(ball, target);
        }

        /// <summary>The player takes the ball, throws it with a forward swipe and it flies into the target.</summary>
        protected void PlayerHits(GameObject ball, GameObject target)
        {
            PlayerTakes(ball);
            Throw(ball, target);
        }

        /// <summary>An agent meets a floor ball and the crouch clip puts it in the hand.</summary>
        protected void AgentTakes(GameObject agent, GameObject ball)
        {
            Bring(ball, agent.transform.position);
            Run("wait 1");
        }

        /// <summary>The agent meets the ball, the crouch clip puts it in the hand, it throws at the target (as its attack plan
        /// does, unless the plan threw first) and the throw clip releases the ball.</summary>
        protected void AgentThrows(GameObject agent, GameObject ball, GameObject target)
        {
            AgentTakes(agent, ball);
            agent.GetComponent<Shoot>().shoot(ball, target);
            for (int i = 0; i < 50 && ball.transform.parent != null; i++) Run("wait 0.02");
        }

        protected static T Camera<T>() where T : Component { return UnityEngine.Camera.main.GetComponent<T>(); }

        public virtual void Dispose()
        {
            Assert.Empty(EngineHost.Errors);
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }
    }
}
