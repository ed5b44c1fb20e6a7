/// <summary>
/// Indexes of the texts that LocalizeText holds, one per language
/// </summary>
public enum Language
{
    Japanese,
    English,
    Chinese
}
