using UnityEngine;

// Holds the signed-in account; the sign-in plug-in calls OnSignIn with the account as JSON.
public class GoogleData : MonoBehaviour
{
    public string email;

    public void OnSignIn(string accountJson)
    {
        email = JsonUtility.FromJson<AndroidGoogleSignInAccount>(accountJson).Email;
    }
}
