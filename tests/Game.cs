using System.IO;
using UnityEngine;

/// <summary>The scene as the start builds it, on a save folder of its own, driven by the
/// start's commands.</summary>
public sealed class Game
{
    public readonly string save;
    public readonly GameManager gm;

    public Game(string save = null)
    {
        this.save = save ?? Path.Combine(Path.GetTempPath(), "game-" + Path.GetRandomFileName());
        Application.persistentDataPath = this.save;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        UnityEngine.Random.InitState(7);
        gm = Scene.Build();
    }

    public Game Do(params string[] commands)
    {
        foreach (string command in commands) Player.Do(command);
        return this;
    }

    public string Screen(string under = "") { return Player.Screen(under); }

    /// <summary>Quits and starts the program again on the same save, past the splash.</summary>
    public Game Restart()
    {
        Do("quit");
        return new Game(save).Do("wait 5", "tap Splash.OnConfirmSplash", "wait 2");
    }

    /// <summary>In the open chat of the room, answers each choice in turn and waits until the
    /// reply has come and is typed out.</summary>
    public Game Answer(int room, params int[] choices)
    {
        foreach (int choice in choices)
        {
            Do("press Keyboard/openBtn", "wait 1", "press choiceMode/grid/" + choice, "wait 8");
            for (int i = 0; i < 400 && (gm.charaWaitsFlag[room] || gm.messanger.sendFlag); i++) Do("wait 1");
            Do("wait 1");
        }
        return this;
    }

    public static T Get<T>(object target, string field) { return SceneKit.Get<T>(target, field); }

    public static GameObject Find(string path) { return SceneKit.Find(path); }

    /// <summary>A new player through the splash and the tutorial, named 王 小明, who picks the
    /// given character; the tutorial-end dialog is closed.</summary>
    public static Game AfterTutorial(int character = 0)
    {
        return new Game().Do("wait 5", "tap Splash.OnConfirmSplash", "wait 20", "press Keyboard/openBtn", "wait 1",
            "press initChoiceMode/0", "wait 10", "press Keyboard/openBtn",
            "type nameChange/firstInput 小明", "type nameChange/lastInput 王", "press nameChange/ok", "press nameConfirm/submit",
            "wait 15", "press Keyboard/openBtn", "wait 1", "press initChoiceMode/0", "wait 15", "press Keyboard/openBtn", "wait 1",
            "press initChoiceMode/" + character, "wait 20", "tap DialogManager.HideDialog", "wait 1");
    }
}
