// Stands in for the Init scene's windows, dialog and tutorial overlay, built in code and wired as the editor would.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class InitScene {

    /// <summary>
    /// Builds the shared blur backdrop, then the inspect, specs, crystal-prompt and train windows
    /// in that order. Each builder makes its own window through Window and fills its controller's
    /// fields. The dialog window and the tutorial overlay have their own builders further down, and
    /// this method does not call them.
    /// </summary>
    static void BuildWindows() {
        // The blurred background behind windows: a blank picture that never takes taps.
        Image blur = Picture("blur background", windowCanvas.transform, Vector2.zero, new Vector2(Screen.width, Screen.height));
        // A disabled Image neither draws nor catches raycasts, so the backdrop stays invisible and
        // lets taps through until something enables it.
        blur.enabled = false;
        // Add returns the new component, so UIBlurBackground is handed the same Image in a single
        // statement.
        Add<UIBlurBackground>(blur.gameObject).image = blur;

        BuildInspectWindow();
        BuildSpecsWindow();
        BuildCrystalPrompt();
        BuildTrainWindow();
    }

    static void BuildInspectWindow() {
        Animator animator;
        Transform c;
        // Window hands back the animator and the content transform c through out parameters. Every
        // element below is parented to c, so its position is an offset inside the 700 by 500
        // window.
        GameObject window = Window("Room Inspect Window", new Vector2(700f, 500f), out animator, out c);
        // The controller must exist before any Button call below, because those calls bind its
        // methods (Upgrade, SpeedUpBuilding, SpeedUpTraining, Train, Hide) as click handlers.
        UIRoomInspectWindow inspect = Add<UIRoomInspectWindow>(window);
        inspect.roomName = Label("room name", c, new Vector2(0f, 220f), "", 400f);
        inspect.roomLevel = Label("room level", c, new Vector2(0f, 190f));
        inspect.roomDescription = Label("room description", c, new Vector2(0f, 150f), "", 600f);
        inspect.sprite = Picture("room picture", c, new Vector2(-250f, 100f), new Vector2(100f, 100f));
        inspect.buildingBar = Picture("building bar", c, new Vector2(0f, 100f), new Vector2(300f, 20f));
        // The building and time labels are children of the bar, so their offsets are measured from
        // the bar. With the bar 300 wide, the time label's x of 150 lines up with its right end.
        inspect.buildingLabel = Label("building label", inspect.buildingBar.transform, new Vector2(0f, -25f));
        inspect.timeLabel = Label("time label", inspect.buildingBar.transform, new Vector2(150f, -25f));
        Shown(window, animator, inspect.buildingBar.gameObject, "show_bar"); // the bar and its labels
        inspect.problemLabel = Label("problem label", c, new Vector2(0f, 45f), "", 600f);

        // Cost, time and both currency icons are children of upgradeRoot, so toggling that one
        // object shows or hides the whole group.
        inspect.upgradeRoot = UI("upgrade", c, new Vector2(-200f, -180f), new Vector2(250f, 100f));
        inspect.upgradeCost = Label("upgrade cost", inspect.upgradeRoot.transform, new Vector2(0f, 35f));
        inspect.upgradeTime = Label("upgrade time", inspect.upgradeRoot.transform, new Vector2(0f, 10f));
        inspect.goldIcon = Picture("gold icon", inspect.upgradeRoot.transform, new Vector2(-90f, 35f), new Vector2(20f, 20f));
        // The mana icon takes the gold icon's exact spot at (-90, 35), left of the cost label, so
        // the two overlap.
        inspect.manaIcon = Picture("mana icon", inspect.upgradeRoot.transform, new Vector2(-90f, 35f), new Vector2(20f, 20f));
        // The bottom row holds three buttons 200 apart at y -220: upgrade at x -200,
        // speed-up-building at 0 and train at 200.
        inspect.upgradeButton = Button("upgrade button", c, new Vector2(-200f, -220f), new Vector2(160f, 50f), inspect.Upgrade);

        // The speed-up root is the button's own GameObject, so hiding the root hides the button
        // and the cost label drawn inside it.
        inspect.speedUpBuildingRoot = Button("speed up building button", c, new Vector2(0f, -220f), new Vector2(160f, 50f), inspect.SpeedUpBuilding).gameObject;
        inspect.speedUpBuildingCost = Label("cost", inspect.speedUpBuildingRoot.transform, Vector2.zero);
        // A training room's queue, shown with its speed-up while it trains.
        inspect.speedUpTrainingRoot = UI("training", c, new Vector2(0f, -130f), new Vector2(600f, 110f));
        GameObject queue = UI("queue", inspect.speedUpTrainingRoot.transform, new Vector2(0f, 30f), new Vector2(600f, 60f));
        // Five tappable slots; a tap on a queued unit calls that unit's DeQueue (see QueueUnits).
        inspect.queueUnits = QueueUnits(queue.transform, "queued", 5, true);
        // Only this button's cost label is kept in a field; the button itself is reached through
        // speedUpTrainingRoot, its parent.
        Button speedUpTraining = Button("speed up training button", inspect.speedUpTrainingRoot.transform, new Vector2(0f, -30f), new Vector2(160f, 50f), inspect.SpeedUpTraining);
        inspect.speedUpTrainingCost = Label("cost", speedUpTraining.transform, Vector2.zero);
        inspect.trainButton = Button("train button", c, new Vector2(200f, -220f), new Vector2(160f, 50f), inspect.Train);
        Highlight(inspect.trainButton, "train");

        inspect.housingRoot = UI("housing", c, new Vector2(0f, -40f), new Vector2(600f, 80f));
        inspect.housingCapacity = Label("capacity", inspect.housingRoot.transform, new Vector2(-250f, 0f));
        // Housing uses the same five-slot row but not tappable, so housed units get no Image, no
        // Button and no DeQueue handler. The capacity label at x -250 sits left of the first slot
        // at -120.
        inspect.housingUnits = QueueUnits(inspect.housingRoot.transform, "housed", 5, false);

        // At (320, 220) the close button lies near the top-right corner of the 700 by 500 window,
        // whose half-extents are 350 and 250.
        Button("close button", c, new Vector2(320f, 220f), new Vector2(50f, 50f), inspect.Hide);
        Shown(window, animator, c.gameObject);
    }

    /// <summary>
    /// Lays out count slots in one row at x = -120 + i * 90, each 80 wide, which leaves 10 between
    /// neighbours. For count 5 the centres are -120, -30, 60, 150 and 240. Slots are named from the
    /// given name and index, such as "queued 3", and are returned in left-to-right order.
    /// </summary>
    static List<UIQueueUnit> QueueUnits(Transform parent, string name, int count, bool tappable) {
        List<UIQueueUnit> units = new List<UIQueueUnit>();
        for (int i = 0; i < count; i++) {
            GameObject slot = UI(name + " " + i, parent, new Vector2(-120f + i * 90f, 0f), new Vector2(80f, 50f));
            UIQueueUnit unit = Add<UIQueueUnit>(slot);
            unit.unitName = Label("name", slot.transform, new Vector2(0f, 10f), "", 80f);
            unit.countLabel = Label("count", slot.transform, new Vector2(0f, -12f), "", 80f);
            // A Button only receives clicks through a Graphic raycast target, so the Image is
            // added first; without it a tap would never reach DeQueue.
            if (tappable) {
                Add<Image>(slot);
                Add<Button>(slot).onClick.AddListener(unit.DeQueue);
            }
            // Every slot starts inactive, so nothing is drawn for a slot until something activates
            // it.
            slot.SetActive(false);
            units.Add(unit);
        }
        return units;
    }

    static void BuildSpecsWindow() {
        Animator animator;
        Transform c;
        // The specs window is smaller, 600 by 400, so its close button below moves in to (270,
        // 170).
        GameObject window = Window("Room Specs Window", new Vector2(600f, 400f), out animator, out c);
        UIRoomSpecsWindow specs = Add<UIRoomSpecsWindow>(window);
        specs.roomName = Label("room name", c, new Vector2(0f, 170f), "", 400f);
        specs.roomDescription = Label("room description", c, new Vector2(0f, 120f), "", 500f);
        specs.roomPrice = Label("room price", c, new Vector2(0f, 40f));
        specs.roomTime = Label("room time", c, new Vector2(0f, 10f));
        specs.availableCount = Label("available", c, new Vector2(0f, -20f));
        specs.roomSprite = Picture("room picture", c, new Vector2(-200f, 60f), new Vector2(100f, 100f));
        specs.goldIcon = Picture("gold icon", c, new Vector2(-60f, 40f), new Vector2(20f, 20f));
        // The gold and mana icons overlap at (-60, 40), left of the price label.
        specs.manaIcon = Picture("mana icon", c, new Vector2(-60f, 40f), new Vector2(20f, 20f));
        specs.roomIcons = new List<UIRoomSpecsWindow.RoomIcon>();
        // One RoomIcon per BuildingType value, in the enum's value order, each with a Sprite named
        // by the lowercased type; GOLD_STORAGE, for example, gets "gold_storage".
        foreach (BuildingPiece.BuildingType type in System.Enum.GetValues(typeof(BuildingPiece.BuildingType))) {
            specs.roomIcons.Add(new UIRoomSpecsWindow.RoomIcon { buildingType = type, icon = new Sprite(type.ToString().ToLower()) });
        }
        // Rooms are bought by dragging their button; this one closes the window.
        specs.buyButton = Button("buy button", c, new Vector2(0f, -150f), new Vector2(160f, 50f), specs.Hide);
        Button("close button", c, new Vector2(270f, 170f), new Vector2(50f, 50f), specs.Hide);
        Shown(window, animator, c.gameObject);
    }

    static void BuildCrystalPrompt() {
        Animator animator;
        Transform c;
        GameObject window = Window("Crystal Prompt", new Vector2(500f, 300f), out animator, out c);
        UIPromptyCrystalUse prompt = Add<UIPromptyCrystalUse>(window);
        prompt.coinObject = UI("gold", c, new Vector2(0f, 60f), new Vector2(200f, 40f));
        prompt.coinCount = Label("count", prompt.coinObject.transform, Vector2.zero);
        // The gold and mana groups are both placed at (0, 60), so they overlap; each group holds
        // only its own count label.
        prompt.manaObject = UI("mana", c, new Vector2(0f, 60f), new Vector2(200f, 40f));
        prompt.manaCount = Label("count", prompt.manaObject.transform, Vector2.zero);
        prompt.crystalCountText = Label("crystals", c, new Vector2(0f, 0f));
        // Spend and cancel sit side by side at x -100 and 100 on the row at y -100.
        Button("spend crystals button", c, new Vector2(-100f, -100f), new Vector2(160f, 50f), prompt.SpendCrystals);
        Button("cancel crystals button", c, new Vector2(100f, -100f), new Vector2(160f, 50f), prompt.OnHideCrystalPrompt);
        Shown(window, animator, c.gameObject);
    }

    static void BuildTrainWindow() {
        Animator animator;
        Transform c;
        GameObject window = Window("Train Window", new Vector2(700f, 500f), out animator, out c);
        UITrainWindow train = Add<UITrainWindow>(window);
        // Unlike the other windows, the train controller keeps the content object itself as
        // windowRoot, and no Shown call is made for this window.
        train.windowRoot = c.gameObject;
        train.title = Label("title", c, new Vector2(0f, 220f), "", 400f);
        train.capacityLabel = Label("capacity", c, new Vector2(0f, 190f));
        train.queueTimeLabel = Label("queue time", c, new Vector2(0f, 160f));
        train.problemLabel = Label("problem", c, new Vector2(0f, 130f), "", 500f);
        // The close button is stored with no click listener added here, whereas the other windows
        // bind their controller's Hide.
        train.closeButton = Button("close button", c, new Vector2(320f, 220f), new Vector2(50f, 50f));
        train.unitButtons = new List<UITrainUnitButton>();
        int i = 0;
        // One button per AmmoType value in a five-column grid, with integer division: x = -270 +
        // (i % 5) * 135 and y = 60 - (i / 5) * 90. The seventh value, i = 6, lands in column 1,
        // row 1, at (-135, -30).
        foreach (AerialLauncher.AmmoType type in System.Enum.GetValues(typeof(AerialLauncher.AmmoType))) {
            Button button = Button("train unit button " + i, c, new Vector2(-270f + (i % 5) * 135f, 60f - (i / 5) * 90f), new Vector2(120f, 80f));
            UITrainUnitButton unit = Add<UITrainUnitButton>(button.gameObject);
            // Each UITrainUnitButton keeps its own Button plus three labels stacked at y 25, 0 and
            // -25; no click handler is attached here.
            unit.button = button;
            unit.unitName = Label("name", button.transform, new Vector2(0f, 25f), "", 120f);
            unit.costLabel = Label("cost", button.transform, Vector2.zero, "", 120f);
            unit.timeLabel = Label("time", button.transform, new Vector2(0f, -25f), "", 120f);
            train.unitButtons.Add(unit);
            i++;
        }
        GameObject queue = UI("queue", c, new Vector2(0f, -180f), new Vector2(600f, 60f));
        // The same tappable five-slot row as the inspect window's queue, placed at y -180 below
        // the unit grid.
        train.queueUnits = QueueUnits(queue.transform, "queued", 5, true);
    }

    // ---- the dialog window ----

    static void BuildDialogWindow() {
        // The dialog fills the screen on its own dialogCanvas, sized from Screen at build time.
        GameObject window = UI("Dialog Window", dialogCanvas.transform, Vector2.zero, new Vector2(Screen.width, Screen.height));
        // The Animator sits on the window itself and is the one handed to Shown at the end.
        Animator animator = Add<Animator>(window);
        UIDialogWindow dialog = Add<UIDialogWindow>(window);
        Add<BlockingGUI>(window);
        // This full-screen content child, not the window that carries the components, is the
        // object handed to Shown.
        GameObject content = UI("content", window.transform, Vector2.zero, new Vector2(Screen.width, Screen.height));
        Transform c = content.transform;
        // The blurred backdrop: a tap there gives the default answer of a cancellable dialog.
        dialog.blur = Button("blur", c, Vector2.zero, new Vector2(Screen.width, Screen.height), dialog.DefaultAnswer);
        // The frame is created after the blur button, so as a later sibling it is drawn over it.
        Picture("frame", c, Vector2.zero, new Vector2(600f, 300f));
        dialog.label = Label("text", c, new Vector2(0f, 80f), "", 560f);
        GameObject fieldObject = UI("dialog input field", c, new Vector2(0f, 20f), new Vector2(400f, 40f));
        dialog.field = Add<InputField>(fieldObject);
        dialog.field.onValueChanged.AddListener(dialog.OnInputChanged);
        dialog.field.onEndEdit.AddListener(dialog.OnInputEnd);
        // The input field starts inactive; the two listeners added above stay registered while it
        // is hidden.
        fieldObject.SetActive(false);
        dialog.dialogButtons = new List<UIDialogButton>();
        // Three answer slots at x -180, 0 and 180 on y -90. Each gets only its Button and a label;
        // no click handlers are attached here.
        for (int i = 0; i < 3; i++) {
            Button button = Button("dialog button " + i, c, new Vector2(-180f + i * 180f, -90f), new Vector2(160f, 50f));
            UIDialogButton slot = Add<UIDialogButton>(button.gameObject);
            slot.button = button;
            slot.label = Label("label", button.transform, Vector2.zero, "", 150f);
            dialog.dialogButtons.Add(slot);
        }
        Shown(window, animator, content);
    }

    // ---- the tutorial's speech bubble and highlight ----

    static void BuildTutorialUI() {
        GameObject tutorial = UI("Tutorial Dialog", tutorialCanvas.transform, Vector2.zero, new Vector2(Screen.width, Screen.height));
        // The tutorial object's Animator is added but not kept in any field.
        Add<Animator>(tutorial);
        TutorialDialogController controller = Add<TutorialDialogController>(tutorial);
        GameObject root = UI("dialog root", tutorial.transform, Vector2.zero, new Vector2(Screen.width, Screen.height));
        // Behind the bubble: takes the taps meant for the game while a line blocks.
        Button blocker = Button("tutorial blocker", root.transform, Vector2.zero, new Vector2(Screen.width, Screen.height));
        // The bubble is created after the blocker, so as a later sibling it is drawn over it.
        Button bubble = Button("tutorial speech bubble button", root.transform, new Vector2(0f, -150f), new Vector2(500f, 140f));
        controller.dialogRoot = root;
        // The cast assumes the bubble's transform is a RectTransform; any other Transform would
        // throw InvalidCastException.
        controller.bubble = (RectTransform)bubble.transform;
        controller.speechBubbleButton = bubble;
        controller.interactionBlocker = blocker.gameObject;
        controller.dialogText = Label("text", bubble.transform, new Vector2(40f, 0f), "", 380f);
        controller.characterName = Label("character", bubble.transform, new Vector2(-180f, 50f), "", 120f);
        controller.characterImage = Picture("portrait", bubble.transform, new Vector2(-200f, 0f), new Vector2(80f, 80f));
        controller.tapToContinueIcon = Picture("tap to continue", bubble.transform, new Vector2(220f, -50f), new Vector2(20f, 20f)).gameObject;
        controller.portraits = new List<TutorialDialogController.CharacterPortrait>();
        // One portrait per TutorialCharacter value, each with a Sprite named by the lowercased
        // character.
        foreach (TutorialDialogController.TutorialCharacter who in System.Enum.GetValues(typeof(TutorialDialogController.TutorialCharacter))) {
            controller.portraits.Add(new TutorialDialogController.CharacterPortrait { character = who, sprite = new Sprite(who.ToString().ToLower()) });
        }
        // The blocker and the root both start inactive, so the overlay shows nothing until they
        // are activated.
        blocker.gameObject.SetActive(false);
        root.SetActive(false);

        // The highlight is a separate 60 by 60 object on the same tutorial canvas, outside the
        // dialog root, so deactivating the root does not hide it.
        GameObject highlight = UI("Tutorial Highlight", tutorialCanvas.transform, Vector2.zero, new Vector2(60f, 60f));
        TutorialHighlighter highlighter = Add<TutorialHighlighter>(highlight);
        highlighter.marker = (RectTransform)Picture("marker", highlight.transform, Vector2.zero, new Vector2(60f, 60f)).transform;
    }
}
