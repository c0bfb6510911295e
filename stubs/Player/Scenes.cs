// Stand-in for the game's two Unity scenes: the title and "TestSceneLandscape", built from short descriptions
// when Application.LoadLevel asks for them.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a scene by name.
/// </summary>
public static class Scenes
{
	public const string TITLE = "Title";

	public static void Build(string name)
	{
		if (name == TITLE)
			BuildTitle();
	}

	static void BuildTitle()
	{
		GameObject camera = Wiring.Make("Main Camera", null, typeof(Camera));
		camera.tag = "MainCamera";
		GameObject title = Wiring.Make("TitleScene", null);
		title.SetActive(false);
		title.AddComponent<TitleScene>();
		Wiring.Wire(title);
		title.SetActive(true);
	}
}
