// Registers the game's scenes by build index, as the build settings list them, sets the layer
// collision settings, and starts it.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Play
{
    public static class Game
    {
        /// <summary>The layer of the court's middle line; characters are on layer 8, as the scripts put the agents.</summary>
        public const int MiddleLineLayer = 9;

        /// <summary>Registers the scenes and the layer settings, points the game at its data folder and loads the menu.</summary>
        public static void Start(string persistentDataPath)
        {
            EngineHost.Reset();
            Physics.IgnoreLayerCollision(0, MiddleLineLayer); // the layer collision settings: the balls (Default layer) pass the middle line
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
