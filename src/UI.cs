/*
 * Drives a UI Toolkit quiz through three screens: a main menu, a player join screen and an offline
 * game screen. Buttons switch screens through ChangeScreen, which also turns joining on or off in
 * PlayersAssignment and, when the game starts, loads the questions and shows one ranking row per
 * joined player. Each round, RenderQuestion shows a random question and opens answering. The first
 * ChoosenAnswer call closes answering, colours the labels and scores the player, and
 * UpdatePlayersPoints then rewrites the ranking and schedules the next question three seconds
 * later. A static instance lets PlayersAssignment report joins through NotifyNewPlayer.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;

public class UI : MonoBehaviour
{
    /// <summary>
    /// Static reference set in Awake; PlayersAssignment reaches this component through it to report
    /// joins.
    /// </summary>
    public static UI instance;

    /// <summary>
    /// Added to a player's Points when their answer matches CorrectOption.
    /// </summary>
    private int pointsToCorrectAnswer = 500;

    /// <summary>
    /// Added when the answer is wrong, so it subtracts; a player's total can go below zero.
    /// </summary>
    private int pointsToWrongAnswer = -250;

    /// <summary>
    /// Set by RenderQuestion; ChoosenAnswer reads its CorrectOption and Options, so a question must
    /// have been rendered first.
    /// </summary>
    private Question currentQuestion;

    /// <summary>
    /// Makes only the first answer per question count: RenderQuestion opens it and ChoosenAnswer
    /// closes it before doing anything else.
    /// </summary>
    private bool acceptingAnswers = false;

    public AudioClip hoverSound;
    public AudioClip clickSound;
    private AudioSource audioSource;

    /// <summary>
    /// Screen name applied in OnEnable; ChangeScreen recognises MainMenu, Offline and OfflineGame.
    /// </summary>
    public string currentScreen = "MainMenu";
    private VisualElement root;
    /// <summary>
    /// Filled once in RegisterCallbacks; the other methods look up their labels inside these
    /// containers.
    /// </summary>
    private VisualElement mainContainer;
    private VisualElement secondContainer;
    private VisualElement offlineContainer;

    void Awake()
    {
        instance = this;
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    private void OnEnable()
    {
        // May be null if no AudioSource is attached; PlaySound then stays silent.
        audioSource = GetComponent<AudioSource>();
        // Must run before ChangeScreen, because it fills the container fields that ChangeScreen
        // uses.
        RegisterCallbacks();
        ChangeScreen(currentScreen);
    }

    public void RenderQuestion()
    {
        // Needs QuestionsService.ReadData to have run, which ChangeScreen does when entering
        // OfflineGame.
        currentQuestion = QuestionsService.GetRandomQuestion();

        // The four labels carry the controller letters Y, X, B and A for Options 0 to 3, so each
        // question needs at least four options; colours are reset to white to clear last round's
        // green and red.
        offlineContainer.Q<Label>("LabelQuestion").text = currentQuestion.QuestionText;
        offlineContainer.Q<Label>("Answer1").text = $"Y: {currentQuestion.Options[0].OptionText}";
        offlineContainer.Q<Label>("Answer1").style.color = Color.white;
        offlineContainer.Q<Label>("Answer2").text = $"X: {currentQuestion.Options[1].OptionText}";
        offlineContainer.Q<Label>("Answer2").style.color = Color.white;
        offlineContainer.Q<Label>("Answer3").text = $"B: {currentQuestion.Options[2].OptionText}";
        offlineContainer.Q<Label>("Answer3").style.color = Color.white;
        offlineContainer.Q<Label>("Answer4").text = $"A: {currentQuestion.Options[3].OptionText}";
        offlineContainer.Q<Label>("Answer4").style.color = Color.white;

        // Answering opens only after every label shows the new question.
        acceptingAnswers = true;
    }

    public void NotifyNewPlayer(int playerId)
    {

        // playerId is the join order index, 0 for the first player, so the first join fills
        // Player1Label; indices above 7 change nothing.
        if(playerId.Equals(0))
            secondContainer.Q<VisualElement>("Player1").Q<Label>("Player1Label").text = $"Player 1 conectado";
        else if (playerId.Equals(1))
            secondContainer.Q<VisualElement>("Player2").Q<Label>("Player2Label").text = $"Player 2 conectado";
        else if (playerId.Equals(2))
            secondContainer.Q<VisualElement>("Player3").Q<Label>("Player3Label").text = $"Player 3 conectado";
        else if (playerId.Equals(3))
            secondContainer.Q<VisualElement>("Player4").Q<Label>("Player4Label").text = $"Player 4 conectado";
        else if (playerId.Equals(4))
            secondContainer.Q<VisualElement>("Player5").Q<Label>("Player5Label").text = $"Player 5 conectado";
        else if (playerId.Equals(5))
            secondContainer.Q<VisualElement>("Player6").Q<Label>("Player6Label").text = $"Player 6 conectado";
        else if (playerId.Equals(6))
            secondContainer.Q<VisualElement>("Player7").Q<Label>("Player7Label").text = $"Player 7 conectado";
        else if (playerId.Equals(7))
            secondContainer.Q<VisualElement>("Player8").Q<Label>("Player8Label").text = $"Player 8 conectado";
    }

    /// <summary>
    /// optionId and CorrectOption count from 1 to 4, while Options counts from 0. Option 2 is
    /// Options[1], shown as X/Answer2. playerId is the Rewired id, PlayerMap.RewiredPlayerId.
    /// </summary>
    public void ChoosenAnswer(int playerId, int optionId)
    {
        // Every call after the first for a question falls through here and does nothing until
        // RenderQuestion runs again.
        if (acceptingAnswers)
        {
            acceptingAnswers = false;
            // Both sides count from 1, so optionId 2 against CorrectOption 2 is a match.
            var isCorrectAnswer = currentQuestion.CorrectOption.Equals(optionId);
            // Matched by Rewired id, not join order; playerId must belong to a player already in
            // playersMap.
            var player = PlayersAssignment.instance.playersMap.FirstOrDefault(player =>player.RewiredPlayerId.Equals(playerId));

            Label labelToChange = null;

            // The correct answer's label always turns green; the player's name is added to it only
            // when this player chose it.
            if(currentQuestion.CorrectOption.Equals(1))
            {
                labelToChange = offlineContainer.Q<Label>("Answer1");
                if (isCorrectAnswer)
                    labelToChange.text = $"Y: {currentQuestion.Options[0].OptionText} ({player.PlayerName})";

                labelToChange.style.color = Color.green;

            }
            else if (currentQuestion.CorrectOption.Equals(2))
            {
                labelToChange = offlineContainer.Q<Label>("Answer2");
                if (isCorrectAnswer)
                    labelToChange.text = $"X: {currentQuestion.Options[1].OptionText} ({player.PlayerName})";

                labelToChange.style.color = Color.green;
            }
            else if (currentQuestion.CorrectOption.Equals(3))
            {
                labelToChange = offlineContainer.Q<Label>("Answer3");
                if (isCorrectAnswer)
                    labelToChange.text = $"B: {currentQuestion.Options[2].OptionText} ({player.PlayerName})";

                labelToChange.style.color = Color.green;
            }
            else if (currentQuestion.CorrectOption.Equals(4))
            {
                labelToChange = offlineContainer.Q<Label>("Answer4");
                if (isCorrectAnswer)
                    labelToChange.text = $"A: {currentQuestion.Options[3].OptionText} ({player.PlayerName})";

                labelToChange.style.color = Color.green;
            }

            // Example: with CorrectOption 3 and optionId 1, Answer3 stays green without a name,
            // while Answer1 gets the player's name, turns red, and the player loses 250 points.
            if (!isCorrectAnswer)
            {
                if (optionId.Equals(1))
                {
                    labelToChange = offlineContainer.Q<Label>("Answer1");
                    labelToChange.text = $"Y: {currentQuestion.Options[0].OptionText} ({player.PlayerName})";
                    if (!isCorrectAnswer)
                        labelToChange.style.color = Color.red;
                }
                else if (optionId.Equals(2))
                {
                    labelToChange = offlineContainer.Q<Label>("Answer2");
                    labelToChange.text = $"X: {currentQuestion.Options[1].OptionText} ({player.PlayerName})";

                    if (!isCorrectAnswer)
                        labelToChange.style.color = Color.red;
                }
                else if (optionId.Equals(3))
                {
                    labelToChange = offlineContainer.Q<Label>("Answer3");
                    labelToChange.text = $"B: {currentQuestion.Options[2].OptionText} ({player.PlayerName})";

                    if (!isCorrectAnswer)
                        labelToChange.style.color = Color.red;
                }
                else if (optionId.Equals(4))
                {
                    labelToChange = offlineContainer.Q<Label>("Answer4");
                    labelToChange.text = $"A: {currentQuestion.Options[3].OptionText} ({player.PlayerName})";

                    if (!isCorrectAnswer)
                        labelToChange.style.color = Color.red;
                }

                player.Points += pointsToWrongAnswer;
            }
            else
            {
                // Example: a first correct answer takes a player from 0 to 500 points.
                player.Points += pointsToCorrectAnswer;
            }

            Debug.Log($"PlayerId: {playerId}");
            Debug.Log($"Player detectado: {player.RewiredPlayerId}={player.PlayerId}={player.PlayerName}={player.Points}");

            // Also schedules the next question, so each accepted answer starts the next round.
            UpdatePlayersPoints();
        }

    }

    public void UpdatePlayersPoints()
    {
        // OrderByDescending keeps equal scores in join order, so ties do not swap rows between
        // updates.
        var orderedPlayers = PlayersAssignment.instance.playersMap.OrderByDescending(player => player.Points).ToList();

        for(int i = 0; i < orderedPlayers.Count; i++)
        {
            // Row i shows the i-th highest score, e.g. "Player2: 500 pontos" in RankingTop1 above
            // "Player1: -250 pontos" in RankingTop2.
            GetLabelRanking(i).text = $"{orderedPlayers[i].PlayerName}: {orderedPlayers[i].Points} pontos";
        }

        // RenderQuestion runs three seconds later; until then the coloured result stays on screen
        // and answering stays closed.
        Invoke(nameof(RenderQuestion), 3f);
    }

    #region UI_Functions

    /// <summary>
    /// Every named element must exist in the UIDocument's tree; the container fields are set here
    /// once and reused afterwards.
    /// </summary>
    void RegisterCallbacks()
    {
        root = GetComponent<UIDocument>().rootVisualElement;

        mainContainer = root.Q<VisualElement>("MainContainer");
        secondContainer = root.Q<VisualElement>("SecondContainer");
        offlineContainer = root.Q<VisualElement>("OfflineContainer");

        ConfigureButton(mainContainer.Q<Button>("Button1"));
        ConfigureButton(mainContainer.Q<Button>("Button2"));
        ConfigureButton(mainContainer.Q<Button>("Button3"));
        ConfigureButton(mainContainer.Q<Button>("Button4"));
        ConfigureButton(secondContainer.Q<Button>("Button5"));
    }

    void ConfigureButton(Button button)
    {
        // The click handler passes the button's name, which ButtonClickEvent uses to pick the
        // action.
        button.RegisterCallback<ClickEvent>(ev => ButtonClickEvent(button.name));
        button.RegisterCallback<PointerEnterEvent>(ev => ButtonHoverEvent());
    }
    void ButtonClickEvent(string buttonName)
    {
        // Button1 opens the join screen and Button5 starts the game; Button2 to Button4 only play
        // the click sound.
        if (buttonName.Equals("Button1"))
            ChangeScreen("Offline");
        else if (buttonName.Equals("Button2"))
        { }
        else if (buttonName.Equals("Button3"))
        { }
        else if (buttonName.Equals("Button4"))
        { }
        else if (buttonName.Equals("Button5"))
            ChangeScreen("OfflineGame");

        PlaySound(clickSound);
    }

    void ChangeScreen(string screen)
    {
        // All three containers are hidden first, so exactly one is visible afterwards, or none for
        // an unrecognised name.
        mainContainer.style.display = DisplayStyle.None;
        secondContainer.style.display = DisplayStyle.None;
        offlineContainer.style.display = DisplayStyle.None;

        if (screen.Equals("MainMenu"))
        {
            mainContainer.style.display = DisplayStyle.Flex;
        }
        else if(screen.Equals("Offline"))
        {
            secondContainer.style.display = DisplayStyle.Flex;
            // Enables the Assignment map on every Rewired player while the join screen is shown;
            // starting the game disables it again.
            PlayersAssignment.instance.PlayerCanAssign(true);
        }
        else if(screen.Equals("OfflineGame"))
        {
            // Joining is closed before the game begins; then the questions load and the first
            // round is rendered.
            PlayersAssignment.instance.PlayerCanAssign(false);
            QuestionsService.ReadData();

            RenderQuestion();
            offlineContainer.style.display = DisplayStyle.Flex;
            var ranking1 = offlineContainer.Q<Label>("RankingTop1");
            var ranking2 = offlineContainer.Q<Label>("RankingTop2");
            var ranking3 = offlineContainer.Q<Label>("RankingTop3");
            var ranking4 = offlineContainer.Q<Label>("RankingTop4");
            var ranking5 = offlineContainer.Q<Label>("RankingTop5");
            var ranking6 = offlineContainer.Q<Label>("RankingTop6");
            var ranking7 = offlineContainer.Q<Label>("RankingTop7");
            var ranking8 = offlineContainer.Q<Label>("RankingTop8");
            // Rows are hidden first and then shown one per joined player, e.g. three players show
            // RankingTop1 to RankingTop3.
            ranking1.style.display = DisplayStyle.None;
            ranking2.style.display = DisplayStyle.None;
            ranking3.style.display = DisplayStyle.None;
            ranking4.style.display = DisplayStyle.None;
            ranking5.style.display = DisplayStyle.None;
            ranking6.style.display = DisplayStyle.None;
            ranking7.style.display = DisplayStyle.None;
            ranking8.style.display = DisplayStyle.None;

            var playersAmount = PlayersAssignment.instance.playersMap.Count;

            if (playersAmount >= 1)
                ranking1.style.display = DisplayStyle.Flex;
            if (playersAmount >= 2)
                ranking2.style.display = DisplayStyle.Flex;
            if (playersAmount >= 3)
                ranking3.style.display = DisplayStyle.Flex;
            if (playersAmount >= 4)
                ranking4.style.display = DisplayStyle.Flex;
            if (playersAmount >= 5)
                ranking5.style.display = DisplayStyle.Flex;
            if (playersAmount >= 6)
                ranking6.style.display = DisplayStyle.Flex;
            if (playersAmount >= 7)
                ranking7.style.display = DisplayStyle.Flex;
            if (playersAmount >= 8)
                ranking8.style.display = DisplayStyle.Flex;
        }

        // Recorded even when the name matched no screen.
        currentScreen = screen;
    }

    void ButtonHoverEvent()
    {
        PlaySound(hoverSound);
    }

    void PlaySound(AudioClip sound)
    {
        // A missing audio source or clip skips the sound without error.
        if (audioSource != null && sound != null)
        {
            audioSource.PlayOneShot(sound);
        }
    }
    #endregion

    #region Utils

    /// <summary>
    /// Maps join index 0 to 7 onto Player1 to Player8 in the join screen; any other index returns
    /// null.
    /// </summary>
    VisualElement GetVisualElement(int playerId)
    {
        if(playerId.Equals(0))
        {
            return secondContainer.Q<VisualElement>("Player1");
        }
        else if (playerId.Equals(1))
        {
            return secondContainer.Q<VisualElement>("Player2");
        }
        else if (playerId.Equals(2))
        {
            return secondContainer.Q<VisualElement>("Player3");
        }
        else if (playerId.Equals(3))
        {
            return secondContainer.Q<VisualElement>("Player4");
        }
        else if (playerId.Equals(4))
        {
            return secondContainer.Q<VisualElement>("Player5");
        }
        else if (playerId.Equals(5))
        {
            return secondContainer.Q<VisualElement>("Player6");
        }
        else if (playerId.Equals(6))
        {
            return secondContainer.Q<VisualElement>("Player7");
        }
        else if (playerId.Equals(7))
        {
            return secondContainer.Q<VisualElement>("Player8");
        }

        return null;
    }
    /// <summary>
    /// Maps ranking position 0 to 7 onto RankingTop1 to RankingTop8; any other position returns
    /// null.
    /// </summary>
    Label GetLabelRanking(int id)
    {
        if(id.Equals(0))
        {
            return offlineContainer.Q<Label>("RankingTop1");
        }
        else if(id.Equals(1))
        {
            return offlineContainer.Q<Label>("RankingTop2");
        }
        else if(id.Equals(2))
        {
            return offlineContainer.Q<Label>("RankingTop3");
        }
        else if(id.Equals(3))
        {
            return offlineContainer.Q<Label>("RankingTop4");
        }
        else if(id.Equals(4))
        {
            return offlineContainer.Q<Label>("RankingTop5");
        }
        else if(id.Equals(5))
        {
            return offlineContainer.Q<Label>("RankingTop6");
        }
        else if(id.Equals(6))
        {
            return offlineContainer.Q<Label>("RankingTop7");
        }
        else if(id.Equals(7))
        {
            return offlineContainer.Q<Label>("RankingTop8");
        }

        return null;
    }

    #endregion
}
