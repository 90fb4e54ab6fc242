/*
 * Starts scene "game" with a chosen cash backup, walks to one of three shops and opens it with a
 * right click, then buys with arrow keys or mouse clicks. The checks read the cash each shop
 * keeps, the player's skills and weapons, the shop UI, and the PlayerPrefs that a later start
 * restores.
 */
using UnityEngine;
using Xunit;

// The shops of scene "game", near chapter 1's start: the gunsmith on the right (melee it: Shop's rows are 0 exit,
// 1 buy, 2 repair, 3 first aid, 4 stamina, 5 run speed; the first Down selects run speed), the item shop on the
// left (mouse; its cursor stands 31 pixels above the mouse), the upgrade shop behind (pages: shop, character,
// revolver, rifle, shotgun; the first Down selects the first entry).
public class ShopTests : Play
{
	PlayerSkills Skills { get { return Game.selfPlayer.GetComponent<PlayerSkills>(); } }
	ItemManager Items { get { return Game.GetComponent<ItemManager>(); } }

	/// <summary>
	/// cashbackup seeds Game.cash, the gunsmith's cash; the item and upgrade shops start at 1000
	/// even with it at 0.
	/// </summary>
	void Start(int cash = 0)
	{
		PlayerPrefs.SetInt("cashbackup", cash);
		StartGame();
		Run("mouse 640 360");
	}

	/// <summary>
	/// The walk key is held to reach the shop, and the right click opens it.
	/// </summary>
	void Open(string walk) { Run(walk, "click right", "wait 0.5"); }

	static string[] Keys(params string[] keys) { return System.Array.ConvertAll(keys, k => "key " + k); }

	[Fact]
	public void The_gunsmith_sells_skills_a_weapon_and_a_repair_that_are_saved_for_the_next_start()
	{
		Start(1000);
		Open("hold D 1");
		Assert.Single(Shown("Gunsmith/catalog: WEAPON CATALOG (1/"));
		Run(Keys("DownArrow", "Return", "DownArrow", "Return", "DownArrow", "Return", "DownArrow", "RightArrow", "Return", "UpArrow", "Return", "Escape"));
		PlayerWeapon bought = Game.currentPlayerWeapon;
		// Three skills at level 1 cost 50 each, so cash is 1000 - 150 - the weapon's price - 30
		// for the repair.
		Assert.Equal(1000 - 150 - bought.price - 30, Game.cash);
		Assert.Equal(100, bought.conditionPercentage);
		Assert.False(Game.uimgr.shopUI.activeSelf);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { PlayerPrefs.GetInt("savechar01"), PlayerPrefs.GetInt("savechar02"), PlayerPrefs.GetInt("savechar03") });
		Assert.Equal(bought.name, PlayerPrefs.GetString("saveWeaponName"));
		Assert.Equal(6.2f, Skills.playerMoveSpeed, 3);

		// Loading the game again restores the weapon name and the skills from PlayerPrefs.
		host.Load("game");
		Run("wait 4", "key Space", "wait 1");
		Assert.Equal(bought.name, Game.currentPlayerWeapon.name);
		Assert.Equal(6.2f, Skills.playerMoveSpeed, 3);
		Assert.Equal(1.9f, Skills.playerRollSpeed, 3);
	}

	// A held movement key moves one row; on BUY, a second Return does not buy the sold weapon again.
	[Fact]
	public void The_gunsmiths_keys_move_one_row_a_press_and_a_sold_weapon_is_bought_once()
	{
		Start(10000);
		Open("hold D 1");
		// Holding S for 0.3 seconds moves one row, so Return buys stamina and not run speed.
		Run("key DownArrow", "hold S 0.3", "key Return");
		Assert.Equal(new[] { 0, 1 }, new[] { Game.runspeed, Game.stamina });
		Run(Keys("DownArrow", "DownArrow", "Return", "Return"));
		// Cash falls by 50 for stamina level 1 and by the weapon's price once.
		Assert.Equal(10000 - 50 - Game.currentPlayerWeapon.price, Game.cash);
	}

	[Fact]
	public void A_gunsmith_skill_costs_50_more_a_level_stops_at_10_and_needs_the_cash()
	{
		PlayerPrefs.SetInt("savechar01", 9);
		Start(600);
		Open("hold D 1");
		// Run speed goes from 9 to 10 for 50 × 10 = 500, and the second Return at 10 buys nothing.
		// Stamina level 1 costs 50, which leaves 50, too little for level 2 at 100.
		Run(Keys("DownArrow", "Return", "Return", "DownArrow", "Return", "Return"));
		Assert.Equal(new[] { 10, 1 }, new[] { Game.runspeed, Game.stamina });
		Assert.Equal(600 - 500 - 50, Game.cash);
		Assert.Single(Shown("Gunsmith/RunSpeed/level: 10/10"));
	}

	[Fact]
	public void The_item_shop_sells_the_rifle_its_ammo_and_a_chest_plate_with_its_own_cash()
	{
		Start();
		Open("hold A 1");
		Run("mouse 390 609", "click left", "mouse 758 453", "click left", "mouse 758 329", "click left",
			"mouse 640 609", "click left", "mouse 603 453", "click left", "mouse 1139 609", "click left", "wait 1");
		// The item shop spends its own 1000: 200, 60 and 100 leave 640.
		Assert.Equal(1000 - 200 - 60 - 100, Items.cash);
		// The rifle becomes weapon layer 2 and its carried ammo fills to 100 of type 1.
		Assert.Equal(2, Self.currentWeaponLayer);
		Assert.Equal(1, Self.weaponList[1].currentAmmoType);
		Assert.Equal(100, Self.weaponList[1].carryAmmo);
		Assert.True(Self.hasShield);
		Assert.Single(Shown("ItemShop/RifleAmmo2/quantity: 100/100"));
		Assert.False(Game.uimgr.shopUI.activeSelf);
		Assert.False(Items.inShop);
	}

	[Fact]
	public void Item_shop_boosts_stop_at_their_stock_and_need_the_cash()
	{
		Start();
		Open("hold A 1");
		Run("mouse 640 609", "click left", "mouse 914 453", "click left", "click left", "click left", "mouse 291 453", "click left");
		// The third click on the same boost adds none, and with no cash left the last click leaves
		// lucky false.
		Assert.Equal(2, Self.nFXPotion);
		Assert.Equal(0, Items.cash);
		Assert.False(Self.lucky);
	}

	[Fact]
	public void The_upgrade_shop_sells_levels_and_the_rifle_and_saves_them()
	{
		Start();
		Open("hold S 1");
		Run(Keys("DownArrow", "Return", "Return", "Return", "DownArrow", "DownArrow", "DownArrow", "Return", "DownArrow", "DownArrow", "Return"));
		// Run speed levels cost 50 a level, so 50 then 100, and 200 goes to the rifle, leaving
		// 650.
		Assert.Equal(1000 - 50 - 100 - 200, Game.shop.cash);
		Assert.Equal(6.2f, Skills.playerMoveSpeed, 3);
		Assert.Equal(new[] { 2, 1 }, new[] { PlayerPrefs.GetInt("stat_1"), PlayerPrefs.GetInt("stat_8") });
		Assert.Single(Shown("UpgradeShop/Character/RUNSPEED/progress: 2/10"));
		Assert.NotEmpty(Shown("UpgradeShop/Rifle/DAMAGE: DAMAGE 1"));
		Run(Keys("DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Return", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Return"));
		Assert.False(Game.uimgr.shopUI.activeSelf);
	}

	[Fact]
	public void An_upgrade_stops_at_its_levels_and_needs_the_cash()
	{
		Start();
		Open("hold S 1");
		Run(Keys("DownArrow", "DownArrow", "Return", "DownArrow", "DownArrow", "DownArrow", "Return", "Return",
			"UpArrow", "UpArrow", "UpArrow", "Return", "Return", "Return", "Return", "Return"));
		Assert.Equal(new[] { 1, 4 }, new[] { PlayerPrefs.GetInt("stat_7"), PlayerPrefs.GetInt("stat_4") });
		// A Return past the top level or beyond the cash buys nothing, and the cash ends at 0.
		Assert.Equal(0, Game.shop.cash);
	}

	[Fact]
	public void Clicking_an_arrow_of_an_upgrade_shows_its_next_level_and_does_not_buy_it()
	{
		Start();
		Open("hold S 1");
		// The cursor crosses to the arrow at 952, 609 and clicks it: RUN SPEED 2 shows, yet cash
		// and stat_1 stay unchanged.
		Run("key DownArrow", "key Return", "mouse 640 609", "mouse 952 609", "click left");
		Assert.Single(Shown("Character/RUNSPEED: RUN SPEED 2"));
		Assert.Equal(1000, Game.shop.cash);
		Assert.Equal(0, PlayerPrefs.GetInt("stat_1"));
	}

	[Fact]
	public void Saved_upgrades_are_restored_at_the_start_and_the_next_level_costs_its_price()
	{
		PlayerPrefs.SetInt("stat_1", 3);
		PlayerPrefs.SetInt("stat_8", 1);
		Start();
		Assert.Equal(6.3f, Skills.playerMoveSpeed, 3);
		// With stat_8 saved, the third element of the first page is no longer a shop item.
		Assert.False(Game.shop.menuPages[0].menuElements[2].isShopItem);
		Open("hold S 1");
		Run(Keys("DownArrow", "Return", "Return"));
		Assert.Single(Shown("Character/RUNSPEED/progress: 4/10"));
		// Level 4 costs 50 × 4 = 200, so 800 remain.
		Assert.Equal(1000 - 200, Game.shop.cash);
	}
}
