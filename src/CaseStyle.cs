namespace PDXplorerDB
{
  /// <summary>
  /// Specify case during construct normalization.
  /// </summary>
  public enum CaseStyle
  {
    /// <summary>
    /// NoChange is 0, so it is the default value of a CaseStyle.
    /// </summary>
    NoChange,
    CamelCase,    // "thisIsAPhrase"
    LowerCase,    // "this is a phrase"
    SentenceCase, // "This is a phrase"
    TitleCase,    // "This Is A Phrase"
    UpperCase,    // "THIS IS A PHRASE"
  }
}
