// Runner jobs (scene 7, infiniteModeCamera, WorldCreator and the runner pieces), run from the
// menu's runner mode through the example's runner scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives runner mode through menu clicks and script commands, then checks the public and
    /// private state of the runner camera, the player and the saved database columns.
    /// </summary>
    public class RunnerTests : GameTest
    {
        /// <summary>
        /// Looked up again on every access instead of being cached, so reads after a scene reload
        /// go through Camera&lt;infiniteModeCamera&gt;() once more.
        /// </summary>
        static infiniteModeCamera Runner { get { return Camera<infiniteModeCamera>(); } }

        /// <summary>
        /// Found by the name "Player" on each access, so it follows whichever player object the
        /// current scene holds.
        /// </summary>
        Shoot Player { get { return Find("Player").GetComponent<Shoot>(); } }

        /// <summary>Runner mode from the menu at the given opponent level, with tips and the first-catch advice off.</summary>
        void StartRunner(int difficulty = 0)
        {
            Run("click Menu enableMainMenu", "click Menu enablePickGameModeMenu", "click Menu enablePickCharMenuForInfinite");
            // Each click raises the opponent level by one, so a difficulty of 3 means three
            // clicks, which the expert test relies on.
            for (int i = 0; i < difficulty; i++) Run("click Menu addOpponnentsLvl");
            // Both flags are cleared before StartMatchPress. Left on, the tips menu opens at
            // start, and the first catch button brings up the advice, which sets Time.timeScale to
            // 0.
            MenuScript.showTipsDialogs = false;
            MenuScript.firstCatch = false;
            Run("click Menu StartMatchPress");
        }

        /// <summary>The player passes the next stage's trigger, as it runs along the track.</summary>
        void Pass(int stages)
        {
            // levels.Count is read again on every pass because passing a trigger can add or drop a
            // stage.
            for (int i = 0; i < stages; i++)
            {
                // Aims at the second-to-last stage's trigger, so with four stages it moves to
                // "stageTrigger#2".
                Vector3 zone = Find("stageTrigger#" + (Runner.levels.Count - 2)).transform.position;
                // Only z changes, so the player keeps its lane and height while jumping to the
                // trigger.
                Bring(Player.gameObject, new Vector3(Player.transform.position.x, Player.transform.position.y, zone.z));
            }
        }

        /// <summary>Runs forward until the condition holds (at most 20 s), keeping the obstacle type if one is given (passing a level turns it).</summary>
        void RunUntil(System.Func<bool> condition, int obstacles = -1)
        {
            // Full forward stick, held for every wait that follows.
            Run("joystick 0 1");
            // 100 steps of 0.2 s caps the run at 20 s.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                // The type is written again before each wait because passing a level can change
                // obstacleType.
                if (obstacles >= 0) Runner.obstacleType = obstacles;
                Run("wait 0.2");
            }
            // Fails the test when the condition is still false after the cap.
            Assert.True(condition());
        }

        [Fact]
        public void StartGivesAFasterThreeLivesPlayerAnAgentAheadATipAndTheCountdown()
        {
            // Does not use StartRunner, so the tips and first-catch flags stay as they are and the
            // tips menu shows.
            Run("click Menu enableMainMenu", "click Menu enablePickGameModeMenu", "click Menu enablePickCharMenuForInfinite", "click Menu StartMatchPress");

            Assert.Equal(7, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(3, Player.lifes);
            Assert.Equal(2.5f, Player.GetComponent<ThirdPersonCharacter>().m_MoveSpeedMultiplier);
            GameObject agent = Assert.Single(Runner.agents);
            // The single agent starts 20 to 25 units ahead of the player along z.
            Assert.InRange(agent.transform.position.z - Player.transform.position.z, 20, 25);
            // The third argument is a precision in decimal places, so the ball's z must match the
            // agent's to one place.
            Assert.Equal(agent.transform.position.z, Assert.Single(Runner.balls).transform.position.z, 1);
            Assert.True(Runner.tipsMenu.enabled);
            Assert.True(Runner.tips[0].enabled);

            // The countdown only begins once the tips are closed, which is why the timer reads "3"
            // right after.
            Run("click \"Main Camera\" closeTips");
            Assert.Equal("3", Runner.startTimerText.text);
            Run("wait 1");
            Assert.Equal("2", Runner.startTimerText.text);
            Run("wait 1");
            Assert.Equal("1", Runner.startTimerText.text);
            // The joystick controller stays off until "GO!".
            Assert.False(Player.GetComponent<JoystickPlayerController>().enabled);
            Run("wait 1");
            Assert.Equal("GO!", Runner.startTimerText.text);
            Assert.True(Player.GetComponent<JoystickPlayerController>().enabled);
        }

        [Fact]
        public void TheCatchButtonShowsNowAndThenAndTheFirstTimeTheAdvicePausesTheRun()
        {
            StartRunner();
            MenuScript.firstCatch = true;
            // At 12.9 s the catch button is still hidden; by 13.1 s it has appeared.
            Run("wait 12.9");
            Assert.False(Runner.buttonHandler.GetComponent<UnityEngine.UI.Image>().enabled);

            Run("wait 0.2");
            Assert.True(Runner.buttonHandler.GetComponent<UnityEngine.UI.Image>().enabled);
            Assert.True(Runner.catchAdvice.activeSelf);
            // The first catch stops the game through Time.timeScale until the advice is dismissed.
            Assert.Equal(0, Time.timeScale);

            // 2.1 s after the advice is dismissed the button is hidden again.
            Run("click \"Main Camera\" unPauseAdvice", "wait 2.1");
            Assert.False(Runner.buttonHandler.GetComponent<UnityEngine.UI.Image>().enabled);
            Assert.False(Runner.catchAdvice.activeSelf);
            // The next appearance comes 12 s later with time running at 1, so the advice only
            // pauses the first time.
            Run("wait 12");
            Assert.True(Runner.buttonHandler.GetComponent<UnityEngine.UI.Image>().enabled);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void TheCatchButtonReadsInThePlayersLanguage()
        {
            // The language is chosen before the match starts.
            Run("click Menu setSpanish");
            StartRunner();
            Assert.Equal("Atrapar", Runner.buttonHandler.GetComponentInChildren<UnityEngine.UI.Text>().text);
        }

        // Expert: an agent every 1 s, 35 stars a level up
        [Fact]
        public void OpponentLevelSetsTheAgentPaceAndTheLevelUpStars()
        {
            StartRunner(3);
            // agentsCreationRateTime is private, so it is read through reflection.
            var paceField = typeof(infiniteModeCamera).GetField("agentsCreationRateTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Assert.Equal(1f, (float)paceField.GetValue(Runner), 3);

            // Six passes reach level 2, where expert gives 35 stars; the easy run in the next test
            // gets 8.
            Pass(6);

            Assert.Equal(2, Runner.currLvl);
            Assert.Equal("35", Runner.pointsText.text);
        }

        [Fact]
        public void StageTriggersBuildTheTrackAheadAndEveryThirdStagesArrowRaisesTheLevel()
        {
            StartRunner();
            Run("wait 5");
            float wall = Runner.backWall.transform.position.z;

            // The track starts with three stages. Each pass adds one 38.3 units past the last, up
            // to four kept, after which the oldest goes.
            for (int stage = 4; stage <= 6; stage++)
            {
                float last = Runner.levels.Last().transform.position.z;
                Pass(1);
                GameObject added = Runner.levels.Last();
                Assert.Equal(last + 38.3f, added.transform.position.z, 2);
                Assert.StartsWith("houses", added.name);
                // Of stages 4 to 6, only stage 6 shows its arrow.
                Assert.Equal(stage == 6, added.GetComponentInChildren<WorldCreator>().arrow.GetComponent<MeshRenderer>().enabled);
                Assert.Equal(System.Math.Min(stage, 4), Runner.levels.Count);
                // The back wall stays still on the pass that makes stage 4 and then moves 38.3
                // units per pass, so it is 76.6 units on by stage 6.
                Assert.Equal(wall + (stage - 4) * 38.3f, Runner.backWall.transform.position.z, 2);
            }
            // Five passes in all, and the level and clock are unchanged.
            Pass(2);
            Assert.Equal("1", Runner.lvlCountText.text);
            Assert.NotEqual("40", Runner.timeText.text);

            // The sixth pass raises the level to 2, resets the clock to 40 and awards 8 stars.
            Pass(1);

            Assert.Equal("2", Runner.lvlCountText.text);
            Assert.Equal("40", Runner.timeText.text);
            Assert.Equal("8", Runner.pointsText.text);
            Assert.Equal(4, Runner.levels.Count);
        }

        [Fact]
        public void LevelUpsRotateTheStageThemeAndTheObstacleTypeAndFromLevelTenArmTheRun()
        {
            StartRunner();
            // Prefixes indexed by stageType: 0 houses, 1 snow, 2 desert.
            string[] themes = { "hous", "snow", "dese" };
            var types = new List<string>();
            while (Runner.currLvl < 10)
            {
                // The theme is taken before the pass because the stage just added was built with
                // the old stageType.
                int level = Runner.currLvl, theme = Runner.stageType;
                Pass(1);
                Assert.StartsWith(themes[theme], Runner.levels.Last().name);
                // Each level-up is logged as stageType then obstacleType, for example "21" for
                // desert with snowballs.
                if (Runner.currLvl > level) types.Add(Runner.stageType + "" + Runner.obstacleType);
            }

            // Nine level-ups take the run from level 1 to 10.
            Assert.Equal(new[] { "00", "10", "11", "11", "21", "22", "22", "02", "00" }, types);
            // Reaching level 10 gives the player the Fire power.
            Assert.Equal(BasePowerScript.PowerType.Fire, Player.power);
            Run("wait 3");
            RunUntil(() => Runner.agents.Count > 1);
            // Agents made after that carry the Special power.
            Assert.Equal(BasePowerScript.PowerType.Special, Runner.agents.Last().GetComponent<Shoot>().power);
        }

        [Fact]
        public void RunningSpawnsAgentsWithBallsStarsBoxesLivesAndHolesAheadButStandingStillSpawnsNothing()
        {
            StartRunner();
            Run("wait 8");
            // Standing still for 8 s adds no agents.
            Assert.Single(Runner.agents);

            // A short step to the right, then a slow forward walk for 20 s, then a stop.
            Run("joystick 1 0", "wait 0.15", "joystick 0 0.1", "wait 20", "joystick 0 0"); // beside the lane the pieces come in

            float z = Player.transform.position.z;
            Assert.True(Runner.agents.Count > 5);
            Assert.Equal(Runner.agents.Count, Runner.balls.Count);
            foreach (List<GameObject> pieces in new[] { Runner.agents, Runner.stars, Runner.boxs, Runner.lifes, Runner.holes })
                Assert.Contains(pieces, p => p != null && p.transform.position.z > z);
            // With obstacle type 0, none of the snow or desert obstacles appear.
            Assert.Empty(Runner.snakes.Concat(Runner.snowBalls).Concat(Runner.holesIce).Concat(Runner.holesDesert));
            Run("wait 4.5");
            int made = Runner.agents.Count + Runner.stars.Count + Runner.boxs.Count + Runner.holes.Count;
            Run("wait 6");
            // Counts taken after stopping must not grow over the next 6 s.
            Assert.Equal(made, Runner.agents.Count + Runner.stars.Count + Runner.boxs.Count + Runner.holes.Count);
        }

        [Theory]
        [InlineData(0, "holes", "holes")]
        [InlineData(1, "snowBalls", "holesIce")]
        [InlineData(2, "snakes", "holesDesert")]
        public void TheObstacleTypeChoosesTheObstacles(int type, string obstacle, string holes)
        {
            StartRunner();
            // Forced right after the start, before any obstacles are spawned on the run.
            Runner.obstacleType = type;
            string[] names = { "holes", "snowBalls", "holesIce", "snakes", "holesDesert" };
            var before = names.ToDictionary(n => n, n => Pieces(n).Count);

            Run("joystick 0 1", "wait 9");

            foreach (string name in names)
                Assert.Equal(name == obstacle || name == holes, Pieces(name).Count > before[name]);
        }

        /// <summary>
        /// Reads a public list field of the runner camera by its name.
        /// </summary>
        static List<GameObject> Pieces(string list) { return (List<GameObject>)typeof(infiniteModeCamera).GetField(list).GetValue(Runner); }

        [Fact]
        public void PiecesTouchingThePlayerGiveAStarPoisonFreezeAndAHoleTakesAllLives()
        {
            StartRunner();
            // The step to the side keeps the player clear of the incoming pieces.
            Run("wait 3.1", "joystick 1 0", "wait 0.15"); // beside the lane the pieces come in
            // Keeps obstacle type 2 so that snakes spawn alongside stars.
            RunUntil(() => Runner.stars.Any(p => p != null) && Runner.snakes.Any(p => p != null), 2);
            Run("joystick 0 0");

            int points = int.Parse(Runner.pointsText.text);
            GameObject star = Runner.stars.First(p => p != null);
            Bring(star, Player.transform.position);
            Assert.Equal((points + 1).ToString(), Runner.pointsText.text);
            // The collected star is destroyed, so Unity's null comparison holds.
            Assert.True(star == null);

            Bring(Runner.snakes.First(p => p != null), Player.transform.position);
            // A snake slows the animator to 0.3.
            Assert.Equal(0.3f, Player.GetComponent<Animator>().speed);

            RunUntil(() => Runner.holesDesert.Any(p => p != null), 2);
            // A desert hole is kept aside for the end of the test before switching to type 1 for
            // snowballs.
            GameObject hole = Runner.holesDesert.Last(p => p != null);
            RunUntil(() => Runner.snowBalls.Any(p => p != null), 1);
            Run("joystick 0 0");
            Bring(Runner.snowBalls.First(p => p != null), Player.transform.position);
            // A snowball freezes the player by turning off both the animator and the character.
            Assert.False(Player.GetComponent<Animator>().enabled);
            Assert.False(Player.GetComponent<ThirdPersonCharacter>().enabled);

            Bring(hole, Player.transform.position);
            // The hole takes every life and ends the battle, and the shown stars are saved to
            // curr_stars.
            Assert.Equal(0, Player.lifes);
            Assert.Null(Runner.player);
            Assert.True(Runner.battleFinished);
            Assert.Equal(long.Parse(Runner.pointsText.text), Column("curr_stars"));
        }

        [Theory]
        [InlineData(1, 4, 4, false, "")]
        [InlineData(2, 4, 4, false, "")]
        [InlineData(3, 5, 10, true, "10_EXPERT")]
        [InlineData(0, 4, 10, true, "10_EASY 5_EASY")]
        public void ARecordIsALevelAboveTheRecordOfItsDifficulty(int difficulty, int record, int level, bool isRecord, string achievements)
        {
            // Record columns indexed by difficulty.
            string[] columns = { "easy_runner", "mid_runner", "hard_runner", "expert_runner" };
            StartRunner(difficulty);
            // The stored record is overwritten after the start for the chosen difficulty.
            switch (difficulty)
            {
                case 0: MenuScript.easyRunner = record; break;
                case 1: MenuScript.midRunner = record; break;
                case 2: MenuScript.hardRunner = record; break;
                case 3: MenuScript.expertRunner = record; break;
            }
            // Three passes per level, so level 10 takes 30 passes.
            Pass(level == 1 ? 0 : 3 * level);
            // Setting the clock to 1 ends the run.
            Run("wait 3", "type timeText 1", "wait 1");

            // Reaching level 4 against a record of 4 is no record; reaching 10 against 5 is one.
            Assert.Equal(isRecord, Runner.winOrLoseText1.text == "RECORD!");
            Assert.Equal(!isRecord, Runner.loseSound.isPlaying);
            // The column holds the new level on a record and 0 otherwise.
            Assert.Equal(isRecord ? level : 0L, Column(columns[difficulty]));
            Run("wait 15", "click \"Main Camera\" mainMenu", "click Menu showAchievements");
            string shown = EngineHost.Printed.Last(l => l.StartsWith("Play Games achievements"));
            foreach (string name in new[] { "5_EASY", "10_EASY", "5_EXPERT", "10_EXPERT", "5_MID", "5_HARD" })
                Assert.Equal(achievements.Split(' ').Contains(name), shown.Contains("_" + name + "_RUNNER"));
        }

        // a last life taken by an agent's ball is a loss (10 stars), saved once though the clock runs out before the menus show
        [Fact]
        public void ALastLifeTakenByABallIsALossSavedOnce()
        {
            StartRunner();
            Run("wait 3.1");
            GameObject agent = Runner.agents[0], ball = Runner.balls[0];
            // One life and two seconds left, so the losing hit and the clock running out are close
            // together.
            Player.lifes = 1;
            Runner.timeText.text = "2";
            AgentThrows(agent, ball, Player.gameObject);
            Hit(ball, Player.gameObject);
            Assert.Equal(0, Player.lifes);
            Run("wait 3");
            // Stars 10, no wins and one match, so the loss is counted only once.
            Assert.Equal("10 0 1", Db("SELECT curr_stars, wins, total_matchs FROM basic_info"));
        }

        [Fact]
        public void PauseStopsTheClockAndTheEndMenuPlaysAgainOrGoesToTheMainMenu()
        {
            StartRunner();
            Run("wait 4.5", "click \"Main Camera\" pauseGame", "wait 3");
            Assert.True(Runner.pauseMenu.enabled);
            // Three seconds of pause leave the clock at 38, so it stood still.
            Assert.Equal("38", Runner.timeText.text);

            Run("click \"Main Camera\" unPauseGame", "wait 1");
            Assert.False(Runner.pauseMenu.enabled);
            // One more second of play brings it to 37.
            Assert.Equal("37", Runner.timeText.text);

            // Setting the clock to 1 and waiting 8 s reaches the end or score menu.
            Run("type timeText 1", "wait 8");
            Assert.True(Runner.endMenu.enabled || Runner.scoreMenu.enabled);
            // Play again reloads scene 7 with three lives and a fresh 40 on the clock.
            Run("click \"Main Camera\" hideScoreMenu", "click \"Main Camera\" playAgain", "wait 0.1");
            Assert.Equal(7, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(3, Player.lifes);
            Assert.Equal("40", Runner.timeText.text);
            Assert.False(Runner.endMenu.enabled);

            Run("click \"Main Camera\" mainMenu");
            // The main menu button goes to scene 0 with the main menu showing.
            Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.True(Find("Menu").GetComponent<MenuScript>().mainMenu.enabled);
        }
    }
}
