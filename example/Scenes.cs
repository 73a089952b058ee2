// The scenes that Unity would load, built in code with the objects, field values, prefabs and event wiring
// that the Unity scenes hold. Build order: 0 Splash, 1 Title, 2 LevelSelect, 3 GameplayScene; TestEnergy
// and MatchThing are started by name. Art is blank placeholder sprites. Objects are drawn in the order
// built: a popup's blocker stops the taps on what was built before it.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes {
    /// <summary>
    /// Hands each builder method to Engine.AddScene with its name and build index. Program.Main
    /// calls this before the first Engine.LoadScene, so a scene can be loaded only if it is
    /// registered here.
    /// </summary>
    public static void Register() {
        Engine.AddScene("Splash", 0, Splash);
        Engine.AddScene("Title", 1, Title);
        Engine.AddScene("LevelSelect", 2, LevelSelect);
        Engine.AddScene("GameplayScene", 3, Gameplay);
        Engine.AddScene("TestEnergy", -1, TestEnergyScene);
        Engine.AddScene("MatchThing", -1, MatchThing);
    }

    // SCENES //

    static void Splash() {
        // Core comes first in the four build-order scenes, so GameCore and the playlist controller
        // exist before the scene's own objects.
        Core();
        Add<SplashScreenController>("SplashScreen");
        Label("Logo", null, "Kalye Crush");
    }

    static void Title() {
        Core();
        Clouds();
        BackgroundLoader background = Add<BackgroundLoader>("Background");
        // The Image goes on the loader's own object, and the three named sprites are the choices
        // it is given for it.
        background.image = background.gameObject.AddComponent<Image>();
        background.sprites = new[] { Art("background1"), Art("background2"), Art("background3") };
        Label("Title", null, "Kalye Crush");

        Button tap = Btn("TapToContinue", null);
        tap.gameObject.AddComponent<Text>().text = "Tap to continue";
        // This listener is added after the click sound that Btn already attached, so a tap plays
        // the sound and then runs OnClickTapToContinue.
        tap.onClick.AddListener(tap.gameObject.AddComponent<TapToContinue>().OnClickTapToContinue);

        // The credits panel starts inactive. CloseCredits is its child, so it can only be tapped
        // while the Credits button has the panel shown.
        CreditsRollHolderController credits = Add<CreditsRollHolderController>("CreditsPanel", null, 0, 0, false);
        CreditRollController roll = Add<CreditRollController>("CreditRoll", credits.transform);
        roll.creditsRoll = credits.transform;
        Label("credits", credits.transform, "Kalye Crush. A puzzle game for the Kalye Serye lovers. Thanks for playing!");
        roll.startPosition = -300;
        roll.endPosition = 300;
        roll.speed = 10;
        credits.creditRollController = roll;
        Btn("Credits", null, () => credits.gameObject.SetActive(true));
        Btn("CloseCredits", credits.transform, () => credits.gameObject.SetActive(false));
    }

    static void LevelSelect() {
        Core();
        Clouds();
        EnergyHud(true);
        // The HUD is placed at (-800, 450). Fill then gives it a child for each of its GameObject,
        // Transform, Text and Image fields still unset.
        Fill(Add<PlayerLevelHUDController>("PlayerLevelHUD", null, -800, 450));
        LevelSelectScreenController screen = Add<LevelSelectScreenController>("LevelSelectScreen");
        Btn("Back", screen.transform, screen.OnBackButtonClicked);
        // The settings button is created here but wired at the end. The settings popup must be
        // built after the level list and the play popup so that its click blocker covers them.
        Button settingsButton = Btn("Settings", null);

        RectTransform scrollView = (RectTransform)Obj("ScrollView").transform;
        CloudController scrollClouds = Add<CloudController>("ScrollClouds", null, 0, -300);
        scrollClouds.scrollView = scrollView;
        scrollClouds.lerpSpeed = 2;
        Transform content = Add<LevelButtonUpdater>("Content", scrollView).transform;
        // One button is made per configured level, named Level1 upward. With no levels the loop
        // adds none.
        for (int i = 1; i <= LevelConfig.instance.levels.Count; i++) {
            Button button = Btn("Level" + i, content);
            // The button's own Image is hidden. The level art is handed over as sprites below, and
            // the three stars and the Sparkle start inactive.
            button.GetComponent<Image>().enabled = false;
            LevelButtonController level = button.gameObject.AddComponent<LevelButtonController>();
            button.onClick.AddListener(level.OnClickLevelButton);
            level.levelNumberText = Label("Number", button.transform);
            level.starIcons = Enumerable.Range(1, 3).Select(k => Add<Image>("Star" + k, button.transform, 0, 0, false).gameObject).ToArray();
            level.levelFinishedImage = Art("levelFinished");
            level.levelAvailableImage = Art("levelAvailable");
            level.gotStarSprite = Art("gotStar");
            level.particle = Obj("Sparkle", button.transform, 0, 0, false);
        }

        // The play popup is built after the level buttons so it draws over them and blocks their
        // taps.
        PlayGamePopUpController play = Add<PlayGamePopUpController>("PlayPopup");
        play.tweenSpeed = 0.3f;
        play.blackBackground = Add<Image>("PlayBlackBackground", play.transform, 0, 0, false);
        play.holder = (RectTransform)Obj("PlayHolder", play.transform, 0, 0, false).transform;
        // Fill puts the popup's still-unset UI fields under the holder, so they show and hide with
        // it. Fields assigned below replace any object Fill made for them.
        Fill(play, play.holder);
        play.starIcons = Enumerable.Range(1, 3).Select(k => Star("PlayStar" + k, play.holder).gameObject).ToArray();
        play.playButton = Btn("Play", play.holder, play.OnPlayButtonClicked);
        play.playButtonObject = play.playButton.gameObject;
        Button disabledPlay = Btn("DisabledPlay", play.holder);
        // The disabled Play button carries a GenericPopupController holding the not-enough-energy
        // message. Its Show runs after the click sound.
        GenericPopupController notEnoughEnergy = disabledPlay.gameObject.AddComponent<GenericPopupController>();
        notEnoughEnergy.popupMessage = new GenericPopup.PopupMessage { message = "Not enough energy to play this level." };
        disabledPlay.onClick.AddListener(notEnoughEnergy.Show);
        play.disablePlayButton = disabledPlay.gameObject;
        Btn("Close", play.holder, play.Hide);

        // Settings(null) builds the variant without GiveUp.
        settingsButton.onClick.AddListener(Settings(null).Show);
        // The generic popup is built last so it draws above every other object in the scene.
        Popup();
    }

    static void Gameplay() {
        Core();
        Add<Camera>("MainCamera");
        Clouds();
        // The HUD is built with its holder hidden, and its controller is passed on to the lose
        // popup below.
        EnergySystemController energy = EnergyHud(false);
        CollapseSfxController sfx = Add<CollapseSfxController>("Sfx");
        FBManager fb = Add<FBManager>("FB");
        SignBoardManager signs = Add<SignBoardManager>("SignBoard");
        signs.lolanidoraWinStrings = new[] { "Ang galing! You did it!", "Pak na pak! On to the next level!", "Congrats, apo!" };
        signs.lolanidoraLoseStrings = new[] { "Sayang! No more moves.", "Try again, apo!" };
        signs.lolanidoraTimeoutStrings = new[] { "Ubos na ang oras! Too slow.", "Bilisan mo next time!" };

        GameObject board = Obj("Board");
        // The board's rules and its UI live on the same Board object. The UI controller gets
        // BlockPrefab as NodePrefab and an 8 by 8 frame.
        CollapseCore core = board.AddComponent<CollapseCore>();
        core.levelConfig = LevelConfig.instance;
        CollapseCoreUIController ui = board.AddComponent<CollapseCoreUIController>();
        ui.blockConfig = BlockConfig.instance;
        ui.NodePrefab = BlockPrefab();
        ui.frameTransform = (RectTransform)Obj("Frame").transform;
        ui.frameTransform.sizeDelta = new Vector2(8, 8);
        ui.blackBGBackground = Add<Image>("BlackBG");
        fb.collapseCore = core;

        // The clock and Pause slide out to the left of the screen's left edge.
        Transform leftEdge = Obj("LeftEdge", null, -960).transform;
        // LeftEdge sits at x -960, so the timer's x of 260 places it 260 to the right of that
        // edge, at 450 up.
        TimerDisplayController timer = Add<TimerDisplayController>("Timer", leftEdge, 260, 450);
        TimerDisplayTweenController timerTween = timer.gameObject.AddComponent<TimerDisplayTweenController>();
        timer.collapseCore = core;
        timer.timerDisplayTweenController = timerTween;
        timerTween.clock = Obj("Clock", timer.transform).transform;
        timer.clockHandle = Obj("clockHandle", timerTween.clock).transform;
        timer.starFill1 = StarFill("StarFill1", timerTween.clock);
        timer.starFill2 = StarFill("StarFill2", timerTween.clock);
        timer.starFill3 = StarFill("StarFill3", timerTween.clock);
        // Fill runs after clock, clockHandle and the three star fills are set, so it only creates
        // objects for timer fields that are still null.
        Fill(timer);
        Button pauseButton = Btn("Pause", leftEdge);
        timerTween.settingsButon = pauseButton.transform;
        ui.timerDisplayTweenController = timerTween;

        // The win, level-up, lose and tutorial popups are built after the board, so they draw over
        // it and stop taps on it.
        WinPopupController win = Add<WinPopupController>("WinPopup");
        win.hidePosition = -1500;
        win.collapseCore = core;
        win.holder = Obj("WinHolder", win.transform, 0, 0, false).transform;
        win.firstStar = Star("WinStar1", win.holder);
        win.secondStar = Star("WinStar2", win.holder);
        win.thirdStar = Star("WinStar3", win.holder);
        win.continueButton = Btn("Continue", win.holder, win.OnContinueButtonClicked).transform;
        win.facebookButton = Btn("Facebook", win.holder, fb.ShareFBByWinning).transform;
        // Fill runs after the stars and buttons are assigned and puts the remaining UI fields
        // under the win holder.
        Fill(win, win.holder);
        StarLevelSystem stars = Add<StarLevelSystem>("StarLevelSystem", win.holder);
        win.starLevelSystem = stars;
        // The win popup and the star system hold references to each other. The star system also
        // gets the win holder and the core.
        stars.winPopupController = win;
        stars.collapseCore = core;
        stars.winHolder = win.holder;
        stars.stars = Enumerable.Range(1, 3).Select(k => Obj("StarSoul" + k, stars.transform, 0, 0, false).transform).ToArray();
        stars.parentHolder = Obj("SlotParent", stars.transform).transform;
        stars.playerLevelStarPosition = new Vector2(0, 200);
        // Each star count (3, 4, 5, 7 and 12) gets its own slot prefab from SlotPrefab.
        stars.playerLevelStarsHolder_3_Prefab = SlotPrefab(3);
        stars.playerLevelStarsHolder_4_Prefab = SlotPrefab(4);
        stars.playerLevelStarsHolder_5_Prefab = SlotPrefab(5);
        stars.playerLevelStarsHolder_7_Prefab = SlotPrefab(7);
        stars.playerLevelStarsHolder_12_Prefab = SlotPrefab(12);
        Fill(stars);

        LevelUpPopUpController levelUp = Add<LevelUpPopUpController>("LevelUpPopup");
        ((RectTransform)levelUp.transform).sizeDelta = new Vector2(1920, 1080);
        levelUp.rotationSpeed = 2;
        levelUp.winPopupController = win;
        levelUp.blackBG = Add<Image>("LevelUpBlackBG", levelUp.transform, 0, 0, false).transform;
        levelUp.lightBG = Add<Image>("LevelUpLight", levelUp.transform, 0, 0, false).transform;
        levelUp.holder = Obj("LevelUpHolder", levelUp.transform, 0, 0, false).transform;
        Fill(levelUp, levelUp.holder);
        levelUp.fireworkPrefabs = new[] { Firework("Firework1"), Firework("Firework2") };
        // Closing plays the click sound, hides the level-up popup and then calls the star system's
        // OnContinueAnimating, in that order.
        Btn("CloseLevelUp", levelUp.holder, levelUp.Hide, stars.OnContinueAnimating);

        LosePopupController lose = Add<LosePopupController>("LosePopup");
        lose.hidePosition = -1500;
        lose.energySystemController = energy;
        lose.holder = Obj("LoseHolder", lose.transform, 0, 0, false).transform;
        lose.resetButton = Btn("Retry", lose.holder, lose.OnRetryButtonClicked);
        // Both retry buttons run the same OnRetryButtonClicked.
        lose.disabledResetButton = Btn("DisabledRetry", lose.holder, lose.OnRetryButtonClicked);
        Btn("LevelSelect", lose.holder, lose.OnLevelSelectButtonClicked);
        Btn("GetEnergy", lose.holder, lose.ShowEnergySystem);
        Fill(lose, lose.holder);
        // This line stays after Fill, which creates failedText if the popup has left that Text
        // field unset.
        lose.failedText.text = "Level Failed!";
        // The pause popup receives the lose popup so that its GiveUp button can show it.
        pauseButton.onClick.AddListener(Settings(lose).Show);

        TriggerCounter loseCounter = Add<TriggerCounter>("LoseCounter");
        loseCounter.id = "lose";
        loseCounter.triggerInterval = 3;
        // Every failed level calls loseCounter.Trigger (see OnLevelFailed below). The counter,
        // with id "lose" and interval 3, is given ClownLaugh as its triggerEvent.
        loseCounter.triggerEvent = Event(sfx.ClownLaugh);

        TutorialPopupController tutorial = Add<TutorialPopupController>("Tutorial");
        tutorial.hidePosition = -1500;
        tutorial.blackBG = Add<Image>("TutorialBlackBG", tutorial.transform, 0, 0, false);
        tutorial.holder = Obj("TutorialHolder", tutorial.transform, 0, 0, false).transform;
        Label("tutorial", tutorial.holder, "Tap touching blocks of one colour to select them, tap again to crush them. Clear the board before the clock runs out!");
        Btn("TutorialContinue", tutorial.holder, tutorial.OnContinueButtonClicked);
        tutorial.holderRogelio = Obj("RogelioTutorialHolder", tutorial.transform, 0, 0, false).transform;
        Label("rogelioTutorial", tutorial.holderRogelio, "Watch out for Rogelio! He runs after Yaya Dub when you win.");
        Btn("RogelioContinue", tutorial.holderRogelio, tutorial.HideRogelio);

        CharactersWinAnimationController characters = Characters(win);

        // Listeners run in the order given. On a completed level, the win values are set before
        // the characters walk and the black background fades.
        core.OnNodeCollapsedEvent = Event(ui.OnNodeCollapsed, sfx.OnCollapseEvent);
        core.OnLevelComplete = Event(win.SetWinValues, characters.AldenYayaWalk, ui.FadeOutBlackBGPanel);
        // Failing and timing out both show the lose popup. They differ in the flag passed to Show
        // and in the extra call each makes.
        core.OnLevelFailed = Event(() => lose.Show(true), loseCounter.Trigger);
        core.OnTimerOut = Event(() => lose.Show(false), sfx.OnTimerDeplete);
        ui.OnBlockLandedEvent = Event(sfx.PlayBlockLandedSFX);
        ui.OnBlocksIntroCompleteEvent = Event(tutorial.TutorialCheck);
        // The generic popup is built last so it sits above the gameplay popups.
        Popup();
    }

    static void TestEnergyScene() {
        // Fill adds the test component's UI fields before the values are set: 3 of 10 energy and 7
        // heal minutes.
        TestEnergy test = Fill(Add<TestEnergy>("TestEnergy"));
        test.energy = 3;
        test.maxEnergy = 10;
        test.healMinutes = 7;
    }

    // The icons of level 1's generated board, each with its block's id, step and colour.
    static void MatchThing() {
        MatchThingManager manager = Add<MatchThingManager>("MatchThingManager");
        LevelModel level = LevelModel.Duplicate(LevelConfig.instance.GetLevel(1));
        // The outer list is indexed by x and each nodeList by y. Every icon is placed at local (x,
        // y) under the manager, where MatchThingManager.Start finds all of them as children.
        List<IntListWrapper> levelData = level.RandomizeLevelData();
        for (int x = 0; x < levelData.Count; x++) {
            for (int y = 0; y < levelData[x].nodeList.Count; y++) {
                NodeData node = levelData[x].nodeList[y];
                Button button = Add<Button>("Icon" + x + "_" + y, manager.transform, x, y);
                button.gameObject.AddComponent<Image>();
                MatchThingIcon icon = button.gameObject.AddComponent<MatchThingIcon>();
                icon.id = node.id;
                icon.step = node.step;
                // The colour comes from the level's GetBlockColor for the block id. Icons with the
                // same id and step form one group when tapped.
                icon.iconType = new MatchThingManager.IconType { color = level.GetBlockColor(node.id) };
                icon.matchThingManager = manager;
                icon.text = Label("text", button.transform);
                button.onClick.AddListener(icon.OnClick);
            }
        }
    }

    // PARTS SHARED BY SCENES //

    // GameCore and the debugger, kept across scenes: a copy in a later scene removes itself. The scene's
    // playlist controller starts the music.
    static void Core() {
        Add<GameCore>("GameCore");
        Add<PlaylistController>("PlaylistController");
        // When the debugger is not available, the scene gets only GameCore and the playlist
        // controller.
        if (!KCDebugger.isAvailable()) return;
        KCDebugger debugger = Add<KCDebugger>("KCDebugger");
        // The debug panel starts inactive, holding the level and timer texts, two toggles and
        // three level buttons.
        Transform panel = Obj("DebugPanel", debugger.transform, 0, 0, false).transform;
        debugger.mainPanel = panel.gameObject;
        debugger.levelText = Label("debugLevel", panel);
        debugger.timerText = Label("debugTimer", panel);
        debugger.blockStepToggle = Tgl("BlockSteps", panel, debugger.ToggleBlockStep);
        debugger.freeModeToggle = Tgl("FreePlay", panel, debugger.ToggleFreeMode);
        Btn("PreviousLevel", panel, debugger.PreviousLevel);
        Btn("NextLevel", panel, debugger.NextLevel);
        Btn("ResetLevel", panel, debugger.ResetLevel);
    }

    static void Clouds() {
        // The clouds start at x -2000. TweenIn moves them linearly to 0 over a duration of 1, so
        // 2000 units in one second, and then runs its callback.
        Add<CloudTweenController>("Clouds", null, -2000).duration = 1;
    }

    static void Popup() {
        // GenericPopup.Show uses the instance that woke last, so each scene builds its own popup
        // here.
        GenericPopup popup = Add<GenericPopup>("GenericPopup");
        popup.holder = Obj("PopupHolder", popup.transform, 0, 0, false).transform;
        popup.messageText = Label("message", popup.holder);
        Btn("OK", popup.holder, popup.Hide);
    }

    static EnergySystemController EnergyHud(bool showHolder) {
        EnergySystemController energy = Add<EnergySystemController>("EnergyHUD", null, 600, 450);
        energy.targetPosition = new Vector2(0, 100);
        energy.energyRefillTimeHolder = Obj("RefillTime", energy.transform);
        energy.energyRefillTimeText = Label("refillTime", energy.energyRefillTimeHolder.transform);
        energy.particle = Add<ParticleSystem>("EmptyEnergyParticle", energy.transform).gameObject;
        Fill(energy);
        // holder is expected to exist after Fill. It is shown at level select and hidden in
        // gameplay.
        energy.holder.SetActive(showHolder);
        WatchUnityAds ads = Add<WatchUnityAds>("Ads", energy.holder.transform);
        EnergyReward reward = ads.gameObject.AddComponent<EnergyReward>();
        // A finished ad grants 5 energy through EnergyReward. A skipped, failed or unavailable ad
        // shows its own message in the scene's generic popup.
        ads.OnAdvertisementFinished = Event(() => reward.RewardEnergy(5));
        ads.OnAdvertisementSkipped = Event(() => GenericPopup.Show(new GenericPopup.PopupMessage { message = "Watch the whole ad to get energy." }));
        ads.OnAdvertisementFailed = Event(() => GenericPopup.Show(new GenericPopup.PopupMessage { message = "The ad could not be shown." }));
        ads.OnAdvertisementUnavailable = Event(() => GenericPopup.Show(new GenericPopup.PopupMessage { message = "No ad is available right now." }));
        Btn("WatchAd", energy.holder.transform, ads.ShowAdvertisement);
        return energy;
    }

    // The pause popup in the gameplay scene (with give up), the settings popup at level select.
    static SettingsPopupController Settings(LosePopupController lose) {
        // clickBlocker and holder start inactive, and Show activates both.
        SettingsPopupController settings = Add<SettingsPopupController>("SettingsPopup");
        settings.hidePosition = -1500;
        // The blocker is built before the holder, so the holder draws above it while it stops taps
        // on objects built earlier.
        settings.clickBlocker = Obj("ClickBlocker", settings.transform, 0, 0, false);
        settings.holder = Obj("SettingsHolder", settings.transform, 0, 0, false).transform;
        settings.losePopupController = lose;
        settings.sfxToggle = Tgl("SFX", settings.holder, settings.SFXToggle);
        settings.musicToggle = Tgl("Music", settings.holder, settings.MusicToggle);
        Btn("Ad", settings.holder, settings.OnClickAdButton);
        Btn("CloseSettings", settings.holder, settings.Hide);
        // GiveUp exists only in the gameplay variant, because OnGiveUpButtonClicked shows the lose
        // popup passed in.
        if (lose != null) Btn("GiveUp", settings.holder, settings.OnGiveUpButtonClicked);
        return settings;
    }

    /// <summary>
    /// The block is assembled in the scene and then made a prefab. Its three burst effects are
    /// separate prefabs built at the root.
    /// </summary>
    static GameObject BlockPrefab() {
        GameObject block = Obj("Block");
        block.AddComponent<Image>();
        Button button = block.AddComponent<Button>();
        CollapseNode node = block.AddComponent<CollapseNode>();
        CollapseNodeUIController nodeUI = block.AddComponent<CollapseNodeUIController>();
        // Block taps go straight to CollapseNode.OnClick with no click sound, since this Button is
        // added directly and not through Btn.
        button.onClick.AddListener(node.OnClick);
        node.OnSelectEvent = Event(nodeUI.OnSelect);
        node.OnExplodeEvent = Event(nodeUI.OnExplode);
        nodeUI.highlightParticle1 = Particle("Highlight1", block.transform);
        nodeUI.highlightParticle2 = Particle("Highlight2", block.transform);
        nodeUI.ExplodeParticlePrefab = Engine.Prefab(Particle("Explode", null));
        nodeUI.SparkDownParticlePrefab = Engine.Prefab(Particle("SparkDown", null));
        nodeUI.SparkSideParticlePrefab = Engine.Prefab(Particle("SparkSide", null));
        return Engine.Prefab(block);
    }

    static GameObject Particle(string name, Transform parent) {
        GameObject particle = Obj(name, parent);
        particle.AddComponent<ParticleSystem>();
        // Each particle object carries a ParticleSystem plus a child named Sparkles with a second
        // one.
        Obj("Sparkles", particle.transform).AddComponent<ParticleSystem>();
        return particle;
    }

    static GameObject Firework(string name) {
        GameObject firework = Obj(name);
        // Each firework has a ParticleSystem duration of 1.5 and carries AutoDestruckParticle.
        firework.AddComponent<ParticleSystem>().duration = 1.5f;
        firework.AddComponent<AutoDestruckParticle>();
        return Engine.Prefab(firework);
    }

    static GameObject SlotPrefab(int count) {
        PlayerLevelStarsController slots = Add<PlayerLevelStarsController>("PlayerLevelStars" + count);
        // Slot k sits at x = k and starts inactive. For a count of 3, the slots are at 1, 2 and 3.
        slots.PlayerLevelStars = Enumerable.Range(1, count).Select(k => Obj("Slot" + k, slots.transform, k, 0, false).transform).ToArray();
        return Engine.Prefab(slots.gameObject);
    }

    static Transform Star(string name, Transform parent) {
        // Stars start as hidden images that use the "star" sprite.
        Image star = Add<Image>(name, parent, 0, 0, false);
        star.sprite = Art("star");
        return star.transform;
    }

    static StarFillController StarFill(string name, Transform parent) {
        StarFillController fill = Add<StarFillController>(name, parent);
        fill.maskTransform = (RectTransform)Obj("Mask", fill.transform).transform;
        // The mask each star fill is given starts at 50 by 50.
        fill.maskTransform.sizeDelta = new Vector2(50, 50);
        return fill;
    }

    // Alden, Yaya Dub and Lola Nidora with the props of the six endings; the first Rogelio runs into Yaya.
    static CharactersWinAnimationController Characters(WinPopupController win) {
        CharactersWinAnimationController characters = Add<CharactersWinAnimationController>("Characters");
        Transform stage = characters.transform;
        // The two seated characters share the row y -4, at x -12 and x 6. Only the second gets a
        // Collider.
        CharacterAnimationController alden = Character("Alden", stage, -12, -4, true);
        CharacterAnimationController yaya = Character("yayadub", stage, 6, -4, true);
        yaya.gameObject.AddComponent<Collider>();
        characters.alden = alden.transform;
        characters.yaya = yaya.transform;
        // This character is built unseated, so it gets no chair or sign.
        characters.lolanidora = Character("LolaNidora", stage, 0, 4, false).transform;
        characters.aldenAnimationController = alden;
        characters.yayadubAnimationController = yaya;
        characters.chairAlden = alden.chair;
        characters.chairYaya = yaya.chair;
        characters.plywood = Obj("Plywood", stage, -4.6f, 6).transform;
        characters.table = Obj("Table", stage, -4.6f, 6).transform;
        characters.seeSaw = Obj("SeeSaw", stage, 0, -4).transform;
        characters.ladder = Obj("Ladder", stage, 0, -4, false).transform;
        characters.jose = Obj("Jose", stage, -3, 2, false);
        characters.paolo = Obj("Paolo", stage, 3, 2, false);
        characters.winPopupController = win;
        RogelioController[] rogelios = new RogelioController[3];
        for (int k = 1; k <= 3; k++) {
            // All three Rogelios start at x -20. The first is at y -4, on the seated row; the
            // others use 3k, which gives 6 and 9.
            RogelioController rogelio = Add<RogelioController>("Rogelio" + k, stage, -20, k == 1 ? -4 : 3 * k);
            rogelio.gameObject.AddComponent<Animator>();
            rogelio.gameObject.AddComponent<Collider>();
            rogelio.charactersWinAnimationController = characters;
            rogelio.yayaDub = yaya.transform;
            rogelio.rogelioNumber = k;
            rogelios[k - 1] = rogelio;
        }
        characters.rogelioController = rogelios[0];
        characters.rogelioController2 = rogelios[1];
        characters.rogelioController3 = rogelios[2];
        return characters;
    }

    static CharacterAnimationController Character(string name, Transform stage, float x, float y, bool seated) {
        GameObject character = Obj(name, stage, x, y);
        // The Animator is added before CharacterAnimationController, so that component's Awake can
        // find it with GetComponent.
        character.AddComponent<Animator>();
        CharacterAnimationController animation = character.AddComponent<CharacterAnimationController>();
        if (seated) {
            // The chair is a sibling on the stage at the character's position, not a child, so it
            // does not follow the character's transform. The sign is a child 3 units above.
            animation.chair = Obj(name + "Chair", stage, x, y).transform;
            animation.sign = Obj(name + "Sign", character.transform, 0, 3);
        }
        return animation;
    }

    // HELPERS //

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) {
        GameObject go = new GameObject(name);
        // SetParent with false keeps local values, and the position is set after parenting, so x
        // and y are local to the parent. A null parent leaves the object at the root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        // Passing active false builds the object hidden; popups and optional parts use this.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) where T : Component, new() {
        // Each call makes a fresh object, so every component from Add has its own GameObject.
        return Obj(name, parent, x, y, active).AddComponent<T>();
    }

    static Sprite Art(string name) {
        // The sprite carries only a name.
        return new Sprite { name = name };
    }

    static Text Label(string name, Transform parent, string text = "") {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, params UnityAction[] clicks) {
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        // The click-sound listener is always added first. The given actions then run after it, in
        // argument order.
        button.onClick.AddListener(button.gameObject.AddComponent<ButtonClickSFX>().OnClickButton);
        foreach (UnityAction click in clicks) button.onClick.AddListener(click);
        return button;
    }

    static Toggle Tgl(string name, Transform parent, UnityAction changed) {
        Toggle toggle = Add<Toggle>(name, parent);
        // The toggle's new isOn value is dropped. The callbacks read the toggle's isOn themselves,
        // as SettingsPopupController.MusicToggle does.
        toggle.onValueChanged.AddListener(isOn => changed());
        return toggle;
    }

    static UnityEvent Event(params UnityAction[] calls) {
        UnityEvent unityEvent = new UnityEvent();
        // Listeners are added, and so run, in argument order.
        foreach (UnityAction call in calls) unityEvent.AddListener(call);
        return unityEvent;
    }

    // Fills the component's unset UI fields with new child objects named after the field.
    static T Fill<T>(T component, Transform under = null) where T : Component {
        // Only public instance fields declared on the component's own class are visited; inherited
        // fields are left alone.
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
            // Fields already set are kept, so callers assign what they need before calling Fill.
            if (field.GetValue(component) != null) continue;
            Transform parent = under ?? component.transform;
            // A GameObject field gets a new object, any Transform field gets a new object's
            // transform, a Text field gets a Label and an Image field gets a new Image. Other
            // types such as Button, Toggle or arrays stay null.
            if (field.FieldType == typeof(GameObject)) field.SetValue(component, Obj(field.Name, parent));
            else if (typeof(Transform).IsAssignableFrom(field.FieldType)) field.SetValue(component, Obj(field.Name, parent).transform);
            else if (field.FieldType == typeof(Text)) field.SetValue(component, Label(field.Name, parent));
            else if (field.FieldType == typeof(Image)) field.SetValue(component, Add<Image>(field.Name, parent));
        }
        // The component is returned so calls like Fill(Add<T>(...)) can be chained.
        return component;
    }
}
