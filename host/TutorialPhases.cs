// Stands in for the tutorial phases that the Init scene's TutorialManager holds in its inspector list.
using System.Collections.Generic;
using Phase = TutorialManager.TutorialPhase;
using Line = TutorialManager.TutorialPhase.DialogLine;
using State = TutorialManager.TutorialState;
using Who = TutorialDialogController.TutorialCharacter;

/// <summary>
/// A phase per tutorial state that speaks, each line with its text key (in Localization.xml),
/// character and flags. A tap line is finished by tapping the speech bubble; any other line by
/// the objective the game reports in that state (the build button, a room placed, a shot, ...),
/// so a state has one objective line per objective its code reports.
/// </summary>
public static class TutorialPhases {

    public static List<Phase> Build() {
        return new List<Phase> {
            P(State.Welcome, Tap("tutorial.welcome.1"), Tap("tutorial.welcome.2")),
            P(State.GoldGeneratorIntroduction, Task("tutorial.goldgeneratorintroduction.1"), Tap("tutorial.goldgeneratorintroduction.2")),
            P(State.GoToBuild, Task("tutorial.gotobuild.1", "build")),
            P(State.BuildFirstRoom,
                Task("tutorial.buildfirstroom.rooms", "rooms"),
                Task("tutorial.buildfirstroom.defences", "defensive_rooms"),
                TopLeft(Task("tutorial.buildfirstroom.1"))),
            P(State.FirstValidate, Task("tutorial.firstvalidate.1", "validate")),
            P(State.ReturnToMain, Tap("tutorial.returntomain.1")),
            P(State.EnemyAttacks, Tap("tutorial.enemyattacks.1", Who.Enemy)),
            P(State.WatchAttack, TopLeft(Task("tutorial.watchattack.1")), TopLeft(Task("tutorial.watchattack.2"))),
            P(State.RevengeAttack, Tap("tutorial.revengeattack.1", Who.King)),
            P(State.SelectAmmo, TopLeft(Task("tutorial.selectammo.1"))),
            P(State.FireAtCastle, TopLeft(Task("tutorial.fireatcastle.1")), TopLeft(Task("tutorial.fireatcastle.2"))),
            P(State.SelectWhelp, TopLeft(Task("tutorial.selectwhelp.1"))),
            P(State.DeployTroops, TopLeft(Task("tutorial.deploytroops.1"))),
            P(State.FinishAttack, TopLeft(Task("tutorial.finishattack.1"))),
            P(State.AttackResult, TopLeft(Task("tutorial.attackresult.1"))),
            P(State.GoToBuildAgain, Task("tutorial.gotobuildagain.1", "build")),
            P(State.SelectWood, Task("tutorial.selectwood.1", "wood")),
            P(State.BuildFirstWalls, TopLeft(Task("tutorial.buildfirstwalls.1"))),
            P(State.BuildNest,
                Task("tutorial.buildnest.rooms", "rooms"),
                Task("tutorial.buildnest.army", "army_rooms"),
                TopLeft(Task("tutorial.buildnest.1"))),
            P(State.VerifyAgain, Task("tutorial.verifyagain.1", "validate")),
            P(State.GoToTrain, TopLeft(Task("tutorial.gototrain.1"))),
            P(State.TrainWhelps, TopLeft(Task("tutorial.trainwhelps.1"))),
            P(State.SelectUsername, TopLeft(Task("tutorial.selectusername.1"))),
            P(State.YoureDone, Tap("tutorial.youredone.1", Who.King)),
        };
    }

    static Phase P(State state, params Line[] lines) {
        return new Phase { tutorialState = state, lines = new List<Line>(lines) };
    }

    // A line the player taps away.
    static Line Tap(string key, Who who = Who.Advisor) {
        return new Line { textKey = key, character = who, tapToAdvance = true };
    }

    // A line that stays until its objective is done, pointing at the highlighted target if any.
    static Line Task(string key, string highlight = "") {
        return new Line { textKey = key, character = Who.Advisor, highlightOnStart = highlight };
    }

    static Line TopLeft(Line line) {
        line.displayOnTopLeft = true;
        return line;
    }
}
