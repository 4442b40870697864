// Scene 7, the endless runner: the camera with infiniteModeCamera and its menus and HUD, the
// first three track stages with their WorldCreator triggers, arrows and sides, the solid back
// wall, the catch button, and the runner's prefabs (stages, star, box, life, snake, snowball, holes).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Play.Build;

namespace Play
{
    public static class RunnerScene
    {
        /// <summary>
        /// Stages are laid this far apart along z, so the three first stages start at z 0, 38.3 and
        /// 76.6.
        /// </summary>
        public const float StageLength = 38.3f;
        /// <summary>
        /// Every call to Stage builds these four together, because each stage's WorldCreator refers
        /// to all of them.
        /// </summary>
        static readonly string[] stageNames = { "houses1", "houses2", "desert1", "snow1" };
        /// <summary>
        /// Stages and pieces share this cache, keyed by name.
        /// </summary>
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        static readonly Dictionary<string, string> canvases = new Dictionary<string, string>
        {
            ["endMenu"] = "winOrLoseText winOrLoseText1 SwinOrLoseText SwinOrLoseText1 scoreOnEndMenuText scoreOnEndMenu1Text playAgainText " +
                "playAgainTextS mainMenuText mainMenuTextS playAgainBtnImg playAgainBtnIcon mainMenuBtnImg mainMenuBtnIcon",
            ["scoreMenu"] = "scoreText score1Text levelText level1Text star1Image star2Image star3Image",
            ["joystickCanvas"] = "joystickImg",
        };

        /// <summary>
        /// The HUD starts at time 40, 0 points and level 1. Each value also has a twin whose name
        /// contains "1".
        /// </summary>
        static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            ["timeText"] = "40", ["time1Text"] = "40", ["pointsText"] = "0", ["points1Text"] = "0", ["lvlCountText"] = "1", ["lvlCount1Text"] = "1",
            ["scoreOnEndMenuText"] = "0", ["scoreOnEndMenu1Text"] = "0", ["scoreText"] = "0", ["score1Text"] = "0",
            ["playAgainText"] = "Play again", ["playAgainTextS"] = "Jugar de nuevo", ["mainMenuText"] = "Main menu", ["mainMenuTextS"] = "Menu principal",
        };

        public static void Build()
        {
            GameObject ui = Obj("UI");
            infiniteModeCamera view = Obj<infiniteModeCamera>("Main Camera", null, new Vector3(-7.25f, 2.6f, -1.75f));
            view.tag = "MainCamera";
            view.gameObject.AddComponent<Camera>();
            // Fills in whichever agent-prefab fields infiniteModeCamera declares, using arena
            // agents.
            Prefabs.Agents(view);
            view.ballPrefab = Prefabs.Ball;
            view.starPrefab = Piece("star");
            view.boxPrefab = Piece("box");
            view.lifePrefab = Piece("life");
            view.snakePrefab = Piece("snake");
            view.snowBallPrefab = Piece("snowBall");
            view.holePrefab = Piece("hole");
            view.holeIcePrefab = Piece("holeIce");
            view.holeDesertPrefab = Piece("holeDesert");
            view.playerPrefabs = Prefabs.Players();
            view.buttonHandler = ArenaScene.CatchButton(ui.transform);
            // The catch label is the first Text found under the catch button.
            view.catchText = view.buttonHandler.GetComponentInChildren<Text>();
            view.tips = ArenaScene.Tips("tip", ui.transform);
            view.Stips = ArenaScene.Tips("tipS", ui.transform);
            view.backWall = Obj("backWall", null, new Vector3(-7.8f, 1, -5));
            // The wall's 12 by 4 box matches the stage triggers and covers the gap between the
            // stage sides at x ±6.5.
            view.backWall.AddComponent<BoxCollider>().size = new Vector3(12, 4, 1);
            view.levels = new List<GameObject>();
            // Places three copies of houses1 end to end at z 0, 38.3 and 76.6. The first Stage
            // call also builds desert1, snow1 and houses2.
            for (int i = 0; i < 3; i++)
                view.levels.Add(Object.Instantiate(Stage("houses1"), new Vector3(-7.80385f, 1, i * StageLength), Quaternion.identity));

            Fill(view, ui.transform, texts, "player");
            Group(view, canvases);
            // The tips are moved under tipsMenu, which Fill or Group must have set. Passing false
            // keeps each tip's local position.
            foreach (Text t in view.tips.Concat(view.Stips)) t.transform.SetParent(view.tipsMenu.transform, false);
            // The tips menu starts disabled, and the catch advice is hidden below.
            view.tipsMenu.enabled = false;
            foreach (Component c in new Component[] { view.heart2IconImage, view.heart3IconImage }) c.gameObject.AddComponent<Animator>();
            view.catchAdvice.SetActive(false);
        }

        /// <summary>A track stage: its trigger (WorldCreator, knowing every stage), its arrow, hidden, and its solid sides along the way.</summary>
        public static GameObject Stage(string name)
        {
            // Whichever name is asked for, a miss builds all four stages. A name missing from
            // stageNames stays uncached, and the lookup at the end throws KeyNotFoundException.
            if (!prefabs.ContainsKey(name))
                using (EngineHost.Assets())
                {
                    var creators = new List<WorldCreator>();
                    foreach (string stageName in stageNames)
                    {
                        GameObject stage = prefabs[stageName] = Obj(stageName);
                        // The sides run from the back wall's place to the next stage's.
                        Walls(stage, (new Vector3(-6.5f, 0, StageLength / 2 - 5), new Vector3(1, 4, StageLength)),
                            (new Vector3(6.5f, 0, StageLength / 2 - 5), new Vector3(1, 4, StageLength)));
                        // The arrow and the trigger both sit at z 30, about 8 before the stage
                        // ends.
                        GameObject arrow = Obj("arrow", stage.transform, new Vector3(0, 1, 30));
                        arrow.AddComponent<MeshRenderer>().enabled = false;
                        BoxCollider zone = Obj<BoxCollider>("stageTrigger", stage.transform, new Vector3(0, 0, 30));
                        zone.isTrigger = true;
                        zone.size = new Vector3(12, 4, 1);
                        WorldCreator creator = zone.gameObject.AddComponent<WorldCreator>();
                        creator.arrow = arrow;
                        creators.Add(creator);
                    }
                    // The creators are wired in a second pass, because all four stage prefabs
                    // exist only once the first loop has finished.
                    foreach (WorldCreator creator in creators)
                    {
                        creator.houses1 = prefabs["houses1"]; creator.houses2 = prefabs["houses2"];
                        creator.desert1 = prefabs["desert1"]; creator.snow1 = prefabs["snow1"];
                    }
                }
            return prefabs[name];
        }

        /// <summary>The runner's pieces: pick-ups and obstacles.</summary>
        public static GameObject Piece(string name)
        {
            if (prefabs.TryGetValue(name, out GameObject made)) return made;
            using (EngineHost.Assets())
            {
                // The object is cached before its components are added; the caller receives the
                // same object.
                GameObject go = prefabs[name] = Obj(name);
                switch (name)
                {
                    case "star":
                        go.AddComponent<SphereCollider>().isTrigger = true;
                        go.AddComponent<StarCollision>();
                        break;
                    case "box":
                        go.AddComponent<BoxCollider>();
                        go.AddComponent<MeshRenderer>();
                        break;
                    case "life":
                        go.AddComponent<SphereCollider>();
                        BasePowerScript life = go.AddComponent<BasePowerScript>();
                        life.type = BasePowerScript.PowerType.Life;
                        life.hpTextPrefab = Prefabs.ScoreText;
                        break;
                    case "snake":
                        go.AddComponent<Rigidbody>();
                        go.AddComponent<CapsuleCollider>().isTrigger = true;
                        go.AddComponent<AudioSource>();
                        go.AddComponent<Snake>();
                        break;
                    case "snowBall":
                        Rigidbody snow = go.AddComponent<Rigidbody>();
                        // The snowball's mass of 100 and drag of 5 make it heavy and slow to speed
                        // up.
                        snow.mass = 100; snow.drag = 5;
                        go.AddComponent<SphereCollider>().radius = 0.6f;
                        go.AddComponent<AudioSource>();
                        go.AddComponent<snowBall>();
                        break;
                    // hole, holeIce, holeDesert and any other name not listed above get a thin 1.5
                    // by 1.5 by 0.1 box, an AudioSource and the hole script.
                    default:
                        go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 0.1f);
                        go.AddComponent<AudioSource>();
                        go.AddComponent<hole>();
                        break;
                }
            }
            return prefabs[name];
        }
    }
}
