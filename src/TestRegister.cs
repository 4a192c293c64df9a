/*
 * Integration test for registration. It deletes the saved client config and enables networking
 * outside editor mode, then walks the Start, Register and Main views through callbacks registered
 * with DoOnViewLoaded. On Register it types a username and clicks the register button. On Main it
 * asserts that the client config ids are nonzero and that the stored username matches, then
 * passes.
 */
using System;

using System.IO;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using UnityTest;



public class TestRegister : BaseIntegrationTest
{

    private const string fileName = "/clientConfig.xml";

    void Start()
    {
        String clientConfigPath = Application.persistentDataPath;
        GameEditorSettings.NETWORKING_ENABLED = true;
        GameEditorSettings.IS_EDITOR = false;

        // File.Delete does not throw when the file is absent, so a first run with no saved config
        // still works.
        File.Delete(clientConfigPath + fileName);
        nextStep = GameViewController.GameView.Start;

        Reset();
        AfterLoad();

    }

    private void AfterLoad()
    {
        initialized = true;
        string username = "test_user";

        DoOnViewLoaded(GameViewController.GameView.Start, () =>
        {
            nextStep = GameViewController.GameView.Register;
        });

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
                // nextStep moves to Main as soon as the click is scheduled, not after the click
                // fires.
                nextStep = GameViewController.GameView.Main;
            });
        });

        DoOnViewLoaded(GameViewController.GameView.Main, () =>
        {
            IntegrationTest.Assert(ClientConfig.uid != 0);
            IntegrationTest.Assert(ClientConfig.cid != 0);
            IntegrationTest.Assert(StaticGameUtility.username == username);
            IntegrationTest.Pass(this.gameObject);
        });
    }
}
