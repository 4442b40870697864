// Main menu jobs (scene 0, MenuScript and its neighbours), run through the example's menu scene.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test gets the GameTest setup: static fields reset to their first values, Random seeded
    /// with 7, the game started in a new temp folder and a command host on a StringWriter. Dispose
    /// then fails the test if the engine logged any error.
    /// </summary>
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Found again on each access, so it reaches whatever object is named Menu at that moment,
        /// including the one a "load 0" brings in.
        /// </summary>
        MenuScript Menu { get { return Find("Menu").GetComponent<MenuScript>(); } }

        /// <summary>Writes the player's row (a played profile) and starts the menu again.</summary>
        void Profile(string columns, params object[] values)
        {
            // SetProfile updates every row of basic_info, with each listed column bound in order
            // to @v0, @v1 and so on.
            SetProfile(columns, values);
            // The menu scene is loaded again after the write, and the assertions that follow read
            // the texts and flags it set up from the updated row.
            Run("load 0");
        }

        /// <summary>
        /// GetField with no binding flags finds public instance fields only. A wrong or non-public
        /// name gives null and a NullReferenceException, not a failed assertion.
        /// </summary>
        T Field<T>(string name) { return (T)typeof(MenuScript).GetField(name).GetValue(Menu); }

        /// <summary>
        /// Lets a test name a Text field by a string from its inline data, for example
        /// "alliesCount" or its Spanish twin "SalliesCount".
        /// </summary>
        string Text(string name) { return Field<Text>(name).text; }

        /// <summary>The canvases the last show listed.</summary>
        string Canvases() { return Console.ToString().Split('\n').Last(l => l.StartsWith("canvases:")).Trim(); }

        bool Printed(string part) { return EngineHost.Printed.Any(l => l.Contains(part)); }

        /// <summary>Gets stars the way a player can: the known promo code worth 1000.</summary>
        void Get1000Stars() { Run("type promoCodeInputText KGFRIEND", "click Menu checkPromoCodeClicked"); }

        /// <summary>
        /// Nothing runs before this but the constructor's Game.Start, so it shows the state of a
        /// brand-new player: the database file is in the data folder, the settings canvas is the
        /// one shown and the main menu is disabled.
        /// </summary>
        [Fact]
        public void FirstStartCopiesTheDatabaseShowsTheNewPlayerAndOpensTheSettings()
        {
            // The database file is checked before any command runs, so it must already exist after
            // Game.Start.
            Assert.True(File.Exists(DatabasePath));
            Run("show");
            string screen = Console.ToString();
            Assert.Contains("canvases: configMenu", screen);
            Assert.Contains("firstStartText: Welcome!", screen);
            Assert.Equal("0", Menu.availableStarsText.text);
            Assert.Equal("15", Menu.availableMatchsText.text);
            Assert.Equal("0", Menu.playedMatchsText.text);
            Assert.Equal("Newbie", Menu.playerLevelText.text);
            Assert.Equal("1/36", Menu.currTrnLvlCountTextOnStageSlctn.text);
            Assert.False(Menu.mainMenu.enabled);
        }

        /// <summary>
        /// Builds a database with only the columns listed here, then checks that a start reads it
        /// and that the other columns then exist with the values asserted at the end.
        /// </summary>
        [Fact]
        public void AnOldDatabaseGetsTheLaterColumnsAndIsRead()
        {
            // The copied file is removed, and the next Db call opens a connection on the missing
            // path, which SQLite answers by creating an empty file for the hand-made table.
            File.Delete(DatabasePath);
            Db("CREATE TABLE basic_info (id INTEGER, curr_stars INTEGER, total_stars INTEGER, hits INTEGER, curr_matchs INTEGER, " +
                "total_matchs INTEGER, wins INTEGER, char1_buyed INTEGER, char2_buyed INTEGER, char3_buyed INTEGER, char4_buyed INTEGER, " +
                "scene1_buyed INTEGER, scene2_buyed INTEGER, scene3_buyed INTEGER, use_joystick INTEGER, use_english INTEGER)");
            // Values go to the sixteen columns in order: id 1, curr_stars 900, total_stars 2500,
            // hits 40, curr_matchs 7, total_matchs 30, wins 12, char1 to char4 1,0,0,0, scene1 to
            // scene3 1,0,0, use_joystick 1, use_english 1.
            object[] row = { 1, 900, 2500, 40, 7, 30, 12, 1, 0, 0, 0, 1, 0, 0, 1, 1 };
            // Makes "@v0, @v1, ... @v15", the same names Query gives the parameters, so each value
            // binds to its place.
            Db("INSERT INTO basic_info VALUES (" + string.Join(", ", row.Select((v, i) => "@v" + i)) + ")", row);

            // The reload is what makes the game meet the older table. The columns asserted below
            // are only read after it.
            Run("load 0");

            Assert.Equal("900", Menu.availableStarsText.text);
            Assert.Equal("7", Menu.availableMatchsText.text);
            Assert.Equal("12", Menu.winsText.text);
            Assert.Equal("Pro", Menu.playerLevelText.text);
            // With this played row the menu opens on the main menu, not on the settings canvas a
            // new player gets.
            Assert.True(Menu.mainMenu.enabled);
            Assert.Equal(1L, Column("show_random_ads"));
            Assert.Equal("01-01-2000 05:00:00", Column("last_video"));
            Assert.Equal(0L, Column("char8_buyed"));
        }

        // each stepper moves and stops at its bound; the Spanish labels follow.
        [Theory]
        [InlineData("subAllies", "addAllies", "alliesCount", "5", "5")]
        [InlineData("addAllies", "subAllies", "alliesCount", "0", "0")]
        [InlineData("subOpponnents", "addOpponnents", "opponentsCount", "6", "6")]
        [InlineData("addOpponnents", "subOpponnents", "opponentsCount", "1", "1")]
        [InlineData("subOpponnentsLvl", "addOpponnentsLvl", "opponentsLvlCount", "Expert", "Experto")]
        [InlineData("addOpponnentsLvl", "subOpponnentsLvl", "opponentsLvlCount", "Easy", "Facil")]
        [InlineData("subAlliesLvl", "addAlliesLvl", "alliesLvlCount", "Expert", "Experto")]
        [InlineData("addAlliesLvl", "subAlliesLvl", "alliesLvlCount", "Easy", "Facil")]
        public void StepperStopsAtItsBoundInBothLanguages(string back, string step, string field, string english, string spanish)
        {
            // Spanish is chosen first, so the Spanish labels are set as the counts change. The
            // game mode menu is opened, then two presses move the count away from the bound under
            // test.
            Run("click Menu setSpanish", "click Menu enablePickGameModeMenu", "click Menu " + back, "click Menu " + back);
            // Seven presses toward the bound are asserted to end on the bound value itself, so the
            // last presses must leave it unchanged.
            for (int i = 0; i < 7; i++) Run("click Menu " + step);

            // Each count appears in four Text fields: the English one, its "1" copy, and the
            // Spanish pair prefixed with S. All four must agree after the last press.
            Assert.Equal(english, Text(field));
            Assert.Equal(english, Text(field + "1"));
            Assert.Equal(spanish, Text("S" + field));
            Assert.Equal(spanish, Text("S" + field + "1"));
        }

        // browsing wraps both ways and shows the name, picture, lock and price.
        [Theory]
        [InlineData("leftStage", 1, "Trampolines Park", "Trampolines Park", "1200", true)]
        [InlineData("rightStage", 5, "Court", "Court", "0", false)]
        [InlineData("leftCharacter", 1, "Xavier", "character8", "1300", true)]
        [InlineData("rightCharacter", 9, "Paul", "character0", "0", false)]
        public void BrowsingWrapsAndShowsNamePictureLockAndPrice(string step, int times, string name, string picture, string price, bool locked)
        {
            // The step name alone decides whether the stage widgets or the character widgets are
            // checked.
            bool stages = step.EndsWith("Stage");
            // The main menu is enabled first because a new player starts on the settings canvas.
            Run("click Menu enableMainMenu", stages ? "click Menu enablePickSceneMenu" : "click Menu enablePickCharMenu");
            // One left step from the start lands on the last entry. Five right steps for stages
            // and nine for characters come back round to the free, unlocked first entry.
            for (int i = 0; i < times; i++) Run("click Menu " + step);

            Assert.Equal(name, stages ? Menu.stage.text : Menu.character.text);
            Assert.Equal(price, stages ? Menu.scenePriceText.text : Menu.characterPriceText.text);
            Assert.Equal(locked, (stages ? Menu.sceneBlocker : Menu.characterBlocker).activeSelf);
            // The picture is checked by sprite name, which for characters is "characterN" rather
            // than the shown name, for example "character8" for Xavier.
            Assert.Equal(picture, (stages ? Menu.sceneImg : Menu.characterImg).sprite.name);
        }

        // a buy takes the price, unlocks the stage and saves it.
        [Fact]
        public void BuyingAStageTakesThePriceUnlocksAndSavesIt()
        {
            // A new player has no stars, so the promo code gives the 1000 the buy needs.
            Get1000Stars();
            // One right step picks the first priced stage. buyStage opens the confirmation, whose
            // buy button is active here because the stars cover the price.
            Run("click Menu enableMainMenu", "click Menu enablePickSceneMenu", "click Menu rightStage", "click Menu buyStage");
            Assert.True(Menu.buyOnYouHaveNotBuyedMenuBtn.gameObject.activeSelf);

            Run("click Menu buyAsset", "show");

            Assert.Equal("canvases: buyedMenu, pickSceneMenu", Canvases());
            // 1000 stars less the price give 700, so the stage one step right costs 300.
            Assert.Equal("700", Menu.availableStarsText.text);
            Assert.False(Menu.sceneBlocker.activeSelf);
            Assert.Equal(1L, Column("scene1_buyed"));
            // The saved column and the label both hold 700, so the buy is written to the database
            // as well as shown.
            Assert.Equal(700L, Column("curr_stars"));
        }

        // a stage buy left unfinished does not turn the next character buy into a stage buy.
        [Fact]
        public void BuyingACharacterAfterACancelledStageBuySavesTheCharacter()
        {
            // Stars come from the promo code, as in the stage buy test.
            Get1000Stars();
            // A stage buy is opened and hidden without buying. The first stage is picked again,
            // then the character one step right is bought.
            Run("click Menu enableMainMenu", "click Menu enablePickSceneMenu", "click Menu rightStage", "click Menu buyStage",
                "click Menu hideYouHaveNotBuyed", "click Menu leftStage", "click Menu enablePickCharMenu", "click Menu rightCharacter",
                "click Menu buyCharacter", "click Menu buyAsset");

            // Without this, a leftover stage purchase could have been applied instead. Here the
            // character is unlocked and char1_buyed is set, and 1000 less the 200 price leaves
            // 800.
            Assert.False(Menu.characterBlocker.activeSelf);
            Assert.Equal(1L, Column("char1_buyed"));
            Assert.Equal(800L, Column("curr_stars"));
            // The free first stage and the newly owned character are selected, so the start is
            // accepted and practice scene 1 loads.
            Run("click Menu StartMatchPress");
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        }

        [Theory]
        [InlineData("enablePickSceneMenu", "rightStage", "buyStage")]
        [InlineData("enablePickCharMenu", "rightCharacter", "buyCharacter")]
        public void TooFewStarsHideTheBuyButtons(string menu, string step, string buy)
        {
            // A new player has 0 stars, so any priced item opens the not-enough-stars menu in
            // place of the confirmation.
            Run("click Menu enableMainMenu", "click Menu " + menu, "click Menu " + step, "click Menu " + buy);

            // Both the English and the Spanish buy buttons and the buy image are hidden, so
            // nothing can be bought from this menu.
            Assert.True(Menu.youHaveNotBuyedMenu.enabled);
            Assert.False(Menu.buyOnYouHaveNotBuyedMenuBtn.gameObject.activeSelf);
            Assert.False(Menu.SbuyOnYouHaveNotBuyedMenuBtn.gameObject.activeSelf);
            Assert.False(Menu.buyBtnImg.enabled);
        }

        [Fact]
        public void OwningEveryStageReportsTheStagesAchievement()
        {
            Run("click Menu OnLogOut");
            // The row owns stages 1 to 3 with 1500 stars. leftStage wraps to the one remaining
            // stage, and buying it for 1200 leaves 300 and makes every stage owned.
            Profile("curr_stars, total_matchs, scene1_buyed, scene2_buyed, scene3_buyed", 1500, 3, 1, 1, 1);
            Run("click Menu enablePickSceneMenu", "click Menu leftStage", "click Menu buyStage", "click Menu buyAsset", "click Menu showAchievements");

            // The stages achievement is reported with the value 100 once every stage is owned.
            Assert.True(Printed("YOUR_ACHIEVEMENT_ID_STAGES = 100"));
            Assert.Equal(300L, Column("curr_stars"));
        }

        // a locked stage or character is refused with its message.
        [Theory]
        [InlineData("enablePickSceneMenu", "rightStage", "buy the stage")]
        [InlineData("enablePickCharMenu", "rightCharacter", "buy the\ncharacter")]
        public void ALockedStageOrCharacterIsRefused(string menu, string step, string message)
        {
            // One step right picks a locked item. The start press must leave the game in scene 0
            // and show the message for that kind of item.
            Run("click Menu enableMainMenu", "click Menu " + menu, "click Menu " + step, "click Menu StartMatchPress");

            Assert.True(Menu.cantStartMatchMenu.enabled);
            Assert.Contains(message, Menu.cantStartText.text);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }

        // a match starts with the chosen counts: practice (scene 1) first, the runner in scene 7.
        [Theory]
        [InlineData("enablePickCharMenu", 1)]
        [InlineData("enablePickCharMenuForInfinite", 7)]
        public void StartingLoadsTheSceneWithTheChosenCounts(string characterMenu, int scene)
        {
            // Two addAllies presses and one addOpponnents press give the 2 and 2 asserted below.
            // The character menu chosen last decides which scene loads.
            Run("click Menu enableMainMenu", "click Menu enablePickGameModeMenu", "click Menu addAllies", "click Menu addAllies",
                "click Menu addOpponnents", "click Menu " + characterMenu, "click Menu StartMatchPress");

            Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
            // The counts reach the loaded scene through static fields. FreshStatics in the
            // constructor resets them, so one test's choice does not carry into the next.
            Assert.Equal(2, MenuScript.alliesCountNum);
            Assert.Equal(2, MenuScript.opponentsCountNum);
        }

        // no matches left opens the need-matches menu; 400 stars buy 15, fewer get the no-stars message.
        [Theory]
        [InlineData(400, true)]
        [InlineData(399, false)]
        public void NoMatchesLeftOffersThemFor400Stars(int stars, bool bought)
        {
            // Zero matches left and 30 played, so the start opens the need-matches menu, and the
            // star count is set on each side of the 400 price.
            Profile("curr_stars, curr_matchs, total_matchs", stars, 0, 30);
            Run("click Menu enablePickCharMenu", "click Menu StartMatchPress");
            Assert.True(Menu.needMatchesMenu.enabled);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

            // With 400 the buy goes through: 400 - 400 = 0 stars and curr_matchs becomes 15. With
            // 399 nothing changes and the no-stars message is shown.
            Run("click Menu useStars");

            Assert.Equal(bought, Menu.buyedMenu.enabled);
            // The message is checked only together with cantStartMatchMenu being enabled, so the
            // bought case expects both to be false.
            Assert.Equal(!bought, Menu.cantStartMatchMenu.enabled && Menu.cantStartText.text.Contains("not enough stars"));
            Assert.Equal(bought ? 15L : 0L, Column("curr_matchs"));
            Assert.Equal(bought ? 0L : 399L, Column("curr_stars"));
        }

        // a finished video for stars gives 500, twice; then the button hides and the time is saved.
        [Fact]
        public void TwoVideosForStarsGive1000AndHideTheButton()
        {
            // The count of videos watched for stars is set to zero, so both videos in this test
            // are counted from the start.
            MenuScript.adsForStarsCount = 0;
            Run("click Menu enableMainMenu", "ad finished", "click Menu showVideoForStars");
            Assert.Equal(500L, Column("curr_stars"));
            Assert.True(Menu.watchVideoForStarsBtn.gameObject.activeSelf);

            // The second video brings the total to 1000, then hides the button and saves the time.
            Run("click Menu showVideoForStars");

            Assert.Equal(1000L, Column("curr_stars"));
            Assert.False(Menu.watchVideoForStarsBtn.gameObject.activeSelf);
            // last_video starts with the date in dd-MM-yyyy form, so its first ten characters are
            // compared with today's date.
            Assert.Equal(DateTime.Now.ToString("dd-MM-yyyy"), ((string)Column("last_video")).Substring(0, 10));
        }

        [Fact]
        public void AVideoForMatchesGives15()
        {
            // 100 stars and no matches left. The video for matches must add 15 matches and leave
            // the stars untouched.
            Profile("curr_stars, curr_matchs, total_matchs", 100, 0, 30);
            Run("click Menu enablePickCharMenu", "click Menu StartMatchPress", "click Menu showVideoForMatchs");

            Assert.Equal(15L, Column("curr_matchs"));
            Assert.Equal(100L, Column("curr_stars"));
            Assert.Equal("15", Menu.availableMatchsText.text);
        }

        [Fact]
        public void AVideoLendsALockedCharacterForTheSession()
        {
            // With 0 stars, buyCharacter opens the not-enough menu. A finished video shown from
            // there unlocks the character.
            Run("click Menu enableMainMenu", "click Menu enablePickCharMenu", "click Menu rightCharacter", "click Menu buyCharacter",
                "click Menu showVideoForStars");

            // The character is unlocked only on screen: char1_buyed stays 0 and no stars are
            // added, yet the start below is accepted.
            Assert.False(Menu.characterBlocker.activeSelf);
            Assert.Equal(0L, Column("char1_buyed"));
            Assert.Equal(0L, Column("curr_stars"));
            Run("click Menu StartMatchPress");
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        }

        [Theory]
        [InlineData("skipped", "youDidntSeeMenu")]
        [InlineData("failed", "failLoadingVideoMenu")]
        [InlineData("notready", "failLoadingVideoMenu")]
        public void AVideoNotSeenToTheEndShowsItsMenu(string outcome, string canvas)
        {
            // The ad outcome is set before the video. Each outcome other than finished adds its
            // own canvas over the main menu and gives no stars.
            Run("click Menu enableMainMenu", "ad " + outcome, "click Menu showVideoForStars", "show");

            Assert.Equal("canvases: mainMenu, " + canvas, Canvases());
            Assert.Equal(0L, Column("curr_stars"));
        }

        // each menu button shows its menu alone.
        [Theory]
        [InlineData("enableRecordMenu", "recordMenu")]
        [InlineData("enableConfigMenu", "configMenu")]
        [InlineData("enableStoreMenu", "storeMenu")]
        [InlineData("showAboutUs", "infoMenu")]
        [InlineData("enablePickGameModeMenu", "pickGameModeMenu")]
        [InlineData("enablePickSceneMenu", "pickSceneMenu")]
        [InlineData("enablePickCharMenu", "pickCharMenu")]
        [InlineData("exitPress", "quitMenu")]
        public void AMenuButtonShowsItsMenu(string button, string canvas)
        {
            // The main menu is enabled first. The show must list only the target canvas, so the
            // main menu has been hidden.
            Run("click Menu enableMainMenu", "click Menu " + button, "show");

            Assert.Equal("canvases: " + canvas, Canvases());
        }

        [Fact]
        public void QuitNoReturnsAndYesQuits()
        {
            // noPress returns to the main menu only, without printing a quit call.
            Run("click Menu enableMainMenu", "click Menu exitPress", "click Menu noPress", "show");
            Assert.Equal("canvases: mainMenu", Canvases());
            Assert.False(Printed("Application.Quit()"));

            Run("click Menu exitPress");

            // Execute's result for yesPress is false, and the quit call is printed.
            Assert.False(Host.Execute("click Menu yesPress"));
            Assert.True(Printed("Application.Quit()"));
        }

        // the settings boxes raise their handlers, are saved on return to the main menu and read back.
        [Fact]
        public void SettingsAreSavedOnReturnAndReadBack()
        {
            // On a first start the sounds, music and auto sign-in settings are all on.
            Assert.True(Menu.soundsCheckbox.isOn && MenuScript.soundsActivated && MenuScript.isMusicOn && MenuScript.autoLogInActivated);
            // Unticking sounds mutes the listener at once and also unticks music. The saved
            // game_sounds is still 1 until the return below.
            Run("toggle soundsCheckbox", "toggle autoLogInCheckBox");
            Assert.Equal(0f, AudioListener.volume);
            Assert.False(Menu.musicCheckbox.isOn);
            Assert.Equal(1L, Column("game_sounds"));

            // Returning to the main menu is what writes the settings. All three columns read 0
            // afterwards.
            Run("click Menu enableMainMenu");
            Assert.Equal(new object[] { 0L, 0L, 0L }, new[] { Column("game_sounds"), Column("background_sound"), Column("consecutive_days") });

            // After the reload the boxes and the static flags take the saved zeros. Ticking sounds
            // again restores full volume.
            Run("load 0");
            Assert.False(Menu.soundsCheckbox.isOn || Menu.musicCheckbox.isOn || Menu.autoLogInCheckBox.isOn);
            Assert.False(MenuScript.soundsActivated || MenuScript.isMusicOn || MenuScript.autoLogInActivated);
            Run("toggle soundsCheckbox");
            Assert.Equal(1f, AudioListener.volume);
        }

        [Fact]
        public void TheTipsBoxTurnsTipsOnAndOff()
        {
            MenuScript.showTipsDialogs = true; // as a fresh run's first start, which ticks the box, leaves it
            // With both tip arrays null, the second toggle must create them, four entries each and
            // all false.
            MenuScript.arenaTips = MenuScript.runnerTips = null;
            Run("toggle tipsCheckbox");
            Assert.False(MenuScript.showTipsDialogs);
            Run("toggle tipsCheckbox");
            Assert.True(MenuScript.showTipsDialogs);
            Assert.Equal(new[] { false, false, false, false }, MenuScript.arenaTips);
            Assert.Equal(new[] { false, false, false, false }, MenuScript.runnerTips);
        }

        // language and controls are saved at once, swap the pair's colours and are read back.
        [Theory]
        [InlineData("setSpanish", "use_english", "spanishText", "englishText")]
        [InlineData("setAccelerometerMoveType", "use_joystick", "accelerometerText", "joystickText")]
        public void AChoiceIsSavedAtOnceAndReadBack(string choose, string column, string chosen, string other)
        {
            // The choice is written at once without returning to the main menu: the column reads
            // 0, the chosen label turns yellow and the other turns white.
            Run("click Menu " + choose);
            Assert.Equal(0L, Column(column));
            Assert.Equal(Color.yellow, Field<Text>(chosen).color);
            Assert.Equal(Color.white, Field<Text>(other).color);

            // The reload reads the column back, so the colours and the static field hold the
            // choice.
            Run("load 0");

            Assert.Equal(Color.yellow, Field<Text>(chosen).color);
            Assert.Equal(Color.white, Field<Text>(other).color);
            Assert.Equal(0, column == "use_english" ? MenuScript.useEnglish : MenuScript.useJoystick);
        }

        [Fact]
        public void SpanishIsShownAcrossTheMenusOnTheNextStart()
        {
            // Spanish is saved with 3 matches played, so the start opens past the settings canvas.
            Profile("use_english, total_matchs", 0, 3);
            Run("click Menu enablePickSceneMenu", "show");

            // The Spanish stage label is printed and the English one is not. The login labels
            // follow the same rule.
            Assert.Contains("Sstage: Cancha", Console.ToString());
            Assert.DoesNotContain("  stage: Court", Console.ToString());
            Assert.True(Menu.SloginText.enabled && !Menu.loginText.enabled);
            // setEnglish saves 1 and switches which of each label pair is enabled.
            Run("click Menu setEnglish");
            Assert.Equal(1L, Column("use_english"));
            Assert.True(Menu.stage.enabled && !Menu.Sstage.enabled);
        }

        // a known code gives its stars once and is marked used; used and wrong codes get their messages.
        [Fact]
        public void APromoCodeGivesItsStarsOnce()
        {
            // The first use of the code gives 1000 stars, saved and shown.
            Get1000Stars();
            Assert.Contains("1000 stars!", Menu.promoCodeResultText.text);
            Assert.Equal(1000L, Column("curr_stars"));

            // The same code a second time is refused as used previously, and the shown total stays
            // 1000.
            Run("click Menu checkPromoCodeClicked");
            Assert.Contains("used previously", Menu.promoCodeResultText.text);
            Assert.Equal("1000", Menu.availableStarsText.text);

            // A wrong code and an empty input both get the invalid message.
            foreach (string wrong in new[] { "KGFRIEND2", "" })
            {
                Run("type promoCodeInputText " + wrong, "click Menu checkPromoCodeClicked");
                Assert.Contains("Invalid code", Menu.promoCodeResultText.text);
            }
            // Db returns only the first row found, so this checks that the first code marked used
            // is the one entered.
            Assert.Equal("KGFRIEND", Db("SELECT code FROM promo_codes WHERE used = @v0", 1));
        }

        // rating gives 1000 stars once, saves the flag, hides the button and opens the store page.
        [Fact]
        public void RatingGives1000StarsAndOpensTheStorePage()
        {
            // With 20 matches played the rate button sits at height 0.
            Profile("total_matchs", 20);
            Assert.Equal(0f, Menu.rateUsBtn.transform.position.y);
            // The stars are given and the flag is saved. The button then moves to -5000 to be out
            // of view, and the store page and an analytics event are printed.
            Run("click Menu giveStarsForRatingUs", "click Menu RateUs");

            Assert.Equal("1000", Menu.availableStarsText.text);
            Assert.Equal(1L, Column("rate_us"));
            Assert.Equal(1000L, Column("curr_stars"));
            Assert.Equal(-5000f, Menu.rateUsBtn.transform.position.y);
            Assert.True(Printed("Application.OpenURL(market://details?id="));
            Assert.True(Printed("Analytics: rateUs { shown = 1 }"));
        }

        [Fact]
        public void ShareStartsTheAndroidShareChooser()
        {
            // The share intent is checked after a 0.1 second wait has run. Single demands exactly
            // one startActivity line.
            Run("click Menu enableMainMenu", "click Menu Share", "wait 0.1");

            // The started intent is a chooser titled "Share Via" that wraps a plain-text SEND
            // intent carrying subject and text extras.
            string started = EngineHost.Printed.Single(l => l.Contains("startActivity"));
            Assert.Contains("action = android.intent.action.CHOOSER", started);
            Assert.Contains("android.intent.extra.TITLE = Share Via", started);
            Assert.Contains("action = android.intent.action.SEND, type = text/plain", started);
            Assert.Contains("android.intent.extra.SUBJECT = ", started);
            Assert.Contains("android.intent.extra.TEXT = ", started);
        }

        // the pack confirmation in the player's language.
        [Theory]
        [InlineData("setEnglish", "setPackOne", "packInfoToBuy", "<color=cyan>Pack 1</color> for <color=yellow>1.5 $</color>")]
        [InlineData("setSpanish", "setPackTwo", "packInfoToBuyS", "<color=yellow>Combo 2</color> por <color=yellow>3 $</color>")]
        [InlineData("setEnglish", "setPackThree", "packInfoToBuy", "<color=orange>Pack 3</color> for <color=yellow>1 $</color>")]
        public void APackAsksForConfirmation(string language, string pack, string field, string info)
        {
            // The language chosen first decides which info field is filled, packInfoToBuy or
            // packInfoToBuyS. The confirmation canvas is the only one shown.
            Run("click Menu " + language, "click Menu enableStoreMenu", "click Menu " + pack, "show");

            Assert.Equal("canvases: askingToBuyMenu", Canvases());
            Assert.Contains(field + ": " + info, Console.ToString());
        }

        // the store stand-in refuses unpaid; a paid purchase (faked here) grants the pack.
        [Theory]
        [InlineData("setPackOne", "curr_stars", 0L, 8000L)]
        [InlineData("setPackTwo", "curr_stars", 0L, 20000L)]
        [InlineData("setPackThree", "show_random_ads", 1L, 0L)]
        public void APackIsGrantedOnlyWhenPaid(string pack, string column, long unpaid, long paid)
        {
            Run("click Menu enableMainMenu", "click Menu enableStoreMenu", "click Menu " + pack, "click Menu buyPack", "click Menu RestorePurchases");

            // Single demands exactly one refused attempt, so buyPack tried the purchase once.
            string refused = EngineHost.Printed.Single(l => l.Contains("attempted, refused"));
            Assert.Equal(unpaid, Column(column));
            Assert.False(Menu.buyedMenu.enabled);
            Assert.True(Printed("RestorePurchases FAIL. Not supported on this platform"));

            // The product id is the text between the first pair of single quotes in the refused
            // line.
            string id = refused.Split('\'')[1];
            // The paid case is faked by handing ProcessPurchase a product with that id, as the
            // store would after payment.
            Find("Menu").GetComponent<KGStore>().ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition(id), true)));

            // Pack one gives 8000 stars, pack two 20000, and pack three sets show_random_ads from
            // 1 to 0.
            Assert.Equal(paid, Column(column));
            Assert.True(Menu.buyedMenu.enabled);
        }

        // the leaderboard signs in, reports the five scores and shows the board once all succeed.
        [Fact]
        public void TheLeaderboardSignsInReportsFiveScoresAndShowsTheBoard()
        {
            // Signed out first, then a row with total stars and one record for each runner level.
            // The easy record appears on the records screen.
            Run("click Menu OnLogOut");
            Profile("total_stars, total_matchs, easy_runner, mid_runner, hard_runner, expert_runner", 2500, 3, 7, 5, 3, 1);
            Assert.Equal("7", Menu.easyCountRecordText.text);
            // Showing the board signs in and reports all five scores.
            Run("click Menu OnShowLeaderBoard");

            Assert.True(Social.localUser.authenticated);
            // The printed line is split at its first ": ", and the part after it must list the
            // five board ids with 2500, 7, 5, 3 and 1 in this order.
            Assert.Equal("{ YOUR_LEADERBOARD_ID_TOTAL_STARS = 2500, YOUR_LEADERBOARD_ID_EASY_RUNNER = 7, YOUR_LEADERBOARD_ID_MID_RUNNER = 5, " +
                "YOUR_LEADERBOARD_ID_HARD_RUNNER = 3, YOUR_LEADERBOARD_ID_EXPERT_RUNNER = 1 }",
                EngineHost.Printed.Single(l => l.Contains("leaderboards of")).Split(": ", 2)[1]);
        }

        [Fact]
        public void SignOutAchievementsAndTheLoginText()
        {
            // The Play Games button signs in, so the achievements are printed. The sign-out then
            // leaves the user unauthenticated.
            Run("click Menu enableMainMenu", "click gpgsBtn", "click Menu showAchievements", "click Menu OnLogOut");
            Assert.True(Printed("Play Games achievements of"));
            Assert.False(Social.localUser.authenticated);

            // After the sign-out, changeLoginText opens the Play Games menu over the main menu,
            // with the Sign out label printed and the Sign in label not.
            Run("click Menu changeLoginText", "show");
            Assert.Equal("canvases: mainMenu, gpgsMenu", Canvases());
            Assert.Contains("logoutText: Sign out", Console.ToString());
            Assert.DoesNotContain("loginText: Sign in", Console.ToString());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SilentSignInOnlyWithAutoSignInOn(bool auto)
        {
            // Each case starts signed out. Unticking auto sign-in must make OnlyLogIn leave the
            // user signed out.
            Run("click Menu OnLogOut");
            if (!auto) Run("toggle autoLogInCheckBox");
            Run("click Menu OnlyLogIn");

            Assert.Equal(auto, Social.localUser.authenticated);
        }

        // one music object, kept across scenes, follows the music box.
        [Fact]
        public void TheMusicIsKeptAcrossScenesAndFollowsTheMusicBox()
        {
            // The music source plays on a first start and stops when its box is unticked.
            GameObject music = Find("Music");
            Assert.True(music.GetComponent<AudioSource>().enabled);
            Run("toggle musicCheckbox");
            Assert.False(music.GetComponent<AudioSource>().enabled);

            Run("load 1");
            // The same object survives a trip to scene 1 and back. Name in GameTest would address
            // a second copy as "Music#2", and that lookup throws, so no second copy exists.
            Assert.Same(music, Find("Music"));
            Run("load 0");

            Assert.Same(music, Find("Music"));
            Assert.Throws<ArgumentException>(() => Find("Music#2"));
            // The unticked box was never saved by a return to the main menu, and after the reload
            // the source is enabled again.
            Assert.True(music.GetComponent<AudioSource>().enabled);
        }

        [Fact]
        public void TheBackgroundDriftsAndTakesABackground()
        {
            // After one second of frames the background has moved more than 0.1 toward smaller x
            // and larger z.
            Vector3 start = Find("Background").transform.position;
            Run("wait 1");

            Vector3 now = Find("Background").transform.position;
            Assert.True(now.x < start.x - 0.1f && now.z > start.z + 0.1f);
            // The plane's first material name starts with "background".
            Assert.StartsWith("background", Find("plane").GetComponent<MeshRenderer>().materials[0].name);
        }
    }
}
