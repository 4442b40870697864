// Practice jobs (scene 1: testCameraScript, FirstTgtPractice1, AIPracticeAgent), each reached from
// the menu as the game reaches it: a match started from the main menu passes through scene 1.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The helpers build on each other: StartPractice loads scene 1, WalkToFirstBall uses it, and
    /// Throw and WalkTo assume the player already holds a ball.
    /// </summary>
    public class PracticeTests : GameTest
    {
        static testCameraScript View { get { return Camera<testCameraScript>(); } }
        /// <summary>
        /// Player and Opponent are looked up by name on every access, not cached.
        /// </summary>
        static GameObject Player { get { return Find("Player"); } }
        static GameObject Opponent { get { return Find("Agent(Clone)"); } }

        /// <summary>Menu settings first, then the match start that loads scene 1.</summary>
        void StartPractice(params string[] settings)
        {
            // Settings run before the start clicks, so a language or control choice is in place
            // when scene 1 loads.
            Run(settings);
            Run("click Menu enableMainMenu", "click Menu StartMatchPress");
        }

        /// <summary>Takes the practice, walks forward into the trigger, OK on the second-part menu,
        /// and on to the third ball of the row (x 1.15), which stops time for the third-part menu.</summary>
        void WalkToFirstBall()
        {
            StartPractice();
            // The stick stays at half forward through the okPress, so the walk resumes once time
            // runs again and carries the player on toward the ball.
            Run("click \"Main Camera\" takePractice", "joystick 0 0.5", "wait 0.6", "click \"Main Camera\" okPress", "wait 0.6", "joystick 0 0");
        }

        /// <summary>The pick-up clip's end, a forward swipe (both ends well ahead of the player on the
        /// ground), and the throw clip with the second TouchLogic waits out.</summary>
        void Throw()
        {
            // The swipe runs up the middle of the screen from y 250 to 360, with 1 s waits before
            // and after.
            Run("wait 1", "swipe 960 250 960 360", "wait 1");
        }

        /// <summary>Walks sideways until the player has passed over the next ball, which it picks up.</summary>
        void WalkTo(string horizontal, string seconds)
        {
            Run("joystick " + horizontal + " 0", "wait " + seconds, "joystick 0 0");
            // Failing here means the sideways walk missed the ball, rather than letting a later
            // throw fail with nothing in hand.
            Assert.NotNull(Player.GetComponent<Shoot>().ball);
        }

        /// <summary>
        /// Tips are switched on here, unlike the other tests, so the skip button's delay can be
        /// measured.
        /// </summary>
        [Fact]
        public void TheChosenCharacterSpawnsAsPlayerWithControlsOffInSpanishAndSkipWaitsForTheTips()
        {
            MenuScript.showTipsDialogs = true;
            StartPractice("click Menu setSpanish");

            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            // No character is picked in the menu, so the player comes up as the Boy.
            Assert.Equal(Shoot.CharacterType.Boy, Player.GetComponent<Shoot>().characterType);
            Assert.False(Player.GetComponent<JoystickPlayerController>().enabled);
            Assert.False(Player.GetComponent<ThirdPersonUserControl>().enabled);
            Assert.True(View.startMenuCanvas.enabled);
            Assert.True(Find("startMenuCanvasTitleS").GetComponent<UnityEngine.UI.Text>().enabled);
            Assert.False(Find("startMenuCanvasTitle").GetComponent<UnityEngine.UI.Text>().enabled);
            // The skip controls must still be hidden at 15.8 s and must show by 16.1 s, with the
            // Spanish skip text rather than the English one.
            Run("wait 15.8");
            Assert.False(View.skipBtnImg.enabled || View.SskipText.enabled || View.skipText.enabled);
            Run("wait 0.3");
            Assert.True(View.skipBtnImg.enabled && View.skipOnDialogBtnImg.enabled && View.SskipText.enabled);
            Assert.False(View.skipText.enabled);
        }

        [Theory]
        [InlineData("setJoystickMoveType", true)]
        [InlineData("setAccelerometerMoveType", false)]
        public void TakePracticeSwitchesOnTheChosenControls(string controls, bool joystick)
        {
            StartPractice("click Menu " + controls);
            Run("click \"Main Camera\" takePractice");

            // Exactly one scheme is enabled, and the joystick canvas follows the joystick choice.
            Assert.Equal(joystick, Player.GetComponent<JoystickPlayerController>().enabled);
            Assert.Equal(!joystick, Player.GetComponent<ThirdPersonUserControl>().enabled);
            Assert.Equal(joystick, View.joystickCanvas.enabled);
            Assert.False(View.startMenuCanvas.enabled);
            Assert.True(View.mainCanvas.enabled);
        }

        [Fact]
        public void TheTriggerSetsUpTheRoundOnceStopsTimeAndOkResumes()
        {
            StartPractice();
            Run("click \"Main Camera\" takePractice", "joystick 0 0.5", "wait 0.6", "joystick 0 0");

            // Each of the four balls must reference the view's own camera.
            Assert.Equal(4, View.balls.Count);
            Assert.Equal(4, View.balls.Count(b => b.GetComponent<BallScript>().cam == View.GetComponent<Camera>()));
            Assert.Equal(2, Opponent.GetComponent<Shoot>().lifes);
            Assert.True(Opponent.GetComponent<Powers>().itsPractice);
            // The opponent is slowed to animator speed 0.3 and holds two lives.
            Assert.Equal(0.3f, Opponent.GetComponent<Animator>().speed);
            Assert.Equal(BasePowerScript.PowerType.Ice, Find("icePower(Clone)").GetComponent<BasePowerScript>().type);
            Assert.True(View.secondPartMenu.enabled);
            // Time stays stopped while the second-part menu is up.
            Assert.Equal(0f, Time.timeScale);

            Run("click \"Main Camera\" okPress");
            Vector3 zone = Find("practiceTrigger").transform.position;
            // Stepping 3 units back and then onto the trigger again must not set the round up
            // twice: there are still four balls and a single Agent(Clone).
            Bring(Player, zone - new Vector3(0, 0, 3));
            Bring(Player, zone);
            Assert.Equal(4, View.balls.Count);
            Assert.Single(EngineHost.SceneObjects(), g => g.name == "Agent(Clone)");
            Assert.False(View.secondPartMenu.enabled);
            Assert.Equal(1f, Time.timeScale);

            // From x 3.15 to point 1 (x -1.5), back toward point 2 (x 4), to point 1 again, then standing from 9 s on.
            var patrol = Opponent.GetComponent<AIPracticeAgent>();
            // The patrol list is expected to shrink by one per leg: 100 at the start, 99 after 1.5
            // s moving toward +x, and 98 after 3 s moving toward −x.
            Assert.Equal(100, patrol.posList.Count);
            Run("wait 1.5");
            Assert.Equal(99, patrol.posList.Count);
            Assert.True(Opponent.GetComponent<Rigidbody>().velocity.x > 0);
            Run("wait 1.5");
            Assert.Equal(98, patrol.posList.Count);
            Assert.True(Opponent.GetComponent<Rigidbody>().velocity.x < 0);
            Run("wait 6.5");
            // The position is sampled 9.5 s in and must not change over the next second while stay
            // is set.
            Vector3 standing = Opponent.transform.position;
            Run("wait 1");
            Assert.True(patrol.stay);
            Assert.Equal(standing, Opponent.transform.position);
        }

        [Fact]
        public void TheFirstBallShowsTheThirdPartMenuAndTwoHitsCompleteThePractice()
        {
            WalkToFirstBall();
            Assert.True(View.thirdPartMenu.enabled);
            Assert.Equal(0f, Time.timeScale);
            Run("click \"Main Camera\" okPress");

            Throw();
            // The first hit takes one of the two lives. The walk then moves right for 0.3 s onto
            // the next ball.
            Hit(Find("ball(Clone)#3"), Opponent);
            Assert.Equal(1, Opponent.GetComponent<Shoot>().lifes);
            WalkTo("0.5", "0.3");
            Throw();
            Hit(Find("ball(Clone)#2"), Opponent);

            // The opponent's Body and patrol are off at once, but the complete menu waits 1 more
            // second.
            Assert.False(Opponent.GetComponent<Body>().enabled);
            Assert.False(Opponent.GetComponent<AIPracticeAgent>().enabled);
            Assert.False(View.completeMenuCanvas.enabled);
            Run("wait 1");
            Assert.True(View.completeMenuCanvas.enabled);
            Assert.False(View.failCanvas.enabled);
        }

        [Fact]
        public void FourThrowsWithoutFinishingTheOpponentShowTheFailMenu()
        {
            WalkToFirstBall();
            Run("click \"Main Camera\" okPress");
            Throw();
            // Only the first of four throws hits, so one life remains when the shots run out.
            Hit(Find("ball(Clone)#3"), Opponent);
            WalkTo("0.5", "0.3");
            Throw();
            WalkTo("0.5", "0.3");
            Throw();
            WalkTo("-0.5", "1.3");
            Run("wait 1", "swipe 960 250 400 360", "wait 0.45"); // wide of the opponent

            // The shot counter is already 0 before the fail menu appears 1 s later. The printed
            // analytics line must report failure only.
            Assert.Equal(0, Player.GetComponent<TouchLogic>().practiceShoots);
            Assert.False(View.failCanvas.enabled);
            Run("wait 1");
            Assert.True(View.failCanvas.enabled);
            Assert.False(View.completeMenuCanvas.enabled);
            Assert.Contains("Analytics: practiveEnded { success = False }", EngineHost.Printed);
            Assert.DoesNotContain("Analytics: practiveEnded { success = True }", EngineHost.Printed);
        }

        [Theory]
        [InlineData("skip", 5)]
        [InlineData("restart", 1)]
        [InlineData("endPractice 1", 5)]
        public void SkipAndEndGoToTheChosenStageRestartReloadsThePractice(string click, int scene)
        {
            StartPractice();
            // The stage number is set after scene 1 loads, just before skip or endPractice reads
            // it. Restart instead reloads scene 1 with its start menu up and controls off.
            MenuScript.currStageName = 3;
            Run("click \"Main Camera\" takePractice", "click \"Main Camera\" " + click);

            Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
            if (scene == 1)
            {
                Assert.True(View.startMenuCanvas.enabled);
                Assert.False(Player.GetComponent<JoystickPlayerController>().enabled);
            }
        }

        [Theory]
        [InlineData(false, "skipText")]
        [InlineData(true, "SskipText")]
        public void TheSkipTextShowsAtOnceWithoutTipsInTheChosenLanguage(bool spanish, string shown)
        {
            // With tips off, the skip text shows as soon as the practice is taken, in the language
            // chosen in the menu.
            MenuScript.showTipsDialogs = false;
            StartPractice(spanish ? "click Menu setSpanish" : "click Menu setEnglish");
            Run("click \"Main Camera\" takePractice");

            Assert.Equal(shown == "skipText", View.skipText.enabled);
            Assert.Equal(shown == "SskipText", View.SskipText.enabled);
            Assert.True(View.skipBtnImg.enabled);
        }

        /// <summary>TouchLogic throws only when the swipe's start and end land more than one unit
        /// ahead of the player on the ground: a swipe ending above the middle misses the ground.</summary>
        [Fact]
        public void ASwipeEndingAboveTheGroundDoesNotThrow()
        {
            WalkToFirstBall();
            // The 1 s wait lets the pick-up finish, so the swipe's end at y 700 is the only reason
            // no throw follows.
            Run("click \"Main Camera\" okPress", "wait 1", "swipe 960 250 960 700");

            Assert.False(Player.GetComponent<Shoot>().throwing);
            Assert.DoesNotContain(EngineHost.SceneObjects(), g => g.name == "crosshair(Clone)");
        }
    }
}
