// Each mode played as a user plays it, with waits and the player's own input alone: the engine
// stand-in finds the contacts and plays the clips' events (pick-ups, throws, hits, zones, pieces).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test caps its play loop with an iteration count, so a game that never reaches its goal
    /// ends the loop and fails on the asserts that follow instead of running forever.
    /// </summary>
    public class PlayTests : GameTest
    {
        /// <summary>
        /// Both flags are static, so they outlive a test instance; setting them here gives every
        /// test in this class the same menu state at start.
        /// </summary>
        public PlayTests()
        {
            MenuScript.showTipsDialogs = false;
            MenuScript.firstCatch = false;
        }

        /// <summary>
        /// Turns the direction between two points into a stick command, with world x as the
        /// horizontal axis and world z as the vertical. For example, from (0,0,0) to (3,0,4) it
        /// sends joystick 0.6 0.8 and waits 0.1 s. The y difference still counts in the
        /// normalization, and equal points give joystick 0 0. Invariant formatting keeps the
        /// decimal point a dot under any culture.
        /// </summary>
        void Steer(Vector3 from, Vector3 to)
        {
            Vector3 way = (to - from).normalized;
            Run(FormattableString.Invariant($"joystick {way.x} {way.z}"), "wait 0.1");
        }

        [Fact]
        public void AThreeAgainstThreeMatchPlaysToItsEndAndIsSaved()
        {
            // Two addAllies and two addOpponnents clicks make the three-a-side match. After the
            // skip and 3.1 s, the stick is pushed forward for 0.4 s, then released.
            Run("click Menu enableMainMenu", "click Menu addAllies", "click Menu addAllies", "click Menu addOpponnents", "click Menu addOpponnents",
                "click Menu StartMatchPress", "click \"Main Camera\" skip", "wait 3.1", "joystick 0 1", "wait 0.4", "joystick 0 0");
            var arena = Camera<PersonalCameraScript>();
            int thrown = 0;
            for (int i = 0; i < 400 && !arena.battleFinished; i++)
            {
                Transform player = arena.player;
                // Picks the loose ball nearest the player on the player's side: not in a hand, not
                // carried, and lying low (y < 0.4). Squared distance gives the same order as
                // distance. It is null when no ball qualifies.
                GameObject free = arena.balls.Where(b => b != null && b.GetComponent<BallScript>().isOnPlayerSide && !b.GetComponent<BallScript>().onHand
                    && !b.GetComponent<BallScript>().carrying && b.transform.position.y < 0.4f).OrderBy(b => (b.transform.position - player.position).sqrMagnitude).FirstOrDefault();
                // The player stands still when there is nothing to fetch, steers toward the chosen
                // ball while its hand is empty, and throws once it holds one.
                if (player == null || (free == null && player.GetComponent<TouchLogic>().ball == null)) Run("joystick 0 0", "wait 0.5");
                else if (player.GetComponent<TouchLogic>().ball == null) Steer(player.position, free.transform.position);
                else
                {
                    GameObject ball = player.GetComponent<TouchLogic>().ball;
                    // Stopping and waiting 1 s lets the pick-up finish. The swipe then runs up the
                    // screen from y 200 to 350 to throw.
                    Run("joystick 0 0", "wait 1", "swipe 960 200 960 350", "wait 0.5");
                    // Counts a throw only when the ball has left the hand and names this player as
                    // its shooter, so a swipe that released nothing is not counted.
                    if (ball.GetComponent<BallScript>().shootedBy == player.gameObject && !ball.GetComponent<BallScript>().onHand) thrown++;
                }
            }

            Assert.True(thrown > 0);
            Assert.True(arena.battleFinished);
            Assert.True(arena.agents.Count < 5);
            // The ThrowTheBall trigger on an agent's animator shows that computer players threw
            // too, not only the user.
            Assert.Contains(EngineHost.SceneObjects(), g => g.name.Contains("Agent") && g.GetComponent<Animator>().triggersSet.Contains("ThrowTheBall"));
            // The score menu and the stored total_matchs count of 1 are checked only after 3 more
            // seconds.
            Run("wait 3");
            Assert.True(arena.scoreMenu.enabled);
            Assert.Equal(1L, Column("total_matchs"));
        }

        [Fact]
        public void ThePracticeZoneBallsAndOpponentPlayFromInput()
        {
            Run("click Menu enableMainMenu", "click Menu StartMatchPress", "click \"Main Camera\" takePractice", "joystick 0 0.5", "wait 0.6", "joystick 0 0");
            var practice = Camera<testCameraScript>();
            Assert.True(practice.secondPartMenu.enabled);
            Run("click \"Main Camera\" okPress", "joystick 0 0.5", "wait 0.6", "joystick 0 0");
            Assert.True(practice.thirdPartMenu.enabled);
            Run("click \"Main Camera\" okPress", "wait 1");

            GameObject opponent = Find("Agent(Clone)");
            var patrol = opponent.GetComponent<AIPracticeAgent>();
            // The loop stops when the opponent is gone, has no lives, the fail menu shows, or
            // after 300 turns.
            for (int i = 0; i < 300 && opponent != null && opponent.GetComponent<Shoot>().lifes > 0 && !practice.failCanvas.enabled; i++)
            {
                Transform player = practice.player;
                if (player.GetComponent<TouchLogic>().ball == null)
                {
                    // Only low balls with z below 3 are candidates. If none is left, the loop ends
                    // and the asserts decide.
                    GameObject ball = practice.balls.Where(b => b != null && b.transform.position.y < 0.4f && b.transform.position.z < 3)
                        .OrderBy(b => (b.transform.position - player.position).sqrMagnitude).FirstOrDefault();
                    if (ball == null) break;
                    Steer(player.position, ball.transform.position);
                    Run("joystick 0 0", "wait 1");
                }
                else if (!patrol.stay) Run("wait 0.5");
                else
                {
                    // the ball flies a little to the right of straight ahead: stand so that it meets the standing opponent
                    float off = opponent.transform.position.x - 1.1f - player.position.x;
                    // The clamp keeps each sidestep short so the player does not jump past the 0.1
                    // window. For example, opponent x 2.0 and player x 0.5 give off 0.4, sent as
                    // joystick 0.3 0 for 0.02 s, repeated until the gap is within 0.1.
                    if (Math.Abs(off) > 0.1f) Run(FormattableString.Invariant($"joystick {Mathf.Clamp(off, -0.3f, 0.3f)} 0"), "wait 0.02");
                    else Run("joystick 0 0", "swipe 960 250 960 360", "wait 1.5");
                }
            }
            Run("wait 1");
            Assert.True(opponent == null || opponent.GetComponent<Shoot>().lifes == 0);
            Assert.True(practice.completeMenuCanvas.enabled);
        }

        [Fact]
        public void RunningTheTrackBuildsItTakesStarsAndAgentsThrowAtThePlayer()
        {
            Run("click Menu enableMainMenu", "click Menu enablePickGameModeMenu", "click Menu enablePickCharMenuForInfinite", "click Menu StartMatchPress", "wait 3.1");
            var runner = Camera<infiniteModeCamera>();
            bool thrown = false;
            // Play goes on while the player exists, until points are scored, at least five stages
            // exist and some ball has been thrown, or 600 turns pass.
            for (int i = 0; i < 600 && runner.player != null && (runner.pointsText.text == "0" || runner.createdStages < 5 || !thrown); i++)
            {
                // toward the nearest star ahead, slowly enough to meet it, else beside the lane the pieces come in
                Transform player = runner.player;
                // The nearest star ahead is the one with the smallest z still beyond the player.
                GameObject star = runner.stars.Where(s => s != null && s.transform.position.z > player.position.z).OrderBy(s => s.transform.position.z).FirstOrDefault();
                float x = (star != null ? star.transform.position.x : -4.2f) - player.position.x;
                // A star 2.5 to the right gives joystick 0.5 0.3. Gaps of 5 or more saturate at
                // ±1, and forward stays at 0.3.
                Run(FormattableString.Invariant($"joystick {Mathf.Clamp(x * 0.2f, -1, 1)} 0.3"), "wait 0.1");
                // The |= keeps thrown true once any ball has had a shooter, even if that ball is
                // later destroyed.
                thrown |= runner.balls.Any(b => b != null && b.GetComponent<BallScript>().shootedBy != null);
            }
            Assert.NotEqual("0", runner.pointsText.text);
            Assert.True(runner.createdStages >= 5);
            Assert.True(thrown);
        }
    }
}
