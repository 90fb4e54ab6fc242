/*
 * Plays each boss fight through the Play harness and checks its outcome. Reach must come first: it
 * loads a continue at the chapter and checkpoint, waits out the intro and sets the fields that
 * Enemies, Adds, Ended and every hit on the boss read. Hit and KillAdds send damage through
 * CharController.DoDamage and then advance the game with Run, whose scripted waits, held keys,
 * clicks and mouse moves the tests also use directly. Checks read shared state on Game, shown
 * texts through Shown and Said, and achievements through Achieved.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The fourteen bosses of scene "game", each on its checkpoint of its chapter, reached as the menu's Continue does
// (GameParams chapterStart, checkPointStart), with 20 hearts to last. A test's shot at a boss or at an add is the
// game's damage path with the local player as the attacker (CharController.DoDamage, as a bullet does); the
// specials are played as a player plays them: kicks, shots, steps.
public class BossTests : Play
{
	CharController boss;
	/// <summary>
	/// Only enemies spawned by the boss's spawn manager count, and the list can hold entries that
	/// test false, which Adds drops.
	/// </summary>
	List<GameObject> Enemies { get { return boss.spawnManager.SpawnedEnemy; } }
	/// <summary>
	/// Kept for Ended, which indexes Game.levels with chapter - 1 (chapters count from 1) and
	/// expects checkpoint + 1.
	/// </summary>
	int chapter, checkpoint;

	// Continues at the boss's checkpoint: the boss comes in, its intro runs 3 s, then the fight starts.
	void Reach(int chapter, int checkpoint, int hearts = 20)
	{
		this.chapter = chapter;
		this.checkpoint = checkpoint;
		LoadGame(p => { p.chapterStart = chapter; p.checkPointStart = checkpoint; p.custoHeart = hearts; });
		// 3.2 s covers the 3 s intro with a margin, and the boss is read from
		// Game.currentBossScript only after it.
		Run("wait 3.2");
		boss = Game.currentBossScript.GetComponent<CharController>();
	}

	void Hit(CharController c, int damage, float wait = 0.1f)
	{
		// Hits at the target's own position, coming from the local player's position; the other
		// arguments are fixed, so hits differ only in damage.
		c.DoDamage(c.transform.position, damage, Self.transform.position, Network.player, false, false, false, 0, false, 1);
		// Invariant culture writes "wait 0.1" even under cultures with a decimal comma.
		Run("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// A fresh list on each call, without entries that test false, the boss, or objects lacking a
	/// CharController, so counts before and after a hit can be compared.
	/// </summary>
	List<CharController> Adds() { return Enemies.Where(e => e && e != boss.gameObject && e.GetComponent<CharController>()).Select(e => e.GetComponent<CharController>()).ToList(); }

	void KillAdds() { foreach (CharController a in Adds()) Hit(a, 100, 0); Run("wait 0.1"); }

	// The fight is over: the boss dead, its HP bar gone, its checkpoint done.
	void Ended()
	{
		Run("wait 0.5");
		Assert.True(boss.dead);
		Assert.False(Game.uimgr.bossUI.activeSelf);
		Assert.Equal(checkpoint + 1, Game.levels[chapter - 1].GetCurrentCheckpointIndex());
	}

	// The adds stand within their aggro distance of the player, so they join the fight.
	void AddsInReach() { Assert.All(Adds(), a => Assert.InRange(Vector3.Distance(a.transform.position, Self.transform.position), 0, a.GetComponent<AIControl>().movementSetup.AggroDistance)); }

	bool Said(string line) { return Shown("Speech(Clone): " + line).Length > 0; }

	[Theory]
	[InlineData(2, 1, "Executioner", "The rope... waits...", null)]
	[InlineData(3, 1, "Farmer", "My... farm...", null)]
	[InlineData(3, 2, "Sawsage", null, "ACH_BOSS_PIG")]
	[InlineData(4, 2, "Cavalry Captain", null, null)]
	[InlineData(7, 2, "French Henchman", "Sacre bleu...", null)]
	public void A_boss_comes_in_with_its_intro_and_hp_bar_and_dies_to_the_players_shots(int chapter, int checkpoint, string name, string deathLine, string achievement)
	{
		Reach(chapter, checkpoint);
		Assert.Single(Shown("UI/BossIntro/nameText: " + name));
		Assert.Single(Shown("UI/bossUI/bossName: " + name));
		// Three quarters of baseHP in three steps 0.5 s apart, then whatever is left: integer
		// division leaves the rest to the last hit, e.g. baseHP 22 gives 5, 5, 5, then 7.
		for (int i = 0; i < 3; i++) Hit(boss, boss.baseHP / 4, 0.5f);
		Hit(boss, boss.hitPoints, 0);
		Assert.True(Game.stingers[0].isPlaying);
		Ended();
		Assert.True(deathLine == null || Said(deathLine));
		Assert.True(achievement == null || Achieved(achievement));
	}

	/// <summary>
	/// Rows come in pairs, one hit point short of a threshold and one on it: the Executioner speaks
	/// after 11 lost but not 10, McNugget after 3 but not 2, the Farmer after 5 but not 4.
	/// </summary>
	[Theory]
	[InlineData(2, 1, 10, "A scratch! Come closer.", false)]
	[InlineData(2, 1, 11, "A scratch! Come closer.", true)]
	[InlineData(7, 1, 2, "Heavy rounds!", false)]
	[InlineData(7, 1, 3, "Heavy rounds!", true)]
	[InlineData(3, 1, 4, "Go, my pretty!", false)]
	[InlineData(3, 1, 5, "Go, my pretty!", true)]
	public void A_phase_starts_only_past_its_share_of_the_hit_points(int chapter, int checkpoint, int lost, string line, bool said)
	{
		Reach(chapter, checkpoint);
		Hit(boss, lost, 0.2f);
		Assert.Equal(said, Said(line));
	}

	[Fact]
	public void Eddy_each_kicked_detonator_blows_its_rock_and_costs_a_hit_point_the_56_miners_the_last()
	{
		Reach(6, 1);
		// Eight kicks in all, each after a walk right and followed by 1.1 s; they leave one hit
		// point, which goes only once the 56 miners are killed.
		Run("hold D 0.3", "click right", "wait 1.1");
		for (int i = 1; i < 8; i++) Run("hold D 0.5", "click right", "wait 1.1");
		Run("wait 4.5");
		Assert.Equal(1, boss.hitPoints);
		Assert.All(Game.CavernRocks, r => Assert.False(r.activeSelf));
		Assert.All(Game.CavernCables, c => Assert.True(c.activeSelf));
		Assert.Equal(56, Adds().Count);
		KillAdds();
		Ended();
		Assert.True(Achieved("ACH_BOSS_CAVE"));
	}

	[Fact]
	public void General_Blue_is_invincible_until_the_flag_is_cranked_down_ten_times_each_kick_brings_adds()
	{
		Reach(4, 1);
		Hit(boss, 5);
		Assert.Equal(20, boss.hitPoints);
		Run("click right", "wait 1.1");
		Assert.Equal(4, Adds().Count);
		AddsInReach();
		// The first crank lowers the flag from 2.8 by 0.44, compared to 3 decimal places; the loop
		// adds nine more, ten in all.
		Assert.Equal(2.8f - 0.44f, Game.GeneralBlueFlag.transform.localPosition.y, 3);
		KillAdds();
		for (int i = 1; i < 10; i++) { Run("click right", "wait 1.1"); KillAdds(); }
		Assert.False(Game.Manivelle.activeSelf);
		Assert.True(Said("The flag is down! Charge!"));
		// a teammate's click that comes after the tenth
		int adds = Adds().Count;
		// An extra crank sent to the server, as a teammate's would be; it must bring no adds and
		// no second speech.
		Game.networkView.RPC("RPCClickedOnGeneralBlueFlag", RPCMode.Server);
		Run("wait 0.1");
		Assert.Equal(adds, Adds().Count);
		Assert.Single(Shown("Speech(Clone): The flag is down! Charge!"));
		Hit(boss, 20);
		Ended();
	}

	[Fact]
	public void Skelethal_comes_back_to_life_until_the_players_shoot_his_four_portals_down()
	{
		Reach(8, 2);
		// After 10 damage he is not dead but stands at 10 hit points, with his bar still up.
		Hit(boss, 10);
		Assert.False(boss.dead);
		Assert.Equal(10, boss.hitPoints);
		Assert.True(Game.uimgr.bossUI.activeSelf);
		Run("wait 1.2");
		// Portals are shot left to right by x, each aimed one unit above its position through the
		// main camera, with at most 15 clicks 0.4 s apart, stopping at 0 hit points.
		foreach (Destructible portal in Object.FindObjectsOfType<Destructible>().OrderBy(d => d.transform.position.x).ToArray())
		{
			Vector3 s = Camera.main.WorldToScreenPoint(portal.transform.position + Vector3.up);
			Run("mouse " + (int)s.x + " " + (int)s.y);
			for (int i = 0; i < 15 && portal.hitPoints > 0; i++) Run("click left", "wait 0.4");
		}
		Assert.DoesNotContain(Object.FindObjectsOfType<Destructible>(), d => d.hitPoints > 0);
		Assert.Equal(0, boss.AIextraLife);
		Hit(boss, 10);
		Ended();
	}

	[Fact]
	public void The_Fire_Eaters_tiles_fall_under_the_players_steps_each_add_killed_costs_him_a_hit_point()
	{
		Reach(6, 2);
		Run("wait 2");
		Assert.All(Game.edgelavalDalles, d => Assert.True(d.felt));
		Run("hold W 0.7", "hold S 0.7", "wait 1");
		Assert.Contains(Game.lavalDalles, d => d.felt);
		Assert.False(Self.dead);
		// At most 12 waves; each add killed costs one hit point, floored at 0, e.g. 3 hit points
		// and 5 adds leave 0; the 3 s wait lets the next wave come.
		for (int i = 0; i < 12 && !boss.dead; i++) { int hp = boss.hitPoints, n = Adds().Count; KillAdds(); Assert.Equal(Mathf.Max(0, hp - n), boss.hitPoints); Run("wait 3"); }
		Run("wait 0.2");
		Assert.True(Game.lavaMagicFloor.activeSelf);
		Assert.All(Game.lavalDalles, d => Assert.True(d.felt));
		Ended();
	}

	[Fact]
	public void The_lava_under_a_fallen_tile_kills_the_player()
	{
		Reach(6, 2);
		// The same walk as the tile test, then a further 0.7 s forward onto the fallen tile.
		Run("wait 2", "hold W 0.7", "hold S 0.7", "wait 1", "hold W 0.7", "wait 0.3");
		Assert.True(Self.dead);
	}

	[Fact]
	public void The_Sheriffs_snipers_open_a_window_every_10_s_and_it_closes_once_the_sniper_is_dead()
	{
		Reach(5, 2);
		Run("wait 5");
		CharController sniper = Adds().Single();
		// The window playing its open animation gives the index into sheriffSpawnSnipe where the
		// one sniper stands.
		int window = Game.Volets.ToList().FindIndex(v => v.animation.IsPlaying("Windows_anim_open"));
		Assert.Equal(Game.sheriffSpawnSnipe[window].position, sniper.transform.position);
		Hit(sniper, 2);
		Run("wait 10");
		Assert.True(Game.Volets[window].animation.IsPlaying("Windows_anim_close"));
		AIControl next = Adds().Single().GetComponent<AIControl>();
		Hit(boss, 20, 0);
		Assert.False(next.enabled);
		Ended();
		Assert.True(Achieved("ACH_BOSS_SHERIF"));
	}

	[Fact]
	public void Every_coyote_killed_costs_the_pack_a_hit_point_and_the_pack_dies_with_its_leader()
	{
		Reach(5, 1);
		// 2.5 s brings two coyotes; killing both leaves the leader at 10, and the pack that comes
		// 5 s later dies with him.
		Run("wait 2.5");
		Assert.Equal(2, Adds().Count);
		KillAdds();
		Assert.Equal(10, boss.hitPoints);
		Run("wait 5");
		List<CharController> pack = Adds();
		Hit(boss, 10);
		Assert.All(pack, c => Assert.True(c.dead));
		Ended();
	}

	[Fact]
	public void The_Satanist_hides_in_his_circle_until_his_satanists_are_dead_then_wolves_come_as_he_bleeds()
	{
		Reach(2, 2);
		Assert.False(boss.GetComponent<AIControl>().enabled);
		// At first his AI is off and he is on layer 17; once his five satanists are dead and 10.5
		// s have passed, he is on layer 10.
		Assert.Equal(17, boss.gameObject.layer);
		Run("wait 10.5");
		Assert.Equal(5, Adds().Count);
		KillAdds();
		Run("wait 10.5");
		Assert.Equal(10, boss.gameObject.layer);
		Assert.True(Said("Here I am!"));
		Hit(boss, 3);
		Assert.Equal("NightWolf(Clone)", Adds().Single().name);
		Hit(boss, 13);
		Ended();
	}

	[Fact]
	public void McNugget_turns_to_heavy_rounds_and_kamikazes_then_charges_invincible_with_cannons_then_starts_over()
	{
		Reach(7, 1);
		Hit(boss, 3);
		Assert.Equal(2, boss.weaponList[0].currentAmmoType);
		Run("wait 0.2");
		Assert.True(Adds().Single().specialKamikazeAchievement);
		Hit(boss, 4);
		Assert.Equal(0, boss.currentWeaponLayer);
		Assert.Equal(4, Adds().Count(a => a.name == "Cannon(Clone)"));
		foreach (CharController cannon in Adds().Where(a => a.name == "Cannon(Clone)")) Hit(cannon, 100, 0);
		// With the cannons dead, 5 damage leaves 9 hit points; after 21 s the weapon layer and
		// ammo type are back to 1.
		Hit(boss, 5);
		Assert.Equal(9, boss.hitPoints);
		Run("wait 21");
		Assert.Equal(1, boss.currentWeaponLayer);
		Assert.Equal(1, boss.weaponList[0].currentAmmoType);
		Hit(boss, 9);
		Ended();
		Assert.True(Achieved("ACH_BOSS_STEEL"));
	}

	[Fact]
	public void Liberace_plays_dead_and_heals_while_his_bandits_fight_then_flees_and_dies()
	{
		Reach(8, 1);
		Hit(boss, 6);
		Assert.True(boss.GetComponent<AIControl>().pause);
		Assert.Equal(4, Adds().Count);
		Run("wait 2");
		Assert.True(boss.hitPoints > 24);
		KillAdds();
		Run("wait 1");
		Assert.False(boss.GetComponent<AIControl>().pause);
		// Rounds of 3 damage, up to 30, until he says he will be back; 100 damage then does not
		// kill him, and 12 s later the fight has ended.
		for (int i = 0; i < 30 && !Said("I'll be back!"); i++) { Hit(boss, 3); KillAdds(); Run("wait 1"); }
		Hit(boss, 100);
		Assert.False(boss.dead);
		Run("wait 12");
		Ended();
		Assert.True(Achieved("ACH_BOSS_H1"));
	}

	[Fact]
	public void A_lost_fight_starts_over_with_its_checkpoint_the_boss_tearing_his_down()
	{
		Reach(5, 2, 1);
		Run("wait 5");
		Assert.Contains(Game.Volets, v => v.animation.IsPlaying("Windows_anim_open"));
		// One heart and up to 40 half-second waits, 20 s, for the player to die; afterwards the
		// intro has shown twice and the old boss tests false.
		for (int i = 0; i < 40 && !Self.dead; i++) Run("wait 0.5");
		Run("wait 5");
		Assert.DoesNotContain(Game.Volets, v => v.animation.IsPlaying("Windows_anim_open"));
		Assert.Equal(2, Shown("UI/BossIntro/nameText: Corrupted Sheriff").Length);
		Assert.False(boss);
	}

	[Fact]
	public void The_Farmer_releases_a_caged_chicken_and_more_bandits_past_each_sixth_of_his_hit_points()
	{
		Reach(3, 1);
		Assert.Equal(4, Adds().Count(a => a.name == "Bandit(Clone)"));
		AddsInReach();
		CharController chicken = Adds().First(a => a.name == "StuffedChicken(Clone)");
		Hit(chicken, 100);
		Assert.False(chicken.dead);
		// 5 damage opens the first cage, arms the chicken and brings the bandits from four to
		// eight; only then does 1 damage kill the chicken.
		Hit(boss, 5);
		Assert.True(Game.farmvillianCages[0].animation.isPlaying);
		Assert.True(chicken.GetComponent<AIControl>().stuffedExplosive.activeSelf);
		Assert.Equal(8, Adds().Count(a => a.name == "Bandit(Clone)"));
		Hit(chicken, 1);
		Assert.True(chicken.dead);
	}

	[Fact]
	public void The_French_Henchman_kills_the_damsel_as_he_comes_in_then_moves_north_with_bandits_as_he_bleeds()
	{
		Reach(7, 2);
		Assert.Contains(Object.FindObjectsOfType<CharController>(), c => c.name == "Damsel(Clone)" && c.dead);
		Assert.Empty(Adds());
		Hit(boss, 4);
		Assert.InRange(Adds().Count, 4, 5);
		Assert.Equal(boss.GetComponent<FrenchHenchmanBossScript>().northSpot, boss.GetComponent<NavMeshAgent>().destination);
	}

	[Fact]
	public void Sawsages_pigs_stand_until_he_is_hit_then_all_charge()
	{
		Reach(3, 2);
		Assert.Equal(6, Adds().Count);
		Assert.All(Adds(), p => Assert.Equal(0, p.GetComponent<AIControl>().movementSetup.AggroDistance));
		Hit(boss, 1);
		Assert.All(Adds(), p => Assert.Equal(50, p.GetComponent<AIControl>().movementSetup.AggroDistance));
	}

	[Fact]
	public void The_Cavalry_Captain_surrendering_stops_attacking_and_is_immune_to_melee_until_shot()
	{
		Reach(4, 2);
		boss.networkView.RPC("BroadCastSurrender", RPCMode.All, true);
		Run("wait 0.1");
		Assert.False(boss.GetComponent<AIControl>().aggro);
		// This call, with one more argument, true, leaves him at 20 hit points; the plain Hit
		// after it turns his aggro back on.
		boss.DoDamage(boss.transform.position, 1, Self.transform.position, Network.player, false, false, false, 0, false, 1, true);
		Assert.Equal(20, boss.hitPoints);
		Hit(boss, 1, 0);
		Assert.True(boss.GetComponent<AIControl>().aggro);
	}
}
