/*
 * Loads the loading scene under each saved language and checks that, by 2.9 seconds, one tip and
 * the animated word show, and that the game scene follows by 3.2.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LoadingTests : Play
{
	[Theory]
	[InlineData("en", "LOADING")]
	[InlineData("fr", "CHARGEMENT")]
	public void Loading_shows_a_tip_the_animated_word_then_loads_the_game(string lang, string word)
	{
		PlayerPrefs.SetString("lang", lang);
		host.Load("loading");
		Run("wait 2.9");
		Assert.Single(Shown("Tip: protip: "));
		Assert.Contains(Shown("LoadingText: "), l => l.EndsWith(": ..." + word + "..."));
		Assert.Empty(Shown("scene game"));
		Run("wait 0.3");
		Assert.Single(Shown("scene game"));
	}
}
