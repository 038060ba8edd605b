/*
 * Serializable container holding a version string and the list of questions.
 */
using System.Collections.Generic;

[System.Serializable]
public class QuestionList
{
    public string Version;
    public List<Question> Questions = new List<Question>();
}
