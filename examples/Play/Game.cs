// Registers the game's scenes by build index, as the build settings list them, and starts it.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Play
{
    public static class Game
    {
        /// <summary>Registers the scenes, points the game at its data folder and loads the menu.</summary>
        public static void Start(string persistentDataPath)
        {
            EngineHost.Reset();
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            EngineHost.RegisterScene(0, "Menu", MenuScene.Build);
            EngineHost.RegisterScene(1, "Practice", PracticeScene.Build);
            for (int stage = 0; stage < 5; stage++)
            {
                int index = stage;
                EngineHost.RegisterScene(2 + stage, ArenaScene.Names[stage], () => ArenaScene.Build(index));
            }
            EngineHost.RegisterScene(7, "Runner", RunnerScene.Build);
            SceneManager.LoadScene(0);
            EngineHost.Step();
        }
    }
}
