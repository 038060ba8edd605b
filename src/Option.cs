/// <summary>
/// Serializable answer choice pairing a numeric id with its display text.
/// </summary>
[System.Serializable]
public class Option
{
    public int OptionId;
    public string OptionText;
}
