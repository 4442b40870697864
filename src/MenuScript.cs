/*
 * Runs the game's main menu. It switches which menu canvas is visible, lets the player pick team
 * sizes, difficulty, character and stage, and starts a match by loading a scene. All progress and
 * settings live in one row of the basic_info table in a local SQLite file. Start calls
 * loadDataFromDB to read that row, add missing columns and fill the UI, and each save method
 * reopens the file to write one change. A static connectingToDB flag makes the writers, match
 * start and quit skip their work while another database call runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;
using UnityEngine.UI;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using System.Linq;

public class MenuScript : MonoBehaviour {

	/// <summary>
	/// Holds 1 for English and 0 for Spanish. loadDataFromDB overwrites it from column 15,
	/// setEnglishOnDB keeps it in step with use_english, and enable* methods read it to pick which
	/// label set to show.
	/// </summary>
	public static int useEnglish = 1;
	/// <summary>
	/// Holds 1 for joystick and 0 for accelerometer control, loaded from column 14.
	/// setUseJoystickOnDB changes it only when the new value differs.
	/// </summary>
	public static int useJoystick = 1;

	public Toggle soundsCheckbox;
	public Toggle musicCheckbox;
	public Toggle autoLogInCheckBox;
	/// <summary>
	/// In the shown code these three static flags change only in the checkbox handlers. Start
	/// clears them, and saveSoundValuesOnDB writes them to background_sound, game_sounds and
	/// consecutive_days.
	/// </summary>
	public static bool isMusicOn;
	public static bool soundsActivated;
	public static bool autoLogInActivated;
	/// <summary>
	/// Time of the last counted rewarded video, kept in dd-MM-yyyy HH:mm:ss form. checkLastTime
	/// parses it with exactly that pattern.
	/// </summary>
	private string lastTimeVideo = "01-01-2000 05:00:00";
	/// <summary>
	/// These fields hold the stored 1/0 values of the sound, music and auto-login columns.
	/// loadDataFromDB uses them to tick the matching checkboxes, and the toggle handlers update
	/// them.
	/// </summary>
	private int useGameSounds = 1;
	private int useMusic = 1;
	private string lastOpen = "01-01-2000 05:00:00";
	private int autoLogIn = 1;

	/// <summary>
	/// Describe the store pack chosen last, as set by setPackOne/Two/Three. packColor also picks
	/// the product in buyPack and the star amount in saveBuyStarsOnDB, so an empty color matches no
	/// pack.
	/// </summary>
	string packName = string.Empty;
	string packColor = string.Empty;
	float packPrice = 1.5f;

	/// <summary>
	/// Each canvas is shown or hidden through its enabled flag, not by deactivating its GameObject.
	/// Most enable* methods turn one canvas on and a fixed set of others off.
	/// </summary>
	public Canvas mainMenu;
	public Canvas recordMenu;
	public Canvas youHaveNotBuyedMenu;
	public Canvas needMatchesMenu;
	public Canvas cantStartMatchMenu;
	public Canvas youDidntSeeMenu;
	public Canvas failLoadingVideoMenu;
	public Canvas buyedMenu;
	public Canvas configMenu;
	public Canvas pickGameModeMenu;
	public Canvas pickCharMenu;
	public Canvas infoMenu;
	public Canvas pickSceneMenu;
	public Canvas quitMenu;
	public Canvas loadingMenu;
	public Canvas earnStarsForVideoMenu;
	public Canvas storeMenu;
	public Canvas askingToBuyMenu;
	public Canvas gpgsMenu;

	public Button playBtn;
	public GameObject rateUsBtn;
	public Button watchVideoForStarsBtn;

	public Button subAlliesBtn;
	public Button addAlliesBtn;
	public Button subOpponentsBtn;
	public Button addOpponentsBtn;
	public Button subOpponentsLvlBtn;
	public Button addOpponentsLvlBtn;
	public Button subAlliesLvlBtn;
	public Button addAlliesLvlBtn;
	/// <summary>
	/// Both language variants of the confirm-purchase button are hidden together when the player
	/// lacks the stars for the asset.
	/// </summary>
	public Button buyOnYouHaveNotBuyedMenuBtn;
	public Button SbuyOnYouHaveNotBuyedMenuBtn;

	public Image buyBtnImg;
	public Image alliesCountBackgroundImg;
	public Image alliesLevelBackgroundImg;
	public Image opponentsCountBackgroundImg;
	public Image opponentsLevelBackgroundImg;

	/// <summary>
	/// Team sizes are kept only as label text. The add/sub handlers parse alliesCount or
	/// opponentsCount, and StartMatchPress parses them again. Every field ending in 1 is always
	/// given the same text as its partner.
	/// </summary>
	public Text alliesCount;
	public Text alliesCount1;
	public Text opponentsCount;
	public Text opponentsCount1;
	public Text SalliesCount;
	public Text SalliesCount1;
	public Text SopponentsCount;
	public Text SopponentsCount1;

	/// <summary>
	/// Difficulty labels show lvls[index] and, in the S-prefixed fields, Slvls[index], using
	/// currAlliesLvl or currOponnentsLvl as the index.
	/// </summary>
	public Text alliesLvlCount;
	public Text alliesLvlCount1;
	public Text SalliesLvlCount;
	public Text SalliesLvlCount1;
	public Text opponentsLvlCount;
	public Text opponentsLvlCount1;
	public Text SopponentsLvlCount;
	public Text SopponentsLvlCount1;
	public Text character;
	public Text character1;
	public Text Scharacter;
	public Text Scharacter1;
	public Text stage;
	public Text stage1;
	public Text Sstage;
	public Text Sstage1;

	public Text alliesLvlText;
	public Text SalliesLvlText;
	public Text opponentsLvlText;
	public Text SopponentsLvlText;
	public Text alliesCountText;
	public Text SalliesCountText;
	public Text opponentsCountText;
	public Text SopponentsCountText;

	/// <summary>
	/// Statistic labels are filled once by loadDataFromDB. The star and match labels are refreshed
	/// again by every writer that changes those values.
	/// </summary>
	public Text playedMatchsText;
	public Text availableStarsText;
	public Text totalStarsText;
	public Text playerLevelText;
	public Text connectedHitsText;
	public Text winsText;
	public Text availableMatchsText;
	public Text availableMatchsOnLoadingText;
	public Text cantStartText;
	public Text ScantStartText;
	public Text availableStarsTextOnNeedMatchesCanvas;
	public Text availableStarsTextOnNotBuyedCanvas;
	public Text availableStarsText1OnNotBuyedCanvas;
	public Text assetPriceText;
	public Text packInfoToBuy;
	public Text packInfoToBuyS;

	public Text joystickText;
	public Text accelerometerText;
	public Text englishText;
	public Text spanishText;

	public Text SjoystickText;
	public Text SaccelerometerText;

	public Text easyCountRecordText;
	public Text midCountRecordText;
	public Text hardCountRecordText;
	public Text expertCountRecordText;

	public Text loginText;
	public Text SloginText;
	public Text logoutText;
	public Text SlogoutText;
	public Text SpromoCodeResultText;
	public Text promoCodeResultText;
	public Text promoCodeInputText;

	public Image joystickBtnImg;
	public Image accelerometerBtnImg;

	public Button leftStageBtn;
	public Button rightStageBtn;
	public Button leftCharacterBtn;
	public Button rightCharacterBtn;

	public Toggle tipsCheckbox;

	/// <summary>
	/// Loaded from column 28, with a stored 0 treated as 1. It is shown as "N/36" on both selection
	/// screens.
	/// </summary>
	public static int currTournamentLvl;

	public GameObject option;
	public GameObject rate;
	public GameObject video;
	public GameObject IAPAdvice;

	public Text currTrnLvlCountTextOnStageSlctn;
	public Text currTrnLvlCount1TextOnStageSlctn;
	public GameObject currTrnLvlInfoOnStageSlctn;

	public Text currTrnLvlCountTextOnCharSlctn;
	public Text currTrnLvlCount1TextOnCharSlctn;
	public GameObject currTrnLvlInfoOnCharSlctn;

	/// <summary>
	/// Sprite lists are indexed by currCharacterName and currStageName. They need at least as many
	/// entries as the name lists, 9 characters and 5 stages, or the left/right handlers throw.
	/// </summary>
	public Image characterImg;
	public List<Sprite> characterImgList;
	public Image sceneImg;
	public List<Sprite> sceneImgList;

	public static int easyRunner;
	public static int midRunner;
	public static int hardRunner;
	public static int expertRunner;

	public GameObject sceneBlocker;
	public Text scenePriceText;
	public Text scenePriceText1;
	/// <summary>
	/// Prices are strings that buyStage, buyCharacter and saveBuyAssetOnDB pass to int.Parse. A
	/// non-numeric entry throws a FormatException on purchase.
	/// </summary>
	public List<string> stagesPrices;

	public GameObject characterBlocker;
	public Text characterPriceText;
	public Text characterPriceText1;
	public List<string> charactersPrices;

	/// <summary>
	/// Name lists are rebuilt in Start. Index i of a list and index i of its S-prefixed partner
	/// must describe the same item, because both are read with the same current index.
	/// </summary>
	public static List<string> stageNames;
	public static int currStageName;
	public static List<string> SstageNames;

	public static List<string> characterNames;
	public static int currCharacterName;
	public static List<string> ScharacterNames;

	/// <summary>
	/// The four difficulty names. currAlliesLvl and currOponnentsLvl stay in 0..3 through the
	/// add/sub bounds and the setInitialConfig arguments.
	/// </summary>
	public static List<string> lvls;
	public static int currAlliesLvl;
	public static int currOponnentsLvl;
	public static List<string> Slvls;

	public static int alliesCountNum;
	public static int opponentsCountNum;

	/// <summary>
	/// When tips are on, arenaTips and runnerTips are reset to four false entries. This happens
	/// both in showTipsDialogsClicked and when the tips checkbox is ticked at load.
	/// </summary>
	public static bool showTipsDialogs;
	public static List<bool> arenaTips;
	public static List<bool> runnerTips;

	/// <summary>
	/// Filled from columns 1 to 6 of the basic_info row. Writers change currStars and curr_matchs
	/// in memory and in the database together.
	/// </summary>
	private int currStars;
	private int totalStars;
	private int hits;
	private int curr_matchs;
	private int total_matchs;
	private int wins;

	/// <summary>
	/// When true, the database lives under Application.persistentDataPath and is copied out of the
	/// packaged assets on first use. When false, it is read from StreamingAssets under
	/// Application.dataPath.
	/// </summary>
	public static bool isApkVersion = true;
	public static bool arenaIncrement = true;

	/// <summary>
	/// One flag per character or stage index: 1 means unlocked and 0 means locked. loadDataFromDB
	/// fills them in column order and always puts 1 at index 0, so the first character and first
	/// stage start unlocked.
	/// </summary>
	private List<int> charactersBuyed;
	private List<int> scenesBuyed;
	/// <summary>
	/// Kept as a string so loadDataFromDB can compare it with "1". giveStarsForRatingUsOnDB writes
	/// it to rate_us as a parameter.
	/// </summary>
	public static string weAreRated = "0";
	public static bool earnStarsMsgShown = false;

	/// <summary>
	/// Static, so it survives scene reloads within a session. After the second completed star
	/// video, Start keeps hiding the watch-video button.
	/// </summary>
	public static int adsForStarsCount = 0;
	public static int matchsInARow = 0;
	public static int matchsInThisSession = 0;
	public static bool showVideoToTestAsset = false;
	/// <summary>
	/// Loaded from column 35 and set to 0 by disableRandomAds. Code outside this class is expected
	/// to read it.
	/// </summary>
	public static int showRandomAds = 1;
	/// <summary>
	/// Set to 1 by enablePickCharMenuForInfinite, 2 by enablePickCharMenu and 3 by
	/// enablePickSceneMenuForArena. StartMatchPress and the menu navigation branch on it.
	/// </summary>
	public static int gameMode = 2;

	public static bool firstCatch = false;

	public static int matchsWithOutAds = 0;

	/// <summary>
	/// Tells buyAsset whether the open purchase dialog came from buyStage (true) or buyCharacter
	/// (false).
	/// </summary>
	private bool buyingScene = false;
	/// <summary>
	/// Static guard shared by every database method that checks it. A method that finds it set
	/// returns at once and does nothing.
	/// </summary>
	private static bool connectingToDB = false;
	private MainUnityAds mainUnityAds;

	public static GPGHelpder mGPGHelper;

	/// <summary>
	/// firstAds and showAdsEach are re-rolled in every Start. The values set here only apply until
	/// the first menu load.
	/// </summary>
	public static int streakCounter = 1;
	public static int firstAds = 4;
	public static int showAdsEach = 8;

	// Use this for initialization
	void Start () {
		// The helper comes from the same GameObject. checkProgress calls its reportProgress once a
		// whole asset group is unlocked.
		mGPGHelper = this.GetComponent<GPGHelpder> ();
		// Even chance between the two ad pacings: first ad after 3 with one every 7, or first ad
		// after 4 with one every 6.
		if (UnityEngine.Random.value < 0.5f)
		{
			firstAds = 3;
			showAdsEach = 7;
		}
		else
		{
			firstAds = 4;
			showAdsEach = 6;
		}
		this.mainUnityAds = new MainUnityAds ();
		// Stage, character and streak selections restart at zero each time the menu scene starts,
		// because these statics would otherwise keep their values from the last visit.
		arenaIncrement = true;
		currStageName = 0;
		currCharacterName = 0;
		matchsInARow = 0;

		// Stage names are added in display order. Their count of 5 sets the wrap point in
		// leftStage and rightStage.
		stageNames = new List<string> ();
		SstageNames = new List<string> ();
		stageNames.Add ("Court");
		stageNames.Add ("City");
		stageNames.Add ("Desert");
		stageNames.Add ("Snow");
		stageNames.Add ("Trampolines Park");
		SstageNames.Add ("Cancha");
		SstageNames.Add ("Ciudad");
		SstageNames.Add ("Desierto");
		SstageNames.Add ("Nieve");
		SstageNames.Add ("Trampolines");

		// Nine names are listed in both lists. Their count sets the wrap point in leftCharacter
		// and rightCharacter.
		characterNames = new List<string> ();
		ScharacterNames = new List<string> ();
		characterNames.Add ("Paul");
		characterNames.Add ("Jenni");
		characterNames.Add ("Mordlich");
		characterNames.Add ("Kun Kun");
		characterNames.Add ("Marco");
		characterNames.Add ("Ryu");
		characterNames.Add ("Lotus");
		characterNames.Add ("Azura");
		characterNames.Add ("Xavier");
		ScharacterNames.Add ("Paul");
		ScharacterNames.Add ("Jenni");
		ScharacterNames.Add ("Mordlich");
		ScharacterNames.Add ("Kun Kun");
		ScharacterNames.Add ("Marco");
		ScharacterNames.Add ("Ryu");
		ScharacterNames.Add ("Lotus");
		ScharacterNames.Add ("Azura");
		ScharacterNames.Add ("Xavier");

		currAlliesLvl = 0;
		currOponnentsLvl = 0;

		lvls = new List<string> ();
		Slvls = new List<string> ();
		lvls.Add ("Easy");
		lvls.Add ("Medium");
		lvls.Add ("Hard");
		lvls.Add ("Expert");
		Slvls.Add ("Facil");
		Slvls.Add ("Medio");
		Slvls.Add ("Dificil");
		Slvls.Add ("Experto");

		// The unlock lists must exist before loadDataFromDB appends to them. Making them new here
		// also drops any in-memory unlocks from an earlier visit.
		charactersBuyed = new List<int> ();
		scenesBuyed = new List<int> ();

		// Hides every secondary canvas before loading. loadDataFromDB may then turn on the config
		// or earn-stars canvas, so this step has to come first.
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = false;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = false;
		recordMenu.enabled = false;
		youHaveNotBuyedMenu.enabled = false;
		buyedMenu.enabled = false;
		configMenu.enabled = false;
		cantStartMatchMenu.enabled = false;
		needMatchesMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;
		loadingMenu.enabled = false;
		earnStarsForVideoMenu.enabled = false;
		storeMenu.enabled = false;
		askingToBuyMenu.enabled = false;
		gpgsMenu.enabled = false;

		// adsForStarsCount is static, so once two star videos were watched this session the button
		// stays hidden after returning from a match.
		if (adsForStarsCount > 1) {
			watchVideoForStarsBtn.gameObject.SetActive (false);
		}
		// Clears the sound and auto-login flags before loading, so each menu visit starts them
		// from off.
		soundsActivated = false;
		isMusicOn = false;
		autoLogInActivated = false;
		loadDataFromDB ();
		// Restores normal time in case the previous scene left the time scale changed. The
		// 7-second Invoke calls in loadDataFromDB run on scaled time and would not fire at scale
		// 0.
		Time.timeScale = 1;
	}

	/// <summary>
	/// Steps the allies difficulty down without wrapping, and plays the click only when the value
	/// actually changes. At index 0 the call does nothing.
	/// </summary>
	public void subAlliesLvl() {
		
		if (currAlliesLvl <= 0)
			return;

		this.GetComponent<AudioSource> ().Play ();

		currAlliesLvl--;
		alliesLvlCount.text = lvls [currAlliesLvl];
		alliesLvlCount1.text = alliesLvlCount.text;
		SalliesLvlCount.text = Slvls [currAlliesLvl];
		SalliesLvlCount1.text = SalliesLvlCount.text;

	}

	/// <summary>
	/// Steps up until the last index of lvls. At 3 of 4 levels, 3 + 1 &gt;= 4 returns, so Expert is
	/// the top level.
	/// </summary>
	public void addAlliesLvl() {
		
		if ((currAlliesLvl + 1) >= lvls.Count)
			return;


		this.GetComponent<AudioSource> ().Play ();

		currAlliesLvl++;
		alliesLvlCount.text = lvls [currAlliesLvl];
		alliesLvlCount1.text = alliesLvlCount.text;
		SalliesLvlCount.text = Slvls [currAlliesLvl];
		SalliesLvlCount1.text = SalliesLvlCount.text;

	}

	/// <summary>
	/// Same bounded step as subAlliesLvl, applied to the opponents level and its four labels.
	/// </summary>
	public void subOpponnentsLvl() {
		if (currOponnentsLvl <= 0)
			return;

		this.GetComponent<AudioSource> ().Play ();

		currOponnentsLvl--;
		opponentsLvlCount.text = lvls [currOponnentsLvl];
		opponentsLvlCount1.text = opponentsLvlCount.text;
		SopponentsLvlCount.text = Slvls [currOponnentsLvl];
		SopponentsLvlCount1.text = SopponentsLvlCount.text;
	}

	public void addOpponnentsLvl() {
		if ((currOponnentsLvl + 1) >= lvls.Count)
			return;

		this.GetComponent<AudioSource> ().Play ();

		currOponnentsLvl++;
		opponentsLvlCount.text = lvls [currOponnentsLvl];
		opponentsLvlCount1.text = opponentsLvlCount.text;
		SopponentsLvlCount.text = Slvls [currOponnentsLvl];
		SopponentsLvlCount1.text = SopponentsLvlCount.text;
	}

	/// <summary>
	/// Allies can go down to 0. The current value is read back from the label text, so that text
	/// must stay a plain integer.
	/// </summary>
	public void subAllies() {

		int ac = int.Parse(alliesCount.text);
		if (ac <= 0)
			return;

		this.GetComponent<AudioSource> ().Play ();

		alliesCount.text = (string.Empty + (ac - 1));
		alliesCount1.text = (string.Empty + (ac - 1));

	}

	/// <summary>
	/// Allies top out at 5. At 5 the call returns without sound.
	/// </summary>
	public void addAllies() {

		int ac = int.Parse(alliesCount.text);
		if (ac >= 5)
			return;

		this.GetComponent<AudioSource> ().Play ();

		alliesCount.text = (string.Empty + (ac + 1));
		alliesCount1.text = (string.Empty + (ac + 1));

	}

	/// <summary>
	/// Opponents stay within 1..6. A match always has at least one opponent.
	/// </summary>
	public void subOpponnents() {
		int ac = int.Parse(opponentsCount.text);
		if (ac <= 1)
			return;

		this.GetComponent<AudioSource> ().Play ();

		opponentsCount.text = (string.Empty + (ac - 1));
		opponentsCount1.text = (string.Empty + (ac - 1));
	}

	public void addOpponnents() {
		int ac = int.Parse(opponentsCount.text);
		if (ac >= 6)
			return;

		this.GetComponent<AudioSource> ().Play ();

		opponentsCount.text = (string.Empty + (ac + 1));
		opponentsCount1.text = (string.Empty + (ac + 1));
	}

	/// <summary>
	/// Moves left with wrap-around: from index 0 it goes to Count - 1, which is 8 with nine
	/// characters. It then refreshes the name, image, lock overlay and price for the new index.
	/// </summary>
	public void leftCharacter() {

		this.GetComponent<AudioSource>().Play ();

		if (currCharacterName <= 0)
			currCharacterName = characterNames.Count - 1;
		else
			currCharacterName--;

		character.text = characterNames [currCharacterName];
		character1.text = character.text;
		Scharacter.text = ScharacterNames [currCharacterName];
		Scharacter1.text = Scharacter.text;

		characterImg.sprite = characterImgList [currCharacterName];

		// The blocker covers locked characters, so the price shown underneath only matters while
		// this flag is 0.
		if (charactersBuyed [currCharacterName] == 0)
			characterBlocker.SetActive (true);
		else
			characterBlocker.SetActive (false);

		characterPriceText1.text = charactersPrices [currCharacterName];
		characterPriceText.text = charactersPrices [currCharacterName];

	}

	/// <summary>
	/// Moves right with wrap-around: from index 8 of nine it goes back to 0.
	/// </summary>
	public void rightCharacter() {

		this.GetComponent<AudioSource>().Play ();

		if ((currCharacterName + 1) >= characterNames.Count)
			currCharacterName = 0;
		else
			currCharacterName++;

		character.text = characterNames [currCharacterName];
		character1.text = character.text;
		Scharacter.text = ScharacterNames [currCharacterName];
		Scharacter1.text = Scharacter.text;

		characterImg.sprite = characterImgList [currCharacterName];

		if (charactersBuyed [currCharacterName] == 0)
			characterBlocker.SetActive (true);
		else
			characterBlocker.SetActive (false);

		characterPriceText1.text = charactersPrices [currCharacterName];
		characterPriceText.text = charactersPrices [currCharacterName];

	}

	/// <summary>
	/// Stage version of leftCharacter. From index 0 it wraps to 4 with five stages, then updates
	/// name, image, blocker and price.
	/// </summary>
	public void leftStage() {

		this.GetComponent<AudioSource>().Play ();

		if (currStageName <= 0)
			currStageName = stageNames.Count - 1;
		else
			currStageName--;

		stage.text = stageNames [currStageName];
		stage1.text = stage.text;
		Sstage.text = SstageNames [currStageName];
		Sstage1.text = Sstage.text;

		sceneImg.sprite = sceneImgList [currStageName];

		if (scenesBuyed [currStageName] == 0)
			sceneBlocker.SetActive (true);
		else
			sceneBlocker.SetActive (false);

		scenePriceText1.text = stagesPrices [currStageName];
		scenePriceText.text = stagesPrices [currStageName];

	}

	/// <summary>
	/// From the last stage, index 4, it wraps back to 0.
	/// </summary>
	public void rightStage() {

		this.GetComponent<AudioSource>().Play ();

		if ((currStageName + 1) >= stageNames.Count)
			currStageName = 0;
		else
			currStageName++;

		stage.text = stageNames [currStageName];
		stage1.text = stage.text;
		Sstage.text = SstageNames [currStageName];
		Sstage1.text = Sstage.text;

		sceneImg.sprite = sceneImgList [currStageName];

		if (scenesBuyed [currStageName] == 0)
			sceneBlocker.SetActive (true);
		else
			sceneBlocker.SetActive (false);

		scenePriceText1.text = stagesPrices [currStageName];
		scenePriceText.text = stagesPrices [currStageName];
	}

	/// <summary>
	/// Opens the purchase dialog for the shown character and marks it as a character purchase. With
	/// 300 stars and a price of 500, the buy button and its image are hidden and only the prompt
	/// shows.
	/// </summary>
	public void buyCharacter() {

		this.GetComponent<AudioSource>().Play ();

		assetPriceText.text = charactersPrices [currCharacterName];
		buyingScene = false;

		if (currStars < int.Parse (charactersPrices [currCharacterName])) {

			buyOnYouHaveNotBuyedMenuBtn.gameObject.SetActive (false);
			SbuyOnYouHaveNotBuyedMenuBtn.gameObject.SetActive (false);
			buyBtnImg.enabled = false;

		} else {
		
			buyOnYouHaveNotBuyedMenuBtn.gameObject.SetActive (true);
			SbuyOnYouHaveNotBuyedMenuBtn.gameObject.SetActive (true);
			buyBtnImg.enabled = true;

		}

		youHaveNotBuyedMenu.enabled = true;
	}

	/// <summary>
	/// Stage version of buyCharacter. It sets buyingScene to true so that buyAsset unlocks a stage.
	/// </summary>
	public void buyStage() {
		
		this.GetComponent<AudioSource>().Play ();
		
		assetPriceText.text = stagesPrices [currStageName];
		buyingScene = true;

		if (currStars < int.Parse (stagesPrices [currStageName])) {

			buyOnYouHaveNotBuyedMenuBtn.gameObject.SetActive (false);
			SbuyOnYouHaveNotBuyedMenuBtn.gameObject.SetActive (false);
			buyBtnImg.enabled = false;

		} else {

			buyOnYouHaveNotBuyedMenuBtn.gameObject.SetActive (true);
			SbuyOnYouHaveNotBuyedMenuBtn.gameObject.SetActive (true);
			buyBtnImg.enabled = true;

		}

		youHaveNotBuyedMenu.enabled = true;
	}

	/// <summary>
	/// Finishes the purchase set up by buyStage or buyCharacter. It unlocks the asset in memory,
	/// checks for a full set, removes the overlay and persists the change. The column name comes
	/// from the index: stage 2 gives scene2_buyed and character 3 gives char3_buyed.
	/// </summary>
	public void buyAsset() {
		
		string fieldName = string.Empty;

		if (buyingScene) {

			fieldName += "scene" + currStageName + "_buyed";
			scenesBuyed [currStageName] = 1;

			checkProgress ("stages");

			sceneBlocker.SetActive (false);

			// saveBuyAssetOnDB deducts the price from currStars and writes both the unlock flag
			// and the new balance in one UPDATE.
			saveBuyAssetOnDB(fieldName, true);

		} else {

			fieldName += "char" + currCharacterName + "_buyed";
			charactersBuyed [currCharacterName] = 1;

			checkProgress ("characters");

			characterBlocker.SetActive (false);

			saveBuyAssetOnDB (fieldName, false);

		}

		buyingScene = false;


		youHaveNotBuyedMenu.enabled = false;
		buyedMenu.enabled = true;
	}

	/// <summary>
	/// Checks the first 5 stage flags or the first 9 character flags. It reports assetsType to the
	/// helper only when none of them is 0.
	/// </summary>
	void checkProgress(string assetsType) {

		Boolean allBuyed = true;

		if (assetsType == "stages") {
			for (int i = 0; i < 5; i++) {
				if (scenesBuyed [i] == 0)
					allBuyed = false;
			}
		} else {
			
			for (int i = 0; i < 9; i++) {
				if (charactersBuyed [i] == 0)
					allBuyed = false;
			}
		}

		if (allBuyed)
			mGPGHelper.reportProgress (assetsType);
	}

	/// <summary>
	/// weAreRated is set before the database call because giveStarsForRatingUsOnDB writes that
	/// field into rate_us along with the 1000-star bonus.
	/// </summary>
	public void giveStarsForRatingUs() {

		buyedMenu.enabled = true;
		weAreRated = "1";
		hideRateUsBtn ();
		giveStarsForRatingUsOnDB ();
	}

	public void showEarnStarsForVideoMenu() {

		earnStarsForVideoMenu.enabled = true;

	}

	public void hideBuyedMenu() {
		
		buyedMenu.enabled = false;
	
	}

	public void hideRateUsBtn() {

		// The rate button is moved 5000 units down rather than deactivated, which pushes it out of
		// view.
		rateUsBtn.transform.position = new Vector3 (rateUsBtn.transform.position.x, (rateUsBtn.transform.position.y - 5000), rateUsBtn.transform.position.z);
		rate.SetActive (false);

	}

	public void hideEarnStarsForVideoMenu() {

		earnStarsForVideoMenu.enabled = false;

	}

	/// <summary>
	/// Closes the need-matches dialog and any other overlays, and returns to the character picker.
	/// </summary>
	public void hideNeedMateches() {

		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = true;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = false;
		recordMenu.enabled = false;
		youHaveNotBuyedMenu.enabled = false;
		buyedMenu.enabled = false;
		configMenu.enabled = false;
		cantStartMatchMenu.enabled = false;
		needMatchesMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;

		this.GetComponent<AudioSource> ().Play ();

	}

	public void hideYouHaveNotBuyed() {

		youHaveNotBuyedMenu.enabled = false;

		this.GetComponent<AudioSource>().Play ();

	}

	/// <summary>
	/// Cancelling the pack confirmation goes back to the store rather than the main menu.
	/// </summary>
	public void hideAskingToBuyBuyed() {

		askingToBuyMenu.enabled = false;
		storeMenu.enabled = true;

		this.GetComponent<AudioSource> ().Play ();

	}

	public void hideYouDidntSee() {

		youDidntSeeMenu.enabled = false;
		this.GetComponent<AudioSource>().Play ();

	}

	public void hideFailLoadingVideo() {

		failLoadingVideoMenu.enabled = false;
		this.GetComponent<AudioSource>().Play ();

	}

	/// <summary>
	/// Returning to the main menu is also where the sound, music and auto-login flags get saved.
	/// saveSoundValuesOnDB is called only from here.
	/// </summary>
	public void enableMainMenu() {
		
		mainMenu.enabled = true;
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = false;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = false;
		recordMenu.enabled = false;
		configMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		storeMenu.enabled = false;
		infoMenu.enabled = false;
		gpgsMenu.enabled = false;

		accelerometerBtnImg.enabled = true;
		joystickBtnImg.enabled = true;

		this.GetComponent<AudioSource>().Play ();
		saveSoundValuesOnDB ();
	}

	public void enableRecordMenu() {
	
		mainMenu.enabled = false;
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = false;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = false;
		configMenu.enabled = false;
		recordMenu.enabled = true;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;
		this.GetComponent<AudioSource>().Play ();
	}

	public void enableConfigMenu() {

		mainMenu.enabled = false;
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = false;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = false;
		configMenu.enabled = true;
		recordMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;
		this.GetComponent<AudioSource>().Play ();
	}

	public void enableStoreMenu() {

		mainMenu.enabled = false;
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = false;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = false;
		configMenu.enabled = false;
		recordMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;
		storeMenu.enabled = true;
		this.GetComponent<AudioSource>().Play ();
	}

	public void enableAskingToBuyMenu() {

		mainMenu.enabled = false;
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = false;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = false;
		configMenu.enabled = false;
		recordMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;
		storeMenu.enabled = false;
		askingToBuyMenu.enabled = true;

		// Builds the confirmation text with rich-text color tags, using packColor as the color
		// name. One line is English and the other Spanish.
		packInfoToBuy.text = "<color=" + packColor + ">" + packName + "</color> for <color=yellow>" + packPrice.ToString() + " $</color>";
		packInfoToBuyS.text = "<color=" + packColor + ">" + packName + "</color> por <color=yellow>" + packPrice.ToString() + " $</color>";

		this.GetComponent<AudioSource>().Play ();
	}

	/// <summary>
	/// Leaving arena mode (3) falls back to 2, and mode 1 is left as it is. The method turns back
	/// on the controls that the arena layout hides, and re-enables only the label set for the
	/// current language.
	/// </summary>
	public void enablePickGameModeMenu() {

		if (gameMode == 3)
			gameMode = 2;
		
		mainMenu.enabled = false;
		pickGameModeMenu.enabled = true;
		pickCharMenu.enabled = false;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = false;
		recordMenu.enabled = false;
		configMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;

		subAlliesBtn.GetComponent<Image> ().enabled = true;
		addAlliesBtn.GetComponent<Image> ().enabled = true;
		subOpponentsBtn.GetComponent<Image> ().enabled = true;
		addOpponentsBtn.GetComponent<Image> ().enabled = true;
		alliesCountBackgroundImg.GetComponent<Image> ().enabled = true;
		alliesLevelBackgroundImg.GetComponent<Image> ().enabled = true;
		opponentsCountBackgroundImg.GetComponent<Image> ().enabled = true;
		opponentsLevelBackgroundImg.GetComponent<Image> ().enabled = true;
		addOpponentsLvlBtn.GetComponent<Image> ().enabled = true;
		subOpponentsLvlBtn.GetComponent<Image> ().enabled = true;

		if (useEnglish == 1) {

			alliesCount.enabled = true;
			alliesCount1.enabled = true;

			opponentsCount.enabled = true;
			opponentsCount1.enabled = true;

			alliesCountText.enabled = true;
			opponentsCountText.enabled = true;

			opponentsLvlText.GetComponent<Text> ().enabled = true;
			opponentsLvlCount.GetComponent<Text> ().enabled = true;
			opponentsLvlCount1.GetComponent<Text> ().enabled = true;

		} else {

			SalliesCount.enabled = true;
			SalliesCount1.enabled = true;

			SopponentsCount.enabled = true;
			SopponentsCount1.enabled = true;

			SalliesCountText.enabled = true;
			SopponentsCountText.enabled = true;

			SopponentsLvlText.GetComponent<Text> ().enabled = true;
			SopponentsLvlCount.GetComponent<Text> ().enabled = true;
			SopponentsLvlCount1.GetComponent<Text> ().enabled = true;

		}

		this.GetComponent<AudioSource>().Play ();

}

	/// <summary>
	/// Chooses the stage screen by game mode. Mode 1 goes back to the mode picker and becomes 2,
	/// and mode 3 uses the arena layout. Otherwise the normal stage screen opens with allies
	/// controls shown.
	/// </summary>
	public void enablePickSceneMenu() {

		currTrnLvlInfoOnStageSlctn.SetActive (false);

		if (gameMode == 1) {
			enablePickGameModeMenu ();
			gameMode = 2;
			return;
		}

		if (gameMode == 3) {
			enablePickSceneMenuForArena ();
			return;
		}
		
		mainMenu.enabled = false;
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = false;
		pickSceneMenu.enabled = true;
		quitMenu.enabled = false;
		recordMenu.enabled = false;
		configMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;

		subAlliesBtn.GetComponent<Image> ().enabled = true;
		addAlliesBtn.GetComponent<Image> ().enabled = true;

		alliesCount.enabled = true;
		alliesCount1.enabled = true;

		SalliesCount.enabled = true;
		SalliesCount1.enabled = true;

		if (useEnglish == 1) {
			alliesCountText.enabled = true;
		} else {
			SalliesCountText.enabled = true;
		}

		this.GetComponent<AudioSource>().Play ();
	}

	/// <summary>
	/// Arena layout: it hides team-size and opponent-difficulty controls in both languages and
	/// shows the tournament level on the stage screen. It also forces gameMode to 3.
	/// </summary>
	public void enablePickSceneMenuForArena() {
	
		gameMode = 3;
		mainMenu.enabled = false;
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = false;
		pickSceneMenu.enabled = true;
		quitMenu.enabled = false;
		recordMenu.enabled = false;
		configMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;

		subAlliesBtn.GetComponent<Image> ().enabled = false;
		addAlliesBtn.GetComponent<Image> ().enabled = false;
		subOpponentsBtn.GetComponent<Image> ().enabled = false;
		addOpponentsBtn.GetComponent<Image> ().enabled = false;
		alliesCountBackgroundImg.GetComponent<Image> ().enabled = false;
		alliesLevelBackgroundImg.GetComponent<Image> ().enabled = false;
		opponentsCountBackgroundImg.GetComponent<Image> ().enabled = false;
		opponentsLevelBackgroundImg.GetComponent<Image> ().enabled = false;

		alliesCount.enabled = false;
		alliesCount1.enabled = false;
		SalliesCount.enabled = false;
		SalliesCount1.enabled = false;
		opponentsCount.enabled = false;
		opponentsCount1.enabled = false;
		SopponentsCount.enabled = false;
		SopponentsCount1.enabled = false;

		alliesCountText.enabled = false;
		SalliesCountText.enabled = false;
		opponentsCountText.enabled = false;
		SopponentsCountText.enabled = false;
		opponentsLvlText.GetComponent<Text> ().enabled = false;
		SopponentsLvlText.GetComponent<Text> ().enabled = false;
		opponentsLvlCount.GetComponent<Text> ().enabled = false;
		opponentsLvlCount1.GetComponent<Text> ().enabled = false;
		SopponentsLvlCount.GetComponent<Text> ().enabled = false;
		SopponentsLvlCount1.GetComponent<Text> ().enabled = false;
		addOpponentsLvlBtn.GetComponent<Image> ().enabled = false;
		subOpponentsLvlBtn.GetComponent<Image> ().enabled = false;

		currTrnLvlInfoOnCharSlctn.SetActive (false);
		currTrnLvlInfoOnStageSlctn.SetActive (true);

		this.GetComponent<AudioSource>().Play ();
	}

	/// <summary>
	/// Opens the character picker. In arena mode (3) it reuses the Infinite layout plus the
	/// tournament label. Otherwise it sets mode 2 and shows the allies-difficulty controls.
	/// </summary>
	public void enablePickCharMenu() {

		
		if (gameMode == 3) {
			enablePickCharMenuForInfinite ();
			currTrnLvlInfoOnCharSlctn.SetActive (true);
			// enablePickCharMenuForInfinite sets gameMode to 1, so 3 is assigned again here to
			// keep arena mode.
			gameMode = 3;
			return;
		}

		gameMode = 2;

		mainMenu.enabled = false;
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = true;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = false;
		recordMenu.enabled = false;
		configMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;

		this.GetComponent<AudioSource>().Play ();

		// Only one language's allies-level labels are shown; the other set is turned off.
		if (useEnglish == 1) {
			
			alliesLvlCount.enabled = true;
			alliesLvlCount1.enabled = true;
			alliesLvlText.GetComponent<Text> ().enabled = true;

			SalliesLvlCount.enabled = false;
			SalliesLvlCount1.enabled = false;
			SalliesLvlText.GetComponent<Text> ().enabled = false;

		} else {
			
			SalliesLvlCount.enabled = true;
			SalliesLvlCount1.enabled = true;
			SalliesLvlText.GetComponent<Text> ().enabled = true;

			alliesLvlCount.enabled = false;
			alliesLvlCount1.enabled = false;
			alliesLvlText.GetComponent<Text> ().enabled = false;
		}

		addAlliesLvlBtn.GetComponent<Image> ().enabled = true;
		subAlliesLvlBtn.GetComponent<Image> ().enabled = true;
		alliesCountBackgroundImg.GetComponent<Image> ().enabled = true;

	}

	/// <summary>
	/// Sets mode 1 and hides all allies-difficulty controls and backgrounds in both languages.
	/// </summary>
	public void enablePickCharMenuForInfinite() {

		gameMode = 1;

		mainMenu.enabled = false;
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = true;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = false;
		recordMenu.enabled = false;
		configMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;

		this.GetComponent<AudioSource>().Play ();

		alliesLvlCount.enabled = false;
		alliesLvlCount1.enabled = false;
		SalliesLvlCount.enabled = false;
		SalliesLvlCount1.enabled = false;
		alliesLvlText.GetComponent<Text> ().enabled = false;
		SalliesLvlText.GetComponent<Text> ().enabled = false;
		addAlliesLvlBtn.GetComponent<Image> ().enabled = false;
		subAlliesLvlBtn.GetComponent<Image> ().enabled = false;

		alliesCountBackgroundImg.GetComponent<Image> ().enabled = false;
		alliesLevelBackgroundImg.GetComponent<Image> ().enabled = false;

	}

	/// <summary>
	/// Closes the confirmation dialog, then sends the product ID that matches the chosen color to
	/// KGStore. Orange maps to the third pack, cyan to the first and yellow to the second. Any
	/// other value, including the empty default, buys nothing.
	/// </summary>
	public void buyPack() {

		this.hideAskingToBuyBuyed ();

		if (packColor == "orange") {
			this.GetComponent<KGStore> ().BuyProductID ("com.cylerel.dodgeballarena.pack3");
		} else if (packColor == "cyan") {
			this.GetComponent<KGStore> ().BuyProductID ("com.cylerel.dodgeballarena.pack1");
		} else if (packColor == "yellow") {
			this.GetComponent<KGStore> ().BuyProductID ("com.cylerel.dodgeballarena.pack2");
		}
	}

	/// <summary>
	/// Each setPack method sets the localized name, the displayed price and the color key, then
	/// opens the confirmation dialog that shows them.
	/// </summary>
	public void setPackOne() {
		packName = useEnglish == 1 ? "Pack 1" : "Combo 1";
		packPrice = 1.5f;
		packColor = "cyan";
		this.enableAskingToBuyMenu ();
	}

	public void setPackTwo() {
		packName = useEnglish == 1 ? "Pack 2" : "Combo 2";
		packPrice = 3f;
		packColor = "yellow";
		this.enableAskingToBuyMenu ();
	}

	public void setPackThree() {
		packName = useEnglish == 1 ? "Pack 3" : "Combo 3";
		packPrice = 1f;
		packColor = "orange";
		this.enableAskingToBuyMenu ();
	}

	/// <summary>
	/// Checks run in order: stage owned (skipped in mode 1), character owned, at least one match
	/// left, and no database call running. Only then are team sizes copied out and a scene loaded.
	/// </summary>
	public void StartMatchPress() {
		
		if (scenesBuyed [currStageName] == 0 && gameMode != 1) {
			cantStartText.text = "Sorry,\nYou need to buy the stage\nbefore use it";
			ScantStartText.text = "Oh oh,\nNecesitas comprar este\nescenario antes de usarlo";
			cantStartMatchMenu.enabled = true;
			return;
		}

		if (charactersBuyed [currCharacterName] == 0) {
			cantStartText.text = "Sorry,\nYou need to buy the\ncharacter before use it";
			ScantStartText.text = "Oh oh,\nNecesitas comprar este\npersonaje antes de usarlo";
			cantStartMatchMenu.enabled = true;
			return;
		}

		// With no matches left, every menu is closed and the need-matches dialog opens with the
		// current star balance.
		if (curr_matchs <= 0) {

			mainMenu.enabled = false;
			pickGameModeMenu.enabled = false;
			pickCharMenu.enabled = false;
			pickSceneMenu.enabled = false;
			quitMenu.enabled = false;
			configMenu.enabled = false;
			recordMenu.enabled = false;
			youDidntSeeMenu.enabled = false;
			failLoadingVideoMenu.enabled = false;
			infoMenu.enabled = false;

			availableStarsTextOnNeedMatchesCanvas.text = string.Empty + currStars;
			needMatchesMenu.enabled = true;
			this.GetComponent<AudioSource>().Play ();
			return;
		}

		if (connectingToDB)
			return;

		// Team sizes go into statics so the match scene can read them after this menu is unloaded.
		alliesCountNum = int.Parse (alliesCount.text);
		opponentsCountNum = int.Parse (opponentsCount.text);

		pickCharMenu.enabled = false;
		loadingMenu.enabled = true;

		this.GetComponent<AudioSource>().Play();

		// Mode 1 loads build index 7. Modes 2 and 3 load build index 1.
		if (gameMode == 1)
			SceneManager.LoadScene (7);
		else
			SceneManager.LoadScene (1);
	}

	/// <summary>
	/// Buying matches costs 400 stars. With 350 the cannot-start dialog appears instead. With 400
	/// or more, saveBuyMatchesOnDB(false) deducts them and sets matches to 15.
	/// </summary>
	public void useStars() {

		if (currStars < 400) {
			showCantStartMatchNoMatches ();
			return;
		}

		Analytics.CustomEvent("matchesBought", new Dictionary<string, object>
			{
				{ "withStars", true }
			});
		needMatchesMenu.enabled = false;
		pickCharMenu.enabled = true;
		buyedMenu.enabled = true;

		saveBuyMatchesOnDB (false);
	}

	/// <summary>
	/// The character menu is enabled before the ad. HandleShowResult reads pickCharMenu.enabled to
	/// choose its matches reward, so this order matters.
	/// </summary>
	public void showVideoForMatchs() {
		
		needMatchesMenu.enabled = false;
		pickCharMenu.enabled = true;
		ShowRewardedAd ();
	}

	/// <summary>
	/// If the purchase dialog is open when the video starts, the reward unlocks the shown asset
	/// instead of giving stars.
	/// </summary>
	public void showVideoForStars() {

		if (youHaveNotBuyedMenu.enabled)
			showVideoToTestAsset = true;
		
		ShowRewardedAd ();
	}

	/// <summary>
	/// When no ad is ready, it shows the failure dialog and clears the asset flag so the next video
	/// is not treated as an asset trial.
	/// </summary>
	private void ShowRewardedAd()
	{
		if (Advertisement.IsReady())
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show(options);
		}
		else
		{
			failLoadingVideoMenu.enabled = true;
			showVideoToTestAsset = false;
		}

	}

	/// <summary>
	/// Picks the reward from the menu state at the moment the video ends. The order is asset
	/// unlock, then matches if the character menu is visible, then stars.
	/// </summary>
	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:

				buyedMenu.enabled = true;

				// The asset unlock changes only the in-memory lists and is never written to the
				// database. It lasts until Start rebuilds the lists on the next menu load. The
				// analytics value looks like "char3" or "stage2".
				if (showVideoToTestAsset) {

					Analytics.CustomEvent ("videoForAssetTest", new Dictionary<string, object>
						{
							{ "asset", ( (this.pickCharMenu.enabled) ? "char" : "stage") + ( (this.pickCharMenu.enabled) ? currCharacterName : currStageName) }
						});

					if (pickCharMenu.enabled) {
						charactersBuyed [currCharacterName] = 1;
						characterBlocker.SetActive (false);
					} else {
						scenesBuyed [currStageName] = 1;
						sceneBlocker.SetActive (false);
					}
					buyingScene = false;
					youHaveNotBuyedMenu.enabled = false;
				} else if (pickCharMenu.enabled) {

					// A completed video refills matches to 15 without taking any stars.
					saveBuyMatchesOnDB (true);

					Analytics.CustomEvent ("matchesBought", new Dictionary<string, object>
						{
							{ "withStars", false }
						});
				} else {

					// Stars path: each video adds 500. On the second one the time is stored and
					// the button hidden. From then on, loadDataFromDB keeps the button hidden
					// until checkLastTime reports at least 120 minutes since that time.
					adsForStarsCount++;

					if (adsForStarsCount > 1) {
						writeLastTime ();
						watchVideoForStarsBtn.gameObject.SetActive (false);
						video.SetActive (false);
					}

					Analytics.CustomEvent ("showVideoForStars", new Dictionary<string, object>
						{ 
							{ "amount", 1 }
						});
					saveBuyStarsOnDB (true);

				}

				Debug.Log ("The ad was successfully shown.");

			break;
		case ShowResult.Skipped:
				youDidntSeeMenu.enabled = true;
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
				failLoadingVideoMenu.enabled = true;
			break;
		}

		// Cleared after every outcome, so a later video never reuses a stale asset request.
		showVideoToTestAsset = false;

	}

	/// <summary>
	/// Shown when stars are too few to buy matches, and points the player to the video refill.
	/// </summary>
	private void showCantStartMatchNoMatches() {

		cantStartText.text = "Sorry,\n\nYou have not enough stars.\n\nWatch a video\nand get 15 free matches!";
		ScantStartText.text = "Oh oh,\n\nFaltan estrellas, pero ve\n\nun video y te damos\n\n15 partidas gratis!";
		cantStartMatchMenu.enabled = true;
	}

	public void hideCantStartMatch() {
		cantStartMatchMenu.enabled = false;
	}

	/// <summary>
	/// Opens the info canvas and records an analytics event each time it is shown.
	/// </summary>
	public void showAboutUs() {
		
		mainMenu.enabled = false;
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = false;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = false;
		configMenu.enabled = false;
		recordMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = true;

		this.GetComponent<AudioSource>().Play ();

		Analytics.CustomEvent("showInfoAboutUs", new Dictionary<string, object>
			{
			{ "shown", 1 }
			});

	}

	/// <summary>
	/// Shows only the quit confirmation. noPress restores the main menu.
	/// </summary>
	public void exitPress() {
		
		mainMenu.enabled = false;
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = false;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = true;
		configMenu.enabled = false;
		recordMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;

		this.GetComponent<AudioSource> ().Play ();

	}

	public void noPress() {
		
		mainMenu.enabled = true;
		pickGameModeMenu.enabled = false;
		pickCharMenu.enabled = false;
		pickSceneMenu.enabled = false;
		quitMenu.enabled = false;
		recordMenu.enabled = false;
		configMenu.enabled = false;
		youDidntSeeMenu.enabled = false;
		failLoadingVideoMenu.enabled = false;
		infoMenu.enabled = false;
		this.GetComponent<AudioSource>().Play ();

	}

	/// <summary>
	/// Quitting is refused while a database write is running, so the app does not close in the
	/// middle of an update.
	/// </summary>
	public void yesPress() {

		if (connectingToDB)
			return;

		Analytics.CustomEvent("exitGame", new Dictionary<string, object>
			{
			{ "matchsInThisSession", matchsInThisSession }
			});
		this.GetComponent<AudioSource> ().Play ();
		Application.Quit ();

	}

	/// <summary>
	/// Flips the tips setting. Turning it on resets all eight seen-tip flags to false so every tip
	/// can show again.
	/// </summary>
	public void showTipsDialogsClicked() {

		showTipsDialogs = !showTipsDialogs;

		if (showTipsDialogs) {

			arenaTips = new List<bool> ();
			runnerTips = new List<bool> ();
			runnerTips.Add (false);
			runnerTips.Add (false);
			runnerTips.Add (false);
			runnerTips.Add (false);
			arenaTips.Add (false);
			arenaTips.Add (false);
			arenaTips.Add (false);
			arenaTips.Add (false);

		}

	}

	/// <summary>
	/// Flips the static auto-login flag and its stored 1/0 copy. Turning it off also unticks the
	/// checkbox. The value reaches the database later through saveSoundValuesOnDB.
	/// </summary>
	public void autoLogInClicked() {
		Debug.Log ("auto clicked!");
		autoLogInActivated = !autoLogInActivated;

		if (!autoLogInActivated) {
			autoLogInCheckBox.isOn = false;
		}

		autoLogIn = autoLogInActivated ? 1 : 0;

	}

	/// <summary>
	/// Sets volume from the state before the flip: active goes to 0 and inactive goes to 1. Turning
	/// sounds off also unticks music and forces volume to 0.
	/// </summary>
	public void soundsClicked()
	{

		if (soundsActivated)
			AudioListener.volume = 0f;
		else
			AudioListener.volume = 1f;

		soundsActivated = !soundsActivated;

		if (!soundsActivated) {
			musicCheckbox.isOn = false;
			AudioListener.volume = 0f;
		}

		useMusic = isMusicOn ? 1 : 0;
		useGameSounds = soundsActivated ? 1 : 0;

	}

	/// <summary>
	/// Returns true when at least 120 minutes have passed since the stored last_video time. It uses
	/// the same copy-if-missing path setup as the other database methods.
	/// </summary>
	private bool checkLastTime() {


		string filename = "dodgballArenaDB.db";

		string filepath = Application.dataPath + "/StreamingAssets/" + filename;

		if (isApkVersion) {
			filepath = Application.persistentDataPath + "/" + filename;
		}

		if (isApkVersion && !System.IO.File.Exists(filepath))
		{
			Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + filename);

			// If the file does not exist, unpack it from the Jar! (Application.dataPath points to the .apk)
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while (!loadDB.isDone) {}  // CAREFUL here, for safety reasons you shouldn't let this while loop unattended, place a timer and error check
			// then save to Application.persistentDataPath
			File.WriteAllBytes(filepath, loadDB.bytes);
		}

		string conn = "URI=file:" + filepath;

		IDbConnection dbconn;
		dbconn = new SqliteConnection(conn);
		dbconn.Dispose ();
		dbconn.Close();
		dbconn.Open();

		IDbCommand dbcmd;
		IDataReader reader;

		dbcmd = dbconn.CreateCommand();
		string sqlQuery = "SELECT * FROM basic_info";
		dbcmd.CommandText = sqlQuery;
		reader = dbcmd.ExecuteReader ();

		reader.Read ();

		// Columns 24 and 25 hold rate_us and last_video in the migrated layout that loadDataFromDB
		// creates.
		weAreRated = string.Empty + reader.GetInt32 (24);
		lastTimeVideo = reader.GetString (25); // 01-01-2000 12:00:00

		if (reader != null) {
			reader.Close ();
			reader = null;
		}

		dbcmd.Dispose ();
		dbcmd = null;

		dbconn.Close();
		dbconn = null;

		// The pattern must match the one writeLastTime uses, or ParseExact throws a
		// FormatException.
		DateTime myDate = DateTime.ParseExact(lastTimeVideo, "dd-MM-yyyy HH:mm:ss", null);
		TimeSpan elapsedSpan = DateTime.Now.Subtract(myDate);

		// The elapsed time is rounded before comparing. With a video at 10:00 and a check at
		// 11:59:40, 119.67 minutes rounds to 120 and returns true.
		return Math.Round(elapsedSpan.TotalMinutes) >= 120;
	}

	/// <summary>
	/// Stores the current local time as last_video on row 1 through a parameter, in the format that
	/// checkLastTime parses.
	/// </summary>
	private void writeLastTime() {

		string filename = "dodgballArenaDB.db";

		string filepath = Application.dataPath + "/StreamingAssets/" + filename;

		if (isApkVersion) {
			filepath = Application.persistentDataPath + "/" + filename;
		}

		if (isApkVersion && !System.IO.File.Exists(filepath))
		{
			Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + filename);

			// If the file does not exist, unpack it from the Jar! (Application.dataPath points to the .apk)
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while (!loadDB.isDone) {}  // CAREFUL here, for safety reasons you shouldn't let this while loop unattended, place a timer and error check
			// then save to Application.persistentDataPath
			File.WriteAllBytes(filepath, loadDB.bytes);
		}

		string conn = "URI=file:" + filepath;

		IDbConnection dbconn;
		dbconn = new SqliteConnection(conn);
		dbconn.Dispose ();
		dbconn.Close();
		dbconn.Open();

		IDbCommand dbcmd;
		dbcmd = dbconn.CreateCommand();
		string adDate = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
		string sqlQuery = "UPDATE basic_info SET last_video = @lastVideo WHERE id = 1";
		dbcmd.CommandText = sqlQuery;
		IDbDataParameter lastVideoParam = dbcmd.CreateParameter ();
		lastVideoParam.ParameterName = "@lastVideo";
		lastVideoParam.Value = adDate;
		dbcmd.Parameters.Add (lastVideoParam);
		dbcmd.ExecuteNonQuery ();
		dbcmd.Dispose ();
		dbcmd = null;

		dbconn.Close();
		dbconn = null;
	}

	/// <summary>
	/// Applies a difficulty preset to labels and counts. The level arguments must be 0..3 because
	/// they index lvls and Slvls directly.
	/// </summary>
	private void setInitialConfig(int oponnentsLvl, int alliesLvl, int opsCount, int alsCount) {

		currOponnentsLvl = oponnentsLvl;
		opponentsLvlCount.text = lvls [currOponnentsLvl];
		opponentsLvlCount1.text = opponentsLvlCount.text;
		SopponentsLvlCount.text = Slvls [currOponnentsLvl];
		SopponentsLvlCount1.text = SopponentsLvlCount.text;


		currAlliesLvl = alliesLvl;
		alliesLvlCount.text = lvls [currAlliesLvl];
		alliesLvlCount1.text = alliesLvlCount.text;
		SalliesLvlCount.text = Slvls [currAlliesLvl];
		SalliesLvlCount1.text = SalliesLvlCount.text;

		opponentsCount.text = string.Empty + opsCount;
		opponentsCount1.text = string.Empty + opsCount;
		alliesCount.text = string.Empty + alsCount;
		alliesCount1.text = string.Empty + alsCount;


	}

	/// <summary>
	/// Reads the single progress row, appends any columns an older file lacks, then fills every
	/// label, checkbox and advice popup. It is guarded by connectingToDB and clears the flag only
	/// at its very end.
	/// </summary>
	private void loadDataFromDB() {

		if (connectingToDB)
			return;

		// A draw from 0 to 99, since Range with ints excludes the maximum. Fixed bands of it
		// decide which advice popup, if any, appears below.
		int rand = UnityEngine.Random.Range (0, 100);

		connectingToDB = true;

		string filename = "dodgballArenaDB.db";

		string filepath = Application.dataPath + "/StreamingAssets/" + filename;

		if (isApkVersion) {
			filepath = Application.persistentDataPath + "/" + filename;
		}

		Debug.Log (filepath);

		if (isApkVersion && !System.IO.File.Exists(filepath))
		{
			Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + filename);

			// If the file does not exist, unpack it from the Jar! (Application.dataPath points to the .apk)
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while (!loadDB.isDone) {}  // CAREFUL here, for safety reasons you shouldn't let this while loop unattended, place a timer and error check
			// then save to Application.persistentDataPath
			File.WriteAllBytes(filepath, loadDB.bytes);
		}

		string conn = "URI=file:" + filepath;

		IDbConnection dbconn;
		dbconn = new SqliteConnection(conn);
		dbconn.Dispose ();
		dbconn.Close();
		dbconn.Open();

		IDbCommand dbcmd;
		IDataReader reader;

		dbcmd = dbconn.CreateCommand();
		string sqlQuery = "SELECT * FROM basic_info";
		dbcmd.CommandText = sqlQuery;
		reader = dbcmd.ExecuteReader ();

		// Only the first row is read, which matches the writers, all of which update id = 1.
		reader.Read ();

		// Column 0 holds the id and is read but not used.
		reader.GetInt32 (0);
		currStars = reader.GetInt32 (1);
		totalStars = reader.GetInt32 (2);
		hits = reader.GetInt32 (3);
		curr_matchs = reader.GetInt32 (4);
		total_matchs = reader.GetInt32 (5);
		wins = reader.GetInt32 (6);

		// The first character is always unlocked. Columns 7 to 10 fill indexes 1 to 4, and the
		// later block adds 5 to 8.
		charactersBuyed.Add (1);
		charactersBuyed.Add (reader.GetInt32 (7));
		charactersBuyed.Add (reader.GetInt32 (8));
		charactersBuyed.Add (reader.GetInt32 (9));
		charactersBuyed.Add (reader.GetInt32 (10));

		// The first stage is always unlocked, and columns 11 to 13 fill indexes 1 to 3.
		scenesBuyed.Add (1);
		scenesBuyed.Add (reader.GetInt32 (11));
		scenesBuyed.Add (reader.GetInt32 (12));
		scenesBuyed.Add (reader.GetInt32 (13));

		useJoystick = reader.GetInt32 (14);
		useEnglish = reader.GetInt32 (15);

		bool updateAssets = true;
		bool updateProps = true;

		// A row with 17 or more columns already has the asset columns at 16 to 28. A row with 30
		// or more also has the record columns at 29 to 35. Anything shorter gets defaults and has
		// its columns added below.
		if (reader.FieldCount >= 17) {
			
			scenesBuyed.Add (reader.GetInt32 (16));
			scenesBuyed.Add (reader.GetInt32 (17));
			scenesBuyed.Add (reader.GetInt32 (18));
			scenesBuyed.Add (reader.GetInt32 (19));

			charactersBuyed.Add (reader.GetInt32 (20));
			charactersBuyed.Add (reader.GetInt32 (21));
			charactersBuyed.Add (reader.GetInt32 (22));
			charactersBuyed.Add (reader.GetInt32 (23));

			weAreRated = string.Empty + reader.GetInt32(24);
			lastTimeVideo = reader.GetString (25); // 01-01-2000 12:00:00
			useGameSounds = reader.GetInt32(26);
			useMusic = reader.GetInt32 (27);
			// Column 28 is the one added as utility with default 1. Here it is read as the
			// tournament level.
			currTournamentLvl = reader.GetInt32 (28);
			if (currTournamentLvl == 0)
				currTournamentLvl = 1;

		// Between 17 and 29 columns, the record fields get defaults and updateProps stays true, so
		// only the second group of columns is added.
		if (reader.FieldCount >= 30) {

				easyRunner = reader.GetInt32 (29);
				midRunner = reader.GetInt32 (30);
				hardRunner = reader.GetInt32 (31);
				expertRunner = reader.GetInt32 (32);

				lastOpen = reader.GetString (33);
				autoLogIn = reader.GetInt32 (34);
				showRandomAds = reader.GetInt32 (35);

				updateProps = false;

			} else {

				easyRunner = 0;
				midRunner = 0;
				hardRunner = 0;
				expertRunner = 0;

				lastOpen = "01-01-2000 05:00:00";
				autoLogIn = 0;
				showRandomAds = 0;
			
			}

		
			updateAssets = false;

		} else {

			// For the oldest 16-column layout, four locked stages and four locked characters plus
			// default settings are appended, and both column groups are added.
			scenesBuyed.Add (0);
			scenesBuyed.Add (0);
			scenesBuyed.Add (0);
			scenesBuyed.Add (0);

			charactersBuyed.Add (0);
			charactersBuyed.Add (0);
			charactersBuyed.Add (0);
			charactersBuyed.Add (0);

			weAreRated = "0";
			lastTimeVideo = "01-01-2000 05:00:00";
			useGameSounds = 1;
			useMusic = 1;
			currTournamentLvl = 1;

			easyRunner = 0;
			midRunner = 0;
			hardRunner = 0;
			expertRunner = 0;

			lastOpen = "01-01-2000 05:00:00";
			autoLogIn = 0;
			showRandomAds = 0;

		}

		Debug.Log ("easy = " + easyRunner + ", mid = " + midRunner + ", hard = " + hardRunner + ", expert = " + expertRunner);

		if (reader != null) {
			reader.Close ();
			reader = null;
		}

		// The ALTER statements must run in this order because the reads above use fixed positions.
		// Thirteen asset columns fill positions 16 to 28, then seven more fill 29 to 35.
		if (updateAssets) {

			sqlQuery = "ALTER TABLE basic_info ADD scene4_buyed INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD scene5_buyed INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD scene6_buyed INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD scene7_buyed INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD char5_buyed INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD char6_buyed INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD char7_buyed INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD char8_buyed INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD rate_us INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD last_video CHAR(21) DEFAULT '01-01-2000 05:00:00'";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD game_sounds INTEGER DEFAULT 1";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD background_sound INTEGER DEFAULT 1";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD utility INTEGER DEFAULT 1";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

		}

		// Adds the seven columns from 29 to 35. consecutive_days, at position 34, is the column
		// read into autoLogIn.
		if (updateProps) {

			sqlQuery = "ALTER TABLE basic_info ADD easy_runner INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD mid_runner INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD hard_runner INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD expert_runner INTEGER DEFAULT 0";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD last_open CHAR(21) DEFAULT '01-01-2000 05:00:00'";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD consecutive_days INTEGER DEFAULT 1";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

			sqlQuery = "ALTER TABLE basic_info ADD show_random_ads INTEGER DEFAULT 1";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery ();

		}

		dbcmd.Dispose ();
		dbcmd = null;

		dbconn.Close();
		dbconn = null;

		playedMatchsText.text = string.Empty + total_matchs;
		availableStarsText.text = string.Empty + currStars;
		availableStarsTextOnNotBuyedCanvas.text = availableStarsText.text;
		availableStarsText1OnNotBuyedCanvas.text = availableStarsText.text;
		availableStarsTextOnNeedMatchesCanvas.text = availableStarsText.text;

		// Picks the player rank from lifetime stars. For example, 1999 gives Rookie, 2000 gives
		// Pro, and 8000 or more gives God.
		if (totalStars < 200) {
			playerLevelText.text = "Newbie";
		} else if (totalStars >= 200 && totalStars < 800) {
			playerLevelText.text = "Amateur";
		} else if (totalStars >= 800 && totalStars < 2000) {
			playerLevelText.text = "Rookie";
		} else if (totalStars >= 2000 && totalStars < 4000) {
			playerLevelText.text = "Pro";
		} else if (totalStars >= 4000 && totalStars < 8000) {
			playerLevelText.text = "Master";
		} else {
			playerLevelText.text = "God";
		}
	
		// A chained assignment gives all four tournament labels the same "N/36" text.
		currTrnLvlCount1TextOnStageSlctn.text = currTrnLvlCountTextOnStageSlctn.text = currTrnLvlCount1TextOnCharSlctn.text = currTrnLvlCountTextOnCharSlctn.text = (string.Empty + currTournamentLvl + "/36");
		easyCountRecordText.text = string.Empty + easyRunner;
		midCountRecordText.text = string.Empty + midRunner;
		hardCountRecordText.text = string.Empty + hardRunner;
		expertCountRecordText.text = string.Empty + expertRunner;

		// For returning players, the video button is hidden during the 120-minute cooldown. Once
		// the cooldown has passed, players with more than 8 matches and a draw from 20 to 39 see
		// the video advice.
		if (total_matchs > 0) {
			if (!checkLastTime()) {
				watchVideoForStarsBtn.gameObject.SetActive (false);
			} else if (total_matchs > 8 && rand >= 20 && rand < 40) {
				video.SetActive (true);
			}
		}
		
		// The rate button stays hidden once the player has rated or played fewer than 10 matches.
		// Otherwise, a draw below 20 shows the rate advice.
		if (weAreRated == "1" || total_matchs < 10) {
			hideRateUsBtn ();
		} else if (total_matchs > 8 && rand < 20) {
			rate.SetActive (true);
		}

		if (rand < 40) {
		
		Debug.Log ("Show advice");

	}
		connectedHitsText.text = string.Empty + hits;
		winsText.text = string.Empty + wins;
		availableMatchsText.text = string.Empty + curr_matchs;
		availableMatchsOnLoadingText.text = string.Empty + curr_matchs;
		totalStarsText.text = string.Empty + totalStars;

		// The two label colors start the other way round. Swapping them once moves the highlight
		// to the accelerometer when it is the saved choice.
		if (useJoystick == 0) {

			Color auxC = accelerometerText.color;
			accelerometerText.color = joystickText.color;
			joystickText.color = auxC;

			auxC = SaccelerometerText.color;
			SaccelerometerText.color = SjoystickText.color;
			SjoystickText.color = auxC;

		}

		// setSpanish updates every canvas but returns before any database write because useEnglish
		// is already 0. The color swap below moves the highlight to Spanish.
		if (useEnglish == 0) {
			setSpanish ();

			Color auxC = englishText.color;
			englishText.color = spanishText.color;
			spanishText.color = auxC;

		}

		// First launch: it opens the config menu and ticks tips. This runs after setSpanish, which
		// may already have switched to the main menu when total_matchs is 0.
		if (total_matchs == 0) {

			configMenu.GetComponent<firstStartScript>().set();
			this.enableConfigMenu ();
			firstCatch = true;
			tipsCheckbox.isOn = true;

		} else if ((total_matchs > 12 && total_matchs < 25 && !earnStarsMsgShown)
			|| (total_matchs > 25 && ((total_matchs % 10) == 0) && !earnStarsMsgShown)) {

			// Shown once per session, for 13 to 24 matches played or for totals over 25 that are
			// multiples of 10, such as 30 or 40. A total of exactly 25 does not qualify.
			earnStarsMsgShown = true;
			showEarnStarsForVideoMenu ();

		}

		// Resets all eight seen-tip flags whenever tips are enabled, whether ticked at first
		// launch or already set in the scene.
		if (tipsCheckbox.isOn) {
			arenaTips = new List<bool> ();
			runnerTips = new List<bool> ();
			runnerTips.Add (false);
			runnerTips.Add (false);
			runnerTips.Add (false);
			runnerTips.Add (false);
			arenaTips.Add (false);
			arenaTips.Add (false);
			arenaTips.Add (false);
			arenaTips.Add (false);
		}

		if (autoLogIn == 1) {
			autoLogInCheckBox.isOn = true;
		}

		if (useMusic == 1) {
			musicCheckbox.isOn = true;
		}

		if (useGameSounds == 1) {
			soundsCheckbox.isOn = true;
		}

		// With more than 8 matches, a draw from 40 to 44 shows the option advice. A draw from 45
		// to 54 shows the store advice whatever the match count.
		if (total_matchs > 8 && rand >= 40 && rand < 45) {
			option.SetActive (true);
		} else if (rand >= 45 && rand < 55) {
			IAPAdvice.SetActive (true);
		}

		// Starting presets grow with experience. At 90 or more matches both teams are Expert with
		// 5 opponents and 4 allies; at 50 they are Hard with 4 and 3; at 25 they are Medium with 3
		// and 2.
		if (total_matchs >= 90) {

			setInitialConfig (3, 3, 5, 4);

		} else if (total_matchs >= 50) {

			setInitialConfig (2, 2, 4, 3);

		} else if (total_matchs >= 25) {

			setInitialConfig (1, 1, 3, 2);

		}

		// Every advice popup is switched off after 7 seconds. Invoke finds the methods by their
		// string names, so renaming them breaks this.
		this.Invoke ("offOptionAdvice", 7f);
		this.Invoke ("offRateAdvice", 7f);
		this.Invoke ("offVideoAdvice", 7f);
		this.Invoke ("offIAPAdvice", 7f);

		connectingToDB = false;
	}

	/// <summary>
	/// Records the purchase in analytics, deducts the price of the current stage or character, and
	/// writes the unlock flag and the balance. It then refreshes the four star labels.
	/// </summary>
	private void saveBuyAssetOnDB(string fieldName, bool isStage) {

		if (connectingToDB)
			return;
		
		connectingToDB = true;

		Analytics.CustomEvent ("assetBuyed", new Dictionary<string, object>
			{
				{ "asset", fieldName },
				{ "currStars",  currStars },
				{ "totalMatchs",  total_matchs }
			});

		string filename = "dodgballArenaDB.db";
		Debug.Log("Call to OpenDB:" + filename );

		string filepath = Application.dataPath + "/StreamingAssets/" + filename;

		if (isApkVersion) {
			filepath = Application.persistentDataPath + "/" + filename;
		}

		if (isApkVersion && !System.IO.File.Exists(filepath))
		{
			Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + filename);

			// If the file does not exist, unpack it from the Jar! (Application.dataPath points to the .apk)
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while (!loadDB.isDone) {}  // CAREFUL here, for safety reasons you shouldn't let this while loop unattended, place a timer and error check
			// then save to Application.persistentDataPath
			File.WriteAllBytes(filepath, loadDB.bytes);
		}

		string conn = "URI=file:" + filepath;

		IDbConnection dbconn;
		dbconn = new SqliteConnection(conn);
		dbconn.Dispose ();
		dbconn.Close();
		dbconn.Open();

		IDbCommand dbcmd;
		dbcmd = dbconn.CreateCommand();

		currStars -= int.Parse(isStage ? stagesPrices[currStageName] : charactersPrices [currCharacterName]);

		// fieldName is only ever sceneN_buyed or charN_buyed, as built by buyAsset from the
		// current index.
		string sqlQuery = "UPDATE basic_info SET " + fieldName + " = " + 1 + ", curr_stars = " + currStars + " WHERE id = 1";
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery ();
		Debug.Log ("saved");

		dbcmd.Dispose ();
		dbcmd = null;

		dbconn.Close();
		dbconn = null;

		connectingToDB = false;

		availableStarsText.text = string.Empty + currStars;
		availableStarsTextOnNotBuyedCanvas.text = availableStarsText.text;
		availableStarsText1OnNotBuyedCanvas.text = availableStarsText.text;
		availableStarsTextOnNeedMatchesCanvas.text = availableStarsText.text;
	}

	/// <summary>
	/// Sets available matches to exactly 15 rather than adding to them. A player with 3 left who
	/// refills ends up with 15.
	/// </summary>
	public void saveBuyMatchesOnDB(bool withVideo) {

		if (connectingToDB)
			return;

		connectingToDB = true;

		string filename = "dodgballArenaDB.db";
		Debug.Log("Call to OpenDB:" + filename );

		string filepath = Application.dataPath + "/StreamingAssets/" + filename;

		if (isApkVersion) {
			filepath = Application.persistentDataPath + "/" + filename;
		}

		if (isApkVersion && !System.IO.File.Exists(filepath))
		{
			Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + filename);

			// If the file does not exist, unpack it from the Jar! (Application.dataPath points to the .apk)
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while (!loadDB.isDone) {}  // CAREFUL here, for safety reasons you shouldn't let this while loop unattended, place a timer and error check
			// then save to Application.persistentDataPath
			File.WriteAllBytes(filepath, loadDB.bytes);
		}

		string conn = "URI=file:" + filepath;

		IDbConnection dbconn;
		dbconn = new SqliteConnection(conn);
		dbconn.Dispose ();
		dbconn.Close();
		dbconn.Open();

		IDbCommand dbcmd;
		dbcmd = dbconn.CreateCommand();

		// Without a video the refill costs 400 stars. useStars has already checked that the
		// balance covers it.
		if (!withVideo)
			currStars -= 400;
		
		curr_matchs = 15;
		string sqlQuery = "UPDATE basic_info SET curr_matchs = " + 15 + ", curr_stars = " + currStars + " WHERE id = 1";
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery ();
		Debug.Log ("saved");

		dbcmd.Dispose ();
		dbcmd = null;

		dbconn.Close();
		dbconn = null;

		connectingToDB = false;

		availableStarsText.text = string.Empty + currStars;
		availableStarsTextOnNotBuyedCanvas.text = availableStarsText.text;
		availableStarsText1OnNotBuyedCanvas.text = availableStarsText.text;
		availableStarsTextOnNeedMatchesCanvas.text = availableStarsText.text;
		availableMatchsText.text = string.Empty + curr_matchs;
		availableMatchsOnLoadingText.text = string.Empty + curr_matchs;
	}

	/// <summary>
	/// Adds stars and writes the balance. A completed video gives 500. Otherwise the amount comes
	/// from the last chosen pack color.
	/// </summary>
	public void saveBuyStarsOnDB(bool withVideo) {

		if (connectingToDB)
			return;

		connectingToDB = true;

		string filename = "dodgballArenaDB.db";
		Debug.Log("Call to OpenDB:" + filename );

		string filepath = Application.dataPath + "/StreamingAssets/" + filename;

		if (isApkVersion) {
			filepath = Application.persistentDataPath + "/" + filename;
		}

		if (isApkVersion && !System.IO.File.Exists(filepath))
		{
			Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + filename);

			// If the file does not exist, unpack it from the Jar! (Application.dataPath points to the .apk)
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while (!loadDB.isDone) {}  // CAREFUL here, for safety reasons you shouldn't let this while loop unattended, place a timer and error check
			// then save to Application.persistentDataPath
			File.WriteAllBytes(filepath, loadDB.bytes);
		}

		string conn = "URI=file:" + filepath;

		IDbConnection dbconn;
		dbconn = new SqliteConnection(conn);
		dbconn.Dispose ();
		dbconn.Close();
		dbconn.Open();

		IDbCommand dbcmd;
		dbcmd = dbconn.CreateCommand();

		if (withVideo)
			currStars += 500;
		else {

			// Cyan gives 8000 and yellow gives 20000. Orange and any other color leave the balance
			// unchanged.
			switch (packColor) {
			case "cyan":
				currStars += 8000;
				break;
			case "yellow":
				currStars += 20000;
				break;
			default:
				currStars = currStars;
				break;
			}
			
		}

		string sqlQuery = "UPDATE basic_info SET curr_stars = " + currStars + " WHERE id = 1";
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery ();
		Debug.Log ("saved");

		dbcmd.Dispose ();
		dbcmd = null;

		dbconn.Close();
		dbconn = null;

		connectingToDB = false;

		availableStarsText.text = string.Empty + currStars;
		availableStarsTextOnNotBuyedCanvas.text = availableStarsText.text;
		availableStarsText1OnNotBuyedCanvas.text = availableStarsText.text;
		availableStarsTextOnNeedMatchesCanvas.text = availableStarsText.text;
		availableMatchsText.text = string.Empty + curr_matchs;
		availableMatchsOnLoadingText.text = string.Empty + curr_matchs;
	}

	/// <summary>
	/// Adds 1000 stars and writes both the new balance and the rate_us value taken from weAreRated.
	/// </summary>
	private void giveStarsForRatingUsOnDB() {

		if (connectingToDB)
			return;

		connectingToDB = true;

		string filename = "dodgballArenaDB.db";
		Debug.Log("Call to OpenDB:" + filename );

		string filepath = Application.dataPath + "/StreamingAssets/" + filename;

		if (isApkVersion) {
			filepath = Application.persistentDataPath + "/" + filename;
		}

		if (isApkVersion && !System.IO.File.Exists(filepath))
		{
			Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + filename);

			// If the file does not exist, unpack it from the Jar! (Application.dataPath points to the .apk)
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while (!loadDB.isDone) {}  // CAREFUL here, for safety reasons you shouldn't let this while loop unattended, place a timer and error check
			// then save to Application.persistentDataPath
			File.WriteAllBytes(filepath, loadDB.bytes);
		}

		string conn = "URI=file:" + filepath;

		IDbConnection dbconn;
		dbconn = new SqliteConnection(conn);
		dbconn.Dispose ();
		dbconn.Close();
		dbconn.Open();

		IDbCommand dbcmd;
		dbcmd = dbconn.CreateCommand();

		currStars += 1000;

		string sqlQuery = "UPDATE basic_info SET curr_stars = " + currStars + ", rate_us = @rateUs WHERE id = 1";
		dbcmd.CommandText = sqlQuery;
		IDbDataParameter rateUsParam = dbcmd.CreateParameter ();
		rateUsParam.ParameterName = "@rateUs";
		rateUsParam.Value = weAreRated;
		dbcmd.Parameters.Add (rateUsParam);
		dbcmd.ExecuteNonQuery ();
		Debug.Log ("saved");

		dbcmd.Dispose ();
		dbcmd = null;

		dbconn.Close();
		dbconn = null;

		connectingToDB = false;

		availableStarsText.text = string.Empty + currStars;
		availableStarsTextOnNotBuyedCanvas.text = availableStarsText.text;
		availableStarsText1OnNotBuyedCanvas.text = availableStarsText.text;
		availableStarsTextOnNeedMatchesCanvas.text = availableStarsText.text;
		availableMatchsText.text = string.Empty + curr_matchs;
		availableMatchsOnLoadingText.text = string.Empty + curr_matchs;
	}


	/// <summary>
	/// Writes show_random_ads as 0 to the database and clears the static copy after the write
	/// succeeds.
	/// </summary>
	public void disableRandomAds() {

		if (connectingToDB)
			return;

		connectingToDB = true;

		string filename = "dodgballArenaDB.db";
		Debug.Log("Call to OpenDB:" + filename );

		string filepath = Application.dataPath + "/StreamingAssets/" + filename;

		if (isApkVersion) {
			filepath = Application.persistentDataPath + "/" + filename;
		}

		if (isApkVersion && !System.IO.File.Exists(filepath))
		{
			Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + filename);

			// If the file does not exist, unpack it from the Jar! (Application.dataPath points to the .apk)
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while (!loadDB.isDone) {}  // CAREFUL here, for safety reasons you shouldn't let this while loop unattended, place a timer and error check
			// then save to Application.persistentDataPath
			File.WriteAllBytes(filepath, loadDB.bytes);
		}

		string conn = "URI=file:" + filepath;

		IDbConnection dbconn;
		dbconn = new SqliteConnection(conn);
		dbconn.Dispose ();
		dbconn.Close();
		dbconn.Open();

		IDbCommand dbcmd;
		dbcmd = dbconn.CreateCommand();

		currStars += 500;

		string sqlQuery = "UPDATE basic_info SET show_random_ads = " + 0 + " WHERE id = 1";
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery ();
		Debug.Log ("saved");

		dbcmd.Dispose ();
		dbcmd = null;

		dbconn.Close();
		dbconn = null;

		showRandomAds = 0;
		connectingToDB = false;
	}

	/// <summary>
	/// Both setters pass through setUseJoystickOnDB, which does nothing if the choice is unchanged.
	/// </summary>
	public void setJoystickMoveType() {

		this.setUseJoystickOnDB (1);
	}

	public void setAccelerometerMoveType() {
		this.setUseJoystickOnDB (0);
	}

	public void Share()
	{
		this.GetComponent<ShareAndRate>().OnAndroidTextSharingClick();
	}

	/// <summary>
	/// Relabels every canvas and advice popup, even when English is already active. The database is
	/// written only when the language actually changes.
	/// </summary>
	public void setEnglish()
	{
		
		mainMenu.GetComponent<languageController>().setEnglish();
		quitMenu.GetComponent<languageController>().setEnglish();
		pickCharMenu.GetComponent<languageController>().setEnglish();
		pickSceneMenu.GetComponent<languageController>().setEnglish();
		pickGameModeMenu.GetComponent<languageController>().setEnglish();
		recordMenu.GetComponent<languageController>().setEnglish();
		youHaveNotBuyedMenu.GetComponent<languageController>().setEnglish();
		needMatchesMenu.GetComponent<languageController>().setEnglish();
		cantStartMatchMenu.GetComponent<languageController>().setEnglish();
		buyedMenu.GetComponent<languageController>().setEnglish();
		configMenu.GetComponent<languageController>().setEnglish();
		infoMenu.GetComponent<languageController>().setEnglish();
		loadingMenu.GetComponent<languageController>().setEnglish();
		earnStarsForVideoMenu.GetComponent<languageController>().setEnglish();
		option.GetComponent<languageController>().setEnglish();
		video.GetComponent<languageController>().setEnglish();
		rate.GetComponent<languageController>().setEnglish();
		IAPAdvice.GetComponent<languageController>().setEnglish();
		storeMenu.GetComponent<languageController>().setEnglish();
		askingToBuyMenu.GetComponent<languageController>().setEnglish();
		gpgsMenu.GetComponent<languageController>().setEnglish();

		// On first launch, choosing a language leaves the config menu and goes back to the main
		// menu.
		if (total_matchs == 0)
			this.enableMainMenu ();

		if (useEnglish == 1)
			return;

		setEnglishOnDB (1);

	}

	/// <summary>
	/// Spanish version of setEnglish, with the same first-launch return to the main menu and the
	/// same skip when nothing changes.
	/// </summary>
	public void setSpanish()
	{

		mainMenu.GetComponent<languageController>().setSpanish();
		quitMenu.GetComponent<languageController>().setSpanish();
		pickCharMenu.GetComponent<languageController>().setSpanish();
		pickSceneMenu.GetComponent<languageController>().setSpanish();
		pickGameModeMenu.GetComponent<languageController>().setSpanish();
		recordMenu.GetComponent<languageController>().setSpanish();
		youHaveNotBuyedMenu.GetComponent<languageController>().setSpanish();
		needMatchesMenu.GetComponent<languageController>().setSpanish();
		cantStartMatchMenu.GetComponent<languageController>().setSpanish();
		buyedMenu.GetComponent<languageController>().setSpanish();
		configMenu.GetComponent<languageController>().setSpanish();
		infoMenu.GetComponent<languageController>().setSpanish();
		loadingMenu.GetComponent<languageController>().setSpanish();
		earnStarsForVideoMenu.GetComponent<languageController>().setSpanish();
		option.GetComponent<languageController>().setSpanish();
		video.GetComponent<languageController>().setSpanish();
		rate.GetComponent<languageController>().setSpanish();
		IAPAdvice.GetComponent<languageController>().setSpanish();
		storeMenu.GetComponent<languageController>().setSpanish();
		askingToBuyMenu.GetComponent<languageController>().setSpanish();
		gpgsMenu.GetComponent<languageController>().setSpanish();

		if (total_matchs == 0)
			this.enableMainMenu ();

		if (useEnglish == 0)
			return;

		setEnglishOnDB (0);

	}

	/// <summary>
	/// Toggles the visibility of the login/logout pair for the current language only.
	/// </summary>
	public void changeLoginText() {

		if (useEnglish == 0) {
			SloginText.enabled = !SloginText.enabled;
			SlogoutText.enabled = !SlogoutText.enabled;
		} else {
			loginText.enabled = !loginText.enabled;
			logoutText.enabled = !logoutText.enabled;
		}

	}

	/// <summary>
	/// Writes use_english, then updates useEnglish and swaps the two language label colors.
	/// </summary>
	private void setEnglishOnDB(int use)
	{

		if (connectingToDB)
			return;

		connectingToDB = true;

		string filename = "dodgballArenaDB.db";
		Debug.Log("Call to OpenDB:" + filename );

		string filepath = Application.dataPath + "/StreamingAssets/" + filename;

		if (isApkVersion) {
			filepath = Application.persistentDataPath + "/" + filename;
		}

		if (isApkVersion && !System.IO.File.Exists(filepath))
		{
			Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + filename);

			// If the file does not exist, unpack it from the Jar! (Application.dataPath points to the .apk)
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while (!loadDB.isDone) {}  // CAREFUL here, for safety reasons you shouldn't let this while loop unattended, place a timer and error check
			// then save to Application.persistentDataPath
			File.WriteAllBytes(filepath, loadDB.bytes);
		}

		string conn = "URI=file:" + filepath;

		IDbConnection dbconn;
		dbconn = new SqliteConnection(conn);
		dbconn.Dispose ();
		dbconn.Close();
		dbconn.Open();

		IDbCommand dbcmd;
		dbcmd = dbconn.CreateCommand();

		string sqlQuery = "UPDATE basic_info SET use_english = " + use + " WHERE id = 1";
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery ();
		Debug.Log ("saved");

		dbcmd.Dispose ();
		dbcmd = null;

		dbconn.Close();
		dbconn = null;

		useEnglish = use;

		// Both branches do the same exchange. Callers reach this only when the language changes,
		// so each call moves the highlight to the other label.
		if (useEnglish == 1) {
			Color auxC = englishText.color;
			englishText.color = spanishText.color;
			spanishText.color = auxC;
		} else {
			Color auxC = spanishText.color;
			spanishText.color = englishText.color;
			englishText.color = auxC;
		}

		connectingToDB = false;
	}

	/// <summary>
	/// Returns early when busy or when the choice is unchanged. The color swap below therefore runs
	/// once per real change and keeps the highlight on the active control type.
	/// </summary>
	private void setUseJoystickOnDB(int use)
	{

		if (connectingToDB || use == useJoystick)
			return;

		connectingToDB = true;

		string filename = "dodgballArenaDB.db";
		Debug.Log("Call to OpenDB:" + filename );

		string filepath = Application.dataPath + "/StreamingAssets/" + filename;

		if (isApkVersion) {
			filepath = Application.persistentDataPath + "/" + filename;
		}

		if (isApkVersion && !System.IO.File.Exists(filepath))
		{
			Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + filename);

			// If the file does not exist, unpack it from the Jar! (Application.dataPath points to the .apk)
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while (!loadDB.isDone) {}  // CAREFUL here, for safety reasons you shouldn't let this while loop unattended, place a timer and error check
			// then save to Application.persistentDataPath
			File.WriteAllBytes(filepath, loadDB.bytes);
		}

		string conn = "URI=file:" + filepath;

		IDbConnection dbconn;
		dbconn = new SqliteConnection(conn);
		dbconn.Dispose ();
		dbconn.Close();
		dbconn.Open();

		IDbCommand dbcmd;
		dbcmd = dbconn.CreateCommand();

		string sqlQuery = "UPDATE basic_info SET use_joystick = " + use + " WHERE id = 1";
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery ();
		Debug.Log ("saved");

		dbcmd.Dispose ();
		dbcmd = null;

		dbconn.Close();
		dbconn = null;

		useJoystick = use;

		if (useJoystick == 1) {
			Color auxC = accelerometerText.color;
			accelerometerText.color = joystickText.color;
			joystickText.color = auxC;

			auxC = SaccelerometerText.color;
			SaccelerometerText.color = SjoystickText.color;
			SjoystickText.color = auxC;

		} else {
			
			Color auxC = accelerometerText.color;
			accelerometerText.color = joystickText.color;
			joystickText.color = auxC;

			auxC = SaccelerometerText.color;
			SaccelerometerText.color = SjoystickText.color;
			SjoystickText.color = auxC;

		}

		connectingToDB = false;
	}

	/// <summary>
	/// These four methods are the targets of the 7-second Invoke calls at the end of
	/// loadDataFromDB.
	/// </summary>
	public void offOptionAdvice() {
		option.SetActive (false);
	}

	public void offRateAdvice() {
		rate.SetActive (false);
	}

	public void offVideoAdvice() {
		video.SetActive (false);
	}

	public void offIAPAdvice() {
		IAPAdvice.SetActive (false);
	}

	/// <summary>
	/// Only flips the in-memory music flag and its 1/0 copy. The value reaches the database later
	/// through saveSoundValuesOnDB.
	/// </summary>
	public void saveMusicCheckBoxOnDB() {
		isMusicOn = !isMusicOn;
		useMusic = isMusicOn ? 1 : 0;
	}

	/// <summary>
	/// Saves music, auto-login and sounds from the static flags. The auto-login flag goes into
	/// consecutive_days, which loadDataFromDB reads back from column 34.
	/// </summary>
	private void saveSoundValuesOnDB() {

		if (connectingToDB)
			return;

		connectingToDB = true;

		string filename = "dodgballArenaDB.db";
		Debug.Log("Call to OpenDB:" + filename );

		string filepath = Application.dataPath + "/StreamingAssets/" + filename;

		if (isApkVersion) {
			filepath = Application.persistentDataPath + "/" + filename;
		}

		if (isApkVersion && !System.IO.File.Exists(filepath))
		{
			Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + filename);

			// If the file does not exist, unpack it from the Jar! (Application.dataPath points to the .apk)
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while (!loadDB.isDone) {}  // CAREFUL here, for safety reasons you shouldn't let this while loop unattended, place a timer and error check
			// then save to Application.persistentDataPath
			File.WriteAllBytes(filepath, loadDB.bytes);
		}

		string conn = "URI=file:" + filepath;

		IDbConnection dbconn;
		dbconn = new SqliteConnection(conn);
		dbconn.Dispose ();
		dbconn.Close();
		dbconn.Open();

		IDbCommand dbcmd;
		dbcmd = dbconn.CreateCommand();

		// The flags become 1 or 0 inline. useMusic and useGameSounds are not read here.
		string sqlQuery = "UPDATE basic_info SET background_sound = " + (isMusicOn ? 1 : 0) + ", consecutive_days = " + (autoLogInActivated ? 1 : 0) + ", game_sounds = " + (soundsActivated ? 1 : 0) + " WHERE id = 1";
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery ();
		Debug.Log ("saved");

		dbcmd.Dispose ();
		dbcmd = null;

		dbconn.Close();
		dbconn = null;

		connectingToDB = false;

	}

	/// <summary>
	/// Maps the lookup result to a message in both languages. On "ok", checkPromotionalCode has
	/// already written the gift message.
	/// </summary>
	public void checkPromoCodeClicked() {

		string codeToCheck = promoCodeInputText.text;

		switch(checkPromotionalCode(codeToCheck)) {

		case "used":
			promoCodeResultText.text = "<color=orange>This code was used previously.</color>\nTry to get other in our social networks.";
			SpromoCodeResultText.text = "<color=orange>Este codigo fue usado antes.</color>\nIntenta obtener otro en nuestras redes sociales";
			break;
		case "wrong":
			promoCodeResultText.text = "<color=orange>Oh oh!</color> Invalid code.\nTry to get one in our social networks.";
			SpromoCodeResultText.text = "<color=orange>Oh oh</color> Codigo invalido.\nIntenta obtener uno en nuestras redes sociales";
			break;
		case "ok":
			break;
		case "try_again":
			promoCodeResultText.text = "<color=orange>Oh oh!</color> Please try again,\nthere was a problem verifying the code.";
			SpromoCodeResultText.text = "<color=orange>Oh oh</color> Por favor intenta de nuevo,\nhubo un problema verificando el codigo.";
			break;
		}

	}

	/***************** PROMO CODE *******************/
	private string checkPromotionalCode(string codeToCheck) {

		// Looks up the typed code in promo_codes. It returns "wrong" if no row matches, "used" if
		// the row is marked used, "ok" if the reward was granted, and "try_again" if the reward
		// step refused to run.
		string filename = "dodgballArenaDB.db";

		string filepath = Application.dataPath + "/StreamingAssets/" + filename;

		if (isApkVersion) {
			filepath = Application.persistentDataPath + "/" + filename;
		}

		if (isApkVersion && !System.IO.File.Exists(filepath))
		{
			Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + filename);

			// If the file does not exist, unpack it from the Jar! (Application.dataPath points to the .apk)
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while (!loadDB.isDone) {}  // CAREFUL here, for safety reasons you shouldn't let this while loop unattended, place a timer and error check
			// then save to Application.persistentDataPath
			File.WriteAllBytes(filepath, loadDB.bytes);
		}

		string conn = "URI=file:" + filepath;

		IDbConnection dbconn;
		dbconn = new SqliteConnection(conn);
		dbconn.Dispose ();
		dbconn.Close();
		dbconn.Open();

		IDbCommand dbcmd;
		IDataReader reader;

		dbcmd = dbconn.CreateCommand();
		string sqlQuery = "SELECT * FROM promo_codes";
		dbcmd.CommandText = sqlQuery;
		reader = dbcmd.ExecuteReader ();

		// Starts as "wrong", so finishing the scan with no match returns that value.
		string codeState = "wrong";

		// Scans every row. The comparison is an exact, case-sensitive string match against column
		// 1.
		while (reader.Read()) {

			int id = reader.GetInt32 (0);
			string code = reader.GetString (1);
			Boolean used = reader.GetInt32 (2) == 1;

			if (code == codeToCheck) {

				// The reader and query command are released before the reward path runs its
				// updates on the same connection.
				reader.Close ();
				reader = null;

				dbcmd.Dispose ();
				dbcmd = null;

				if (used) {
					codeState = "used";
				} else {

					// The old balance is kept so the message can show the gift as the difference,
					// for example 6000 minus 5000 gives 1000.
					int auxOldStarsValue = currStars;

					// A false result only happens when connectingToDB is set. In that case nothing
					// is written and the code stays unused.
					if (giveRewardForCode (code, id, ref dbconn)) {
					
						codeState = "ok";

						promoCodeResultText.text = "<color=yellow>Congrats!</color> This is your gift:\n<color=yellow>" + (currStars - auxOldStarsValue) + " stars!</color>";
						SpromoCodeResultText.text = "<color=yellow>Genial!</color> Este es tu regalo:\n<color=yellow>" + (currStars - auxOldStarsValue) + " puntos!</color>";
					} else {
						codeState = "try_again";
					}

				}
				// The connection is opened here and closed here on every path. giveRewardForCode
				// borrows it and does not close it.
				dbconn.Close();
				dbconn = null;

				return codeState;
			}
				

		}

		reader.Close ();
		reader = null;

		dbcmd.Dispose ();
		dbcmd = null;

		dbconn.Close();
		dbconn = null;

		return codeState;

	}

	/// <summary>
	/// Borrows the caller's open connection. It credits stars, then marks the code row used, then
	/// refreshes the star labels. It takes the shared connectingToDB flag for the length of the two
	/// updates.
	/// </summary>
	private bool giveRewardForCode (string code, int codeId, ref IDbConnection dbconn) {

		if (connectingToDB)
			return false;

		connectingToDB = true;

		IDbCommand dbcmd;

		dbcmd = dbconn.CreateCommand();

		int starsToAdd = 0;

		// Each known code string has its own star amount. A code that is in the table but not in
		// this switch adds 0 and is still marked used.
		switch (code) {
		case "KGFRIEND":
			starsToAdd = 1000;
			break;
		case "MORDLICH321":
			starsToAdd = 1500;
			break;
		case "555MARCO":
			starsToAdd = 2500;
			break;
		case "KUNKUN007":
			starsToAdd = 4000;
			break;
		case "VENDEV1":
			starsToAdd = 6000;
			break;
		case "KYLUMDODGE":
			starsToAdd = 10000;
			break;
		default:
			break;

		}

		currStars += starsToAdd;

		string sqlQuery = "UPDATE basic_info SET curr_stars = " + currStars + " WHERE id = 1";
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery ();

		dbcmd.Dispose ();
		dbcmd = null;

		dbcmd = dbconn.CreateCommand();

		// The row is marked used by its id, which was read from column 0 during the scan.
		sqlQuery = "UPDATE promo_codes SET used = 1 WHERE id = " + codeId;
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery ();

		dbcmd.Dispose ();
		dbcmd = null;

		availableStarsText.text = string.Empty + currStars;
		availableStarsTextOnNotBuyedCanvas.text = availableStarsText.text;
		availableStarsText1OnNotBuyedCanvas.text = availableStarsText.text;
		availableStarsTextOnNeedMatchesCanvas.text = availableStarsText.text;

		// Clears the shared flag only after both updates, so other writers stay blocked until the
		// reward is fully stored.
		connectingToDB = false;
		return true;

	}
	/***************** PROMO CODE *******************/


}
