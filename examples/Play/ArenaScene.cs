// Scenes 2-6, the five arena stages: the camera with PersonalCameraScript and its menus and HUD,
// the court's walls and away points around the stage's player spot, the barrier on the middle
// line, the out-of-court walls, the arrow and the catch button.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using static Play.Build;

namespace Play
{
    /// <summary>
    /// Turns a stage index into a whole arena scene. Fields of PersonalCameraScript that need real
    /// positions or components are set by hand first. Fill then gives the still-empty ones
    /// placeholders, and Group arranges them under their canvases, so the hand-made objects are
    /// never replaced.
    /// </summary>
    public static class ArenaScene
    {
        /// <summary>The stages in MenuScript.stageNames order.</summary>
        public static readonly string[] Names = { "Court", "City", "Desert", "Snow", "Trampolines Park" };

        /// <summary>Where PersonalCameraScript puts the player on each stage.</summary>
        static readonly Vector3[] playerSpots =
        {
            new Vector3(5.61f, -0.04f, 2.12f), new Vector3(-9.39f, -0.04f, -27.98f), new Vector3(26.7f, -0.004f, 16.6f),
            new Vector3(15.51f, -0.004f, -1.0f), new Vector3(6.51f, 0.3f, 3)
        };

        /// <summary>
        /// Keys are canvas fields of the camera script; values are the space-separated fields Group
        /// moves under them. Pairs such as playAgainText and playAgainTextS, or winOrLoseText and
        /// SwinOrLoseText, also become one English and one Spanish entry of that canvas's
        /// languageController.
        /// </summary>
        static readonly Dictionary<string, string> canvases = new Dictionary<string, string>
        {
            ["endMenu"] = "winOrLoseText winOrLose1Text SwinOrLoseText SwinOrLose1Text scoreOnEndMenuText scoreOnEndMenu1Text playAgainText " +
                "playAgainTextS mainMenuText mainMenuTextS nextLvlText nextLvlTextS completedText completedText1 completedTextS completedText1S " +
                "playAgainBtnImg playAgainBtnIcon mainMenuBtnImg mainMenuBtnIcon",
            ["scoreMenu"] = "scoreText score1Text levelText level1Text star1Image star2Image star3Image",
            ["needMatchsCanvas"] = "availableStarsTextOnNeedMatchesCanvas",
            ["cantStartMatchMenu"] = "cantStartText ScantStartText",
            ["joystickCanvas"] = "joystickImg",
        };

        /// <summary>
        /// Starting texts for the Text fields Fill creates. A key only takes effect when its field
        /// is still empty when Fill runs, so a field set earlier in Build keeps its own text.
        /// </summary>
        static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            ["timeText"] = "100", ["time1Text"] = "100", ["pointsText"] = "0", ["points1Text"] = "0", ["scoreOnEndMenuText"] = "0",
            ["scoreOnEndMenu1Text"] = "0", ["playAgainText"] = "Play again", ["playAgainTextS"] = "Jugar de nuevo", ["mainMenuText"] = "Main menu",
            ["mainMenuTextS"] = "Menu principal", ["nextLvlText"] = "Next level", ["nextLvlTextS"] = "Siguiente nivel",
            ["completedText"] = "Tournament completed!", ["completedText1"] = "Tournament completed!",
            ["completedTextS"] = "Torneo completado!", ["completedText1S"] = "Torneo completado!", ["arenaText"] = "Arena", ["arenaText1"] = "Arena",
        };

        /// <summary>
        /// stage must be 0 to 4, the playerSpots index; any other value throws
        /// IndexOutOfRangeException here. Every position below is an offset from this spot, so the
        /// five stages share one court layout.
        /// </summary>
        public static void Build(int stage)
        {
            Vector3 p = playerSpots[stage];
            GameObject ui = Obj("UI");
            // The camera sits 2.3 above and 4.2 behind the spot: on the Court, (5.61, -0.04, 2.12)
            // gives (5.61, 2.26, -2.08).
            PersonalCameraScript view = Obj<PersonalCameraScript>("Main Camera", null, p + new Vector3(0, 2.3f, -4.2f));
            view.tag = "MainCamera";
            view.gameObject.AddComponent<Camera>();
            Prefabs.Agents(view);
            view.ballPrefab = Prefabs.Ball;
            view.firePower = Prefabs.Power(BasePowerScript.PowerType.Fire);
            view.icePower = Prefabs.Power(BasePowerScript.PowerType.Ice);
            view.poisonPower = Prefabs.Power(BasePowerScript.PowerType.Poison);
            view.lifePower = Prefabs.Power(BasePowerScript.PowerType.Life);
            view.specialPower = Prefabs.Power(BasePowerScript.PowerType.Special);
            view.playerPrefabs = Prefabs.Players();

            // The court is 10 wide, from x-5 to x+5 around the spot, and runs from z-4 at the back
            // to z+14 at the front; the middle wall at z+5 is halfway, (-4 + 14) / 2.
            view.leftWall = Obj("leftWall", null, p + new Vector3(-5, 0, 5)).transform;
            view.rightWall = Obj("rightWall", null, p + new Vector3(5, 0, 5)).transform;
            view.backWall = Obj("backWall", null, p + new Vector3(0, 0, -4)).transform;
            // On the Court the script narrows the front about 1.14 more than the back, so its front wall stands that much farther
            // out: the narrowed court's middle is the barrier's z.
            view.frontWall = Obj("frontWall", null, p + new Vector3(0, 0, stage == 0 ? 15.14f : 14)).transform;
            view.midWall = Obj("midWall", null, p + new Vector3(0, 0, 5)).transform;
            // The barrier on the middle line: it stops the characters, while balls pass (Game.MiddleLineLayer).
            view.midWall.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 4, 0.2f);
            view.midWall.gameObject.layer = Game.MiddleLineLayer;
            view.topWall = Obj("topWall", null, p + new Vector3(0, 3, 5)).transform;
            // Two away points stand 4 to each side at z+12, in the far half past the middle line,
            // and two at z-2, just behind the spot in the near half.
            view.rightAway = Obj("rightAway", null, p + new Vector3(4, 0, 12)).transform;
            view.leftAway = Obj("leftAway", null, p + new Vector3(-4, 0, 12)).transform;
            view.rightAway1 = Obj("rightAway1", null, p + new Vector3(4, 0, -2)).transform;
            view.leftAway1 = Obj("leftAway1", null, p + new Vector3(-4, 0, -2)).transform;
            // Only the Court and the Desert get a floor object. Fill is told to keep courtFloor
            // and desertFloor empty, so on the other stages they stay null instead of getting a
            // placeholder.
            if (stage == 0) view.courtFloor = Obj("courtFloor", null, p);
            if (stage == 2) view.desertFloor = Obj("desertFloor", null, p);

            // Solid walls just outside the court: a ball that flies out comes back, an agent plans again.
            BallOut outside = Obj<BallOut>("outOfCourt", null, p + new Vector3(0, 1, 5));
            Walls(outside.gameObject, (new Vector3(-5.5f, 0, 0), new Vector3(1, 4, 20)), (new Vector3(5.5f, 0, 0), new Vector3(1, 4, 20)),
                (new Vector3(0, 0, -9.5f), new Vector3(12, 4, 1)), (new Vector3(0, 0, 9.5f), new Vector3(12, 4, 1)));
            outside.leftWall = view.leftWall; outside.rightWall = view.rightWall; outside.frontWall = view.frontWall;
            outside.backWall = view.backWall; outside.topWall = view.topWall; outside.midWall = view.midWall;
            // dodgehubMaterial is private, so it is set by reflection; if BallOut had no field of
            // that name, GetField would return null and this line would throw.
            typeof(BallOut).GetField("dodgehubMaterial", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(outside, Prefabs.BallMaterial);

            Signal arrow = Obj<Signal>("arrow", null, p);
            arrow.gameObject.AddComponent<MeshRenderer>();
            view.arrow = arrow.gameObject;
            // The button object carries no Text of its own, so GetComponentInChildren returns the
            // catchText label that CatchButton adds.
            view.buttonHandler = CatchButton(ui.transform);
            view.catchText = view.buttonHandler.GetComponentInChildren<Text>();
            view.tips = Tips("tip", ui.transform);
            view.Stips = Tips("tipS", ui.transform);

            // Fill runs after every hand-set field because it only fills fields that are still
            // null; player, courtFloor and desertFloor stay null.
            Fill(view, ui.transform, texts, "player", "courtFloor", "desertFloor");
            // Group reads and casts each listed field, so it must follow Fill; a listed field
            // still null would throw here.
            Group(view, canvases);
            foreach (Text t in view.tips.Concat(view.Stips)) t.transform.SetParent(view.tipsMenu.transform, false);
            foreach (Canvas c in new[] { view.needMatchsCanvas, view.cantStartMatchMenu, view.buyedMenu, view.youDidntSeeMenu, view.failLoadingVideoMenu, view.tipsMenu })
                c.enabled = false;
            foreach (Text t in new[] { view.bonusText, view.SbonusText, view.streak, view.streakS, view.nextLvlText, view.nextLvlTextS,
                view.completedText, view.completedText1, view.completedTextS, view.completedText1S })
                t.enabled = false;
            foreach (Component c in new Component[] { view.bonusText, view.SbonusText, view.streak, view.streakS, view.heart2IconImage,
                view.heart3IconImage, view.fireIconImage, view.iceIconImage, view.poisonIconImage, view.specialIconImage })
                c.gameObject.AddComponent<Animator>();
            // Build never sets catchAdvice, so this relies on Fill having given it a placeholder
            // object.
            view.catchAdvice.SetActive(false);
            Scenery.Stage(stage, p);
        }

        /// <summary>The on-screen catch button: image, label and animator, hidden until shown.</summary>
        public static GameObject CatchButton(Transform parent)
        {
            GameObject button = Obj("catchButton", parent);
            button.AddComponent<Image>();
            button.AddComponent<Animator>();
            button.AddComponent<ButtonHandler>();
            Label("catchText", "Catch", button.transform);
            return button;
        }

        /// <summary>The four tips (arenaTips and runnerTips hold four), each hidden until shown.</summary>
        public static List<Text> Tips(string name, Transform parent)
        {
            // Range(1, 4) yields 1 to 4, giving names such as tip1 or tipS4 with texts such as
            // "tip 1".
            return Enumerable.Range(1, 4).Select(i => Label(name + i, name + " " + i, parent, false)).ToList();
        }
    }
}
