/*
 * Tests that play chapter flow from objectives to results. Start sets the chapter and hearts
 * through StartGame, WalkTo turns a target z into a hold time for W, and Checkpoints finishes
 * objectives directly. Between them the tests cover objective counters, the N checkpoint skip,
 * death and respawn, results and unlocks, and the credits after the last chapter.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Chapter 1 of scene "game": kill the two bandits ahead, open two crates, kill the leader, hold out 20 s.
public class LevelFlowTests : Play
{

	// Starts chapter `chapter` with `hearts` hearts and skips the intro.
	void Start(int chapter = 1, int hearts = 10)
	{
		// Ten hearts by default keep the player alive through the fights.
		StartGame(p => { p.chapterStart = chapter; p.custoHeart = hearts; }, 0.5f);
	}

	// Walks north (W) up to that z.
	void WalkTo(float z)
	{
		// The hold time is distance divided by top speed. For example, from z 0 to 30.3 at a speed
		// of 7 the key is held for about 4.33 s.
		float speed = Self.GetComponent<CharacterMotorC>().movement.maxForwardSpeed;
		// The invariant culture writes the decimal point as '.', so the step parses the same in
		// every locale.
		Run("hold W " + ((z - Self.transform.position.z) / speed).ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	[Fact]
	public void Each_objective_counts_and_when_done_starts_the_next_checkpoint()
	{
		Start();
		Run("hold W 2");
		ShootEnemies(20);
		Assert.Contains(Shown("Kill the bandits"), l => l.EndsWith("1/2"));
		Assert.Contains(Shown("Open the crates"), l => l.EndsWith("0/2"));
		WalkTo(30.3f);
		Run("click right", "wait 1.5", "hold D 0.3", "click right", "wait 1.5");
		Assert.Contains(Shown("Open the crates"), l => l.EndsWith("1/2"));
		Assert.NotEmpty(Shown("UI/missionTitleText: Kill the leader"));
		WalkTo(62);
		ShootEnemies(20);
		Assert.Contains(Shown("UI/missionTitleText: Hold out"), l => l.EndsWith("0:20"));
		Run("wait 21");
		Assert.Single(Shown("UI/endLevelTitle: The Forest"));
	}

	[Fact]
	public void N_completes_the_checkpoint_saves_the_progress_and_scores_the_hearts()
	{
		Start(1, 3);
		// With cheat off, N must do nothing: the crates objective does not appear.
		Game.cheat = false;
		Run("key N", "wait 0.5");
		Assert.Empty(Shown("Open the crates"));
		Game.cheat = true;
		Run("key N", "wait 0.5");
		// With 3 hearts the skip is expected to score +600.
		Assert.NotEmpty(Shown("ScoreFX(Clone): +600"));
		Assert.Contains(Shown("Open the crates"), l => l.EndsWith("0/2"));
		Assert.Equal(1, PlayerPrefs.GetInt("saveLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("saveCheckpoint"));
		// The respawn point moves to the checkpoint at z 30.
		Assert.Equal(new Vector3(0, 0, 30), Self.respawnPosition);
	}

	[Fact]
	public void Losing_the_last_heart_shows_the_death_screen_and_respawns_at_the_checkpoint()
	{
		// The player starts with one heart, and after the respawn the test expects 2 hit points.
		Start(1, 1);
		Run("hold W 2");
		for (int i = 0; i < 40 && !Self.dead; i++) Run("wait 0.5");
		Assert.True(Self.dead);
		Assert.NotEmpty(Shown("UI/infoText: You have died!"));
		Run("wait 6");
		Assert.False(Self.dead);
		Assert.Equal(2, Self.hitPoints);
		Assert.Equal(new Vector3(0, 0, 0), Self.transform.position);
		Assert.Empty(Game.AICorpse);
		Assert.Equal(1, Game.selfPlayer.GetComponent<MyCharacter>().nDeath);
	}

	[Fact]
	public void The_results_show_the_chapter_unlocks_and_a_key_starts_the_next()
	{
		Start();
		// Four checkpoints finish chapter 1 and bring up the results.
		Run(Checkpoints(4), new[] { "wait 6" });
		foreach (string label in new[] { "SCORE", "DEATH", "HIGHEST x", "TIME", "MONEY", "ACCURACY", "BEST SCORE", "BEST TIME" })
			Assert.Single(Shown(": " + label), l => l.Contains("endLevelScoreLabels"));
		Assert.Equal(2, PlayerPrefs.GetInt("chapter_unlocked_normal"));
		Assert.Equal(2, PlayerPrefs.GetInt("saveLevel"));
		Assert.True(PlayerPrefs.GetInt("scoremission1") > 0);
		Run("key Space", "wait 2");
		Assert.Single(Shown("UI/missionTitle3D: The Satanists"));
		// The next chapter must start without the "Survive 0:29" line.
		Assert.Empty(Shown("Survive  0:29"));
	}

	[Fact]
	public void After_the_last_chapter_the_credits_roll_then_the_menu_comes_back()
	{
		// Chapter 8 is the last one, and it finishes after three checkpoints.
		Start(8);
		Run(Checkpoints(3), new[] { "wait 6", "key Space", "wait 120" });
		Assert.Single(Shown("UI/credit2: ALEX MORIN"));
		Assert.Equal(1, PlayerPrefs.GetInt("hardUnlock"));
		// The saved level goes back to 0 after the credits.
		Assert.Equal(0, PlayerPrefs.GetInt("saveLevel"));
		Run("key Space", "wait 0.5");
		Assert.Single(Shown("scene menew"));
	}

	[Theory]
	[InlineData(1, 0, "chapter_unlocked_easy", 2)]
	[InlineData(-1, 0, "chapter_unlocked_hard", 2)]
	[InlineData(0, 5, "chapter_unlocked_normal", 5)]
	public void A_chapter_unlocks_the_next_for_its_difficulty_only_once(int diff, int unlocked, string key, int expected)
	{
		// The unlock is preset before the run. In the third case, 5 is already past chapter 1, so
		// finishing chapter 1 leaves it at 5. diff 1, -1 and 0 map to the easy, hard and normal
		// keys.
		PlayerPrefs.SetInt(key, unlocked);
		StartGame(p => p.diff = diff, 0.5f);
		Run(Checkpoints(4), new[] { "wait 1" });
		Assert.Equal(expected, PlayerPrefs.GetInt(key));
	}
}
