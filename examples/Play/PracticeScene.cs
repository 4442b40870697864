// Scene 1, the practice every match passes through: the camera with testCameraScript and its
// canvases, and the trigger that sets up the practice round (FirstTgtPractice1) between walls.
using System.Collections.Generic;
using UnityEngine;
using static Play.Build;

namespace Play
{
    public static class PracticeScene
    {
        /// <summary>
        /// Each key names a canvas and each value lists, separated by spaces, the element names
        /// that belong to it; the whole map is passed to Group.
        /// </summary>
        static readonly Dictionary<string, string> canvases = new Dictionary<string, string>
        {
            ["startMenuCanvas"] = "skipOnDialogText SskipOnDialogText skipOnDialogBtnImg",
            ["mainCanvas"] = "skipText SskipText skipBtnImg",
            ["joystickCanvas"] = "joystickImg",
        };

        /// <summary>
        /// Starting strings for the text elements. Each English name has a partner with an S prefix
        /// that holds the Spanish text, so "skipText" is "Skip" and "SskipText" is "Saltar".
        /// </summary>
        static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            ["skipOnDialogText"] = "Skip", ["SskipOnDialogText"] = "Saltar", ["skipText"] = "Skip", ["SskipText"] = "Saltar",
        };

        public static void Build()
        {
            GameObject ui = Obj("UI");
            testCameraScript view = Obj<testCameraScript>("Main Camera", null, new Vector3(1.15f, 1.4f, -4.4f));
            view.tag = "MainCamera";
            // The Camera is kept in a local because the practice trigger's cam field is given the
            // same component further down.
            Camera camera = view.gameObject.AddComponent<Camera>();
            view.playerPrefabs = Prefabs.Players();
            // The two title loops below call GetComponent on each canvas field, so every one of
            // those six canvases, and its languageController, must exist once Fill and Group have
            // run.
            Fill(view, ui.transform, texts, "player");
            Group(view, canvases);
            // English titles are named after their canvas: the object for mainCanvas is
            // "mainCanvasTitle", with the text "mainCanvas".
            foreach (Canvas c in new[] { view.startMenuCanvas, view.completeMenuCanvas, view.mainCanvas, view.failCanvas, view.secondPartMenu, view.thirdPartMenu })
                c.GetComponent<languageController>().english.Add(Label(c.name + "Title", c.name, c.transform));
            // The Spanish twins add "S" to the name and " (es)" to the text, and pass false as the
            // extra argument.
            foreach (Canvas c in new[] { view.startMenuCanvas, view.completeMenuCanvas, view.mainCanvas, view.failCanvas, view.secondPartMenu, view.thirdPartMenu })
                c.GetComponent<languageController>().spanish.Add(Label(c.name + "TitleS", c.name + " (es)", c.transform, false));

            FirstTgtPractice1 practice = Obj<FirstTgtPractice1>("practiceTrigger", null, new Vector3(1.15f, 0, 0));
            BoxCollider zone = practice.gameObject.AddComponent<BoxCollider>();
            zone.isTrigger = true;
            // The zone is 8 wide, 3 high and 1 deep. Because it is a trigger, it reports overlaps
            // without blocking anything.
            zone.size = new Vector3(8, 3, 1);
            // The PracticeAgent role gives this Boy AIPracticeAgent and none of the arena AI
            // parts.
            practice.agentPrefab = Prefabs.Character(Shoot.CharacterType.Boy, Role.PracticeAgent);
            practice.ballPrefab = Prefabs.Ball;
            practice.icePower = Prefabs.Power(BasePowerScript.PowerType.Ice);
            // Both points sit at z 6.5, 2.65 to the left and 2.85 to the right of the trigger's x
            // of 1.15.
            practice.auxTgt1 = Obj("practicePoint1", null, new Vector3(-1.5f, 0, 6.5f)).transform;
            practice.auxTgt2 = Obj("practicePoint2", null, new Vector3(4f, 0, 6.5f)).transform;
            practice.cam = camera;
            // The walls bound the court at z -5, just behind the camera at -4.4, and at z 12.
            practice.backWall = Obj("backWall", null, new Vector3(1.15f, 0, -5)).transform;
            practice.frontWall = Obj("frontWall", null, new Vector3(1.15f, 0, 12)).transform;
            Scenery.Practice();
        }
    }
}
