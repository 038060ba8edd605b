/*
 * Each test gets a fresh instance whose field builds the scene anew through Program.BuildScene.
 * The tests then drive it as the console start does: Program.Command for input and Engine.Step for
 * frames. They check results through the screen text from Program.Screen, the captured console
 * output and PlayersAssignment.instance. Parallel runs are turned off because the scene, ReInput,
 * Time and Console are all static.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One short test a job, through the scene that the start builds.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this builds a new scene every time.
    /// </summary>
    readonly MatchNetworkManager networkManager = Program.BuildScene();

    /// <summary>
    /// The default frame is 0.02 s, the same as the sleep in Main.
    /// </summary>
    static void Frame(float seconds = 0.02f) => Engine.Step(seconds);

    static void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Program.Command(command);
            // A frame after each command matters because a press only counts during the following
            // frame, so each press is handled before the next command.
            Frame();
        }
    }

    /// <summary>The output that the commands print, such as the sounds played.</summary>
    static string Printed(params string[] commands)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { Do(commands); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>
    /// Single throws if no player, or more than one, has that name.
    /// </summary>
    static PlayerMap Joined(string name) => PlayersAssignment.instance.playersMap.Single(p => p.PlayerName == name);

    /// <summary>The question on the screen, as Questions.json has it.</summary>
    static Question Shown()
    {
        // Finds the question in Questions.json by its exact text, which gives the test the options
        // and CorrectOption.
        var text = Program.Screen().Split('\n').Single(l => l.StartsWith("LabelQuestion: ")).Substring("LabelQuestion: ".Length);
        return JsonUtility.FromJson<QuestionList>(Resources.Load<TextAsset>("Questions").text).Questions.Single(q => q.QuestionText == text);
    }

    /// <summary>
    /// Only the four menu buttons show at first; buttons 2-4 just click, and Button1 swaps the menu
    /// for the lobby.
    /// </summary>
    [Fact]
    public void MainMenuOpensTheLobbyAndTheOtherButtonsOnlyClick()
    {
        var menu = Program.Screen();
        Assert.Equal("Button1: Jogar offline\nButton2: Botão 2\nButton3: Botão 3\nButton4: Botão 4\n", menu);

        Assert.Equal("Sound: click\nSound: click\nSound: click\n", Printed("click Button2", "click Button3", "click Button4"));
        Assert.Equal(menu, Program.Screen());
        Assert.Equal("Sound: hover\n", Printed("hover Button1"));

        Do("click Button1");
        Assert.Contains("Player1Label: Aguardando jogador\n", Program.Screen());
        Assert.Contains("Button5: Iniciar jogo\n", Program.Screen());
        Assert.DoesNotContain("Button1", Program.Screen());
    }

    /// <summary>
    /// A join pressed before the lobby opens is ignored, a repeat join is ignored, and PlayerId
    /// follows join order; Option1 only prints for a joined controller.
    /// </summary>
    [Fact]
    public void LobbyJoinsEachControllerOnce()
    {
        Do("press 2 JoinGame");
        Assert.Empty(PlayersAssignment.instance.playersMap);

        Do("click Button1", "press 2 JoinGame", "press 2 JoinGame", "press 5 JoinGame");
        Assert.Equal(new[] { (2, 0, "Player1"), (5, 1, "Player2") },
            PlayersAssignment.instance.playersMap.Select(p => (p.RewiredPlayerId, p.PlayerId, p.PlayerName)));
        Assert.Contains("Player1Label: Player 1 conectado\nPlayer2Label: Player 2 conectado\nPlayer3Label: Aguardando jogador\n", Program.Screen());
        Assert.Contains("Botão Y pressionado no player: Rewired2", Printed("press 2 Option1"));
        Assert.DoesNotContain("Botão", Printed("press 3 Option1"));
    }

    /// <summary>
    /// Once Button5 starts the game, joining is closed, and only the joined players get ranking
    /// lines.
    /// </summary>
    [Fact]
    public void StartingTheGameClosesJoiningAndShowsAQuestion()
    {
        Do("click Button1", "press 0 JoinGame", "press 1 JoinGame", "click Button5", "press 2 JoinGame");
        Assert.Equal(2, PlayersAssignment.instance.playersMap.Count);

        var question = Shown();
        Assert.Contains($"Answer1: Y: {question.Options[0].OptionText}\nAnswer2: X: {question.Options[1].OptionText}\n"
            + $"Answer3: B: {question.Options[2].OptionText}\nAnswer4: A: {question.Options[3].OptionText}\n"
            + "RankingTop1: \nRankingTop2: \n", Program.Screen());
        Assert.DoesNotContain("RankingTop3", Program.Screen());
    }

    [Fact]
    public void AnswersAreScoredRankedAndTheNextQuestionFollows()
    {
        Do("click Button1", "press 0 JoinGame", "press 1 JoinGame", "click Button5");
        var question = Shown();
        // Never the correct option: correct 4 gives 1, and correct 2 gives 3.
        var wrong = question.CorrectOption % 4 + 1;
        Do($"press 0 Option{wrong}", $"press 1 Option{question.CorrectOption}");

        Assert.Equal(-250, Joined("Player1").Points);
        // Player2's correct press comes a frame after Player1's wrong answer and is expected to
        // score nothing.
        Assert.Equal(0, Joined("Player2").Points);
        Assert.Contains($": {question.Options[wrong - 1].OptionText} (Player1) [red]\n", Program.Screen());
        Assert.Contains($": {question.Options[question.CorrectOption - 1].OptionText} [green]\n", Program.Screen());
        Assert.Contains("RankingTop1: Player2: 0 pontos\nRankingTop2: Player1: -250 pontos\n", Program.Screen());

        // Three seconds pass, enough for the marks to clear and the next question to show.
        Frame(3f);
        Assert.DoesNotContain("[", Program.Screen());
        question = Shown();
        Do($"press 1 Option{question.CorrectOption}");
        Assert.Equal(500, Joined("Player2").Points);
        Assert.Contains($": {question.Options[question.CorrectOption - 1].OptionText} (Player2) [green]\n", Program.Screen());
    }

    /// <summary>
    /// Joining in the order 1 then 0 makes Rewired0 "Player2", so the points must follow the
    /// mapping rather than the Rewired id.
    /// </summary>
    [Fact]
    public void TheAnswerIsCreditedToThePlayerWhoPressed()
    {
        Do("click Button1", "press 1 JoinGame", "press 0 JoinGame", "click Button5");
        var question = Shown();
        Do($"press 0 Option{question.CorrectOption}");

        Assert.Equal(500, Joined("Player2").Points);
        Assert.Equal(0, Joined("Player1").Points);
        Assert.Contains($": {question.Options[question.CorrectOption - 1].OptionText} (Player2) [green]\n", Program.Screen());
    }

    [Fact]
    public void HostKeepsTheReadyConnectionUntilItStops()
    {
        // StartHost creates connection 0 and marks it ready through OnClientConnect.
        networkManager.StartHost();
        Assert.True(networkManager.networkController.readyConnections[0].isReady);

        networkManager.StopHost();
        Assert.Empty(networkManager.networkController.readyConnections);
    }
}
