/*
 * Starts scene "game" through StartGame and drives its pause menu, help, screenshot keys and chat
 * with keys, pad presses and mouse clicks. Each test then checks the UI objects, PlayerPrefs and
 * the local player.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The screens of scene "game" over chapter 1: the pause menu (pages: pause = resume, options, controls, quit;
// options; controls = the 14 keys, reset, gamepad, back; pad), the help, the screenshots and the chat.
public class PauseTests : Play
{
	[Fact]
	public void Escape_opens_and_closes_the_pause_menu_whose_quit_leads_to_the_menu()
	{
		StartGame();
		// While the pause menu is open, player input is off.
		Run("key Escape", "wait 0.3");
		Assert.True(Game.uimgr.escapeMenu.activeSelf);
		Assert.True(Game.disablePlayerInput);
		Assert.Single(Shown("escapeMenu/Pause/Resume: RESUME"));
		Run("key Escape", "wait 0.3");
		Assert.False(Game.uimgr.escapeMenu.activeSelf);
		Assert.False(Game.disablePlayerInput);
		// Quit is four Downs into the pause page, and it loads the newer menu scene.
		Run(new[] { "key Escape" }, Down(4), Enter, new[] { "wait 0.5" });
		Assert.Single(Shown("scene menew"));
	}

	[Fact]
	public void The_sound_option_sets_the_volume()
	{
		StartGame();
		// Two Lefts on the sound entry give SOUND 8, which is saved and applied as 0.8.
		Run(new[] { "key Escape" }, Down(2), Enter, Down(5), new[] { "key LeftArrow", "key LeftArrow" });
		Assert.Single(Shown("Options/Sound: SOUND 8"));
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("sfxvolume"), 3);
		Assert.Equal(0.8f, AudioListener.volume, 3);
	}

	[Fact]
	public void A_key_bound_in_the_pause_menu_moves_the_player_once_it_is_closed()
	{
		StartGame();
		Run(new[] { "key Escape" }, Down(3), Enter, Enter, new[] { "key I" }, Down(16), Enter, Enter, new[] { "hold I 0.5" });
		Assert.Single(Shown("Controls/k_up: I"));
		Assert.False(Game.uimgr.escapeMenu.activeSelf);
		Assert.True(Self.transform.position.z > 2);
	}

	[Fact]
	public void A_pad_button_bound_in_the_pause_menu_fires_once_it_is_closed()
	{
		StartGame();
		Run(new[] { "key Escape" }, Down(3), Enter, Down(15), Enter, Enter, new[] { "pad Action3", "key Escape", "wait 0.3" });
		Assert.Single(Shown("Pad/Fire: Action3"));
		Assert.StartsWith("Fire=Action3", PlayerPrefs.GetString("Bindings"));
		// Ammo is read just before the pad press, so one shot must take exactly one round.
		int ammo = Self.weaponList[0].currentAmmo;
		Run("pad Action3", "wait 0.2");
		Assert.Equal(ammo - 1, Self.weaponList[0].currentAmmo);
	}

	[Fact]
	public void Shooting_the_help_sign_shows_the_help_and_escape_hides_it()
	{
		StartGame();
		// The cursor is placed on the help sign and a left click shoots it.
		Run("mouse 484 250", "wait 0.2", "click left", "wait 1");
		Assert.True(Game.uimgr.help.activeSelf);
		Assert.Single(Shown("UI/help/text: HELP"));
		Run("key Escape", "wait 0.3");
		Assert.False(Game.uimgr.help.activeSelf);
		Assert.False(Game.uimgr.escapeMenu.activeSelf);
		Assert.False(Game.disablePlayerInput);
	}

	[Fact]
	public void F12_and_mouse_button_4_write_screenshots_in_the_documents_folder()
	{
		// Screenshots go to the folder named by XDG_DOCUMENTS_DIR, so the test points it at a
		// fresh temp folder. The finally block restores the variable and deletes the folder.
		string docs = Path.Combine(Path.GetTempPath(), "docs-" + Guid.NewGuid());
		Directory.CreateDirectory(docs);
		string was = Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR");
		Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", docs);
		try
		{
			StartGame();
			Run("key F12", "click 3");
			// The two presses write two files numbered from 0.
			Assert.Equal(new[] { "Screenshot0.png", "Screenshot1.png" }, Directory.GetFiles(docs).Select(Path.GetFileName).OrderBy(f => f));
		}
		finally
		{
			Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", was);
			Directory.Delete(docs, true);
		}
	}

	[Fact]
	public void T_opens_a_chat_line_that_keeps_the_keys_from_the_player_and_Return_sends_it()
	{
		StartGame();
		Run("key T", "hold W 0.5", "type hello partner");
		Assert.True(Game.GetComponent<Chat>().OnInput);
		// With the chat line open, holding W leaves the player at z 0.
		Assert.Equal(0, Self.transform.position.z, 2);
		Run("key Return", "wait 0.2");
		Assert.Single(Shown("chatboxes/Line1: Player: hello partner"));
		Assert.False(Game.GetComponent<Chat>().OnInput);
	}
}
