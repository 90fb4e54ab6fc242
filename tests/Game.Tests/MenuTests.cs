/*
 * Loads scene "menew" through the host after seeding PlayerPrefs, then walks it with the arrow and
 * Return steps from Play. Each test checks what the menu leaves behind: the printed lines, the
 * GameParams object, PlayerPrefs, and engine settings such as Screen and QualitySettings.
 */
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

// The menu of scene "menew": the main page is Solo, Co-op, Options, Controls, High scores, Quit; the first
// Down selects the first entry of a page.
public class MenuTests : Play
{
	[Fact]
	public void The_menu_opens_on_its_first_page_with_its_music()
	{
		PlayerPrefs.SetFloat("musicvolume", 0.8f);
		host.Load("menew");
		Run("wait 0.5");
		Assert.Equal(6, Shown("Main/").Length);
		Assert.True(Params.audio.isPlaying);
		// The music plays at half the saved volume: 0.8 gives 0.4, and 0.6 gives 0.3 in the
		// options test.
		Assert.Equal(0.4f, Params.audio.volume, 3);
	}

	[Fact]
	public void A_new_solo_game_resets_the_saves_and_loads_the_chosen_chapter()
	{
		PlayerPrefs.SetInt("saveLevel", 3);
		PlayerPrefs.SetInt("cashbackup", 500);
		PlayerPrefs.SetInt("lastDiff", 1);
		PlayerPrefs.SetInt("chapter_unlocked_normal", 4);
		host.Load("menew");
		// With a save, Solo opens on Continue, and one Down moves to the chapter. Two Rights then
		// give chapter 3, within the 4 unlocked, and after two more Downs Enter starts the game.
		Run(Wait, Down(1), Enter, Down(1), Right(2), Down(2), Enter, new[] { "wait 4" });
		Assert.Single(Shown("Solo/Continue: CONTINUE"));
		Assert.Single(Shown("LoadingPage: LOADING..."));
		Assert.Single(Shown("scene game"));
		Assert.Equal(0, PlayerPrefs.GetInt("saveLevel"));
		Assert.Equal(0, PlayerPrefs.GetInt("cashbackup"));
		Assert.Equal(3, Params.chapterStart);
		Assert.Equal(0, Params.checkPointStart);
		Assert.Equal(0, Params.diff);
		Assert.False(Params.coop);
		Assert.True(Params.isServer);
	}

	[Fact]
	public void Continue_starts_at_the_saved_chapter_and_checkpoint()
	{
		PlayerPrefs.SetInt("saveLevel", 4);
		PlayerPrefs.SetInt("saveCheckpoint", 2);
		host.Load("menew");
		Run(Wait, Down(1), Enter, Enter, new[] { "wait 4" });
		Assert.Single(Shown("scene game"));
		Assert.Equal(4, Params.chapterStart);
		Assert.Equal(2, Params.checkPointStart);
	}

	[Fact]
	public void Continue_without_a_save_is_hidden_and_the_first_entry_is_the_chapter()
	{
		host.Load("menew");
		// The same steps without a save land the second Enter on the chapter entry, which loads
		// nothing.
		Run(Wait, Down(1), Enter, Enter, new[] { "wait 4" });
		Assert.Empty(Shown("Solo/Continue"));
		Assert.Empty(Shown("scene game"));
	}

	[Fact]
	public void Chapters_stop_at_the_unlocked_one_and_hard_needs_its_unlock()
	{
		PlayerPrefs.SetInt("lastDiff", 1);
		PlayerPrefs.SetInt("chapter_unlocked_normal", 3);
		host.Load("menew");
		Run(Wait, Down(1), Enter, Right(5));
		// Five Rights stop at chapter 3, the one chapter_unlocked_normal allows.
		Assert.EndsWith("CHAPTER 3", Shown("Solo/Chapter:").Last());
		Assert.Equal(3, Params.chapterStart);
		// Without hardUnlock, two Rights on the difficulty still end on NORMAL, and lastDiff keeps
		// its seeded 1.
		Run(Down(1), Right(2));
		Assert.EndsWith("NORMAL", Shown("Solo/Difficulty:").Last());
		Assert.Equal(0, Params.diff);
		Assert.Equal(1, PlayerPrefs.GetInt("lastDiff"));
	}

	[Fact]
	public void Hard_once_unlocked_has_its_own_unlocked_chapters()
	{
		PlayerPrefs.SetInt("lastDiff", 1);
		PlayerPrefs.SetInt("hardUnlock", 1);
		PlayerPrefs.SetInt("chapter_unlocked_hard", 2);
		host.Load("menew");
		// One Down reaches the difficulty and one Right switches it to hard. Up returns to the
		// chapter, and three Rights stop at chapter 2, the hard limit.
		Run(Wait, Down(1), Enter, Down(1), Right(1), Times(1, "key UpArrow"), Right(3));
		Assert.Equal(-1, Params.diff);
		Assert.Equal(2, PlayerPrefs.GetInt("lastDiff"));
		Assert.Equal(2, PlayerPrefs.GetInt("chapterUnlock"));
		Assert.EndsWith("CHAPTER 2", Shown("Solo/Chapter:").Last());
	}

	[Fact]
	public void A_hosted_game_takes_the_custom_rules_and_reset_restores_them()
	{
		host.Load("menew");
		Run(Wait, Down(2), Enter, Enter);
		Assert.True(Params.coop && Params.isServer && Params.openGame);
		Assert.Single(Shown("Host/Difficulty: EASY"));
		// Reset restores 3, 0, 0 and 1. From those values, three Rights take hearts to 6, one
		// Right takes game mode to 1, two Rights take gravity to 2, and one Left takes inertia to
		// 0.
		Run(Down(2), Right(3), Down(3), Right(1), Down(5), Right(2), Down(3), Times(1, "key LeftArrow"));
		Assert.Equal(new[] { 6, 1, 2, 0 }, new[] { Params.custoHeart, Params.custoGameMode, Params.custoGravity, Params.custoInertia });
		Assert.False(GameObject.Find("Host/Chapter"));
		Run(Down(1), Enter);
		Assert.Equal(new[] { 3, 0, 0, 1 }, new[] { Params.custoHeart, Params.custoGameMode, Params.custoGravity, Params.custoInertia });
		Assert.EndsWith("HEARTS 3", Shown("Host/Hearts:").Last());
	}

	[Fact]
	public void Joining_by_ip_keeps_the_typed_address_and_loads_the_game()
	{
		host.Load("menew");
		// The click at screen centre lets the typed address reach the IP field; after Return, one
		// Down and Enter join.
		Run(Wait, Down(2), Enter, Down(1), Enter, new[] { "wait 0.3", "mouse 100 100", "mouse 640 360", "click left", "type 10.0.0.7", "key Return" }, Down(1), Enter, new[] { "wait 4" });
		Assert.Single(Shown("Join/IP: 10.0.0.7"));
		Assert.Single(Shown("scene game"));
		Assert.Equal("10.0.0.7", Params.serverIp);
		Assert.True(Params.directConnect && Params.coop && !Params.isServer);
		Assert.Equal("10.0.0.7", PlayerPrefs.GetString("savedIp"));
	}

	[Fact]
	public void Choosing_a_friends_game_with_no_friend_in_a_lobby_does_nothing()
	{
		host.Load("menew");
		Run(Wait, Down(2), Enter, Down(1), Enter, Enter, Right(1), new[] { "wait 4" });
		Assert.DoesNotContain(host.lines, l => l.Contains("Exception"));
		Assert.Empty(Shown("scene game"));
	}

	[Fact]
	public void Options_are_saved_and_applied()
	{
		host.Load("menew");
		// One Left sets windowed, two Rights set quality level 2 and one Right sets vSync 1. After
		// Enter on the next entry, both PlayerPrefs and the engine hold these values.
		Run(Wait, Down(3), Enter, Down(1), Times(1, "key LeftArrow"), Down(1), Right(2), Down(1), Right(1), Down(1), Enter);
		Assert.Equal(1, PlayerPrefs.GetInt("windowed"));
		Assert.False(Screen.fullScreen);
		Assert.Equal(2, PlayerPrefs.GetInt("QualityIndex"));
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(1, QualitySettings.vSyncCount);
		Run(Down(1), Right(3), Down(1), Right(1), Down(1), Right(2));
		Assert.Equal(0.8f, AudioListener.volume, 3);
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("musicvolume"), 3);
		Assert.Equal(0.3f, Params.audio.volume, 3);
		Assert.Equal(7, PlayerPrefs.GetInt("padSensitivity"));
	}

	[Fact]
	public void Switching_to_french_reloads_the_menu_in_french()
	{
		host.Load("menew");
		// Down(8) reaches the language entry; after Right and Enter the menu scene loads a second
		// time, so "scene menew" is printed twice.
		Run(Wait, Down(3), Enter, Down(8), Right(1), Enter, Wait);
		Assert.Equal("fr", PlayerPrefs.GetString("lang"));
		Assert.Equal(2, Shown("scene menew").Length);
		Assert.Single(Shown("Main/Quit: QUITTER"));
		Assert.Equal("logo_fr", GameObject.Find("Decor/Logo").renderer.sharedMaterial.name);
	}

	[Fact]
	public void A_key_is_rebound_escape_keeps_the_old_one_and_reset_restores_them()
	{
		host.Load("menew");
		Run(Wait, Down(4), Enter, new[] { "key LeftArrow" }, Enter, new[] { "key T" });
		Assert.Equal(KeyCode.T, Key("k_up"));
		// Escape while waiting for a key leaves k_down on S, both in PlayerPrefs and on its label.
		Run(Down(1), Enter, new[] { "key Escape" });
		Assert.Equal(KeyCode.S, Key("k_down"));
		Assert.EndsWith("k_down: S", Shown("k_down:").Last());
		// Down(13) from k_down, the second of the 14 keys, reaches reset, which puts k_up back to
		// W.
		Run(Down(13), Enter);
		Assert.Equal(KeyCode.W, Key("k_up"));
		Assert.EndsWith("k_up: W", Shown("k_up:").Last());
		Assert.DoesNotContain(host.lines, l => l.Contains("Exception"));
	}

	[Fact]
	public void A_pad_button_is_rebound_and_reset_restores_the_bumpers()
	{
		host.Load("menew");
		// Down(15) passes the 14 keys and reset to reach gamepad. Enter opens that page, Enter
		// there starts binding Fire, and the pad press sets it.
		Run(Wait, Down(4), Enter, Down(15), Enter, Enter, new[] { "pad Action3" });
		Assert.StartsWith("Fire=Action3;", PlayerPrefs.GetString("Bindings"));
		Assert.Single(Shown("Pad/Fire: Action3"));
		// Bindings starts with Fire's pair; reset, four Downs from Fire, writes back RightBumper.
		Run(Down(4), Enter);
		Assert.StartsWith("Fire=RightBumper;", PlayerPrefs.GetString("Bindings"));
	}

	[Fact]
	public void The_boards_show_the_saved_best_scores()
	{
		PlayerPrefs.SetInt("scoremission2", 12345);
		host.Load("menew");
		Run(Wait, Down(5), Enter, Right(1));
		// A board with no saved score shows 0, and the saved 12345 is printed with a thousands
		// separator.
		Assert.Single(Shown("Scores/Best1: BEST 0"));
		Assert.Single(Shown("Scores/Best2: BEST 12,345"));
	}

	[Fact]
	public void Quit_ends_the_program()
	{
		host.Load("menew");
		Run(Wait, Down(6), Enter, new[] { "wait 1" });
		Assert.True(PlayerLoop.quit);
		Assert.Equal("quit", host.lines.Last().Trim().Split(' ').Last());
	}
}
