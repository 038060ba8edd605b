/*
 * Loads a question list from the Questions text resource as JSON and hands out random entries;
 * ReadData must run before GetRandomQuestion.
 */
using System;
using UnityEngine;

public static class QuestionsService
{
    private static QuestionList QuestionList { get; set; }

    public static void ReadData()
    {
        QuestionList = JsonUtility.FromJson<QuestionList>(Resources.Load<TextAsset>("Questions").text);
    }

    public static Question GetRandomQuestion()
    {
        int id = UnityEngine.Random.Range(0, QuestionList.Questions.Count);

        return QuestionList.Questions[id];
    }
}
