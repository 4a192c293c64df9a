/*
 * Integration test that registers a fresh user through the Start and Register views, then drives
 * the tutorial from the Main view. It clicks the tutorial speech bubble twice, sends a pointer-up
 * to the ResourceGenerator, clicks the bubble again and finally clicks the build button. Reaching
 * the Build view passes the test. DelayThenDo timers and DoOnViewLoaded callbacks keyed by view
 * order the steps.
 */
using System;

using System.IO;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using UnityTest;



public class TestTutorial : BaseIntegrationTest
{

    private const string fileName = "/clientConfig.xml";

    void Start()
    {
        String clientConfigPath = Application.persistentDataPath;
        GameEditorSettings.NETWORKING_ENABLED = true;
        GameEditorSettings.IS_EDITOR = false;

        File.Delete(clientConfigPath + fileName);
        nextStep = GameViewController.GameView.Start;

        Reset();
        AfterLoad();

    }

    private void AfterLoad()
    {
        initialized = true;
        string username = "test_user";

        // RESTART
        DoOnViewLoaded(GameViewController.GameView.Start, () =>
        {
            nextStep = GameViewController.GameView.Register;
        });

        // REGISTER
        DoOnViewLoaded(GameViewController.GameView.Register, () =>
        {
            DelayThenDo(2.0f, () =>
            {
                Button regButton = GetButton("registerButton");

                InputField inputField = FindObjectOfType<InputField>();

                inputField.text = username;
                DelayThenDo(1.5f, () =>
                {
                    ClickButton(regButton);
                });
                nextStep = GameViewController.GameView.Main;
            });
        });

        DoOnViewLoaded(GameViewController.GameView.Main, () =>
        {
            IntegrationTest.Assert(ClientConfig.uid != 0);
            IntegrationTest.Assert(ClientConfig.cid != 0);
            IntegrationTest.Assert(StaticGameUtility.username == username);

            // The five delayed actions below are all scheduled from this one callback, with rising
            // delays of 0.5, 2, 3.5, 4.5 and 6 seconds.
            DelayThenDo(3.0f, () =>
            {

                // Test start tutorial
                Button tutorialSpeechBubbleButton = GetButton("tutorial speech bubble button");
                // One pointer event is created here and reused for the pointer-up further down.
                PointerEventData pointer = new PointerEventData(EventSystem.current);

                DelayThenDo(.5f, () =>
                {
                    ClickButton(tutorialSpeechBubbleButton);
                });

                DelayThenDo(2.0f, () =>
                {
                    ClickButton(tutorialSpeechBubbleButton);
                });

                // Test advance tutorial
                DelayThenDo(3.5f, () =>
                {
                    ResourceGenerator resourceGenerator = FindObjectOfType<ResourceGenerator>();
                    // Puts the pointer at the screen point of the generator's world position, as
                    // seen by the main camera.
                    pointer.position = Camera.main.WorldToScreenPoint(resourceGenerator.transform.position);
                    // Calls OnPointerUp on the generator's IPointerUpHandler components directly,
                    // with no raycast or real button involved.
                    ExecuteEvents.Execute<IPointerUpHandler>(resourceGenerator.gameObject, pointer, ExecuteEvents.pointerUpHandler);
                });

                // Test finish tutorial
                DelayThenDo(4.5f, () =>
                {
                    ClickButton(tutorialSpeechBubbleButton);
                });


                DelayThenDo(6f, () =>
                {
                    Button b = GetButton("build button");
                    // nextStep is set to Build before the build button is clicked.
                    nextStep = GameViewController.GameView.Build;
                    ClickButton(b);
                });

            });
        });

        DoOnViewLoaded(GameViewController.GameView.Build, () =>
        {
            IntegrationTest.Pass(this.gameObject);
        });
    }
}
