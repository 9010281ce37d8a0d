/*
 * Drives a Google Play Games sign-in notice. Start activates the Play Games platform and hides the
 * notice. SignInGooglePlay shows the notice and, when the user is not yet signed in, starts
 * authentication through Unity's Social API; AuthenticateSignIn then rewrites the notice text with
 * the outcome. The waiting flag is set while a request is pending and stops PromptHideSignInNotice
 * from toggling the notice until the callback clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

using PlayFab;
using PlayFab.ClientModels;

public class GooglePlay : MonoBehaviour
{
	public GameObject signIn;
	public GameObject signInText;

	/// <summary>
	/// True only between an Authenticate call and its callback; PromptHideSignInNotice ignores taps
	/// while it is set.
	/// </summary>
	private bool waiting;

	void Start()
    {
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activating makes PlayGamesPlatform the Social.Active implementation, so the later
		// Social.localUser calls go to Google Play Games.
		PlayGamesPlatform.Activate();

		if (signIn != null)
		{
			signIn.SetActive(false);
		}
	}

    void Update()
    {
	}

	public void SignInGooglePlay()
    {
		if (!Social.localUser.authenticated)
		{
			signIn.SetActive(true);
			// Keeps the text's RGB and forces alpha to 1 so the message shows fully opaque.
			signInText.GetComponent<Text>().color = new Color(signInText.GetComponent<Text>().color.r, signInText.GetComponent<Text>().color.g, signInText.GetComponent<Text>().color.b, 1);
			signInText.GetComponent<Text>().text = ("Waiting for\nGoogle Responds");

			waiting = true;
			Social.localUser.Authenticate(AuthenticateSignIn);
		}
		else
		{
			signIn.SetActive(true);
			signInText.GetComponent<Text>().color = new Color(signInText.GetComponent<Text>().color.r, signInText.GetComponent<Text>().color.g, signInText.GetComponent<Text>().color.b, 1);
			signInText.GetComponent<Text>().text = ("You are signed-in Google\nTap to continue...");

			waiting = false;
		}
	}

	private void AuthenticateSignIn(bool success)
	{
		if (success)
		{
			signIn.SetActive(true);
			signInText.GetComponent<Text>().color = new Color(signInText.GetComponent<Text>().color.r, signInText.GetComponent<Text>().color.g, signInText.GetComponent<Text>().color.b, 1);
			signInText.GetComponent<Text>().text = ("Google Signed-In\nTap to continue...");

			string authCode = PlayGamesPlatform.Instance.GetServerAuthCode();

			waiting = false;
		}
		else
		{
			signIn.SetActive(true);
			signInText.GetComponent<Text>().color = new Color(signInText.GetComponent<Text>().color.r, signInText.GetComponent<Text>().color.g, signInText.GetComponent<Text>().color.b, 1);
			signInText.GetComponent<Text>().text = ("Failed to Sign-In\nTap to continue...");

			waiting = false;
		}
	}

	private void OnPlayFabError(PlayFabError error)
	{
		Debug.LogError(error.GenerateErrorReport());
	}

	public void PromptHideSignInNotice()
	{
		if (signIn != null && !waiting)
		{
			if (signIn.activeInHierarchy)
			{
				signIn.SetActive(false);
			}
			else
			{
				signIn.SetActive(true);
			}
		}
	}
}
