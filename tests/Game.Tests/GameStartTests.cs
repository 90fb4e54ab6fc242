/*
 * Tests that load scene "game" through host.Load, the way the menu leaves it, so the intro plays
 * and the test has to skip it. PlayerPrefs written before the load decide which weapon the player
 * spawns with.
 */
using UnityEngine;
using Xunit;

// Scene "game" started as the menu leaves it: chapter 1, solo.
public class GameStartTests : Play
{

	[Fact]
	public void The_player_spawns_with_the_default_weapon_the_intro_runs_and_a_key_skips_it_to_the_hud()
	{
		host.Load("game");
		Run("wait 3.5");
		Assert.Single(Shown("GameManager/gunName: Old Rusty Plinker"));
		Assert.Single(Shown("UI/missionTitle3D: The Forest"));
		// The game is not running yet: the intro is still playing.
		Assert.False(Game.gameIsRunning);
		Run("wait 0.2", "key Space", "wait 0.5");
		Assert.True(Game.gameIsRunning);
		Assert.Equal(1, Self.currentWeaponLayer);
		Assert.EndsWith("0/2", Shown("UI/missionTitleText: Kill the bandits")[0]);
		Assert.NotEmpty(Shown("UI/cashText: 0$"));
		Assert.Single(Shown("UI/ammoText: ∞"));
	}

	[Fact]
	public void The_saved_weapon_is_the_one_the_player_starts_with()
	{
		// These prefs are written before host.Load. The test expects Long Tom at 80% on weapon
		// layer 2.
		PlayerPrefs.SetInt("weapon_save", 1);
		PlayerPrefs.SetString("saveWeaponName", "Long Tom");
		PlayerPrefs.SetInt("saveWeaponType", 1);
		PlayerPrefs.SetInt("saveWeaponcondition", 80);
		host.Load("game");
		Run("wait 4", "key Space", "wait 1");
		Assert.Single(Shown("GameManager/gunName: Long Tom"));
		Assert.Single(Shown("UI/condition: 80%"));
		Assert.Equal(2, Self.currentWeaponLayer);
	}
}
