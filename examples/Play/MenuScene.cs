// Scene 0, the main menu: the menu object with its scripts, the menu canvases with their
// language controllers and texts, the settings toggles wired as the scene wires them, the music
// object kept across scenes and the moving background.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Play.Build;

namespace Play
{
    /// <summary>
    /// Builds scene 0 in one pass. Fields that need real values or extra components are set first.
    /// Fill then makes placeholders for the remaining empty fields, and only after that are objects
    /// reparented, grouped under their canvases, coloured and wired.
    /// </summary>
    public static class MenuScene
    {
        /// <summary>Which of the menu's fields each canvas holds.</summary>
        static readonly Dictionary<string, string> canvases = new Dictionary<string, string>
        {
            ["mainMenu"] = "availableStarsText availableMatchsText playerLevelText playBtn rateUsBtn watchVideoForStarsBtn option rate video IAPAdvice",
            ["recordMenu"] = "playedMatchsText connectedHitsText winsText totalStarsText easyCountRecordText midCountRecordText hardCountRecordText expertCountRecordText",
            ["pickGameModeMenu"] = "alliesCount alliesCount1 opponentsCount opponentsCount1 " +
                "opponentsLvlCount opponentsLvlCount1 SopponentsLvlCount SopponentsLvlCount1 alliesCountText SalliesCountText opponentsCountText " +
                "SopponentsCountText opponentsLvlText SopponentsLvlText subAlliesBtn addAlliesBtn subOpponentsBtn addOpponentsBtn subOpponentsLvlBtn " +
                "addOpponentsLvlBtn alliesCountBackgroundImg opponentsCountBackgroundImg opponentsLevelBackgroundImg",
            ["pickCharMenu"] = "character character1 Scharacter Scharacter1 characterImg characterBlocker characterPriceText characterPriceText1 " +
                "alliesLvlCount alliesLvlCount1 SalliesLvlCount SalliesLvlCount1 alliesLvlText SalliesLvlText subAlliesLvlBtn addAlliesLvlBtn " +
                "alliesLevelBackgroundImg leftCharacterBtn rightCharacterBtn currTrnLvlInfoOnCharSlctn",
            ["pickSceneMenu"] = "stage stage1 Sstage Sstage1 sceneImg sceneBlocker scenePriceText scenePriceText1 leftStageBtn rightStageBtn currTrnLvlInfoOnStageSlctn",
            ["youHaveNotBuyedMenu"] = "assetPriceText availableStarsTextOnNotBuyedCanvas availableStarsText1OnNotBuyedCanvas buyOnYouHaveNotBuyedMenuBtn SbuyOnYouHaveNotBuyedMenuBtn buyBtnImg",
            ["needMatchesMenu"] = "availableStarsTextOnNeedMatchesCanvas",
            ["cantStartMatchMenu"] = "cantStartText ScantStartText",
            ["configMenu"] = "joystickText SjoystickText accelerometerText SaccelerometerText englishText spanishText joystickBtnImg accelerometerBtnImg " +
                "soundsCheckbox musicCheckbox tipsCheckbox autoLogInCheckBox promoCodeInputText promoCodeResultText SpromoCodeResultText",
            ["loadingMenu"] = "availableMatchsOnLoadingText",
            ["askingToBuyMenu"] = "packInfoToBuy packInfoToBuyS",
            ["gpgsMenu"] = "loginText SloginText",
        };

        /// <summary>
        /// Starting texts for the Text fields Fill creates. The count fields are absent because
        /// Build sets them before Fill runs, and Fill leaves fields that already hold an object
        /// alone.
        /// </summary>
        static readonly Dictionary<string, string> startTexts = new Dictionary<string, string>
        {
            ["alliesLvlCount"] = "Easy", ["alliesLvlCount1"] = "Easy", ["SalliesLvlCount"] = "Facil", ["SalliesLvlCount1"] = "Facil",
            ["opponentsLvlCount"] = "Easy", ["opponentsLvlCount1"] = "Easy", ["SopponentsLvlCount"] = "Facil", ["SopponentsLvlCount1"] = "Facil",
            ["character"] = "Paul", ["character1"] = "Paul", ["Scharacter"] = "Paul", ["Scharacter1"] = "Paul",
            ["stage"] = "Court", ["stage1"] = "Court", ["Sstage"] = "Cancha", ["Sstage1"] = "Cancha",
            ["characterPriceText"] = "0", ["characterPriceText1"] = "0", ["scenePriceText"] = "0", ["scenePriceText1"] = "0",
            ["joystickText"] = "Joystick", ["SjoystickText"] = "Joystick", ["accelerometerText"] = "Tilt", ["SaccelerometerText"] = "Inclinar",
            ["englishText"] = "English", ["spanishText"] = "Español", ["loginText"] = "Sign in", ["SloginText"] = "Ingresar",
            ["logoutText"] = "Sign out", ["SlogoutText"] = "Salir",
        };

        public static void Build()
        {
            Camera camera = Obj<Camera>("Main Camera", null, new Vector3(0, 1, -10));
            camera.tag = "MainCamera";
            GameObject ui = Obj("UI");
            GameObject menuObject = Obj("Menu");
            MenuScript menu = menuObject.AddComponent<MenuScript>();
            menuObject.AddComponent<GPGHelpder>();
            menuObject.AddComponent<KGStore>();
            menuObject.AddComponent<ShareAndRate>();
            menuObject.AddComponent<AudioSource>();
            // Prices are strings in picker order: five stage prices, one per ArenaScene.Names
            // entry, and nine character prices matching the nine character sprites below. The
            // first of each is "0", the free Paul and Court the pickers open on.
            menu.stagesPrices = new List<string> { "0", "300", "600", "900", "1200" };
            menu.charactersPrices = new List<string> { "0", "200", "300", "400", "500", "700", "900", "1100", "1300" };
            // Empty sprites named character0 to character8, and one per stage named after it, give
            // the pickers a picture for every index.
            menu.characterImgList = Enumerable.Range(0, 9).Select(i => new Sprite { name = "character" + i }).ToList();
            menu.sceneImgList = ArenaScene.Names.Select(n => new Sprite { name = n }).ToList();
            // option, rate, video and IAPAdvice are public GameObject fields set by name through
            // reflection. Each starts inactive with its own languageController, and Group later
            // moves it under mainMenu because the mainMenu list names it.
            foreach (string advice in new[] { "option", "rate", "video", "IAPAdvice" })
            {
                GameObject go = Obj(advice, ui.transform);
                go.AddComponent<languageController>();
                go.SetActive(false);
                typeof(MenuScript).GetField(advice).SetValue(menu, go);
            }
            // The counts read the same in both languages: each Spanish count field holds the English count's text.
            menu.SalliesCount = menu.alliesCount = Label("alliesCount", "0", ui.transform);
            menu.SalliesCount1 = menu.alliesCount1 = Label("alliesCount1", "0", ui.transform);
            menu.SopponentsCount = menu.opponentsCount = Label("opponentsCount", "1", ui.transform);
            menu.SopponentsCount1 = menu.opponentsCount1 = Label("opponentsCount1", "1", ui.transform);
            // No field is kept empty here, so every still-empty public or [SerializeField] field
            // gets a placeholder, including the currTrnLvl texts, the blockers and gpgsMenu used
            // below.
            Fill(menu, ui.transform, startTexts);
            // These moves need Fill's objects. SetParent without false keeps world position. Both
            // info objects appear in Group's lists, so their count texts travel with them under
            // the canvases, and hiding the character info below hides its texts too.
            menu.currTrnLvlCountTextOnStageSlctn.transform.SetParent(menu.currTrnLvlInfoOnStageSlctn.transform);
            menu.currTrnLvlCount1TextOnStageSlctn.transform.SetParent(menu.currTrnLvlInfoOnStageSlctn.transform);
            menu.currTrnLvlCountTextOnCharSlctn.transform.SetParent(menu.currTrnLvlInfoOnCharSlctn.transform);
            menu.currTrnLvlCount1TextOnCharSlctn.transform.SetParent(menu.currTrnLvlInfoOnCharSlctn.transform);
            // Group follows the nesting above and precedes the colours, sprites and blockers
            // below; all of them read fields Fill has just created.
            Group(menu, canvases);
            // The chosen control and language are drawn yellow; the scripts swap the colours of each pair.
            menu.joystickText.color = menu.SjoystickText.color = menu.englishText.color = Color.yellow;
            // The pickers open on the first character and stage, Paul and Court, free: their picture and no lock.
            menu.characterImg.sprite = menu.characterImgList[0];
            menu.sceneImg.sprite = menu.sceneImgList[0];
            // Both blockers are Fill's placeholder objects; turning them off leaves the first
            // picks unlocked, matching their "0" prices.
            menu.characterBlocker.SetActive(false);
            menu.sceneBlocker.SetActive(false);
            menu.currTrnLvlInfoOnCharSlctn.SetActive(false); // shown by enablePickCharMenu for the tournament only
            // The sign-in pair follows the language; both sign-out labels start hidden until changeLoginText swaps them in.
            menu.logoutText.transform.SetParent(menu.gpgsMenu.transform, false);
            menu.SlogoutText.transform.SetParent(menu.gpgsMenu.transform, false);
            menu.logoutText.enabled = false;
            // The main menu's Play Games button opens the Play Games menu (no script method shows it).
            Obj<Button>("gpgsBtn", menu.mainMenu.transform).onClick.AddListener(() => menu.gpgsMenu.enabled = true);

            // firstStartScript sits on the config canvas. Its shown list holds a welcome label
            // that starts disabled, and its hiden and imagesHiden lists hold a Back label and
            // image that start visible.
            firstStartScript firstStart = menu.configMenu.gameObject.AddComponent<firstStartScript>();
            firstStart.shown = new List<Text> { Label("firstStartText", "Welcome! Choose your controls and language", menu.configMenu.transform, false) };
            firstStart.hiden = new List<Text> { Label("backText", "Back", menu.configMenu.transform) };
            firstStart.imagesHiden = new List<Image> { Obj<Image>("backBtnImg", menu.configMenu.transform) };

            // Each listener drops the new isOn value and calls a MenuScript handler that takes no
            // argument.
            menu.soundsCheckbox.onValueChanged.AddListener(on => menu.soundsClicked());
            menu.musicCheckbox.onValueChanged.AddListener(on => menu.saveMusicCheckBoxOnDB());
            menu.autoLogInCheckBox.onValueChanged.AddListener(on => menu.autoLogInClicked());
            menu.tipsCheckbox.onValueChanged.AddListener(on => menu.showTipsDialogsClicked());

            GameObject music = Obj("Music");
            music.AddComponent<AudioSource>();
            music.AddComponent<checkInstance>();

            // The mover gets a child plane with a MeshRenderer and five materials, background1 to
            // background5, each made on the Standard shader by Build.Material.
            MenuBackgroundMover mover = Obj<MenuBackgroundMover>("Background");
            mover.plane = Obj("plane", mover.transform);
            mover.plane.AddComponent<MeshRenderer>();
            mover.backgrounds = Enumerable.Range(1, 5).Select(i => Material("background" + i)).ToArray();
            mover.moveDistance = 0.01f;
            mover.moveSpeed = 0.05f;
            mover.moveTime = 100;
            // Scenery.Menu runs last, once every menu field has been set.
            Scenery.Menu();
        }
    }
}
