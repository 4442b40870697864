// Arena match jobs (scenes 2-6, PersonalCameraScript and the characters), run as the example runs
// them: from the menu through practice's skip, with the contacts and clip events the engine finds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Action = graphIA.Action;
using GooglePlayGames;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test drives the game through Run commands and reads the arena's PersonalCameraScript,
    /// with the static MenuScript values reset first by the constructor.
    /// </summary>
    public class ArenaTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Fresh runs before every test and no static
        /// value left by an earlier test reaches the next.
        /// </summary>
        public ArenaTests() { Fresh(); }

        /// <summary>The session state a match reads, as a first match of a fresh player with tips off.</summary>
        static void Fresh()
        {
            MenuScript.showTipsDialogs = false;
            MenuScript.firstCatch = false;
            MenuScript.streakCounter = 1;
            // Both ad counters start at zero; the ad theory below sets them to match - 1, so that
            // a chosen match number comes next.
            MenuScript.matchsInThisSession = MenuScript.matchsWithOutAds = 0;
        }

        /// <summary>
        /// Looked up on every read rather than kept, so after a scene reload, such as playAgain or
        /// nextLevel, it gives the new scene's camera.
        /// </summary>
        static PersonalCameraScript Arena { get { return Camera<PersonalCameraScript>(); } }
        static GameObject Player { get { return Arena.player.gameObject; } }

        /// <summary>From the menu (its clicks) through practice's skip into the stage.</summary>
        void StartMatch(params string[] menu)
        {
            // enableMainMenu comes first so the setup clicks land on the main menu; each of them
            // is applied before StartMatchPress, so the match is built from them.
            Run("click Menu enableMainMenu");
            foreach (string click in menu) Run("click Menu " + click);
            // No wait follows the skip, so callers add their own waits and can act before the
            // countdown ends.
            Run("click Menu StartMatchPress", "click \"Main Camera\" skip");
        }

        /// <summary>Starts the match and waits out the 3-2-1 countdown.</summary>
        void Go(params string[] menu)
        {
            StartMatch(menu);
            // 3.1 s covers the three one-second countdown steps seen in the tip test, plus a
            // margin, so the joystick and the agents are enabled on return.
            Run("wait 3.1");
        }

        static object Call(object target, string method, params object[] args)
        {
            // Reaches private methods too. A missing name makes GetMethod return null and Invoke
            // then throw; an overloaded name makes GetMethod throw AmbiguousMatchException.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        /// <summary>
        /// Db gives the columns joined by single spaces in this order: "37 37 1 14 1 1 1" is
        /// curr_stars 37, total_stars 37, hits 1, curr_matchs 14, total_matchs 1, wins 1, utility
        /// 1; the tournament test reads the level from utility.
        /// </summary>
        const string Profile = "SELECT curr_stars, total_stars, hits, curr_matchs, total_matchs, wins, utility FROM basic_info";

        [Fact]
        public void CustomSetUpBringsTheMenuTeamsWithTheirLevelsBallsAndCourt()
        {
            // Two allies and two extra opponents give 2 allies against 3 ("3 vs 3" counting the
            // player); one level click lifts the allies from Easy to Medium, two lift the
            // opponents to Hard.
            StartMatch("addAllies", "addAllies", "addOpponnents", "addOpponnents", "addAlliesLvl", "addOpponnentsLvl", "addOpponnentsLvl");
            Run("wait 0.1");

            Vector3 p = new Vector3(5.61f, -0.04f, 2.12f);
            Assert.Equal(p, Arena.player.position);
            Assert.Equal("3 vs 3", Arena.matchInfoText.text);
            Assert.Equal("Hard", Arena.matchLvlText.text);
            // The bar and the level text belong to tournament matches; the tournament theory
            // checks that they are shown there.
            Assert.False(Arena.progressBar.enabled);
            Assert.Equal(5, Arena.agents.Count);
            // Agents and balls share indexes, with the allies first: indexes 0-1 are allies with
            // balls on the player's side of the middle wall, and 2-4 are opponents with enemy
            // material and balls beyond it.
            for (int i = 0; i < 5; i++)
            {
                GameObject agent = Arena.agents[i];
                bool ally = i < 2;
                Assert.Equal(ally, agent.GetComponent<AIMovement>().teamP);
                Assert.Equal(ally ? InitializationScript.Level.Medium : InitializationScript.Level.Hard, agent.GetComponent<InitializationScript>().lvl);
                Assert.Equal(!ally, agent.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.name.EndsWith("EnemyMaterial"));
                Assert.Equal(ally, Arena.balls[i].GetComponent<BallScript>().isOnPlayerSide);
                Assert.Equal(ally, Arena.balls[i].transform.position.z < Arena.midWall.position.z);
            }
            Assert.Equal(5, Arena.balls.Count);
            // five characters besides the player: walls 1.6 in at the sides, 1.35 at the back, 2.47 at the front, their middle the barrier
            Assert.Equal(p.x + 5 - 1.6f, Arena.rightWall.position.x, 3);
            // Worked from the spawn: right wall x = 5.61 + 5 - 1.6 = 9.01, back z = 2.12 - 4 +
            // 1.35 = -0.53, front z = 2.12 + 15.14 - 2.47 = 14.79, so the middle wall sits near
            // (-0.53 + 14.79) / 2 = 7.13.
            Assert.Equal(p.z - 4 + 1.35f, Arena.backWall.position.z, 3);
            Assert.Equal(p.z + 15.14f - 2.47f, Arena.frontWall.position.z, 3);
            // Here the third argument is a tolerance of 0.05, while the integer third arguments
            // above give decimal places of precision.
            Assert.Equal(Arena.midWall.position.z, (Arena.backWall.position.z + Arena.frontWall.position.z) / 2, 0.05);
            Assert.Equal(0.6915585f, Arena.courtFloor.transform.localScale.x, 5);
        }

        // tournament levels 1-36 give team sizes and level as OnLevelWasLoadedKG's loop computes
        [Theory]
        [InlineData(1, 0, 1, "Easy")]
        [InlineData(10, 0, 1, "Medium")]
        public void TournamentLevelGivesTeamsLevelAndBar(int level, int allies, int opponents, string levelName)
        {
            Run("click Menu enableMainMenu", "click Menu enablePickSceneMenuForArena");
            // The level is set after the pick-scene menu opens and before StartMatchPress, so the
            // match reads it when it starts.
            MenuScript.currTournamentLvl = level;
            Run("click Menu StartMatchPress", "click \"Main Camera\" skip");

            Assert.Equal(allies + opponents, Arena.agents.Count);
            Assert.Equal(allies, Arena.agents.Count(a => a.GetComponent<AIMovement>().teamP));
            // The player counts on his own team, so level 1, with no allies and one opponent,
            // shows "1 vs 1".
            Assert.Equal((allies + 1) + " vs " + opponents, Arena.matchInfoText.text);
            Assert.Equal(levelName, Arena.matchLvlText.text);
            Assert.All(Arena.agents, a => Assert.Equal(levelName, a.GetComponent<InitializationScript>().lvl.ToString()));
            Assert.Equal(level + "/36", Arena.arenaLvlText.text);
            Assert.True(Arena.progressBar.enabled && Arena.arenaLvlText.enabled);
            // The front image fills to level/36 and the back one to the level before it: at level
            // 10 that is 10/36 ≈ 0.278 and 9/36 = 0.25.
            Assert.Equal(level / 36f, Arena.progressBarImg2.fillAmount, 5);
            Assert.Equal((level - 1) / 36f, Arena.progressBarImg.fillAmount, 5);
        }

        [Fact]
        public void TipFirstThenCountdownThenPlayPowersAndTheCatchButton()
        {
            MenuScript.showTipsDialogs = true;
            // Four false tip flags together with firstCatch make the match show the first tip at
            // the start and the catch advice later.
            MenuScript.arenaTips = new List<bool> { false, false, false, false };
            MenuScript.firstCatch = true;
            StartMatch();
            Run("wait 2");
            // Two seconds in, the tip is up and the countdown text is still empty: the countdown
            // waits until the tip is closed.
            Assert.True(Arena.tipsMenu.enabled && Arena.tips[0].enabled);
            Assert.Equal("", Arena.startTimerText.text);

            Run("click \"Main Camera\" closeTips");
            Assert.False(Arena.tipsMenu.enabled);
            var counted = new List<string> { Arena.startTimerText.text };
            // During each of the three seconds the match is loading and the joystick is off; the
            // collected texts go "3", "2", "1", then "GO!" after the third second.
            for (int i = 0; i < 3; i++)
            {
                Assert.True(Arena.loading && !Player.GetComponent<JoystickPlayerController>().enabled);
                Run("wait 1");
                counted.Add(Arena.startTimerText.text);
            }
            Assert.Equal(new[] { "3", "2", "1", "GO!" }, counted);
            Assert.False(Arena.loading);
            Assert.True(Player.GetComponent<JoystickPlayerController>().enabled);
            Assert.True(Arena.agents[0].GetComponent<AIMovement>().enabled && Arena.agents[0].GetComponent<AIAgent>().enabled);

            Run("wait 5.6"); // powers at 3.5, 6 and 8.5 s after the countdown began
            GameObject[] powers = GameObject.FindGameObjectsWithTag("Power");
            // 5.6 s after GO plus the 3 s countdown makes 8.6 s since the countdown began, just
            // past the third power at 8.5 s.
            Assert.Equal(3, powers.Length);
            Assert.All(powers, w => Assert.InRange(w.transform.position.x, Arena.leftWall.position.x, Arena.rightWall.position.x));
            Assert.All(powers, w => Assert.InRange(w.transform.position.z, Arena.backWall.position.z, Arena.frontWall.position.z));

            // Easy opponents: the catch button shows 15 s after GO, the first time with the advice that pauses
            var image = Arena.buttonHandler.GetComponent<Image>();
            // 5.6 s have passed since GO; 9.5 more make 15.1 s, just past the 15 s at which the
            // button appears.
            Assert.False(image.enabled);
            Run("wait 9.5");
            Assert.True(image.enabled && Arena.catchAdvice.activeSelf);
            // The first showing pauses the game behind the advice, so timeScale stays 0 until
            // unPauseAdvice.
            Assert.Equal(0, Time.timeScale);
            Run("click \"Main Camera\" unPauseAdvice", "wait 1.8");
            // After unpausing, the button is still up at 1.8 s and gone by 2 s, together with the
            // advice.
            Assert.True(image.enabled);
            Run("wait 0.2");
            Assert.False(image.enabled || Arena.catchAdvice.activeSelf);
        }

        // the nearest opponent (Expert: always) dodges; the throw clip's event releases the ball at the point
        [Fact]
        public void ForwardSwipeAimsAndTheThrowEventReleasesTheBallAtThePoint()
        {
            // Three level clicks make the opponents Expert, so the nearest one always dodges.
            Go("addOpponnentsLvl", "addOpponnentsLvl", "addOpponnentsLvl");
            GameObject ball = Arena.balls[0], opponent = Arena.agents[0];
            PlayerTakes(ball);
            // The swipe ends farther up the screen than it starts; the crosshair is drawn 0.5
            // above a target between 1 and 10 ahead of the player.
            Run("swipe 960 200 960 350");

            GameObject crosshair = Find("crosshair(Clone)"), target = Find("auxTgt(Clone)");
            Assert.Equal(target.transform.position + new Vector3(0, 0.5f, 0), crosshair.transform.position);
            Assert.InRange(target.transform.position.z - Arena.player.position.z, 1, 10);
            Assert.Contains("ThrowTheBall", Player.GetComponent<Animator>().triggersSet);
            Assert.True(opponent.GetComponent<AIMovement>().evading);

            // 0.4 s lets the throw clip reach its event, which frees the ball from the hand and
            // from TouchLogic at height 0.65.
            Run("wait 0.4");
            Assert.Null(ball.transform.parent);
            Assert.Null(Player.GetComponent<TouchLogic>().ball);
            Assert.Equal(0.65f, ball.transform.position.y, 3);
            Vector3 toTarget = target.transform.position - ball.transform.position, v = ball.GetComponent<Rigidbody>().velocity;
            // Only the horizontal parts are compared: the flight must point within 1 degree of the
            // target, with a speed above 5.
            Assert.True(Vector3.Angle(new Vector3(v.x, 0, v.z), new Vector3(toTarget.x, 0, toTarget.z)) < 1 && v.magnitude > 5);
        }

        // the throw point and the start point must lie more than 1 ahead; one finger while the joystick moves is refused
        [Theory]
        [InlineData("swipe 960 200 960 0", false, false)]
        [InlineData("swipe 960 0 960 350", false, false)]
        [InlineData("swipe 960 200 960 350", true, false)]
        [InlineData("swipe 960 200 960 350 2", true, true)]
        public void SwipesThatEndOrStartTooNearOrOneFingerWhileMovingAreRefused(string swipe, bool moving, bool throws)
        {
            Go();
            PlayerTakes(Arena.balls[0]);
            // joystick 0 1 keeps the stick pushed forward through the swipe, which is the moving
            // case.
            if (moving) Run("joystick 0 1");
            // By row: a swipe ending below its start is refused, and so is one starting at y 0;
            // while moving, the plain swipe is refused and the one with the trailing 2 is taken.
            Run(swipe);

            Assert.Equal(throws, Player.GetComponent<Animator>().triggersSet.Contains("ThrowTheBall"));
            // A refused swipe leaves no crosshair in the scene, so the trigger and the crosshair
            // must agree.
            Assert.Equal(throws, EngineHost.SceneObjects().Any(g => g.name == "crosshair(Clone)"));
        }

        // the barrier on the middle line stops the player, pushed forward, while his thrown ball crosses it
        [Fact]
        public void TheMiddleLineStopsThePlayerButNotHisBall()
        {
            Go();
            GameObject ball = Arena.balls[0];
            PlayerTakes(ball);
            // Three seconds of pushing forward bring the player against the middle barrier, where
            // he stays within 0.5 of it on his own side.
            Run("joystick 0 1", "wait 3", "joystick 0 0");
            Assert.InRange(Arena.player.position.z, Arena.midWall.position.z - 0.5f, Arena.midWall.position.z);
            // Stepping back for 0.3 s frees the player before the swipe; one second later the
            // thrown ball is more than 1 beyond the barrier.
            Run("joystick 0 -1", "wait 0.3", "joystick 0 0", "swipe 960 200 960 350", "wait 1");
            Assert.True(ball.transform.position.z > Arena.midWall.position.z + 1);
        }

        [Fact]
        public void WalkingUpToAFloorBallPutsItInTheHandAndLowersTheCamera()
        {
            StartMatch("addAllies");
            // 2.9 s is just short of the countdown's end, so the ball is placed before the player
            // can move.
            Run("wait 2.9");
            // The chosen ball lies free: it is neither being carried nor in a hand.
            GameObject ball = Arena.balls.First(b => !b.GetComponent<BallScript>().carrying && !b.GetComponent<BallScript>().onHand);
            ball.transform.position = Arena.player.position + new Vector3(0, 0, 1.5f);
            Run("wait 0.12");
            float cameraHeight = Arena.transform.position.y;
            // Each joystick command re-aims straight at the ball from the player's current
            // position; the 200 tries bound the loop if the pick-up never happens, and the asserts
            // after it then fail.
            for (int frame = 0; frame < 200 && Player.GetComponent<TouchLogic>().ball == null; frame++)
            {
                Vector3 way = (ball.transform.position - Arena.player.position).normalized;
                // Invariant formatting keeps a dot as the decimal sign whatever the machine's
                // culture, so the command's numbers read the same everywhere.
                Run(FormattableString.Invariant($"joystick {way.x} {way.z}"));
            }
            Run("joystick 0 0");
            Assert.Equal(ball, Player.GetComponent<TouchLogic>().ball);
            Assert.True(ball.GetComponent<BallScript>().carrying);
            Assert.Contains("Crouch", Player.GetComponent<Animator>().triggersSet);

            // The pick-up starts with carrying and the Crouch trigger; 0.7 s later the ball sits
            // on agentBallPos and the camera has dropped by more than 0.4.
            Run("wait 0.7");
            Assert.True(Arena.transform.position.y < cameraHeight - 0.4f);
            Assert.True(ball.GetComponent<BallScript>().onHand);
            Assert.Equal("agentBallPos", ball.transform.parent.name);
        }

        // Hard opponents: the button shows 12.5 s after GO for 1 s; held while shown, the flying ball is caught
        [Theory]
        [InlineData(12.6, true)]
        [InlineData(5, false)]
        public void AFlyingBallIsCaughtOnlyWhileTheShownCatchButtonIsHeld(double wait, bool caught)
        {
            // Two level clicks make the single opponent Hard, so the catch button follows the Hard
            // timing given above.
            StartMatch("addOpponnentsLvl", "addOpponnentsLvl");
            GameObject agent = Arena.agents[0], ball = Arena.balls[0];
            Run("wait 1");
            AgentTakes(agent, ball);
            agent.GetComponent<Shoot>().throwing = true; // holds the agent's own throw (its plans wait while it throws) until the test's
            // The second wait puts the check either inside the button's shown second (12.6) or
            // well before it appears (5).
            Run("wait 1.1", FormattableString.Invariant($"wait {wait}"));
            Assert.Equal(caught, Arena.buttonHandler.GetComponent<Image>().enabled);

            agent.GetComponent<Shoot>().throwing = false;
            // Dropping the hold and calling shoot directly sends the ball at the player now,
            // rather than when the agent's own plan would throw.
            agent.GetComponent<Shoot>().shoot(ball, Player);
            // After 0.45 s of flight the button is held while the hit is reported, and released
            // after it.
            Run("wait 0.45", "press catchButton");
            Hit(ball, Player);
            Run("release catchButton");
            Assert.Equal(caught ? ball : null, Player.GetComponent<TouchLogic>().ball);
            // Players start with 3 lives here: a catch keeps all three and hands the ball to
            // TouchLogic, while a hit costs one.
            Assert.Equal(caught ? 3 : 2, Player.GetComponent<Shoot>().lifes);
        }

        // points by the opponents' level (Expert: 20); the last life ragdolls the agent, frees its ball and takes it out
        [Fact]
        public void HitsTakeLivesAndScoreAndTheLastOneTakesTheAgentOut()
        {
            const int points = 20;
            StartMatch("addAllies", "addOpponnentsLvl", "addOpponnentsLvl", "addOpponnentsLvl");
            // With one ally listed first, agents[1] is the only opponent; balls[0] is the player's
            // ball and balls[1] goes into the opponent's hand.
            GameObject ally = Arena.agents[0], opponent = Arena.agents[1], ball = Arena.balls[0], held = Arena.balls[1];
            Run("wait 1");
            AgentTakes(opponent, held);
            opponent.GetComponent<Shoot>().throwing = true; // holds its own throw: the ball stays in its hand

            // The first hit leaves one of two lives, stops the opponent's Animator, and scores 20
            // both on the HUD and on a floating score text.
            PlayerHits(ball, opponent);
            Assert.Equal(1, opponent.GetComponent<Shoot>().lifes);
            Assert.False(opponent.GetComponent<Animator>().enabled);
            Assert.Equal(points.ToString(), Arena.pointsText.text);
            Assert.Equal(points.ToString(), Find("scoreText(Clone)").GetComponent<TextMesh>().text);

            Run("wait 1");
            PlayerHits(ball, opponent);
            Assert.Equal(0, opponent.GetComponent<Shoot>().lifes);
            // With no lives left the body becomes a ragdoll: Body and collider are off, and its
            // first rigidbody is no longer kinematic.
            Assert.False(opponent.GetComponent<Body>().enabled || opponent.GetComponent<Collider>().enabled);
            Assert.False(opponent.GetComponent<Body>().rigidbodies[0].isKinematic);
            Assert.Null(held.transform.parent);
            Assert.False(held.GetComponent<BallScript>().onHand);
            // The agent leaves both the arena's list and its ally's opponents list, so no one
            // plans against it; the points reach 2 × 20 = 40.
            Assert.DoesNotContain(opponent, Arena.agents);
            Assert.DoesNotContain(opponent, ally.GetComponent<AIMovement>().opponents);
            Assert.Equal((2 * points).ToString(), Arena.pointsText.text);
            Run("wait 2");
            // Checked with == rather than Assert.Null: a destroyed Unity object equals null only
            // through that operator, while the reference itself stays set.
            Assert.True(opponent == null);
        }

        [Fact]
        public void AgentsWalkToTheirTargetsAndOneGivenABallThrowsItAtAnOpponent()
        {
            Go("addOpponnentsLvl", "addOpponnentsLvl");
            GameObject agent = Arena.agents[0], ball = Arena.balls[0];
            var walker = agent.GetComponent<AIAgent>();
            // posList[0] is the agent's current walk target; half a second must bring the agent
            // more than 1 closer to it.
            Transform target = walker.posList[0];
            float before = (target.position - agent.transform.position).magnitude;
            Run("wait 0.5");
            Assert.True((target.position - agent.transform.position).magnitude < before - 1);

            AgentTakes(agent, ball);
            // Polls in 0.02 s steps, for at most 2 s, until the agent sets its throw trigger.
            for (int i = 0; i < 100 && !agent.GetComponent<Animator>().triggersSet.Contains("ThrowTheBall"); i++) Run("wait 0.02");
            Assert.Equal(Action.Attack, agent.GetComponent<InitializationScript>().currAction);
            Assert.True(agent.GetComponent<Shoot>().throwing);
            // The ball is still in the hand while throwing is true; 0.5 s later the throw has
            // released it.
            Assert.Equal(ball.transform.parent, agent.transform.Find(Prefabs.HandPath));

            Run("wait 0.5");
            Assert.Null(ball.transform.parent);
            Assert.Equal(agent, ball.GetComponent<BallScript>().shootedBy);
            // A z velocity below -5 sends the ball toward the player's side, whose back wall has
            // the lower z.
            Assert.True(ball.GetComponent<Rigidbody>().velocity.z < -5);
            Assert.False(agent.GetComponent<InitializationScript>().iGotIt);
            Run("wait 1.5");
            // Within 1.5 s after the throw, the agent records exactly one movement in
            // afterAttackMovements.
            Assert.Equal(1, walker.afterAttackMovements.Sum());
        }

        // a perfect aim with the level's probability (Easy 0.25), otherwise an attack weighted by what the agent sees
        [Theory]
        [InlineData(true, true, 5, 3, 3, 2)]
        [InlineData(false, false, 4, 3, 5, 0)]
        [InlineData(false, true, 1, 4, 4, 5)]
        [InlineData(true, false, 5, 0, 4, 0)]
        public void AttackTypeIsChosenByTheBallsSeen(bool here, bool there, float direct, float predictive, float crafty, float ballWay)
        {
            Go();
            GameObject agent = Arena.agents[0];
            var move = agent.GetComponent<AIMovement>();
            var brain = agent.GetComponent<InitializationScript>();
            move.planning = true;
            brain.isHere = here;
            brain.isThere = there;
            float total = direct + predictive + crafty + ballWay;
            var seen = new HashSet<Action>();
            // Each seed draws the two values the method will use, then the seed is restored so the
            // method draws the same two: the first decides the perfect aim, the second, scaled by
            // the total weight, picks the attack.
            for (int seed = 0; seed < 200; seed++)
            {
                UnityEngine.Random.InitState(seed);
                float perfect = UnityEngine.Random.value, choice = UnityEngine.Random.value * total;
                UnityEngine.Random.InitState(seed);
                brain.currAction = Action.Attack;
                Call(move, "decideAttackTypeAndDirection");
                // Worked for the first row, with weights 5, 3, 3, 2 (total 13): a choice of 6.5
                // passes direct 5, falls below 5 + 3 = 8 and gives Predictive_Atck, while a
                // perfect value under 0.25 keeps Attack.
                Action expected = perfect < 0.25f ? Action.Attack : choice < direct ? Action.Direct_Atck : choice < direct + predictive ? Action.Predictive_Atck
                    : choice < direct + predictive + crafty ? Action.Crafty_Atck : Action.BallDir_Atck;
                Assert.Equal(expected, brain.currAction);
                // prob is 1 for a perfect aim and 0 for every other choice.
                Assert.Equal(perfect < 0.25f ? 1 : 0, agent.GetComponent<Shoot>().prob);
                seen.Add(expected);
            }
            // The 200 seeds must reach every kind: Attack, plus each action with a positive
            // weight, so the second row (ballWay 0) expects 4.
            Assert.Equal(1 + new[] { direct, predictive, crafty, ballWay }.Count(w => w > 0), seen.Count);
        }

        // the aim from what the agent learnt: 2 from the opponent, beside or behind it, where it went most after throws
        [Theory]
        [InlineData(new[] { 4, 1, 0, 0 }, false, 1, 1)]
        [InlineData(new[] { 0, 3, 1, 0 }, false, 1, -1)]
        [InlineData(new[] { 0, 0, 2, 1 }, false, -1, -1)]
        [InlineData(new[] { 1, 0, 0, 3 }, true, -1, 1)]
        public void KnowledgeAimGoesWhereTheOpponentWentMost(int[] moves, bool afterBallOnItsSide, int ahead, int side)
        {
            Go();
            GameObject agent = Arena.agents[0];
            var walker = agent.GetComponent<AIAgent>();
            // The four counts go into the list the enum value names: isThereMovements for 1,
            // afterAttackMovements for 0.
            Array.Copy(moves, afterBallOnItsSide ? walker.isThereMovements : walker.afterAttackMovements, 4);
            // ListWithKnowledge is a private nested enum, so its value is built with Enum.ToObject
            // for the reflective call.
            Type list = typeof(AIMovement).GetNestedType("ListWithKnowledge", BindingFlags.NonPublic);

            var aim = (GameObject)Call(agent.GetComponent<AIMovement>(), "attackPosUsingKnowledge", Enum.ToObject(list, afterBallOnItsSide ? 1 : 0));

            Vector3 direction = Arena.player.position - agent.transform.position;
            Vector3 across = Vector3.Cross(direction, Vector3.up).normalized;
            // The largest count at index 0, 1, 2 or 3 maps to (ahead, side) = (1, 1), (1, -1),
            // (-1, -1) or (-1, 1); the mix is normalised and scaled to 2, so in the first row each
            // axis gets 2/√2 ≈ 1.414.
            Vector3 expected = Arena.player.position + (direction.normalized * ahead + across * side).normalized * 2;
            Assert.True((aim.transform.position - expected).magnitude < 0.001f);
        }

        // each team plans a power pick-up in its own half, else heads for the away point farther from the ball
        [Fact]
        public void AwayFromTheBallTakesAPowerInItsHalfOrAnAwayPoint()
        {
            // One ally made Hard (one add and two level clicks) plays against the default single
            // opponent, also made Hard.
            Go("addAllies", "addAlliesLvl", "addAlliesLvl", "addOpponnentsLvl", "addOpponnentsLvl");
            foreach (GameObject agent in Arena.agents)
            {
                var move = agent.GetComponent<AIMovement>();
                var walker = agent.GetComponent<AIAgent>();
                move.planning = false;
                agent.GetComponent<InitializationScript>().currAction = Action.AwayFromTheBall;
                move.Planificate();
                // Comparing squared distances picks the same point as plain distances would:
                // leftAway when it is farther from the opponents' ball, otherwise rightAway.
                Transform away = (move.opponentBall.transform.position - move.leftAway.position).sqrMagnitude
                    > (move.opponentBall.transform.position - move.rightAway.position).sqrMagnitude ? move.leftAway : move.rightAway;
                Assert.Same(away, Assert.Single(walker.posList));

                // The power goes at the middle x and halfway through the agent's own half in z:
                // back wall to middle for the player's team, middle to front wall otherwise.
                float half = move.teamP ? (Arena.backWall.position.z + Arena.midWall.position.z) / 2 : (Arena.midWall.position.z + Arena.frontWall.position.z) / 2;
                GameObject power = UnityEngine.Object.Instantiate(Arena.firePower, new Vector3(Arena.midWall.position.x, 0.3f, half), Quaternion.identity);
                move.planning = false;
                // Planning again with the power present must replace the away point with the power
                // as the single target.
                move.Planificate();
                Assert.Same(power.transform, Assert.Single(walker.posList));
            }
        }

        // all opponents out, the player out (also as the clock runs out before the menus show), or the clock at 0
        // with the team counts; the bonus with the streak's is added and the result is saved once
        [Theory]
        [InlineData("win", "YOU WIN", "+30 Bonus!", 2, "37 37 1 14 1 1 1")]
        [InlineData("lose", "YOU LOSE", "+10 Bonus!", 1, "10 10 0 14 1 0 1")]
        [InlineData("lose at 2 s", "YOU LOSE", "+10 Bonus!", 1, "10 10 0 14 1 0 1")]
        [InlineData("addAllies", "YOU WIN", "+30 Bonus!", 2, "30 30 0 14 1 1 1")]
        [InlineData("addOpponnents", "YOU LOSE", "+10 Bonus!", 1, "10 10 0 14 1 0 1")]
        public void MatchEndShowsTheResultAndSavesIt(string end, string result, string bonus, int streak, string profile)
        {
            // The win and lose rows play against one opponent; the team rows play out the clock
            // with one side a character larger.
            if (end == "win" || end.StartsWith("lose"))
            {
                StartMatch();
                GameObject opponent = Arena.agents[0], ball = Arena.balls[0];
                if (end != "win") { Run("wait 1"); AgentTakes(opponent, ball); opponent.GetComponent<Shoot>().throwing = true; } // holds its own throw until the test's
                Run("wait 2.1");
                if (end == "win")
                {
                    // With one life left, a single hit takes out the only opponent and wins the
                    // match.
                    opponent.GetComponent<Shoot>().lifes = 1;
                    PlayerHits(ball, opponent);
                }
                else
                {
                    Player.GetComponent<Shoot>().lifes = 1;
                    if (end == "lose at 2 s") Arena.timeText.text = "2";
                    opponent.GetComponent<Shoot>().throwing = false;
                    opponent.GetComponent<Shoot>().shoot(ball, Player);
                    Run("wait 2");
                }
            }
            else
            {
                Go(end);
                // 100 s outlasts the clock, which starts at 99 as the pause test shows; two
                // against one wins and one against two loses.
                Run("wait 100");
                Assert.Equal("0", Arena.timeText.text);
            }
            Assert.True(Arena.battleFinished);
            Assert.Equal(result, Arena.winOrLoseText.text);
            Assert.Equal(bonus, Arena.bonusText.text);
            // From Fresh's streak of 1, a win makes 2 and a loss leaves 1.
            Assert.Equal(streak, MenuScript.streakCounter);

            // Four seconds let the stars be counted and saved, so the row holds this match's
            // result.
            Run("wait 4");
            Assert.Equal(profile, Db(Profile));
            Assert.True(Arena.scoreMenu.enabled);
            Assert.Equal("Newbie!", Arena.levelText.text);
            Run("click \"Main Camera\" hideScoreMenu");
            Assert.True(Arena.endMenu.enabled && Arena.playAgainText.enabled && Arena.mainMenuText.enabled);
            // The end menu repeats curr_stars, the first column of the saved row.
            Assert.Equal(profile.Split(' ')[0], Arena.scoreOnEndMenuText.text);
        }

        // the star totals report their achievement to the sign-in stand-in
        [Theory]
        [InlineData(490, "YOUR_ACHIEVEMENT_ID_500")]
        [InlineData(995, "YOUR_ACHIEVEMENT_ID_1000")]
        [InlineData(19995, "YOUR_ACHIEVEMENT_ID_20000")]
        public void StarTotalsReachedReportTheirAchievement(int stars, string achievement)
        {
            // Losing at once adds the 10 bonus: 490 + 10 = 500, 995 + 10 = 1005 and 19995 + 10 =
            // 20005 each cross their goal.
            SetProfile("total_stars", stars);
            Go();
            Player.GetComponent<Shoot>().lifes = 0;
            Run("wait 0.1");
            Social.ShowAchievementsUI();
            // The last line printed by ShowAchievementsUI must end with this achievement at 100.
            Assert.EndsWith("{ " + achievement + " = 100 }", EngineHost.Printed.Last());
        }

        // with random ads on (and matches left), an ad on the firstAds-th match, then every showAdsEach
        [Theory]
        [InlineData(1, 3, true)]
        [InlineData(1, 4, false)]
        [InlineData(1, 10, true)]
        [InlineData(0, 3, false)]
        public void AnAdShowsOnTheFirstAdsMatchThenEveryFew(int randomAds, int match, bool ad)
        {
            Go();
            MenuScript.showRandomAds = randomAds;
            MenuScript.firstAds = 3;
            MenuScript.showAdsEach = 7;
            // Setting the counters to match - 1 makes the ending match the match-th: with firstAds
            // 3 and showAdsEach 7 ads come at 3 and 10, none at 4, and none at all with random ads
            // off.
            MenuScript.matchsInThisSession = MenuScript.matchsWithOutAds = match - 1;
            // Only lines printed after this count are searched, so ads shown earlier don't count.
            int printed = EngineHost.Printed.Count;
            Player.GetComponent<Shoot>().lifes = 0;
            Run("wait 3");

            Assert.True(Arena.scoreMenu.enabled);
            Assert.Equal(ad, EngineHost.Printed.Skip(printed).Any(line => line.StartsWith("Advertisement: ad shown")));
        }

        // a tournament win raises the level (bar filled, next level) or, at 36, completes it
        [Theory]
        [InlineData(1, "2 vs 2", false)]
        [InlineData(36, "1 vs 1", true)]
        public void TournamentWinTakesThePlayerToTheNextLevel(int level, string next, bool completed)
        {
            Run("click Menu enableMainMenu", "click Menu enablePickSceneMenuForArena");
            MenuScript.currTournamentLvl = level;
            Run("click Menu StartMatchPress", "click \"Main Camera\" skip", "wait 2.9");
            GameObject ball = Arena.balls.First(b => b.transform.parent == null && !b.GetComponent<BallScript>().carrying);
            // ToList copies the agents because each agent taken out leaves Arena.agents during the
            // loop, and changing a list under foreach throws.
            foreach (GameObject opponent in Arena.agents.ToList())
            {
                opponent.GetComponent<Shoot>().lifes = 1;
                PlayerHits(ball, opponent);
            }
            Assert.Equal("YOU WIN", Arena.winOrLoseText.text);
            // Level 36 wraps back to 1 as completed; otherwise the next level is stored both in
            // MenuScript and in the last column of the saved row.
            Assert.Equal(completed ? 1 : level + 1, MenuScript.currTournamentLvl);
            Assert.EndsWith(" " + (completed ? 1 : level + 1), Db(Profile));
            Assert.Equal(!completed, Arena.nextLvlText.enabled);
            Assert.Equal(completed, Arena.completedText.enabled);
            Assert.False(Arena.playAgainText.enabled);
            Run("wait 1.1");
            Assert.True(Arena.progressBar.enabled);

            // Thirty seconds is ample time for the score menu, after which hideScoreMenu shows the
            // end menu with the next-level text and the play-again button.
            Run("wait 30", "click \"Main Camera\" hideScoreMenu");
            Assert.True(Arena.nextLvlText.enabled && Arena.playAgainBtnImg.enabled);
            Social.ShowAchievementsUI();
            // Only completing level 36 reports the tournament achievement.
            Assert.Equal(completed, EngineHost.Printed.Last().Contains("YOUR_ACHIEVEMENT_ID_TOURNAMENT_COMPLETED"));
            Run("click \"Main Camera\" nextLevel", "wait 0.1");
            // Level 2 is played 2 vs 2, and level 1, after completion, 1 vs 1 again.
            Assert.Equal(next, Arena.matchInfoText.text);
        }

        [Theory]
        [InlineData("playAgain", 2)]
        [InlineData("mainMenu", 0)]
        public void EndMenuPlaysAgainOrGoesBackToTheMenuOnceTheStarsAreCounted(string button, int scene)
        {
            Go();
            Player.GetComponent<Shoot>().lifes = 0;
            // At 2.1 s the stars are still being counted, so the click changes nothing and the
            // match stays finished.
            Run("wait 2.1", "click \"Main Camera\" " + button);
            Assert.True(Arena.battleFinished);
            // Once the score menu is hidden, the same click leads to scene 2, the arena again, or
            // to scene 0, the menu.
            Run("wait 1", "click \"Main Camera\" hideScoreMenu", "click \"Main Camera\" " + button);
            Assert.Equal(scene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            // A replay starts a new match: loading again and no longer finished.
            if (scene == 2) Assert.True(Arena.loading && !Arena.battleFinished);
        }

        // the last match played shows need-matches; 400 stars or a finished video give 20
        [Theory]
        [InlineData(500, "finished", "useStars", "buyedMenu", "110 20")]
        [InlineData(100, "finished", "useStars", "cantStartMatchMenu", "110 0")]
        [InlineData(100, "finished", "showVideoForStars", "buyedMenu", "110 20")]
        [InlineData(100, "skipped", "showVideoForStars", "youDidntSeeMenu", "110 0")]
        public void WithNoMatchesLeftStarsOrAVideoBuyTwentyMore(int stars, string video, string click, string menu, string after)
        {
            // One match is left; load 0 restarts from the menu scene so the profile is read again,
            // and Fresh then resets the session values.
            SetProfile("curr_matchs, curr_stars", 1, stars);
            Run("load 0");
            Fresh();
            Go();
            // Losing at once uses up the last match and adds the 10 bonus, so 500 becomes 510 and
            // 100 becomes 110.
            Player.GetComponent<Shoot>().lifes = 0;
            Run("wait 4", "click \"Main Camera\" hideScoreMenu");
            Assert.True(Arena.needMatchsCanvas.enabled);
            Assert.False(Arena.playAgainBtnImg.enabled);

            // The ad command sets how the video ends before the click. 400 stars buy 20 matches,
            // so 510 - 400 = 110; 110 stars are too few, and a skipped video gives nothing.
            Run("ad " + video, "click \"Main Camera\" " + click);
            // The expected canvas is read by its field name through reflection.
            Assert.True(((Canvas)typeof(PersonalCameraScript).GetField(menu).GetValue(Arena)).enabled);
            Assert.Equal(after, Db("SELECT curr_stars, curr_matchs FROM basic_info"));
        }

        [Fact]
        public void PauseStopsTimeAndTouchesAndResumeGivesThemBackHalfASecondLater()
        {
            Go();
            // Three paused seconds leave the 99 s clock unchanged.
            Run("click \"Main Camera\" pauseGame", "wait 3");
            Assert.True(Arena.pauseMenu.enabled);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("99", Arena.timeText.text);
            Assert.True(Player.GetComponent<TouchLogic>().paused);

            Run("click \"Main Camera\" unPauseGame", "wait 0.4");
            Assert.Equal(1, Time.timeScale);
            Assert.False(Arena.pauseMenu.enabled);
            // Touches stay blocked 0.4 s after resuming and are back by 0.6 s.
            Assert.True(Player.GetComponent<TouchLogic>().paused);
            Run("wait 0.2");
            Assert.False(Player.GetComponent<TouchLogic>().paused);
        }

        // a ball out of court comes back, power cleared, on the side with fewer other balls; an agent at the edge plans again
        [Theory]
        [InlineData(2, false)]
        [InlineData(0, true)]
        public void BallOutComesBackOnTheEmptierSideAndAnAgentAtTheEdgePlansAgain(int index, bool playerSide)
        {
            StartMatch("addAllies", "addAllies");
            // The agents are two allies and then one opponent, so ball 2 starts on the opponents'
            // side and ball 0 on the player's.
            GameObject ball = Arena.balls[index];
            Run("wait 1");
            // The ball is placed 2 behind the back wall at throwing height, flying away at 12 and
            // carrying a Fire power, so the test can see the power cleared and the shooter
            // forgotten.
            ball.transform.position = Arena.backWall.position + new Vector3(0, 0.65f, -2);
            ball.GetComponent<BallScript>().power = BasePowerScript.PowerType.Fire;
            ball.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -12);
            Run("wait 0.5");

            BallScript moved = ball.GetComponent<BallScript>();
            Assert.Equal(BasePowerScript.PowerType.None, moved.power);
            Assert.Null(moved.shootedBy);
            // For ball 2, the other two balls started on the player's side, which leaves the
            // opponents' side emptier.
            Assert.Equal(playerSide, moved.isOnPlayerSide);
            Assert.InRange(ball.transform.position.x, Arena.leftWall.position.x, Arena.rightWall.position.x);
            Assert.InRange(ball.transform.position.z, playerSide ? Arena.backWall.position.z : Arena.midWall.position.z,
                playerSide ? Arena.midWall.position.z : Arena.frontWall.position.z);

            Run("wait 2");
            AIMovement agent = Arena.agents[2].GetComponent<AIMovement>();
            agent.planning = false;
            BoxCollider back = Find("outOfCourt").GetComponents<BoxCollider>()[2];
            // agents[2] is the opponent: with planning cleared, moving it 1 below the world centre
            // of the third box of outOfCourt must make it plan again.
            Bring(agent.gameObject, back.transform.TransformPoint(back.center) - Vector3.up);
            Assert.True(agent.planning);
        }
    }
}
