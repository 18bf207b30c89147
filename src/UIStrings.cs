/// <summary>
/// Holds the text shown before an email address.
/// </summary>
public static class UIStrings
{
    public const string EmailPrefix = "Email: ";
}
