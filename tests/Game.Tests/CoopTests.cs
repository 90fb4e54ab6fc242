/*
 * Tests for co-op games that this machine hosts, plus one solo game and two failed joins. Each
 * test starts scene "game" with a callback that sets GameParams before the level runs. It then
 * sends input scripts through Run and checks three things: the lines shown on screen, the state of
 * the game and the player, and the saved PlayerPrefs or Steam stats. Other players join and leave
 * through Network.Join and Network.Leave, and RPCs are sent directly to reach the network paths.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

// Co-op over the legacy networking stand-in: this machine hosts; another player "joins" or "leaves" through the
// stand-in's far side (Network.Join, Network.Leave), which sends the network events a real peer would.
public class CoopTests : Play
{
	/// <summary>
	/// The chained assignment sets all three flags to true. StartGame can take it alone, or it can
	/// run inside a lambda that sets more fields.
	/// </summary>
	static void Host(GameParams p) { p.coop = p.isServer = p.openGame = true; }

	[Fact]
	public void The_host_is_the_server_players_join_and_leave_and_the_level_ends_on_the_standings()
	{
		StartGame(p => { Host(p); p.playerName = "Ann"; });
		Assert.True(Network.isServer);
		NetworkPlayer friend = Network.Join();
		Run("wait 0.1");
		Assert.Equal(2, Game.nHumanPlaying);
		Network.Leave(friend);
		// The friend leaves before Checkpoints(4) finishes the chapter, so the standings are
		// expected to list only the host.
		Run(new[] { "wait 0.1" }, Checkpoints(4), new[] { "wait 7" });
		Assert.Equal(1, Game.nHumanPlaying);
		Assert.Single(Game.multiScoresToDisplay);
		Assert.NotEmpty(Shown("UI/multiScoreTitle: The Forest STANDINGS"));
		Assert.NotEmpty(Shown("UI/multiScoreP1Name: Ann"));
	}

	[Fact]
	public void A_host_who_loses_the_network_is_told_and_a_key_takes_him_to_the_menu()
	{
		StartGame(Host);
		Network.Disconnect();
		Run("wait 1.5");
		Assert.NotEmpty(Shown("UI/infoText:  Disconnected from Server"));
		Run("key Return", "wait 0.2");
		Assert.Single(Shown("scene menew"));
	}

	[Fact]
	public void A_teammate_revives_the_dead_player_at_his_tombstone_instead_of_a_restart()
	{
		// With one heart the host dies quickly under bandit fire, and a teammate who has joined is
		// what leaves a tombstone instead of a restart.
		StartGame(p => { Host(p); p.custoHeart = 1; });
		Network.Join();
		Run("hold W 2");
		// The loop stops after 40 half-second waits, so a run where the player never dies cannot
		// wait for ever.
		for (int i = 0; i < 40 && !Self.dead; i++) Run("wait 0.5");
		Run("wait 6");
		Assert.True(Self.dead);
		Assert.Single(Game.tombStones);
		// The test sends the revive RPC itself, as the teammate's game would.
		Self.networkView.RPC("MakeClienttRespawn", RPCMode.All);
		Run("wait 0.5");
		Assert.False(Self.dead);
	}

	[Fact]
	public void The_custom_rules_take_effect_when_the_player_spawns()
	{
		// The assertions expect custoHeart 5 to give 10 hit points and custoGravity 2 to give a
		// gravity of (0, 2, 0).
		StartGame(p => { Host(p); p.custoHeart = 5; p.custoWeaponType = 2; p.custoWeaponQuality = 1; p.custoGravity = 2;
			p.custoNight = 1; p.custoBaseStats = 1; p.custoInertia = 0; p.custoRandomSpawn = 1; });
		Assert.Equal(Vector3.one * 2, Self.GetComponentsInChildren<Transform>().First(t => t.name == "Bip001 Head").localScale);
		Assert.Equal(10, Self.hitPoints);
		Assert.Single(Shown("GameManager/gunName: Standard Military Rifle"));
		Assert.Equal(2, Self.currentWeaponLayer);
		Assert.Equal(new Vector3(0, 2, 0), Physics.gravity);
		Assert.Same(Game.dLightMapNight, Game.lightScript.dLightMap);
		Assert.Equal(7f, Self.GetComponent<CharacterMotorC>().movement.maxForwardSpeed, 3);
		// After 25 shots the weapon is still expected to be at 100% condition.
		Run(Aim(new Vector3(0, 0, -10)), Times(25, "click left"));
		Assert.Equal(100, Game.currentPlayerWeapon.conditionPercentage);
	}

	[Theory]
	[InlineData(true, "10.0.0.7")]
	[InlineData(false, "109775240917158933")]
	public void Joining_finds_no_server_and_the_failure_leads_back_to_the_menu(bool byIp, string server)
	{
		// LoadGame is used because no game ever starts. directConnect picks between an IP address
		// and a server id given as a string.
		LoadGame(p => { p.coop = true; p.isServer = false; p.directConnect = byIp; p.serverIp = server; });
		Run("wait 2");
		Assert.NotEmpty(Shown("Could not connect to server"));
		Run("key Return", "wait 0.2");
		Assert.Single(Shown("scene menew"));
	}

	[Fact]
	public void In_free_roam_zones_open_as_the_player_walks_and_kills_raise_the_wanted_level()
	{
		// custoGameMode 1 is free roam, and 10 hearts keep the player alive through the fight.
		StartGame(p => { Host(p); p.custoGameMode = 1; p.custoHeart = 10; });
		Assert.True(Game.TerrainZones[0].activeSelf);
		Run("hold D 2", "wait 1");
		Assert.False(Game.TerrainZones[0].activeSelf);
		Assert.True(Game.TerrainZones[6].activeSelf);
		Run("hold A 2", "hold W 2");
		ShootEnemies(15);
		Assert.Contains(Shown("UI/wantedLevelUI/stars: "), l => l.EndsWith("★★"));
		// N has no checkpoint to complete; the server's word that a group is done reaches free roam's checkpoint
		Run("key N", "wait 0.1");
		Game.networkView.RPC("DisableCheckpoint", RPCMode.All, "checkpoint1");
		// The RPC must not throw, even though free roam has no regular checkpoint list.
		Assert.DoesNotContain(host.lines, l => l.Contains("Exception"));
		Assert.False(Game.freeRoamLevel.GetCurrentCheckpoint().transform.FindChild("checkpoint1").gameObject.activeSelf);
	}

	[Fact]
	public void A_finished_chapter_sets_its_steam_stat_and_achievement()
	{
		// This is a solo game with the default parameters.
		StartGame();
		Run(Checkpoints(4), new[] { "wait 1" });
		int unlocked;
		SteamUserStats.GetStat("chapter_unlocked_normal", out unlocked);
		Assert.True(Achieved("ACH_LEVEL_1"));
		Assert.Equal(2, unlocked);
	}
}
