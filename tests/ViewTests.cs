/*
 * Checks view switching and the dialog window in an offline editor fixture. Root picks the
 * UIGameView shown in exactly one view, and TextsOn reports whether every Text under it, inactive
 * ones included, is enabled. The first test follows a view request through animators, canvas
 * groups, analytics, delayed graphic disabling, cancelled disabling and a mocked click. The second
 * stacks two dialogs and checks their button callbacks, blur clicks and hiding by id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GV = GameViewController.GameView;
using Src = GameViewController.GameViewChangeSource;

// View changes and dialogs.
public class ViewTests {
    static UIGameView Root(GV view) {
        // Matches a root whose visibleInViews is exactly that one view. First throws if there is
        // none.
        return Object.FindObjectsOfType<UIGameView>().First(v => v.visibleInViews.SequenceEqual(new[] { view }));
    }

    static bool TextsOn(UIGameView root) {
        // Passing true includes inactive children. A root with no Text counts as on.
        return root.GetComponentsInChildren<Text>(true).All(g => g.enabled);
    }

    [Fact]
    public void ViewRequestReachesHandlersAndViewRoots() {
        using (new GameFixture(networking: false, editor: true)) {
            GameFixture.WaitForView(GV.Main);
            UIGameView main = Root(GV.Main), build = Root(GV.Build);
            // Starts at STONE, so the WOOD check below can only pass if entering Build reset it.
            ConstructionSingleton.GetSingleton().selectedPieceType = ConstructionPiece.PieceType.STONE;
            // Counts the events sent so far, so that only events sent after this point are
            // searched.
            int analytics = UnityEngine.Analytics.Analytics.sentEvents.Count;

            GameFixture.Find<UIMain>().RequestGameView(GV.Build, Src.UI);
            // The current view changes at once, before any engine step.
            Assert.Equal(GV.Build, GameViewBehaviour.currentGameView);
            Assert.True(build.animator.GetBool("showing"));
            Assert.False(main.animator.GetBool("showing"));
            // From the frame a view hides, it neither shows nor takes taps.
            Engine.Step();
            CanvasGroup hidden = main.GetComponent<CanvasGroup>(), shown = build.GetComponent<CanvasGroup>();
            Assert.True(hidden.alpha == 0 && !hidden.blocksRaycasts && shown.alpha == 1 && shown.blocksRaycasts);
            // BuildGUIView's Start runs on entering its view; the view is logged.
            Assert.Equal(ConstructionPiece.PieceType.WOOD, ConstructionSingleton.GetSingleton().selectedPieceType);
            Assert.Contains(UnityEngine.Analytics.Analytics.sentEvents.Skip(analytics),
                e => e.Key == "view" && (string)e.Value["view_name"] == "Build");

            Engine.RunFor(3f);
            // After 3 s every graphic under Main is disabled, except those marked
            // DontEnableGraphicOnShowGameView.
            Assert.DoesNotContain(main.GetComponentsInChildren<Graphic>(true), g => g.enabled && g.GetComponent<DontEnableGraphicOnShowGameView>() == null);
            Assert.True(TextsOn(build));

            // Back within the 2 s delay: the pending disable is cancelled.
            Object.FindObjectsOfType<GUIViewController>().First(c => c.view == GV.Build).ToMain();
            // Main, then Build, then Main again, each 0.5 s apart, all within the 2 s delay.
            // Main's texts must still be on after 3 s more.
            Engine.RunFor(0.5f);
            build.RequestGameView(GV.Build, Src.UI);
            Engine.RunFor(0.5f);
            build.RequestGameView(GV.Main, Src.UI);
            Engine.RunFor(3f);
            Assert.True(main.animator.GetBool("showing"));
            Assert.True(TextsOn(main));

            // A test's mocked click presses the button under it with no mouse button down.
            Transform button = GameObject.Find(InitScene.BuildButtonName).transform;
            GameFixture.Find<MockableInputHandler>().MockClickOn(InitScene.uiCamera.WorldToScreenPoint(button.position));
            // The condition is never true, so this just runs the engine for 0.1 s.
            GameFixture.RunUntil(() => false, 0.1f);
            Assert.Equal(GV.Build, GameViewBehaviour.currentGameView);
        }
    }

    [Fact]
    public void DialogRunsPressedButtonAndHidesOnlyItsOwnWindow() {
        using (new GameFixture(networking: false, editor: true)) {
            GameFixture.WaitForView(GV.Main);
            UIDialogWindow window = GameFixture.Find<UIDialogWindow>();
            var pressed = new List<string>();
            // ShowDialogWindow returns an id, which HideDialogWindow later takes.
            int first = window.ShowDialogWindow("first", new List<DialogButton> {
                new DialogButton("A", () => pressed.Add("A"), false),
                new DialogButton("B", () => pressed.Add("B"), true) });
            Assert.True(window.animator.GetBool("showing"));
            Assert.Equal("B", window.dialogButtons[1].label.text);
            // Only two buttons were given, so the third slot stays hidden.
            Assert.False(window.dialogButtons[2].gameObject.activeSelf);
            Assert.True(GameFixture.Find<UIBlurBackground>().image.enabled);

            window.dialogButtons[1].button.onClick.Invoke();
            // B was built with true and runs again on a blur click, giving B twice. A never runs.
            window.blur.onClick.Invoke();
            Assert.Equal(new[] { "B", "B" }, pressed);

            int second = window.ShowDialogWindow("second", new List<DialogButton> {
                new DialogButton("C", () => pressed.Add("C"), false) }, false);
            Assert.NotEqual(first, second);
            window.dialogButtons[0].button.onClick.Invoke();
            // No button of the second dialog is marked true, so the blur adds nothing after C.
            window.blur.onClick.Invoke();
            Assert.Equal(new[] { "B", "B", "C" }, pressed);

            window.HideDialogWindow(first);
            // Hiding the first dialog keeps the window showing while the second is still open.
            // Hiding the second then closes it.
            Assert.True(window.animator.GetBool("showing"));
            window.HideDialogWindow(second);
            Assert.False(window.animator.GetBool("showing"));
        }
    }
}
