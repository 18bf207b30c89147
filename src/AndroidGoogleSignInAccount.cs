/*
 * Serializable plain data holder for one account's sign-in fields, all public strings.
 */
using System;

[Serializable]
public class AndroidGoogleSignInAccount
{
    public string Id;
    public string Token;
    public string Email;
    public string DisplayName;
    public string FamilyName;
    public string PhotoUrl;
}
