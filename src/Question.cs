/*
 * Serializable question with its text, its options and the correct option's number.
 */
using System.Collections.Generic;

[System.Serializable]
public class Question
{
    public int QuestionId;
    public string QuestionText;
    public int CorrectOption;
    public List<Option> Options = new List<Option>();
}
