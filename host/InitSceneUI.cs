// Stands in for the Init scene's UI (canvases, views, windows), built in code and wired as the editor would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;
using GV = GameViewController.GameView;

public static partial class InitScene {

    // Named so the project's integration tests find them.
    public const string RegisterButtonName = "registerButton";
    public const string BuildButtonName = "build button";

    /// <summary>
    /// The canvases must exist before any view because View parents every view under hudCanvas.
    /// BuildInto runs BuildUI after BuildCameras and BuildWorld, so uiCamera, construction and the
    /// launchers list are already filled when they are read here. The last CanvasRoot argument
    /// rises by ten per canvas, from the HUD at 0 up to the tutorial at 30.
    /// </summary>
    static void BuildUI() {
        hudCanvas = CanvasRoot("HUD Canvas", uiCamera, 0);
        windowCanvas = CanvasRoot("Window Canvas", uiCamera, 10);
        dialogCanvas = CanvasRoot("Dialog Canvas", uiCamera, 20);
        tutorialCanvas = CanvasRoot("Tutorial Canvas", uiCamera, 30);

        // In the Build view walls are drawn by dragging on the empty screen: the area lies under all the HUD.
        GameObject drawArea = View("wall draw area", GV.Build);
        // Alpha zero draws nothing, but the Image still gives pointer events a surface to hit, so
        // WallDrawArea receives drags anywhere on the empty screen.
        Add<Image>(drawArea).color = new Color(1f, 1f, 1f, 0f);
        Add<WallDrawArea>(drawArea).construction = construction;

        // The room HUDs sit under everything else.
        GameObject huds = Panel("Room HUDs", hudCanvas.transform);
        // construction was built by BuildWorld before any canvas existed, so its HUD parent can
        // only be filled in here, once the HUD canvas is up.
        construction.roomHudRoot = huds.transform;

        // Each builder adds its view's root to the HUD canvas in this order. Several of them read
        // objects made earlier: the Attack view reads launchers, and the Build view reads
        // construction.
        BuildStartView();
        BuildRegisterView();
        BuildMainView();
        BuildBuildView();
        BuildValidateView();
        BuildFindOpponentView();
        BuildAttackView();
        BuildServerErrorView();

        BuildWindows();
        BuildDialogWindow();
        BuildTutorialUI();
    }

    /// <summary>
    /// The AnimatedPanel keeps its defaults. In Start it finds this root's Animator, takes the root
    /// itself as content, and adds a CanvasGroup. The whole view then fades out and stops catching
    /// clicks whenever "showing" is false, yet stays active. Passing several views, such as Start
    /// and Register, makes one root visible in each of them.
    /// </summary>
    static GameObject View(string name, params GV[] views) {
        GameObject root = Panel(name, hudCanvas.transform);
        Add<Animator>(root);
        Add<AnimatedPanel>(root);
        UIGameView gameView = Add<UIGameView>(root);
        gameView.visibleInViews = new List<GV>(views);
        return root;
    }

    // Parts of a view shown while the view's animator holds the bool (the view's clips in Unity).
    static void ShownWhile(GameObject view, string parameter, params Component[] parts) {
        // Each part gets its own AnimatedPanel on the view object, driven by the view's Animator.
        // Its parameter decides only that part; the view root's own CanvasGroup still hides
        // everything whenever "showing" is cleared.
        foreach (Component part in parts) {
            Shown(view, view.GetComponent<Animator>(), part.gameObject, parameter);
        }
    }

    /// <summary>
    /// Reuses an Animator that is already there, so an object given two animated components, or
    /// built by RoomButton, never ends up with two Animators.
    /// </summary>
    static T AddAnimated<T>(GameObject go) where T : Component {
        if (go.GetComponent<Animator>() == null) {
            Add<Animator>(go);
        }
        return Add<T>(go);
    }

    /// <summary>
    /// Only tags the object: the id is a plain string, such as "build", a material name, or "room_"
    /// plus the lowercased building type.
    /// </summary>
    static void Highlight(Component target, string id) {
        TutorialHighlightTarget t = Add<TutorialHighlightTarget>(target.gameObject);
        t.id = id;
    }

    // ---- Start and Register ----

    static void BuildStartView() {
        GameObject view = View("Start View", GV.Start);
        Label("loading", view.transform, Vector2.zero, "…");
    }

    static void BuildRegisterView() {
        GameObject view = View("Register View", GV.Register);
        UIRegister register = Add<UIRegister>(view);

        GameObject form = Panel("register", view.transform);
        Label("title", form.transform, new Vector2(0f, 140f), LanguageController.GetText("start.register.title"), 400f);
        // The field sits 60 above the form's centre and the register button 40 below it, inside
        // the one form panel that UIRegister receives as register.
        GameObject fieldObject = UI("username field", form.transform, new Vector2(0f, 60f), new Vector2(400f, 50f));
        Image fieldImage = Add<Image>(fieldObject);
        fieldImage.raycastTarget = false;
        InputField field = Add<InputField>(fieldObject);
        field.onValueChanged.AddListener(register.OnUserNameChanged);
        Button registerButton = Button(RegisterButtonName, form.transform, new Vector2(0f, -40f), new Vector2(240f, 60f), register.OnRegisterClicked);
        Label("label", registerButton.transform, Vector2.zero, LanguageController.GetText("start.register.button"));

        // Shown from the start: the server may be found down before the Register view shows.
        GameObject issues = Panel("connection issues", View("connection issues view", GV.Start, GV.Register).transform);
        Label("message", issues.transform, new Vector2(0f, 60f), LanguageController.GetText("start.connection_issues"), 500f);
        Button("retry button", issues.transform, new Vector2(0f, -40f), new Vector2(240f, 60f), register.OnRetryClicked);
        // Inactive from the start. The AnimatedPanel of its view only fades the view, so this
        // SetActive call alone keeps the retry panel hidden until something activates it.
        issues.SetActive(false);

        // These fields are set only after every object exists, because the listeners above were
        // bound to methods of the same UIRegister instance.
        register.registerButton = registerButton;
        register.register = form;
        register.connectionIssues = issues;
    }

    // ---- Main ----

    static void BuildMainView() {
        GameObject view = View("Main View", GV.Main);
        UIMain main = Add<UIMain>(view);
        main.enableOnAwake = new List<GameObject>();
        Add<GUIViewController>(view).view = GV.Main;

        // Resources along the top.
        ResourceBar(view.transform, "gold bar", GameViewData.Resource.GOLD, new Vector2(-300f, 320f));
        ResourceBar(view.transform, "mana bar", GameViewData.Resource.MANA, new Vector2(0f, 320f));
        Text crystals = Label("crystal label", view.transform, new Vector2(300f, 320f));
        AddAnimated<UIResourceLabel>(crystals.gameObject).resource = GameViewData.Resource.CRYSTAL;

        // The player's name and castle level at the top left.
        Text username = Label("username label", view.transform, new Vector2(-520f, 280f));
        Add<UIPlayerInfoLabel>(username.gameObject).infoType = GameViewData.PlayerInfo.Username;
        Text level = Label("castle level label", view.transform, new Vector2(-520f, 250f));
        Add<UIPlayerInfoLabel>(level.gameObject).infoType = GameViewData.PlayerInfo.CastleLevel;
        // Both labels stay hidden until the view's animator has tutorial_show_player_info set,
        // even while the Main view itself shows.
        ShownWhile(view, "tutorial_show_player_info", username, level);

        // Build button at the bottom right.
        ViewButton toBuild = Add<ViewButton>(Obj("build view button", view.transform));
        toBuild.view = GV.Build;
        Button build = Button(BuildButtonName, view.transform, new Vector2(560f, -300f), new Vector2(120f, 80f), toBuild.Open);
        Highlight(build, "build");
        ShownWhile(view, "tutorial_show_build", build);

        // Attack button at the bottom left opens the target list.
        GameObject targets = BuildSelectTarget(view.transform);
        Button attack = Button("attack button", view.transform, new Vector2(-560f, -300f), new Vector2(120f, 80f), () => targets.SetActive(!targets.activeSelf));
        Highlight(attack, "attack");
        ShownWhile(view, "tutorial_show_attack", attack);

        // Battle log button with its notification badge.
        UIBattleLogList battleLog = BuildBattleLogWindow();
        Button logButton = Button("battle log button", view.transform, new Vector2(-560f, 180f), new Vector2(100f, 60f), main.ShowBattleLog);
        Highlight(logButton, "battlelog");
        ShownWhile(view, "tutorial_show_battlelog", logButton);
        Image badge = Picture("battle log notification", logButton.transform, new Vector2(40f, 25f), new Vector2(20f, 20f));
        Add<UIBattleLogNotification>(logButton.gameObject).image = badge;
        // The badge starts inactive; UIBattleLogNotification holds its image for later.
        badge.gameObject.SetActive(false);

        // A debug panel with a button that trains a unit (DebugScripts); its close button removes the panel.
        GameObject debugPanel = UI("debug", view.transform, new Vector2(600f, 200f), new Vector2(40f, 80f));
        DebugScripts debug = Add<DebugScripts>(debugPanel);
        Button("debug train button", debugPanel.transform, new Vector2(0f, -20f), new Vector2(40f, 40f), debug.TrainBarbarian);
        // The ClosableDialog is added to the debug panel inline, and its Close becomes the close
        // button's click handler.
        Button("debug close button", debugPanel.transform, new Vector2(0f, 20f), new Vector2(40f, 40f), Add<ClosableDialog>(debugPanel).Close);
    }

    static void ResourceBar(Transform parent, string name, GameViewData.Resource resource, Vector2 pos) {
        Image background = Picture(name, parent, pos, new Vector2(200f, 30f));
        Image fill = Picture("fill", background.transform, Vector2.zero, new Vector2(200f, 30f));
        Text label = Label("label", background.transform, Vector2.zero);
        Image capped = Picture("capped", background.transform, new Vector2(110f, 0f), new Vector2(20f, 20f));
        UIResourceBar bar = AddAnimated<UIResourceBar>(background.gameObject);
        bar.resource = resource;
        bar.image = fill;
        bar.label = label;
        bar.cappedSprite = capped;
    }

    // The PvE levels and the random opponent, shown from the attack button.
    static GameObject BuildSelectTarget(Transform parent) {
        GameObject panel = UI("select target", parent, new Vector2(-300f, -80f), new Vector2(500f, 360f));
        UISelectTarget select = AddAnimated<UISelectTarget>(panel);
        // Math.Max guarantees at least one level button even with no level configs. The buttons
        // form rows of four, 120 apart from x = -180, each row 80 lower from y = 120. For example,
        // i = 5 lands in column 1 of row 1, at (-60, 40).
        int count = Math.Max(1, Configurations.GetSingleton().GetLevelConfigs().Count);
        for (int i = 0; i < count; i++) {
            UILevelButton level = Prefabs.NewLevelButton(panel.transform, i, new Vector2(-180f + (i % 4) * 120f, 120f - (i / 4) * 80f));
        }
        Button("random opponent button", panel.transform, new Vector2(0f, -140f), new Vector2(240f, 60f), select.SelectPVPTarget);
        // Hidden until the attack button activates it.
        panel.SetActive(false);
        return panel;
    }

    static UIBattleLogList BuildBattleLogWindow() {
        Animator animator;
        Transform c;
        GameObject window = Window("Battle Log Window", new Vector2(700f, 500f), out animator, out c);
        UIBattleLogList list = Add<UIBattleLogList>(window);
        GameObject rows = UI("rows", c, new Vector2(0f, -20f), new Vector2(640f, 400f));
        // Rows of 640 by 60 with a gap of 4 stack downward: the 400-high area holds six rows
        // fully, since 6×60 + 5×4 = 384.
        GridLayoutGroup grid = Add<GridLayoutGroup>(rows);
        grid.cellSize = new Vector2(640f, 60f);
        grid.spacing = new Vector2(0f, 4f);
        Button("close button", c, new Vector2(320f, 220f), new Vector2(50f, 50f), list.OnHideBattleLogWindow);
        list.battlelogRowPrefab = Prefabs.battleLogRow;
        list.list = (RectTransform)rows.transform;
        // The close button and background sit inside the content, so they fade together with it
        // while the window object itself stays in place.
        Shown(window, animator, c.gameObject);
        return list;
    }

    // A window on the window canvas: its content, over a background, is switched by Shown.
    static GameObject Window(string name, Vector2 size, out Animator animator, out Transform content) {
        GameObject window = UI(name, windowCanvas.transform, Vector2.zero, size);
        animator = Add<Animator>(window);
        content = UI("content", window.transform, Vector2.zero, size).transform;
        Picture("background", content, Vector2.zero, size);
        return window;
    }

    // Shows a window's content (or a view's part) while its animator's bool is set.
    internal static AnimatedPanel Shown(GameObject window, Animator animator, GameObject content, string parameter = "showing") {
        // One GameObject may carry several AnimatedPanels, each with its own content and bool. The
        // panel is returned so a caller can add an anyOf list, as the attack results do.
        AnimatedPanel panel = Add<AnimatedPanel>(window);
        panel.source = animator;
        panel.parameter = parameter;
        panel.content = content;
        return panel;
    }

    // ---- Build, Validate ----

    static void BuildBuildView() {
        GameObject view = View("Build View", GV.Build);
        UIBuild build = Add<UIBuild>(view);
        Add<BuildGUIView>(view).view = GV.Build;

        // The room list: a tab for defences and one for army rooms, a button per room type.
        GameObject rooms = UI("rooms", view.transform, new Vector2(0f, -240f), new Vector2(1200f, 200f));
        build.roomsRoot = rooms;
        // The room list shows only while show_rooms is set on the Build view's animator.
        ShownWhile(view, "show_rooms", rooms.transform);
        // Shows the room list when it is hidden, else hides it.
        Button roomsToggle = Button("rooms toggle", view.transform, new Vector2(-560f, -300f), new Vector2(100f, 80f), () => build.ToggleRooms(!build.animator.GetBool("show_rooms")));
        Highlight(roomsToggle, "rooms");
        Toggle defensive = Toggle("defensive rooms tab", rooms.transform, new Vector2(-520f, 70f), new Vector2(120f, 40f), build.TutorialPressDefensiveRooms);
        Highlight(defensive, "defensive_rooms");
        Toggle army = Toggle("army rooms tab", rooms.transform, new Vector2(-390f, 70f), new Vector2(120f, 40f), build.TutorialPressArmyRooms);
        Highlight(army, "army_rooms");
        int i = 0;
        // One button per BuildingType value, 80 apart from x = -550. The fourth value, with i = 3,
        // sits at x = -310.
        foreach (BuildingPiece.BuildingType type in Enum.GetValues(typeof(BuildingPiece.BuildingType))) {
            RoomButton(rooms.transform, type, new Vector2(-550f + i * 80f, -20f));
            i++;
        }

        // Materials.
        int m = 0;
        // material is declared inside the loop body, so each lambda captures its own string rather
        // than the last one.
        foreach (ConstructionPiece.PieceType type in Enum.GetValues(typeof(ConstructionPiece.PieceType))) {
            string material = type.ToString().ToLower();
            Button button = Button(material + " button", view.transform, new Vector2(-560f + m * 110f, 220f), new Vector2(100f, 60f), () => build.SetBuildMaterial(material));
            UIBuildMaterialToggle toggle = AddAnimated<UIBuildMaterialToggle>(button.gameObject);
            toggle.pieceType = type;
            toggle.usedLabel = Label("used", button.transform, new Vector2(0f, 10f), "", 90f);
            toggle.inInventoryLabel = Label("free", button.transform, new Vector2(0f, -10f), "", 90f);
            toggle.costLabel = Label("cost", button.transform, new Vector2(0f, -40f), "", 90f);
            UIBuildMaterialHighlight highlight = Add<UIBuildMaterialHighlight>(button.gameObject);
            // Converts through int, so PieceType and GameViewData.BuildMaterial must keep the same
            // numeric value for each material.
            highlight.material = (GameViewData.BuildMaterial)(int)type;
            highlight.highlight = Picture("selected", button.transform, new Vector2(0f, 35f), new Vector2(100f, 8f)).gameObject;
            Highlight(button, material);
            // Each material button waits for tutorial_show_materials on its own AnimatedPanel,
            // sharing the view's animator.
            ShownWhile(view, "tutorial_show_materials", button);
            m++;
        }

        Text builders = Label("builders label", view.transform, new Vector2(450f, 320f));
        Add<UIBuilderDisplay>(builders.gameObject).label = builders;

        Button validate = Button("validate button", view.transform, new Vector2(560f, -300f), new Vector2(120f, 80f), build.Validate);
        Highlight(validate, "validate");
        ShownWhile(view, "tutorial_show_validate", validate);
        // The exit button is made inline and shown only while tutorial_show_back is set.
        ShownWhile(view, "tutorial_show_back", Button("exit build button", view.transform, new Vector2(560f, 300f), new Vector2(80f, 60f), build.ExitGameView));

        // A defence's range while it is selected.
        UIDefenseRange range = Add<UIDefenseRange>(Obj("defense range", null));
        range.rangeIndicator = Obj("range indicator", range.transform);
    }

    static void RoomButton(Transform parent, BuildingPiece.BuildingType type, Vector2 pos) {
        // The label is the building type lowercased plus " room button", and the highlight id
        // below follows the same lowercasing.
        Button button = Button(type.ToString().ToLower() + " room button", parent, pos, new Vector2(70f, 90f));
        Add<CanvasGroup>(button.gameObject);
        UIRoomButton room = AddAnimated<UIRoomButton>(button.gameObject);
        room.buildingType = type;
        room.roomName = Label("name", button.transform, new Vector2(0f, 30f), "", 70f);
        room.price = Label("price", button.transform, new Vector2(0f, -20f), "", 70f);
        room.available = Label("available", button.transform, new Vector2(0f, -40f), "", 70f);
        room.goldIcon = Picture("gold icon", button.transform, new Vector2(-25f, -20f), new Vector2(14f, 14f));
        room.manaIcon = Picture("mana icon", button.transform, new Vector2(-25f, -20f), new Vector2(14f, 14f));
        button.onClick.AddListener(room.DisplayRoomInfo);
        Highlight(button, "room_" + type.ToString().ToLower());
    }

    static void BuildValidateView() {
        GameObject view = View("Validate View", GV.Validate);
        Label("validating", view.transform, new Vector2(0f, 300f), LanguageController.GetText("validate.title"), 400f);
    }

    // ---- FindOpponent, Attack ----

    static void BuildFindOpponentView() {
        GameObject view = View("FindOpponent View", GV.FindOpponent);
        Add<UIFindOpponent>(view);
        Label("searching", view.transform, Vector2.zero, LanguageController.GetText("find_opponent.searching"), 400f);
    }

    static void BuildAttackView() {
        GameObject view = View("Attack View", GV.Attack);
        Add<AttackGUIView>(view).view = GV.Attack;

        // The launchers' drag and tap area, under the HUD.
        GameObject area = UI("launcher drop area", view.transform, Vector2.zero, new Vector2(Screen.width, Screen.height));
        Add<Image>(area).color = new Color(1f, 1f, 1f, 0f);
        LauncherDragArea drag = Add<LauncherDragArea>(area);
        // Walks the launchers filled by BuildLaunchers. The flick launcher fills flickLauncher and
        // any other launcher fills dropLauncher, so with more than one of a kind the last one
        // wins.
        foreach (AerialLauncher launcher in launchers) {
            if (launcher.controlStyle == AerialLauncher.ControlStyle.Flick) {
                drag.flickLauncher = launcher;
            } else {
                drag.dropLauncher = launcher;
            }
        }

        UIAttack attack = Add<UIAttack>(view);
        GameObject ammoBar = UI("ammo buttons", view.transform, new Vector2(0f, -300f), new Vector2(800f, 100f));
        // Ammo buttons made from ammoButtonPrefab under this parent line up in 90-wide cells, 10
        // apart.
        GridLayoutGroup ammoGrid = Add<GridLayoutGroup>(ammoBar);
        ammoGrid.cellSize = new Vector2(90f, 90f);
        ammoGrid.spacing = new Vector2(10f, 0f);
        attack.ammoButtonPrefab = Prefabs.ammoButton;
        attack.ammoButtonParent = ammoBar.transform;
        attack.retreatButton = Button("retreat button", view.transform, new Vector2(560f, 300f), new Vector2(100f, 60f), attack.Retreat).gameObject;
        attack.opponentLabel = Label("opponent", view.transform, new Vector2(0f, 320f), "", 300f);
        attack.timeLabel = Label("time left", view.transform, new Vector2(0f, 290f));
        attack.noAmmoHint = Label("no ammo hint", view.transform, new Vector2(0f, -200f), LanguageController.GetText("attack.no_ammo"), 400f).gameObject;
        Add<DontEnableGraphicOnShowGameView>(attack.noAmmoHint);
        attack.stars = new List<GameObject>();
        for (int i = 0; i < 3; i++) {
            attack.stars.Add(Picture("star " + i, view.transform, new Vector2(-40f + i * 40f, 250f), new Vector2(30f, 30f)).gameObject);
        }
        // The HUD list groups the ammo bar, retreat button and both labels; the stars and the
        // no-ammo hint are kept separately.
        attack.hud = new List<GameObject> { ammoBar, attack.retreatButton, attack.timeLabel.gameObject, attack.opponentLabel.gameObject };

        BuildAttackResults(attack);
    }

    static void BuildAttackResults(UIAttack attack) {
        // Built on the window canvas rather than under the Attack view, so it needs its own
        // UIGameView, added further down.
        GameObject window = UI("attack results", windowCanvas.transform, Vector2.zero, new Vector2(600f, 400f));
        UIAttackResults results = AddAnimated<UIAttackResults>(window);
        // While the results show, taps stop here, not on the launchers' area.
        Add<Image>(UI("blocker", window.transform, Vector2.zero, new Vector2(Screen.width, Screen.height))).color = new Color(1f, 1f, 1f, 0f);
        results.resultLabel = Label("result", window.transform, new Vector2(0f, 150f), "", 400f);
        results.descriptionLabel = Label("description", window.transform, new Vector2(0f, 110f), "", 400f);
        results.victoryLootDialog = UI("victory loot", window.transform, Vector2.zero, new Vector2(400f, 120f));
        results.coinCount = Label("gold", results.victoryLootDialog.transform, new Vector2(-80f, 0f));
        results.manaCount = Label("mana", results.victoryLootDialog.transform, new Vector2(80f, 0f));
        // The lost and no-loot victory dialogs both show the attack_results.no_loot text and start
        // inactive together with the loot dialog.
        results.lostLootDialog = Label("lost", window.transform, Vector2.zero, LanguageController.GetText("attack_results.no_loot"), 400f).gameObject;
        results.victoryNoLootDialog = Label("victory no loot", window.transform, new Vector2(0f, -30f), LanguageController.GetText("attack_results.no_loot"), 400f).gameObject;
        results.victoryLootDialog.SetActive(false);
        results.lostLootDialog.SetActive(false);
        results.victoryNoLootDialog.SetActive(false);
        Button("continue button", window.transform, new Vector2(0f, -150f), new Vector2(200f, 60f), results.TutorialContinue);
        // Above the blocker: the way home once the battle ended.
        attack.returnButton = Button("return button", window.transform, new Vector2(560f, -300f), new Vector2(120f, 80f), attack.Return).gameObject;
        // Shown in the Attack view once the battle ended (its own animator holds victory / defeat).
        UIGameView gameView = Add<UIGameView>(window);
        gameView.visibleInViews = new List<GV> { GV.Attack };
        // The window shows only while "showing" and also "victory" or "defeat" are set on the
        // results' animator. For example, showing true, victory false and defeat true shows it.
        // Clearing "showing" then hides it, and on each LateUpdate AnimatedPanel clears both
        // outcome bools, so the next battle starts from neither.
        Shown(window, results.animator, window).anyOf = new[] { "victory", "defeat" };
    }

    // ---- server errors ----

    static void BuildServerErrorView() {
        // The same view is listed for both server views, so one UIOutOfSync serves sync errors and
        // server blocks alike.
        GameObject view = View("Server Error View", GV.ServerSyncError, GV.ServerBlocks);
        UIOutOfSync outOfSync = Add<UIOutOfSync>(view);
        // A button covering the whole screen makes any tap call Continue.
        Button tap = Button("tap area", view.transform, Vector2.zero, new Vector2(Screen.width, Screen.height), outOfSync.Continue);
        outOfSync.title = Label("title", view.transform, new Vector2(0f, 120f), "", 600f);
        outOfSync.description = Label("description", view.transform, new Vector2(0f, 60f), "", 600f);
        outOfSync.timeRemaining = Label("time remaining", view.transform, new Vector2(0f, -60f), "", 400f);
    }
}
