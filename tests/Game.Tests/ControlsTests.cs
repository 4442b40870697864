// Control and small-behaviour jobs, run as the example runs them: joystick and tilt from
// the menu's controls setting, the catch button, the arrow, cursors and crosshair of a match, and
// the small behaviours on the scenes' scenery and the game's prefabs.
using System;
using System.Linq;
using CyleRel;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Effects;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts from whatever the shared GameTest base sets up, then drives the game only
    /// through Run command strings and checks component state with Find, Camera and the base
    /// class's helpers.
    /// </summary>
    public class ControlsTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test. The two static menu flags outlive that
        /// instance, so they are cleared here before every test rather than once.
        /// </summary>
        public ControlsTests()
        {
            MenuScript.showTipsDialogs = false;
            MenuScript.firstCatch = false;
        }

        /// <summary>
        /// The match's camera script gives the tests its balls, agents, arrow, mid wall and button
        /// handler.
        /// </summary>
        static PersonalCameraScript Arena { get { return Camera<PersonalCameraScript>(); } }
        static GameObject Player { get { return Find("Player"); } }
        static Rigidbody Body(string name) { return Find(name).GetComponent<Rigidbody>(); }

        /// <summary>
        /// The difference's length must be strictly below within, 0.01 by default. The message
        /// prints both vectors so a failed check shows how far off it was.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
        {
            Assert.True((expected - actual).magnitude < within, "expected " + expected + ", got " + actual);
        }

        /// <summary>From the menu (its clicks) through practice's skip into the stage, past the countdown.</summary>
        void Go(params string[] menu)
        {
            // enableMainMenu is clicked before any other menu choice, so the level, allies or
            // stage clicks passed in land on the main menu.
            Run("click Menu enableMainMenu");
            foreach (string click in menu) Run("click Menu " + click);
            Run("click Menu StartMatchPress", "click \"Main Camera\" skip", "wait 3.1");
        }

        /// <summary>A match on the given stage (0-4), the stages bought first.</summary>
        void Stage(int stage)
        {
            // The profile marks stages one to four as bought. That lets the rightStage clicks move
            // past stage 0, which needs no purchase.
            SetProfile("scene1_buyed, scene2_buyed, scene3_buyed, scene4_buyed", 1, 1, 1, 1);
            Run("load 0");
            // The stage index is the number of rightStage clicks. For example, Stage(2) clicks
            // rightStage twice before Go starts the match.
            Go(Enumerable.Repeat("rightStage", stage).ToArray());
        }

        /// <summary>Tilt controls chosen in the menu; the practice taken, so the player and the tilt character move by tilt.</summary>
        void TiltPractice()
        {
            // takePractice is clicked instead of skip, and there is no wait. The tilt tests
            // therefore read velocities in practice, on the frame the tilt arrives.
            Run("click Menu setAccelerometerMoveType", "click Menu enableMainMenu", "click Menu StartMatchPress", "click \"Main Camera\" takePractice");
        }

        [Fact]
        public void JoystickMovesAndTurnsThePlayerButNotWhileItThrows()
        {
            // No menu clicks, so this runs at the default opponent level.
            Go();
            Vector3 start = Player.transform.position;
            // A half joystick gives 0.5 × 9 = 4.5 along X, the same 9 the tilt tests use.
            Run("joystick 0.5 0", "wait 1");
            Near(new Vector3(4.5f, 0, 0), Body("Player").velocity);
            // After one second the player should have travelled 4.5 × 1.02 ≈ 4.59, slightly more
            // than the velocity alone gives.
            Near(start + new Vector3(4.5f * 1.02f, 0, 0), Player.transform.position);
            Near(Vector3.right, Player.transform.forward);

            // The stick is centred before the swipe, so the throw starts from a standing player.
            Run("joystick 0 0");
            PlayerTakes(Arena.balls[0]);
            // The upward swipe starts the throw that the next assertion checks.
            Run("swipe 960 200 960 350");
            Assert.True(Player.GetComponent<Shoot>().throwing);
            Vector3 at = Player.transform.position;
            Run("joystick 0 1", "wait 0.5");
            // Exact equality is used here, not Near. While throwing, the full-forward stick must
            // not move the player at all.
            Assert.Equal(at, Player.transform.position);
            Run("wait 0.85");
            // The test has waited 1.35 s after the throw began. By then the throw has ended and
            // the stick moves the player more than 4 units along Z.
            Assert.True(Player.transform.position.z > at.z + 4);
        }

        // the throw's end frees the Y rotation; a frame without input freezes it again
        [Theory]
        [InlineData(false, "joystick 0 0", true)]
        [InlineData(false, "joystick 0 1", false)]
        [InlineData(true, "tilt 0 -0.5 -0.75", true)]
        [InlineData(true, "tilt 0 0.5 -0.9", false)]
        public void NoInputFreezesTheYRotation(bool tilt, string input, bool frozen)
        {
            // The tilt rows choose tilt controls before the match starts.
            if (tilt) Run("click Menu setAccelerometerMoveType");
            Go();
            PlayerTakes(Arena.balls[0]);
            // The input is given right after the swipe. The 0.85 s wait then outlasts the throw,
            // so the constraints are read after it ends.
            Run("swipe 960 200 960 350", input, "wait 0.85");
            // X and Z rotation stay frozen in every row; only the Y bit changes. In the third row,
            // a Z tilt of -0.75 sits on the neutral -75 with Y below zero, so the input counts as
            // none and Y is frozen.
            RigidbodyConstraints free = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            Assert.Equal(frozen ? free | RigidbodyConstraints.FreezeRotationY : free, Body("Player").constraints);
        }

        [Fact]
        public void TiltMovesTheTiltCharacterInPracticeAndThePlayerInTheMatch()
        {
            // No skip here: the tilt character in practice is checked before the match.
            Run("click Menu setAccelerometerMoveType", "click Menu enableMainMenu", "click Menu StartMatchPress");
            Vector3 start = Find("tiltCharacter").transform.position;
            Run("tilt 0 0.5 -0.9", "wait 1");
            // Full forward tilt moves the tilt character 3.4 along Z in one second.
            Near(start + new Vector3(0, 0, 3.4f), Find("tiltCharacter").transform.position);

            // Skipping practice reaches the match, where the same tilt now drives the player.
            Run("click \"Main Camera\" skip", "wait 3.1");
            start = Player.transform.position;
            Run("tilt 0.25 0.5 -0.9", "wait 1");
            // The sideways 0.25 reads as 25 / 50 = 0.5, and 0.5 × 9 = 4.5. The forward part is
            // 0.4375 × 9 = 3.9375, as in the first row of the player's conversion.
            Near(new Vector3(4.5f, 0, 3.9375f), Body("Player").velocity);
            Near(start + new Vector3(4.5f, 0, 3.9375f) * 1.02f, Player.transform.position);
        }

        // ThirdPersonUserControl: neutral Z -75 when Y < 0; Y > 0 adds 25; the vertical capped at 80 and
        // divided by it, the horizontal X / 50 uncapped; both zeroed only when each is under 0.05; times sensibility 9
        [Theory]
        [InlineData(0, 0.5, -0.9, 0, 0.4375)]
        [InlineData(0, -0.5, -0.6, 0, -0.1875)]
        [InlineData(0, -0.5, 0.2, 0, -1)]
        [InlineData(0.25, -0.5, -0.75, 0.5, 0)]
        [InlineData(1, 0, 0, 2, 0)]
        [InlineData(0.02, -0.5, -0.78, 0, 0)]
        [InlineData(0.02, -0.5, -0.6, 0.04, -0.1875)]
        public void ThePlayersTiltConversion(float x, float y, float z, float horizontal, float vertical)
        {
            // The velocity is read on the frame the tilt is applied, with no wait.
            TiltPractice();
            // Invariant formatting keeps the decimal point a dot whatever the machine's culture.
            // This keeps the command parseable.
            Run(FormattableString.Invariant($"tilt {x} {y} {z}"));
            // The rows read the tilt in hundredths. For example, with Z -0.6 and Y below zero, -60
            // is 15 past the neutral -75, and 15 / 80 gives -0.1875. In the next-to-last row, both
            // 0.04 and 0.0375 fall under 0.05, so both axes are zeroed.
            Near(new Vector3(horizontal, 0, vertical) * 9, Body("Player").velocity, 0.001f);
        }

        // UserInput: neutral Z -80 when Y < 0; Y > 0 adds 20; a weak axis beside a strong one becomes 0.35, signed
        // as its own axis; both zeroed only when each is under 0.1; the move's direction at 3.4 (idle: Y rotation frozen)
        [Theory]
        [InlineData(0.25, 0.5, -0.9, 0.5, 0.375)]
        [InlineData(0.25, -0.5, -0.8, 1, 0)]
        [InlineData(0.05, -0.5, 0.2, 0.35, -1)]
        [InlineData(-0.5, -0.5, -0.85, -1, 0.35)]
        [InlineData(0.04, -0.5, -0.9, 0.08, 0.125)]
        [InlineData(0.04, -0.5, -0.85, 0, 0)]
        public void TheTiltCharactersConversion(float x, float y, float z, float horizontal, float vertical)
        {
            // Same practice setup as the player's conversion, but the tilt character is checked.
            TiltPractice();
            Run(FormattableString.Invariant($"tilt {x} {y} {z}"));
            // In the row with Z -0.9, the vertical is 10 / 80 = 0.125 and the horizontal is 4 / 50
            // = 0.08. Only Z -0.85 gives 0.0625, which is under 0.1 together with 0.08, so that
            // row zeroes both.
            Vector3 move = new Vector3(horizontal, 0, vertical);
            // Only the direction is compared, since any move is normalized to 3.4. For example,
            // (0.35, -1) becomes a 3.4 m/s velocity pointing mostly backwards.
            Near(move == Vector3.zero ? move : move.normalized * 3.4f, Body("tiltCharacter").velocity, 0.001f);
            // Standing still freezes every rotation. Moving keeps Y position frozen along with X
            // and Z rotation, which leaves the character free to turn.
            Assert.Equal(move == Vector3.zero ? RigidbodyConstraints.FreezeRotation
                : RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ, Body("tiltCharacter").constraints);
        }

        // UserInput: run 3.4 or 0.5 with Left Shift; walking by default 1.7 or 1 with Left Shift
        [Theory]
        [InlineData(false, false, 3.4)]
        [InlineData(false, true, 0.5)]
        [InlineData(true, false, 1.7)]
        [InlineData(true, true, 1)]
        public void LeftShiftSwitchesTheTiltCharactersSpeed(bool walkByDefault, bool shift, float speed)
        {
            TiltPractice();
            // walkByDefault is set directly on the component. This makes the four rows cover every
            // pairing of default and Shift.
            Find("tiltCharacter").GetComponent<UserInput>().walkByDefault = walkByDefault;
            // The key state is sent before the tilt, so the same frame's speed already reflects
            // Shift.
            Run("key LeftShift " + (shift ? "down" : "up"), "tilt 0 0.5 -0.9");
            // Full forward tilt makes the speed the whole of the Z velocity. For example, walking
            // by default with Shift held gives 1.
            Near(new Vector3(0, 0, speed), Body("tiltCharacter").velocity, 0.001f);
        }

        // Hard opponents: the button shows 12.5 s after GO for 1 s
        [Fact]
        public void TheCatchButtonLetsThePlayerCatchOnlyWhileHeldAndShown()
        {
            // Two level clicks choose the hard opponents.
            Go("addOpponnentsLvl", "addOpponnentsLvl");
            Shoot shoot = Player.GetComponent<Shoot>();
            Image button = Arena.buttonHandler.GetComponent<Image>();
            // Pressing before the button is shown grants no capture.
            Run("press catchButton");
            Assert.False(shoot.canCapture);
            // The 12.5 s wait starts after Go's 3.1 s, which is past GO, so this press lands while
            // the button is shown.
            Run("release catchButton", "wait 12.5", "press catchButton");
            Assert.True(button.enabled && shoot.canCapture);
            Run("release catchButton");
            Assert.False(shoot.canCapture);
            // Even when held through the whole second, the button hides and capture ends together.
            Run("press catchButton", "wait 1");
            Assert.False(button.enabled || shoot.canCapture);
        }

        // a nearer ball across the middle does not hide the arrow
        [Fact]
        public void TheArrowPointsFromThePlayerToTheNearestFreeBallOnItsSideUntilItHoldsOne()
        {
            Go("addAllies");
            MeshRenderer arrow = Arena.arrow.GetComponent<MeshRenderer>();
            GameObject nearest = Arena.balls[0];
            // The player stands one unit on its own side of the mid wall.
            Player.transform.position = Arena.midWall.position + new Vector3(0, 0, -1);
            // Ball 1 is placed half a unit past the middle, 1.5 from the player. It is closer than
            // ball 0 but must not take the arrow.
            Arena.balls[1].transform.position = Arena.midWall.position + new Vector3(0, 0.3f, 0.5f);
            Run("wait 0.1");
            Assert.True(arrow.enabled);
            // The arrow sits at the player's position, raised by 0.025.
            Near(Player.transform.position + new Vector3(0, 0.025f, 0), arrow.transform.position);
            Vector3 away = arrow.transform.position - nearest.transform.position;
            // Only the horizontal part of the ball-to-arrow offset is compared with the arrow's
            // forward, within one degree.
            Assert.True(Vector3.Angle(new Vector3(away.x, 0, away.z), arrow.transform.forward) < 1);

            // Once the player holds the ball, the arrow is hidden.
            PlayerTakes(nearest);
            Assert.False(arrow.enabled);
        }

        [Fact]
        public void AnAgentsCursorKeepsItsRotationAndIsHiddenOnThePlayersTeam()
        {
            Go("addAllies");
            // The wait gives the agents' cursors time to settle before they are read.
            Run("wait 2");
            foreach (GameObject agent in Arena.agents)
            {
                Cursor cursor = agent.GetComponentInChildren<Cursor>();
                bool ally = agent.GetComponent<AIMovement>().teamP;
                // Both cursor images show for opponents and both stay hidden for allies.
                Assert.Equal(new[] { !ally, !ally }, new[] { cursor.cursor1.enabled, cursor.cursor2.enabled });
                agent.transform.rotation = Quaternion.Euler(0, 120, 0);
                // Turning the agent 120° must leave its cursor at world identity rotation after a
                // frame.
                Run("wait 0.02");
                Assert.Equal(Quaternion.identity, cursor.transform.rotation);
            }
        }

        // at Easy the crosshair locks on an agent within 2.4 and hands it to the player's Shoot; it goes after 1 s
        [Theory]
        [InlineData(new string[0], true)]
        [InlineData(new[] { "addOpponnentsLvl" }, false)]
        public void TheCrosshairLocksOnANearAgentOnlyAtEasy(string[] level, bool locks)
        {
            // The empty row keeps Easy; the other adds one level.
            Go(level);
            GameObject agent = Arena.agents[0];
            PlayerTakes(Arena.balls[0]);
            Run("swipe 960 200 960 350");
            // The crosshair appears from the swipe's throw and is looked up by its clone name.
            GameObject crosshair = Find("crosshair(Clone)");
            GameObject aim = Player.GetComponent<Shoot>().target;
            // The agent is placed √(1 + 0.25 + 1) = 1.5 from the crosshair, within the 2.4 lock
            // range.
            agent.transform.position = crosshair.transform.position + new Vector3(1, -0.5f, 1);
            Run("wait 0.04");
            // Without a lock, the target stays what it was before the agent moved.
            Assert.Equal(locks ? agent : aim, Player.GetComponent<Shoot>().target);
            // A locked crosshair sits 0.6 above and 0.5 behind the agent.
            if (locks) Near(agent.transform.position + new Vector3(0, 0.6f, -0.5f), crosshair.transform.position);
            Run("wait 1");
            // Unity's overloaded == makes a destroyed object compare equal to null.
            Assert.True(crosshair == null);
        }

        [Fact]
        public void MenuSparklesGoOutOneByOneAndComeBackWhenTheirGroupIsEnabled()
        {
            GameObject group = Find("sparkles"), first = Find("sparkle1"), last = Find("sparkle3");
            // After 0.6 s the first sparkle is out while the last still shows. By 1.6 s the last
            // has gone out too.
            Run("wait 0.6");
            Assert.False(first.activeSelf);
            Assert.True(last.activeSelf);
            Run("wait 1");
            Assert.False(last.activeSelf);

            // Turning the group off and on again relights every sparkle and restarts the sequence.
            group.SetActive(false);
            group.SetActive(true);
            Assert.True(first.activeSelf && last.activeSelf);
            Run("wait 0.6");
            Assert.False(first.activeSelf);
        }

        [Fact]
        public void TheCourtsBillboardFacesTheCamera()
        {
            Stage(0);
            // The billboard already matches the camera when the match starts, and it must follow a
            // new camera rotation within a frame.
            Assert.Equal(UnityEngine.Camera.main.transform.rotation, Find("billboard").transform.rotation);
            UnityEngine.Camera.main.transform.rotation = Quaternion.Euler(20, 10, 0);
            Run("wait 0.02");
            Assert.Equal(Quaternion.Euler(20, 10, 0), Find("billboard").transform.rotation);
        }

        [Fact]
        public void TheCitysLowPolyHousesAreColouredAndCombinedIntoOneMesh()
        {
            Stage(1);
            GameObject houses = Find("lopoHouses");
            Assert.Equal(new Color(0.8f, 0.6f, 0.4f), houses.GetComponent<MeshRenderer>().sharedMaterial.color);
            Assert.NotNull(houses.GetComponent<MeshFilter>().mesh);
            Assert.True(houses.activeSelf);
            // The first three children are switched off once their meshes are combined into the
            // parent's mesh.
            Assert.All(Enumerable.Range(0, 3), i => Assert.False(houses.transform.GetChild(i).gameObject.activeSelf));

            // a shed given the houses' material and a colour of its own leaves the houses' colour
            GameObject shed = new GameObject("lopoShed");
            shed.AddComponent<MeshRenderer>().sharedMaterial = houses.GetComponent<MeshRenderer>().sharedMaterial;
            shed.AddComponent<LopoColorer>().color = Color.red;
            Run("wait 0.02");
            // The shed turns red while the houses keep their colour. The shed's colour must
            // therefore land on a material of its own, not on the shared one.
            Assert.Equal(Color.red, shed.GetComponent<MeshRenderer>().sharedMaterial.color);
            Assert.Equal(new Color(0.8f, 0.6f, 0.4f), houses.GetComponent<MeshRenderer>().sharedMaterial.color);
        }

        [Fact]
        public void TheDesertsCamelWalksItsLoopOfPoints()
        {
            Stage(2);
            Camel camel = Find("camel").GetComponent<Camel>();
            Vector3[] points = camel.points.Select(t => t.position).ToArray();
            Vector3 at = camel.transform.position;
            Run("wait 5");
            // In five seconds the camel walks 5 along Z, facing mostly forward.
            Near(at + new Vector3(0, 0, 5), camel.transform.position);
            Assert.True(camel.transform.forward.z > 0.9f);
            Run("wait 2");
            // Seven seconds in, the camel has moved on to point index 1.
            Assert.Equal(1, camel.i);
            Run("wait 13");
            // Twenty seconds in, the loop has come back to its first pair of points.
            Assert.Equal(new[] { points[0], points[1] }, new[] { camel.point1, camel.point2 });
        }

        [Fact]
        public void TheSnowsCampfireFlickersGrowsWithItsMultiplierAndGoesOutWhileTheSmokePlays()
        {
            Stage(3);
            ParticleSystem flames = Find("flames").GetComponent<ParticleSystem>();
            // The flames start at size 2, speed 10 and lifetime 7.5.
            Assert.Equal(new[] { 2f, 10f, 7.5f }, new[] { flames.startSize, flames.startSpeed, flames.startLifetime });
            Assert.True(flames.playing);
            AudioSource smoke = Find("smoke").GetComponent<AudioSource>();
            Assert.True(smoke.isPlaying);
            // The smoke plays one of the clips from its own extinguish list.
            Assert.Contains(smoke.clip, Find("smoke").GetComponent<SmokeParticles>().extinguishSounds);

            Light light = Find("fireLight").GetComponent<Light>();
            float intensity = light.intensity;
            Run("wait 0.1");
            Assert.NotEqual(intensity, light.intensity);
            // Within 0.1 s the light's intensity changes and stays between 0 and 2. Its local
            // position stays within 0.87 of one unit up.
            Assert.InRange(light.intensity, 0, 2);
            Assert.InRange((light.transform.localPosition - Vector3.up).magnitude, 0, 0.87f);

            // Both the campfire and the light are extinguished before the check.
            Run("click campfire Extinguish", "click fireLight Extinguish");
            Vector3 at = light.transform.localPosition;
            Run("wait 0.1");
            Assert.False(flames.emission.enabled || Find("embers").GetComponent<ParticleSystem>().emission.enabled);
            Assert.False(light.enabled);
            // Once out, the light no longer moves, so its local position stays exactly where it
            // was.
            Assert.Equal(at, light.transform.localPosition);
        }

        [Fact]
        public void ATrampolineSpringsBackToWhereItStood()
        {
            Stage(4);
            Transform trampoline = Find("trampoline").transform;
            Vector3 origin = trampoline.position;
            // The trampoline is pushed half a unit below where it started.
            trampoline.position = origin + new Vector3(0, -0.5f, 0);
            Run("wait 0.1");
            Assert.True(trampoline.GetComponent<Rigidbody>().velocity.y > 0);
            Run("wait 3");
            // After 3.1 s it is back within 0.1 of its origin.
            Near(origin, trampoline.position, 0.1f);
        }

        [Fact]
        public void TheDesertsNestSendsARunnersSnakeEvery3SecondsThatLives20()
        {
            Stage(2);
            // The lambda re-reads the scene each time it is called, so every count is current.
            Func<GameObject[]> snakes = () => EngineHost.SceneObjects().Where(g => g.name == "snake(Clone)").ToArray();
            // Two snakes are present at the start, and the first 3 s wait adds one.
            Assert.Equal(2, snakes().Length);
            Run("wait 3");
            Assert.Equal(3, snakes().Length);
            // Every snake faces mostly along negative Z.
            Assert.All(snakes(), s => Assert.True(s.transform.forward.z < -0.85f));
            Run("wait 15");
            // Eighteen seconds in, the count is seven.
            Assert.Equal(7, snakes().Length);
        }

        // a player's hit shows its points rising and fading for 1 s
        [Fact]
        public void TheScorePopupRisesFadesAndGoes()
        {
            Go();
            GameObject ball = Arena.balls[0], agent = Arena.agents[0];
            PlayerHits(ball, agent);
            GameObject popup = Find("scoreText(Clone)");
            float y = popup.transform.position.y;
            Run("wait 0.5");
            // Assert.Equal with precision 1 rounds both values to one decimal place. Half a second
            // gives a rise of 0.5 and an alpha of 0.5.
            Assert.Equal(y + 0.5f, popup.transform.position.y, 1);
            Assert.Equal(0.5f, popup.GetComponent<TextMesh>().color.a, 1);
            // The star fades in step with the text.
            Assert.Equal(popup.GetComponent<TextMesh>().color.a, popup.GetComponent<ScoreText>().star.color.a);
            Run("wait 0.6");
            // By 1.1 s the popup has been destroyed.
            Assert.True(popup == null);
        }

        // the elf's puffs at the balls it brings over go after 2.5 s
        [Fact]
        public void TheElfsPuffsDestroyThemselves()
        {
            Go();
            Run("click Player specialPowerElf");
            // The elf's special power leaves two puffs.
            Assert.Equal(2, EngineHost.SceneObjects().Count(g => g.name == "elfEffect(Clone)"));
            Run("wait 2.4");
            // Both puffs still exist at 2.4 s and are gone by 2.5 s.
            Assert.Equal(2, EngineHost.SceneObjects().Count(g => g.name == "elfEffect(Clone)"));
            Run("wait 0.1");
            Assert.DoesNotContain(EngineHost.SceneObjects(), g => g.name == "elfEffect(Clone)");
        }

        // a seed that brings mummies and spacemen to both teams
        [Fact]
        public void OnlyEnemyMummiesAndSpacemenGetTheirColours()
        {
            // Seed 0 fixes the random draw, so the same team mix comes up on every run.
            Run("seed 0");
            // Five allies and five opponents are added to the match.
            Go(Enumerable.Repeat("addAllies", 5).Concat(Enumerable.Repeat("addOpponnents", 5)).ToArray());
            var seen = new System.Collections.Generic.HashSet<string>();
            foreach (GameObject agent in Arena.agents)
            {
                Shoot.CharacterType type = agent.GetComponent<Shoot>().characterType;
                bool enemy = !agent.GetComponent<AIMovement>().teamP;
                seen.Add(type + (enemy ? " enemy" : " ally"));
                // Every agent carries both colour components, whatever its type.
                Material eyes = agent.GetComponent<MummyEyes>().eyes.GetComponent<SkinnedMeshRenderer>().material;
                Material visor = agent.GetComponent<SpaceManVisor>().visor.GetComponent<SkinnedMeshRenderer>().material;
                bool mummy = type == Shoot.CharacterType.Mummy && enemy, spaceman = type == Shoot.CharacterType.Spaceman && enemy;
                Assert.Equal(mummy ? Color.yellow : Color.white, eyes.GetColor("_Color"));
                Assert.Equal(mummy ? Color.yellow : Color.white, eyes.GetColor("_EmissionColor"));
                // Only enemy spacemen get the orange Color32 visor; every other agent keeps white.
                Assert.Equal(spaceman ? (Color)new Color32(255, 80, 0, 255) : Color.white, visor.GetColor("_Color"));
            }
            // xUnit's Superset requires that seen holds all four pairings. The seed must really
            // give both teams mummies and spacemen.
            Assert.Superset(new System.Collections.Generic.HashSet<string> { "Mummy enemy", "Mummy ally", "Spaceman enemy", "Spaceman ally" }, seen);
        }
    }
}
