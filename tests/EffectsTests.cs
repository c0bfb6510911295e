/*
 * Plays whole games through GameWorld to check sound and effects. It covers the map music and its
 * volume levels, and the log line an unknown track or sound leaves. It checks that the pooled
 * effects a battle spawns are taken back after a quit, that the stage background lives and pauses
 * with the game's focus, and the boss banner and location bar markers. Spawned reads the pools'
 * view of the scene, and Until steps game time one second at a time until a condition holds.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class EffectsTests
{
	/// <summary>
	/// Active objects that a pool has spawned and not taken back.
	/// </summary>
	static List<string> Spawned()
	{
		// Walks every Transform in the scene and keeps those that any pool reports as spawned, so
		// an empty list means every pooled object went back.
		return Object.FindObjectsOfType<Transform>()
			.Where(t => PoolManager.Pools.Values.Any(p => p.IsSpawned(t)))
			.Select(t => t.name).ToList();
	}

	static string Until(System.Func<bool> condition, int seconds = 120)
	{
		// Stays empty when the condition already held, because a dump is only taken inside the
		// loop; after the given count of seconds the assert fails.
		string screen = "";
		for (int i = 0; i < seconds && !condition(); i++)
			screen = GameWorld.Run("wait 1", "show");
		Assert.True(condition());
		return screen;
	}

	[Fact]
	public void MapMusicIsCampAtItsListVolume()
	{
		GameWorld.Start();
		GameWorld.Run("wait 1");
		AudioSource bgm = BGMManager.Instance.GetComponent<AudioSource>();
		Assert.Equal("Silence", bgm.clip.name);
		Assert.True(bgm.loop);
		// Camp's list volume 0.8 at the medium level 0.7.
		Assert.Equal(0.56f, bgm.volume, 3);
	}

	[Fact]
	public void VolumeLevelsAndUnknownTitles()
	{
		GameWorld.Start();
		GameWorld.Run("wait 1");
		List<string> log = new List<string>();
		System.Action<string> onLog = line => log.Add(line);
		// The handler comes off in finally, so a failed assert cannot leave it collecting lines
		// from later tests.
		Debug.onLog += onLog;
		try
		{
			BGMManager bgm = BGMManager.Instance;
			AudioSource source = bgm.GetComponent<AudioSource>();
			bgm.Volume = VolumeLevel.LOW;
			Assert.Equal(Constants.VOLUME_LOW, source.volume);
			bgm.Volume = VolumeLevel.HIGH;
			Assert.Equal(Constants.VOLUME_HIGH, source.volume);

			AudioClip clip = source.clip;
			bgm.Play("NoSuchTrack");
			SFXManager.Instance.Play("NoSuchSound");
			// An unknown title leaves the current clip in place, and each of the two misses logs
			// one line.
			Assert.Same(clip, source.clip);
			Assert.Equal(2, log.Count(l => l.Contains("[Sound] Cannot play")));
		}
		finally
		{
			Debug.onLog -= onLog;
		}
	}

	[Fact]
	public void EffectsOfABattleGoBackToTheirPools()
	{
		GameWorld.Start();
		GameManager gm = GameWorld.Game;
		List<string> log = new List<string>();
		System.Action<string> onLog = line => log.Add(line);
		Debug.onLog += onLog;
		try
		{
			Until(() => GameManager.battleMode);
			GameWorld.Run("tap", "tap", "wait 1", "tap", "wait 10");
			// Waits until there is boost for the call that adds a second hero's attacks and
			// effects.
			Until(() => gm.playerManager.boostExp >= 10);
			GameWorld.Run("click Call", "click addButton", "wait 5", "tap", "wait 5");
			// Fewer than 20 objects out at once in mid-fight shows that finished effects go back;
			// on failure the message lists their names.
			Assert.True(Spawned().Count < 20, string.Join(",", Spawned()));

			// The names of the Effects pool's children show which effects the fight created.
			List<string> used = PoolManager.Pools["Effects"].transform.Cast<Transform>().Select(t => t.name).ToList();
			Assert.Contains("AttackVfx001", used);
			Assert.Contains("Tap001", used);
			Assert.Contains("GroundRingCall001", used);
			Assert.NotEmpty(PoolManager.Pools["UI"].transform.Cast<Transform>());
			// The heroes' and monsters' Spine Sound events name sounds of the list.
			Assert.DoesNotContain(log, l => l.Contains("[Sound]"));

			GameWorld.Run("click optionButton", "click quitButton", "click ConfirmButton", "wait 3");
			Assert.Empty(Spawned());
			Assert.DoesNotContain(log, l => l.StartsWith("[Error]"));
		}
		finally
		{
			Debug.onLog -= onLog;
		}
	}

	[Fact]
	public void StageBackgroundIsUpInBattlePausesWithTheGameAndGoesAfterTheMission()
	{
		GameWorld.Start();
		GameManager gm = GameWorld.Game;
		GameWorld.Run("wait 10");
		BackgroundManager bg = gm.bgManager;
		Assert.Equal(gm.currentMission.stages[0].background + "(Clone)", bg.name);
		Assert.NotEmpty(bg.layers);
		Assert.Contains(Spawned(), n => n.StartsWith(bg.name.Replace("(Clone)", "Prop")));
		// A decoration spawned 1.5 to 2.5 above the middle of a view 10 high sits 1.25 to 1.75 back.
		Assert.InRange(bg.GetComponentInChildren<LayerHandler>().transform.GetChild(0).position.z, -1.75f, -1.25f);
		Vector3 ground = bg.transform.Find("Ground0").position;
		GameWorld.Run("wait 1");
		Assert.NotEqual(ground, bg.transform.Find("Ground0").position);

		GameWorld.Run("focus off");
		// Losing focus pauses every parallax background and every layer, and regaining focus
		// resumes them all.
		Assert.All(bg.backgrounds.Values, p => Assert.True(p.paused));
		Assert.All(bg.layers.Values, l => Assert.True(l.paused));
		GameWorld.Run("focus on");
		Assert.All(bg.backgrounds.Values, p => Assert.False(p.paused));
		Assert.All(bg.layers.Values, l => Assert.False(l.paused));

		GameWorld.Run("click optionButton", "click quitButton");
		// Unity's overloaded == reports a destroyed object as null, while Assert.Null would still
		// see the C# reference as set.
		Assert.True(bg == null);
		Assert.Null(gm.bgManager);
		Assert.Empty(Object.FindObjectsOfType<ParallaxEffect>());
	}

	[Fact]
	public void BossBannerAndLocationBarMarkers()
	{
		GameWorld.Start();
		GameManager gm = GameWorld.Game;
		LocationBar bar = gm.viewManager.locationBar;
		GameWorld.Run("wait 1");
		Assert.Single(bar.GetComponentsInChildren<UISprite>(), s => s.name == "MiniBossMarker(Clone)");
		Assert.DoesNotContain("WarningPane", GameWorld.Run("show"));
		float start = bar.partyMarker.transform.position.x;

		Mission mission = gm.currentMission;
		// The banner appears once the counter reaches the encounter total, before the boss fight
		// begins; the screen from that step is returned.
		string screen = Until(() => mission.overallCounter == mission.GetEncounterTotal());
		Assert.Contains("UI Root/WarningPane/label: Boss Battle", screen);
		Assert.True(bar.partyMarker.transform.position.x > start);
		Until(() => GameManager.battleMode);
		GameWorld.Run("wait 3");
		Assert.DoesNotContain("WarningPane", GameWorld.Run("show"));

		// The boss cleared opens the next mission, whose bar holds only its own markers.
		Enemy boss = gm.currentEncounter.enemies[0];
		boss.ApplyDamage(boss.hp);
		Until(() => gm.enemyManager.missionCleared);
		GameWorld.Run("click ConfirmButton", "click Whispering Woods", "click button", "wait 1");
		Assert.Equal("Whispering Woods", gm.currentMission.name);
		Assert.Equal(new[] { "MiniBossMarker(Clone)", "BossMarker(Clone)" }, bar.GetComponentsInChildren<UISprite>().Select(s => s.name).Where(n => n.Contains("Marker(")).ToArray());
	}
}
