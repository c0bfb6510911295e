using System;

/// <summary>
/// The game's side of Facebook sign-in: whether a user is signed in, signing in, and the signed-in
/// user's id, which SaveManager uses as the save's user name.
/// </summary>
public class FacebookHelper : Singleton<FacebookHelper>
{
	public bool IsLoggedIn()
	{
		return FB.IsLoggedIn;
	}

	public void Login(Action<bool> onResult)
	{
		FB.LogIn(onResult);
	}

	public string GetUserId()
	{
		return FB.UserId;
	}
}
