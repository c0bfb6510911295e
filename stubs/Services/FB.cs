// Stand-in for the Facebook SDK's sign-in: never signed in, and a sign-in attempt answers "not
// signed in", unless a test has signed a user in with SetSignedInForTest.
using System;

public static class FB
{
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }

	public static void LogIn(Action<bool> onResult)
	{
		onResult(IsLoggedIn);
	}

	/// <summary>
	/// Test only: a user id signs that user in; null signs out.
	/// </summary>
	public static void SetSignedInForTest(string userId)
	{
		UserId = userId;
		IsLoggedIn = userId != null;
	}
}
