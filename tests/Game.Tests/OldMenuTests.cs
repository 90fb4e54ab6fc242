/*
 * Loads the older scene "menu" and clicks its 3D buttons at fixed screen points, typing names and
 * an address or pressing remap keys between clicks. Each test then checks the printed lines,
 * GameParams, PlayerPrefs and engine settings, and the last one checks the camera flythrough.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The older menu (Menu.cs, scene "menu"): 3D buttons clicked with the mouse at their screen points (1280x720);
// home: Solo 640 460, Multi 640 400, Options 640 340. Key L: the flythrough (scene "trav").
public class OldMenuTests : Play
{
	/// <summary>
	/// Each click is a mouse move to the point followed by a left click.
	/// </summary>
	static string[] Click(int x, int y) { return new[] { "mouse " + x + " " + y, "click left" }; }
	static readonly string[] Solo = Click(640, 460), Multi = Click(640, 400), Options = Click(640, 340), Start = Click(840, 200);

	// A name typed, or the field emptied (a backspace): the saved name, "Player" at first.
	[Theory]
	[InlineData("Ann", "Ann")]
	[InlineData("\b", "Player")]
	public void Solo_start_loads_the_loading_scene_with_difficulty_and_name(string typed, string name)
	{
		host.Load("menu");
		Run(Wait, Solo, Click(640, 380), Click(640, 300), new[] { "type " + typed }, Start, new[] { "wait 0.2" });
		Assert.Single(Shown("scene loading"));
		// The solo start gives chapter 1, checkpoint 0 and diff -1, and the same -1 is saved as
		// lastDiff.
		Assert.Equal(new[] { 1, 0, -1 }, new[] { Params.chapterStart, Params.checkPointStart, Params.diff });
		Assert.True(Params.isServer && !Params.openGame);
		Assert.Equal(name, Params.playerName);
		Assert.Equal(name, PlayerPrefs.GetString("name"));
		Assert.Equal(-1, PlayerPrefs.GetInt("lastDiff"));
	}

	[Fact]
	public void Continue_starts_at_the_saved_chapter_and_checkpoint()
	{
		PlayerPrefs.SetInt("saveLevel", 2);
		PlayerPrefs.SetInt("saveCheckpoint", 3);
		host.Load("menu");
		// The button at 440, 200 on the Solo page is Continue, which takes saveLevel and
		// saveCheckpoint.
		Run(Wait, Solo, Click(440, 200), new[] { "wait 0.2" });
		Assert.Single(Shown("scene loading"));
		Assert.Equal(new[] { 2, 3 }, new[] { Params.chapterStart, Params.checkPointStart });
	}

	[Theory]
	[InlineData(1, 0)]
	[InlineData(2, 1)]
	public void The_second_chapter_starts_only_once_unlocked(int unlocked, int loads)
	{
		PlayerPrefs.SetInt("chapterUnlock", unlocked);
		host.Load("menu");
		// Chapter 2's label shows either way; with chapterUnlock at 1 the start loads nothing, and
		// at 2 it loads once.
		Run(Wait, Solo, Click(840, 600), Start, new[] { "wait 0.2" });
		Assert.Single(Shown("ChapterSelect/Chapter2: CHAPTER 2"));
		Assert.Equal(loads, Shown("scene loading").Length);
	}

	[Fact]
	public void Multi_names_the_player_and_joins_the_typed_IP()
	{
		host.Load("menu");
		// On the Multi page the name field at 640, 460 takes Bob and the field at 640, 320 takes
		// the address. The button at 640, 340 then joins.
		Run(Wait, Multi, Click(640, 460), new[] { "type Bob" }, Click(640, 320), new[] { "type 10.0.0.7" }, Click(640, 340), new[] { "wait 0.2" });
		Assert.Single(Shown("EnterIP/IP: 10.0.0.7"));
		Assert.Single(Shown("scene loading"));
		Assert.Equal("10.0.0.7", Params.serverIp);
		// Joining leaves the player a client with openGame false; hosting at 640, 380 sets both
		// flags.
		Assert.True(!Params.isServer && !Params.openGame);
		Assert.Equal("Bob", Params.playerName);
		Assert.Equal("Bob", PlayerPrefs.GetString("name"));
	}

	[Fact]
	public void Multi_host_opens_the_game_it_starts()
	{
		host.Load("menu");
		Run(Wait, Multi, Click(640, 380), Start, new[] { "wait 0.2" });
		Assert.Single(Shown("scene loading"));
		Assert.True(Params.isServer && Params.openGame);
	}

	[Fact]
	public void Options_and_controls_write_their_PlayerPrefs()
	{
		host.Load("menu");
		// controls: Up on Z; back to options: quality High, music 1/4, SFX 3/4, windowed, resolution 1600x900
		Run(Wait, Options, Click(640, 200), Click(440, 600), new[] { "key Z" }, Click(640, 120),
			Click(560, 348), Click(560, 276), Click(840, 348), Click(920, 468), Click(640, 140), Click(560, 468), Click(560, 420));
		Assert.Single(Shown("Controls/Up: Z"));
		Assert.Equal(KeyCode.Z, Key("k_up"));
		Assert.Equal(2, PlayerPrefs.GetInt("QualityIndex"));
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		// Quality level 2 also turns on the main camera's antialiasing effect.
		Assert.True(Camera.main.GetComponent<AntialiasingAsPostEffect>().enabled);
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("musicvolume"), 3);
		// The music plays at half the saved volume: 0.25 gives 0.125.
		Assert.Equal(0.125f, Params.audio.volume, 3);
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("sfxvolume"), 3);
		Assert.Equal(1, PlayerPrefs.GetInt("windowed"));
		Assert.Equal(1, PlayerPrefs.GetInt("ResIndex"));
		// ResIndex 1 gives 1600x900 in a window.
		Assert.Equal(new[] { 1600, 900 }, new[] { Screen.width, Screen.height });
		Assert.False(Screen.fullScreen);
	}

	[Fact]
	public void A_remap_cancelled_by_Escape_keeps_the_key_and_a_key_in_use_turns_its_label_red()
	{
		host.Load("menu");
		Run(Wait, Options, Click(640, 200), Click(440, 600), new[] { "key Escape" });
		Assert.Equal(KeyCode.W, Key("k_up"));
		// The Up label is printed twice, before and after the cancelled remap, both times with W.
		Assert.Equal(2, Shown("Controls/Up: W").Length);
		Run(Click(440, 600), new[] { "key S" });
		Assert.Equal(KeyCode.S, Key("k_up"));
		// S is already k_down's key, and the Down label turns red while both share it.
		Assert.Equal(Color.red, GameObject.Find("Controls/Down").GetComponent<TextMesh>().color);
	}

	[Fact]
	public void Key_L_flies_the_camera_along_its_paths_with_fades()
	{
		host.Load("menu");
		// Thirteen seconds cover two camera cuts and two of each fade step.
		Run(Wait, new[] { "key L", "wait 13" });
		Assert.Single(Shown("scene trav"));
		Assert.Single(Shown("camera cut to (20.0, 25.0, 20.0)"));
		Assert.Single(Shown("camera cut to (-20.0, 15.0, -20.0)"));
		Assert.Equal(2, Shown("screen fading to black").Length);
		Assert.Equal(2, Shown("screen black").Length);
		Assert.Equal(2, Shown("screen clear").Length);
	}
}
