/*
 * Runs an in-game shop. It builds a catalogue of weapons, per-weapon ammo packs, per-weapon
 * upgrades and boosts as ShopItem lists, shows them on parallel ShopMenuButton arrays, and applies
 * purchases to the local player's CharController and PlayerControl. Awake fills the lists once.
 * SetMenu copies item state and the player's current ammo into the buttons, and must run before
 * any purchase because Buy reaches some items through the buttons' shopItem references. While
 * inShop is set, Update calls MenuClick every frame. MenuClick raycasts through the UI camera,
 * switches tabs and weapon panels, and sends buy clicks to Buy, which spends cash, changes the
 * player and calls SetMenu again.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
	/// <summary>
	/// Highlight that the clickonWep methods place over the selected weapon button. It is hidden
	/// when the items tab opens, and when the weapons tab opens before any weapon has been picked.
	/// </summary>
	public GameObject marker;

	/// <summary>
	/// Hidden whenever either top tab is clicked.
	/// </summary>
	public GameObject pickcat;

	/// <summary>
	/// Prompt shown on the weapons tab until a weapon button has been clicked (see
	/// clickedOnWeapon). It is hidden on any ShopMenuButton click.
	/// </summary>
	public GameObject pickwep;

	/// <summary>
	/// Set to true in Awake; nothing else in this class reads it.
	/// </summary>
	public bool init;

	/// <summary>
	/// Money available for purchases. Buy refuses any item whose price exceeds it and subtracts the
	/// price otherwise, and SetMenu shows it in shopCash followed by a $.
	/// </summary>
	public int cash;

	/// <summary>
	/// Copy of cash taken right after each successful purchase in Buy.
	/// </summary>
	public int cashBackup;

	/// <summary>
	/// Camera whose ScreenPointToRay MenuClick uses to hit the shop's colliders.
	/// </summary>
	public Camera UICam;

	/// <summary>
	/// While true, Update forwards input to MenuClick every frame; this class never sets it.
	/// </summary>
	public bool inShop;

	public TextMesh shopCash;

	/// <summary>
	/// Clicking this transform closes the shop through GameManager's uimgr.
	/// </summary>
	public Transform quitButton;

	/// <summary>
	/// Tab underline objects. On a tab click each one is activated and moved so its x matches that
	/// tab's tile.
	/// </summary>
	public GameObject[] shopSelectors;

	/// <summary>
	/// Weapon button images, indexed in parallel with weaponShopItems and weaponsButtons.
	/// </summary>
	public GameObject[] weaponImages;

	/// <summary>
	/// SetMenu pairs W1ammoImages with the revolver ammo list, W2ammoImages with the rifle list and
	/// W3ammoImages with the shotgun list, using the same index as the item.
	/// </summary>
	public GameObject[] W1ammoImages;

	public GameObject[] W2ammoImages;

	public GameObject[] W3ammoImages;

	public GameObject[] W1upImages;

	public GameObject[] W2upImages;

	public GameObject[] W3upImages;

	/// <summary>
	/// Boost button images, indexed in parallel with boostShopItems and itemsButtons.
	/// </summary>
	public GameObject[] itemsImages;

	/// <summary>
	/// Weapons in the order revolver, rifle, shotgun. Each item's max is the ammo cap SetMenu shows
	/// for that weapon. Ammo Belt purchases raise it by 100 and copy it into that weapon's ammo
	/// packs, whose max Buy uses as the clamp.
	/// </summary>
	public System.Collections.Generic.List<ShopItem> weaponShopItems;

	/// <summary>
	/// Index 0 is the unlimited standard ammo and indexes 1 and 2 are packs. The index is the value
	/// stored in gun1Ammo and the position Buy and SetMenu branch on.
	/// </summary>
	private System.Collections.Generic.List<ShopItem> revolverAmmoShopItems;

	/// <summary>
	/// Order matters because Buy applies effects by position: 0 and 1 are the cylinders, 2 is the
	/// speed loader, 3 to 5 are the ammo belts.
	/// </summary>
	private System.Collections.Generic.List<ShopItem> revolverUpgradeShopItems;

	/// <summary>
	/// Three packs that all require the rifle; the index is the value stored in gun2Ammo.
	/// </summary>
	private System.Collections.Generic.List<ShopItem> rifleAmmoShopItems;

	/// <summary>
	/// By position: 0 is the scope, 1 is reload speed, 2 is melee, 3 to 5 are the ammo belts. Buy
	/// relies on these positions.
	/// </summary>
	private System.Collections.Generic.List<ShopItem> rifleUpgradeShopItems;

	/// <summary>
	/// Three packs that all require the shotgun; the index is the value stored in gun3Ammo.
	/// </summary>
	private System.Collections.Generic.List<ShopItem> shotgunAmmoShopItems;

	/// <summary>
	/// By position: 0 and 1 are magazine length, 2 is reload speed, 3 to 5 are the ammo belts.
	/// </summary>
	private System.Collections.Generic.List<ShopItem> shotgunUpgradeShopItems;

	/// <summary>
	/// By position: 0 is luck, 1 is the shield, 2 is the stackable potion, 3 is roll recovery. Buy
	/// matches on these positions.
	/// </summary>
	public System.Collections.Generic.List<ShopItem> boostShopItems;

	/// <summary>
	/// Two tabs: index 0 opens the weapons page and index 1 opens the items page. MenuClick
	/// compares the hit transform with each.
	/// </summary>
	public ShopMenuButton[] topButton;

	/// <summary>
	/// Parallel to weaponShopItems. MenuClick recognises a weapon click by comparing the hit button
	/// with entries 0 to 2.
	/// </summary>
	public ShopMenuButton[] weaponsButtons;

	/// <summary>
	/// Each button array is indexed like its item list and must be at least as long, because
	/// SetMenu writes button i from item i. Buy also reads shopItem back from these buttons.
	/// </summary>
	public ShopMenuButton[] revolverAmmoButtons;

	public ShopMenuButton[] rifleAmmoButtons;

	public ShopMenuButton[] shotgunAmmoButtons;

	public ShopMenuButton[] revolverUpButtons;

	public ShopMenuButton[] rifleUpButtons;

	public ShopMenuButton[] shotgunUpButtons;

	public ShopMenuButton[] itemsButtons;

	/// <summary>
	/// Index into revolverAmmoShopItems of the revolver's current ammo. Buy sets it and
	/// getCurrentAmmoNameForGun reads it; gun2Ammo and gun3Ammo do the same for the rifle and
	/// shotgun lists.
	/// </summary>
	public int gun1Ammo;

	public int gun2Ammo;

	public int gun3Ammo;

	/// <summary>
	/// Set once any weapon button is handled. From then on, opening the weapons tab shows marker
	/// instead of the pickwep prompt. Nothing in this class clears it.
	/// </summary>
	private bool clickedOnWeapon;

	/// <summary>
	/// Takes the 1-based gun number and returns the name of the ammo item at that gun's stored
	/// index. For example, g = 2 with gun2Ammo = 1 gives "Explosive round". Any other g returns
	/// null.
	/// </summary>
	public string getCurrentAmmoNameForGun(int g)
	{
		switch (g)
		{
			case 1:
				return revolverAmmoShopItems[gun1Ammo].name;
			case 2:
				return rifleAmmoShopItems[gun2Ammo].name;
			case 3:
				return shotgunAmmoShopItems[gun3Ammo].name;
			default:
				return null;
		}
	}

	/// <summary>
	/// Refreshes every shop button from the item lists and the player's state, and Buy calls it
	/// after each purchase. It first syncs ammo quantities from CharController and then fills each
	/// button group, so quantity text reflects the ammo the player carries.
	/// </summary>
	public void SetMenu()
	{
		shopCash.text = cash + "$";
		// weaponList entries 0, 1 and 2 are the revolver, rifle and shotgun. currentAmmoType is
		// the index of the loaded ammo item in that weapon's list.
		CharController charController = GetComponent<GameManager>().selfPlayer.GetComponent<CharController>();
		// Only the active ammo type's item keeps a quantity, equal to carryAmmo. The other items
		// drop to zero and lose bought, so they show as buyable again. For the revolver, type 0 is
		// the unlimited standard ammo, so both packs are cleared.
		if (charController.weaponList[0].currentAmmoType == 0)
		{
			revolverAmmoShopItems[1].bought = false;
			revolverAmmoShopItems[2].bought = false;
			revolverAmmoShopItems[1].quantity = 0;
			revolverAmmoShopItems[2].quantity = 0;
		}
		else if (charController.weaponList[0].currentAmmoType == 1)
		{
			revolverAmmoShopItems[1].quantity = charController.weaponList[0].carryAmmo;
			revolverAmmoShopItems[2].quantity = 0;
			revolverAmmoShopItems[2].bought = false;
		}
		else if (charController.weaponList[0].currentAmmoType == 2)
		{
			revolverAmmoShopItems[2].quantity = charController.weaponList[0].carryAmmo;
			revolverAmmoShopItems[1].quantity = 0;
			revolverAmmoShopItems[1].bought = false;
		}
		// Same sync for the rifle. Here all three items are packs, so item 0 also takes carryAmmo;
		// for example, type 1 with carryAmmo 40 gives quantities 0, 40, 0.
		if (charController.weaponList[1].currentAmmoType == 0)
		{
			rifleAmmoShopItems[0].quantity = charController.weaponList[1].carryAmmo;
			rifleAmmoShopItems[1].quantity = 0;
			rifleAmmoShopItems[2].quantity = 0;
			rifleAmmoShopItems[1].bought = false;
			rifleAmmoShopItems[2].bought = false;
		}
		else if (charController.weaponList[1].currentAmmoType == 1)
		{
			rifleAmmoShopItems[1].quantity = charController.weaponList[1].carryAmmo;
			rifleAmmoShopItems[2].quantity = 0;
			rifleAmmoShopItems[0].quantity = 0;
			rifleAmmoShopItems[0].bought = false;
			rifleAmmoShopItems[2].bought = false;
		}
		else if (charController.weaponList[1].currentAmmoType == 2)
		{
			rifleAmmoShopItems[2].quantity = charController.weaponList[1].carryAmmo;
			rifleAmmoShopItems[1].quantity = 0;
			rifleAmmoShopItems[0].quantity = 0;
			rifleAmmoShopItems[1].bought = false;
			rifleAmmoShopItems[0].bought = false;
		}
		// Same sync for the shotgun, whose three items are all packs.
		if (charController.weaponList[2].currentAmmoType == 0)
		{
			shotgunAmmoShopItems[0].quantity = charController.weaponList[2].carryAmmo;
			shotgunAmmoShopItems[1].quantity = 0;
			shotgunAmmoShopItems[2].quantity = 0;
			shotgunAmmoShopItems[1].bought = false;
			shotgunAmmoShopItems[2].bought = false;
		}
		else if (charController.weaponList[2].currentAmmoType == 1)
		{
			shotgunAmmoShopItems[1].quantity = charController.weaponList[2].carryAmmo;
			shotgunAmmoShopItems[2].quantity = 0;
			shotgunAmmoShopItems[0].quantity = 0;
			shotgunAmmoShopItems[0].bought = false;
			shotgunAmmoShopItems[2].bought = false;
		}
		else if (charController.weaponList[2].currentAmmoType == 2)
		{
			shotgunAmmoShopItems[2].quantity = charController.weaponList[2].carryAmmo;
			shotgunAmmoShopItems[1].quantity = 0;
			shotgunAmmoShopItems[0].quantity = 0;
			shotgunAmmoShopItems[1].bought = false;
			shotgunAmmoShopItems[0].bought = false;
		}
		// Weapons have no lock step: owned ones are marked bought, and the rest show their price
		// and are buyable.
		for (int i = 0; i < weaponShopItems.Count; i++)
		{
			weaponsButtons[i].shopItem = weaponShopItems[i];
			weaponsButtons[i].tile.text = weaponShopItems[i].name;
			weaponsButtons[i].description.text = weaponShopItems[i].description;
			weaponsButtons[i].setImage(weaponImages[i]);
			if (weaponShopItems[i].bought)
			{
				weaponsButtons[i].SetBought();
			}
			else
			{
				weaponsButtons[i].price.text = weaponShopItems[i].price + "$";
				weaponsButtons[i].SetBuyAble();
			}
		}
		// Revolver ammo. Index 0 always takes the first branch below and shows ∞ with no price;
		// the packs show their quantity against the revolver cap.
		for (int j = 0; j < revolverAmmoShopItems.Count; j++)
		{
			revolverAmmoButtons[j].shopItem = revolverAmmoShopItems[j];
			revolverAmmoButtons[j].tile.text = revolverAmmoShopItems[j].name;
			revolverAmmoButtons[j].description.text = revolverAmmoShopItems[j].description;
			revolverAmmoButtons[j].setImage(W1ammoImages[j]);
			// An item whose prereq is not yet bought is locked. The else clears the flag so a
			// button locked on an earlier refresh unlocks once its prerequisite is bought. The
			// visibility test below reads button.unavailable, so this step must come first.
			if (revolverAmmoShopItems[j].prereq != null && !revolverAmmoShopItems[j].prereq.bought)
			{
				revolverAmmoButtons[j].SetUnavailable();
			}
			else
			{
				revolverAmmoButtons[j].unavailable = false;
			}
			if (revolverAmmoShopItems[j].bought)
			{
				revolverAmmoButtons[j].SetBought();
			}
			// Price and buy state are shown for the standard ammo, for anything unlocked and not
			// yet bought, and for bought items with a packSize, which can be bought again. A
			// one-time item that is already bought keeps the state SetBought gave it.
			if (j == 0 || (revolverAmmoButtons[j].unavailable == false && revolverAmmoShopItems[j].bought == false) || (revolverAmmoShopItems[j].bought == true && revolverAmmoShopItems[j].packSize > 0))
			{
				if (j > 0)
				{
					if (revolverAmmoShopItems[j].packSize > 0)
					{
						// Quantity is the carried ammo over the revolver's cap, held in
						// weaponShopItems[0].max.
						revolverAmmoButtons[j].quantity.text = revolverAmmoShopItems[j].quantity + "/" + weaponShopItems[0].max;
					}
					revolverAmmoButtons[j].price.text = revolverAmmoShopItems[j].price + "$";
					revolverAmmoButtons[j].SetBuyAble();
				}
				else
				{
					revolverAmmoButtons[j].quantity.text = "∞";
					revolverAmmoButtons[j].price.text = string.Empty;
				}
			}
		}
		// Upgrade groups follow the same lock, bought and buyable rules as ammo, but set no image.
		for (int k = 0; k < revolverUpgradeShopItems.Count; k++)
		{
			revolverUpButtons[k].shopItem = revolverUpgradeShopItems[k];
			revolverUpButtons[k].tile.text = revolverUpgradeShopItems[k].name;
			revolverUpButtons[k].description.text = revolverUpgradeShopItems[k].description;
			if (revolverUpgradeShopItems[k].prereq != null && !revolverUpgradeShopItems[k].prereq.bought)
			{
				revolverUpButtons[k].SetUnavailable();
			}
			else
			{
				revolverUpButtons[k].unavailable = false;
			}
			if (revolverUpgradeShopItems[k].bought)
			{
				revolverUpButtons[k].SetBought();
			}
			if ((revolverUpButtons[k].unavailable == false && revolverUpgradeShopItems[k].bought == false) || (revolverUpgradeShopItems[k].bought == true && revolverUpgradeShopItems[k].packSize > 0))
			{
				if (revolverUpgradeShopItems[k].packSize > 0)
				{
					// For an upgrade that has a packSize, the text joins the item quantity with
					// the weapon's loaded currentAmmo, over the weapon cap.
					revolverUpButtons[k].quantity.text = revolverUpgradeShopItems[k].quantity + charController.weaponList[0].currentAmmo + "/" + weaponShopItems[0].max;
				}
				revolverUpButtons[k].price.text = revolverUpgradeShopItems[k].price + "$";
				revolverUpButtons[k].SetBuyAble();
			}
		}
		// Same rules as revolver ammo, without a special first entry. All three packs need the
		// rifle, and the cap comes from weaponShopItems[1].max.
		for (int l = 0; l < rifleAmmoShopItems.Count; l++)
		{
			rifleAmmoButtons[l].shopItem = rifleAmmoShopItems[l];
			rifleAmmoButtons[l].tile.text = rifleAmmoShopItems[l].name;
			rifleAmmoButtons[l].description.text = rifleAmmoShopItems[l].description;
			rifleAmmoButtons[l].setImage(W2ammoImages[l]);
			if (rifleAmmoShopItems[l].prereq != null && !rifleAmmoShopItems[l].prereq.bought)
			{
				rifleAmmoButtons[l].SetUnavailable();
			}
			else
			{
				rifleAmmoButtons[l].unavailable = false;
			}
			if (rifleAmmoShopItems[l].bought)
			{
				rifleAmmoButtons[l].SetBought();
			}
			if ((rifleAmmoButtons[l].unavailable == false && rifleAmmoShopItems[l].bought == false) || (rifleAmmoShopItems[l].bought == true && rifleAmmoShopItems[l].packSize > 0))
			{
				if (rifleAmmoShopItems[l].packSize > 0)
				{
					rifleAmmoButtons[l].quantity.text = rifleAmmoShopItems[l].quantity + "/" + weaponShopItems[1].max;
				}
				rifleAmmoButtons[l].price.text = rifleAmmoShopItems[l].price + "$";
				rifleAmmoButtons[l].SetBuyAble();
			}
		}
		// Rifle upgrades. The first four need the rifle, and belt tiers 2 and 3 each need the
		// previous belt.
		for (int m = 0; m < rifleUpgradeShopItems.Count; m++)
		{
			rifleUpButtons[m].shopItem = rifleUpgradeShopItems[m];
			rifleUpButtons[m].tile.text = rifleUpgradeShopItems[m].name;
			rifleUpButtons[m].description.text = rifleUpgradeShopItems[m].description;
			if (rifleUpgradeShopItems[m].prereq != null && !rifleUpgradeShopItems[m].prereq.bought)
			{
				rifleUpButtons[m].SetUnavailable();
			}
			else
			{
				rifleUpButtons[m].unavailable = false;
			}
			if (rifleUpgradeShopItems[m].bought)
			{
				rifleUpButtons[m].SetBought();
			}
			if ((rifleUpButtons[m].unavailable == false && rifleUpgradeShopItems[m].bought == false) || (rifleUpgradeShopItems[m].bought == true && rifleUpgradeShopItems[m].packSize > 0))
			{
				if (rifleUpgradeShopItems[m].packSize > 0)
				{
					rifleUpButtons[m].quantity.text = rifleUpgradeShopItems[m].quantity + charController.weaponList[1].currentAmmo + "/" + weaponShopItems[1].max;
				}
				rifleUpButtons[m].price.text = rifleUpgradeShopItems[m].price + "$";
				rifleUpButtons[m].SetBuyAble();
			}
		}
		// Shotgun ammo, capped by weaponShopItems[2].max.
		for (int n = 0; n < shotgunAmmoShopItems.Count; n++)
		{
			shotgunAmmoButtons[n].shopItem = shotgunAmmoShopItems[n];
			shotgunAmmoButtons[n].tile.text = shotgunAmmoShopItems[n].name;
			shotgunAmmoButtons[n].description.text = shotgunAmmoShopItems[n].description;
			shotgunAmmoButtons[n].setImage(W3ammoImages[n]);
			if (shotgunAmmoShopItems[n].prereq != null && !shotgunAmmoShopItems[n].prereq.bought)
			{
				shotgunAmmoButtons[n].SetUnavailable();
			}
			else
			{
				shotgunAmmoButtons[n].unavailable = false;
			}
			if (shotgunAmmoShopItems[n].bought)
			{
				shotgunAmmoButtons[n].SetBought();
			}
			if ((shotgunAmmoButtons[n].unavailable == false && shotgunAmmoShopItems[n].bought == false) || (shotgunAmmoShopItems[n].bought == true && shotgunAmmoShopItems[n].packSize > 0))
			{
				if (shotgunAmmoShopItems[n].packSize > 0)
				{
					shotgunAmmoButtons[n].quantity.text = shotgunAmmoShopItems[n].quantity + "/" + weaponShopItems[2].max;
				}
				shotgunAmmoButtons[n].price.text = shotgunAmmoShopItems[n].price + "$";
				shotgunAmmoButtons[n].SetBuyAble();
			}
		}
		// Shotgun upgrades. The second magazine tier and belt tiers 2 and 3 each need the previous
		// tier.
		for (int i = 0; i < shotgunUpgradeShopItems.Count; i++)
		{
			shotgunUpButtons[i].shopItem = shotgunUpgradeShopItems[i];
			shotgunUpButtons[i].tile.text = shotgunUpgradeShopItems[i].name;
			shotgunUpButtons[i].description.text = shotgunUpgradeShopItems[i].description;
			if (shotgunUpgradeShopItems[i].prereq != null && !shotgunUpgradeShopItems[i].prereq.bought)
			{
				shotgunUpButtons[i].SetUnavailable();
			}
			else
			{
				shotgunUpButtons[i].unavailable = false;
			}
			if (shotgunUpgradeShopItems[i].bought)
			{
				shotgunUpButtons[i].SetBought();
			}
			if ((shotgunUpButtons[i].unavailable == false && shotgunUpgradeShopItems[i].bought == false) || (shotgunUpgradeShopItems[i].bought == true && shotgunUpgradeShopItems[i].packSize > 0))
			{
				if (shotgunUpgradeShopItems[i].packSize > 0)
				{
					shotgunUpButtons[i].quantity.text = shotgunUpgradeShopItems[i].quantity + charController.weaponList[2].currentAmmo + "/" + weaponShopItems[2].max;
				}
				shotgunUpButtons[i].price.text = shotgunUpgradeShopItems[i].price + "$";
				shotgunUpButtons[i].SetBuyAble();
			}
		}
		// Boosts show their own max as the cap. For example, the chest-plate reads 0/1 before
		// purchase and 1/1 after.
		for (int i = 0; i < boostShopItems.Count; i++)
		{
			itemsButtons[i].shopItem = boostShopItems[i];
			itemsButtons[i].tile.text = boostShopItems[i].name;
			itemsButtons[i].description.text = boostShopItems[i].description;
			itemsButtons[i].setImage(itemsImages[i]);
			if (boostShopItems[i].prereq != null && !boostShopItems[i].prereq.bought)
			{
				itemsButtons[i].SetUnavailable();
			}
			else
			{
				itemsButtons[i].unavailable = false;
			}
			if (boostShopItems[i].bought)
			{
				itemsButtons[i].SetBought();
			}
			if ((itemsButtons[i].unavailable == false && boostShopItems[i].bought == false) || (boostShopItems[i].bought == true && boostShopItems[i].packSize > 0))
			{
				if (boostShopItems[i].packSize > 0)
				{
					itemsButtons[i].quantity.text = boostShopItems[i].quantity + "/" + boostShopItems[i].max;
				}
				itemsButtons[i].price.text = boostShopItems[i].price + "$";
				itemsButtons[i].SetBuyAble();
			}
		}
	}

	/// <summary>
	/// Builds every catalogue list once, before SetMenu or Buy can use them. List order fixes each
	/// item's index, which Buy, SetMenu and getCurrentAmmoNameForGun depend on. prereq fields hold
	/// the same ShopItem objects as the lists, so buying a prerequisite unlocks its dependents on
	/// the next SetMenu.
	/// </summary>
	public void Awake()
	{
		init = true;
		weaponShopItems = new System.Collections.Generic.List<ShopItem>();
		revolverAmmoShopItems = new System.Collections.Generic.List<ShopItem>();
		revolverUpgradeShopItems = new System.Collections.Generic.List<ShopItem>();
		rifleAmmoShopItems = new System.Collections.Generic.List<ShopItem>();
		rifleUpgradeShopItems = new System.Collections.Generic.List<ShopItem>();
		shotgunAmmoShopItems = new System.Collections.Generic.List<ShopItem>();
		shotgunUpgradeShopItems = new System.Collections.Generic.List<ShopItem>();
		boostShopItems = new System.Collections.Generic.List<ShopItem>();
		// The revolver starts owned with no packSize, so Buy refuses it; only the rifle and
		// shotgun cost money.
		ShopItem item = new ShopItem
		{
			name = "Revolver",
			description = string.Empty,
			bought = true
		};
		weaponShopItems.Add(item);
		ShopItem item2 = new ShopItem
		{
			name = "Rifle",
			description = string.Empty,
			price = 200
		};
		weaponShopItems.Add(item2);
		ShopItem item3 = new ShopItem
		{
			name = "Shotgun",
			description = string.Empty,
			price = 200
		};
		weaponShopItems.Add(item3);
		// Standard ammo is owned and has no packSize, so Buy always refuses it, and SetMenu shows
		// it as unlimited.
		ShopItem item4 = new ShopItem
		{
			name = "Standard Ammo",
			description = "Unlimited default ammunition",
			bought = true,
			price = 20
		};
		revolverAmmoShopItems.Add(item4);
		// Packs of 100 rounds. Awake sets no max for these, and only Ammo Belt purchases assign
		// one.
		ShopItem shopItem = new ShopItem();
		shopItem.name = "Hollow point";
		shopItem.description = "Increased damage";
		shopItem.price = 60;
		shopItem.packSize = 100;
		revolverAmmoShopItems.Add(shopItem);
		ShopItem shopItem2 = new ShopItem();
		shopItem2.name = "High velocity";
		shopItem2.description = "Stronger stopping power";
		shopItem2.price = 100;
		shopItem2.packSize = 100;
		revolverAmmoShopItems.Add(shopItem2);
		// Rifle and shotgun ammo use the weapon item itself as prereq, so they stay locked until
		// the gun is bought.
		ShopItem shopItem3 = new ShopItem();
		shopItem3.name = "Standard rifle bullet";
		shopItem3.description = "Can pierce up to 2 targets";
		shopItem3.prereq = item2;
		shopItem3.price = 20;
		shopItem3.packSize = 100;
		rifleAmmoShopItems.Add(shopItem3);
		ShopItem shopItem4 = new ShopItem();
		shopItem4.name = "Explosive round";
		shopItem4.description = "Explode on impact";
		shopItem4.prereq = item2;
		shopItem4.price = 60;
		shopItem4.packSize = 100;
		rifleAmmoShopItems.Add(shopItem4);
		ShopItem shopItem5 = new ShopItem();
		shopItem5.name = "Super Sonic";
		shopItem5.description = "Nothing can stop them";
		shopItem5.prereq = item2;
		shopItem5.price = 100;
		shopItem5.packSize = 100;
		rifleAmmoShopItems.Add(shopItem5);
		ShopItem shopItem6 = new ShopItem();
		shopItem6.name = "Std BuckShot";
		shopItem6.description = "shotgun shell with 10 pellets";
		shopItem6.prereq = item3;
		shopItem6.price = 20;
		shopItem6.packSize = 100;
		shotgunAmmoShopItems.Add(shopItem6);
		ShopItem shopItem7 = new ShopItem();
		shopItem7.name = "Slug round";
		shopItem7.description = "Devastating Single target";
		shopItem7.prereq = item3;
		shopItem7.price = 60;
		shopItem7.packSize = 100;
		shotgunAmmoShopItems.Add(shopItem7);
		ShopItem shopItem8 = new ShopItem();
		shopItem8.name = "Double Carnage";
		shopItem8.description = "16 Wide spread high damage pellets";
		shopItem8.prereq = item3;
		shopItem8.price = 100;
		shopItem8.packSize = 100;
		shotgunAmmoShopItems.Add(shopItem8);
		// Cylinder tiers are chained through prereq, and Buy sets capacity 7 and then 8 by list
		// position.
		ShopItem shopItem9 = new ShopItem();
		shopItem9.name = "7 rounds Cylinder";
		shopItem9.description = "Larger Cylinder upgrade, increase reload time";
		shopItem9.price = 100;
		revolverUpgradeShopItems.Add(shopItem9);
		ShopItem shopItem10 = new ShopItem();
		shopItem10.name = "8 rounds Cylinder";
		shopItem10.description = "Larger Cylinder upgrade, increase reload time";
		shopItem10.prereq = shopItem9;
		shopItem10.price = 200;
		revolverUpgradeShopItems.Add(shopItem10);
		ShopItem shopItem11 = new ShopItem();
		shopItem11.name = "Speed Loader";
		shopItem11.description = "decrease reload time";
		shopItem11.price = 100;
		revolverUpgradeShopItems.Add(shopItem11);
		// Each Ammo Belt tier needs the one before it. Revolver tier 1 has no prereq, while rifle
		// and shotgun tier 1 need their gun.
		ShopItem shopItem12 = new ShopItem();
		shopItem12.name = "Ammo Belt 1";
		shopItem12.description = "Increase special ammunition quantity";
		shopItem12.price = 100;
		revolverUpgradeShopItems.Add(shopItem12);
		ShopItem shopItem13 = new ShopItem();
		shopItem13.name = "Ammo Belt 2";
		shopItem13.description = "Increase special ammunition quantity";
		shopItem13.prereq = shopItem12;
		shopItem13.price = 200;
		revolverUpgradeShopItems.Add(shopItem13);
		ShopItem shopItem14 = new ShopItem();
		shopItem14.name = "Ammo Belt 3";
		shopItem14.description = "Increase special ammunition quantity";
		shopItem14.prereq = shopItem13;
		shopItem14.price = 300;
		revolverUpgradeShopItems.Add(shopItem14);
		ShopItem shopItem15 = new ShopItem();
		shopItem15.name = "Telescopic sight";
		shopItem15.description = "Scope for increased accuracy";
		shopItem15.prereq = item2;
		shopItem15.price = 100;
		rifleUpgradeShopItems.Add(shopItem15);
		ShopItem shopItem16 = new ShopItem();
		shopItem16.name = "Semi Auto Mod";
		shopItem16.description = "Improve reloading speed";
		shopItem16.prereq = item2;
		shopItem16.price = 100;
		rifleUpgradeShopItems.Add(shopItem16);
		ShopItem shopItem17 = new ShopItem();
		shopItem17.name = "Large stock";
		shopItem17.description = "Increase melee Damage";
		shopItem17.prereq = item2;
		shopItem17.price = 100;
		rifleUpgradeShopItems.Add(shopItem17);
		ShopItem shopItem18 = new ShopItem();
		shopItem18.name = "Ammo Belt 1";
		shopItem18.description = "Increase special ammunition quantity by 20";
		shopItem18.prereq = item2;
		shopItem18.price = 100;
		rifleUpgradeShopItems.Add(shopItem18);
		ShopItem shopItem19 = new ShopItem();
		shopItem19.name = "Ammo Belt 2";
		shopItem19.description = "Increase special ammunition quantity  by 20";
		shopItem19.prereq = shopItem18;
		shopItem19.price = 200;
		rifleUpgradeShopItems.Add(shopItem19);
		ShopItem shopItem20 = new ShopItem();
		shopItem20.name = "Ammo Belt 3";
		shopItem20.description = "Increase special ammunition quantity  by 20";
		shopItem20.prereq = shopItem19;
		shopItem20.price = 300;
		rifleUpgradeShopItems.Add(shopItem20);
		ShopItem shopItem21 = new ShopItem();
		shopItem21.name = "Magazine lenght";
		shopItem21.description = "adds 1 rounds to the magazine tube";
		shopItem21.prereq = item3;
		shopItem21.price = 100;
		shotgunUpgradeShopItems.Add(shopItem21);
		ShopItem shopItem22 = new ShopItem();
		shopItem22.name = "Magazine lenght";
		shopItem22.description = "adds 1 rounds to the magazine tube";
		shopItem22.prereq = shopItem21;
		shopItem22.price = 100;
		shotgunUpgradeShopItems.Add(shopItem22);
		ShopItem shopItem23 = new ShopItem();
		shopItem23.name = "Loading port spring";
		shopItem23.description = "improve reloading speed";
		shopItem23.prereq = item3;
		shopItem23.price = 100;
		shotgunUpgradeShopItems.Add(shopItem23);
		ShopItem shopItem24 = new ShopItem();
		shopItem24.name = "Ammo Belt 1";
		shopItem24.prereq = item3;
		shopItem24.description = "Increase special ammunition quantity by 20";
		shopItem24.price = 100;
		shotgunUpgradeShopItems.Add(shopItem24);
		ShopItem shopItem25 = new ShopItem();
		shopItem25.name = "Ammo Belt 2";
		shopItem25.description = "Increase special ammunition quantity  by 20";
		shopItem25.prereq = shopItem24;
		shopItem25.price = 200;
		shotgunUpgradeShopItems.Add(shopItem25);
		ShopItem shopItem26 = new ShopItem();
		shopItem26.name = "Ammo Belt 3";
		shopItem26.description = "Increase special ammunition quantity  by 20";
		shopItem26.prereq = shopItem25;
		shopItem26.price = 300;
		shotgunUpgradeShopItems.Add(shopItem26);
		// Boosts without a packSize are one-time. The chest-plate (max 1) and the elixir (max 2)
		// sell one unit per purchase until quantity reaches max.
		ShopItem shopItem27 = new ShopItem();
		shopItem27.name = "Lucky Charm";
		shopItem27.description = "Increase all random rolls chance by 5%";
		shopItem27.price = 100;
		boostShopItems.Add(shopItem27);
		ShopItem shopItem28 = new ShopItem();
		shopItem28.name = "Steel chest-plate";
		shopItem28.description = "classic one shot absorber";
		shopItem28.price = 100;
		shopItem28.packSize = 1;
		shopItem28.max = 1;
		boostShopItems.Add(shopItem28);
		ShopItem shopItem29 = new ShopItem();
		shopItem29.name = "Clairvoyance Elixir";
		shopItem29.description = "Makes you invicible for a few seconds";
		shopItem29.price = 500;
		shopItem29.packSize = 1;
		shopItem29.max = 2;
		boostShopItems.Add(shopItem29);
		ShopItem shopItem30 = new ShopItem();
		shopItem30.name = "training plan";
		shopItem30.description = "faster forward roll recovery";
		shopItem30.price = 100;
		boostShopItems.Add(shopItem30);
	}

	/// <summary>
	/// Opens the revolver panel. It marks the button and equips the revolver if owned, then hides
	/// the rifle's and shotgun's ammo and upgrade buttons before showing the revolver's.
	/// EquipWeapon takes the 1-based number, so 1 here matches weaponList index 0.
	/// </summary>
	private void clickonWep1(Vector3 pos)
	{
		clickedOnWeapon = true;
		marker.SetActive(true);
		marker.transform.position = pos;
		if (weaponShopItems[0].bought)
		{
			GetComponent<GameManager>().selfPlayer.GetComponent<PlayerControl>().EquipWeapon(1);
		}
		foreach (ShopMenuButton button in rifleAmmoButtons)
		{
			button.gameObject.SetActive(false);
		}
		foreach (ShopMenuButton button in shotgunAmmoButtons)
		{
			button.gameObject.SetActive(false);
		}
		foreach (ShopMenuButton button in rifleUpButtons)
		{
			button.gameObject.SetActive(false);
		}
		foreach (ShopMenuButton button in shotgunUpButtons)
		{
			button.gameObject.SetActive(false);
		}
		foreach (ShopMenuButton button in revolverAmmoButtons)
		{
			button.gameObject.SetActive(true);
		}
		foreach (ShopMenuButton button in revolverUpButtons)
		{
			button.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Same as clickonWep1 for the rifle: EquipWeapon(2) and the rifle's buttons.
	/// </summary>
	private void clickonWep2(Vector3 pos)
	{
		clickedOnWeapon = true;
		marker.SetActive(true);
		marker.transform.position = pos;
		if (weaponShopItems[1].bought)
		{
			GetComponent<GameManager>().selfPlayer.GetComponent<PlayerControl>().EquipWeapon(2);
		}
		foreach (ShopMenuButton button in revolverAmmoButtons)
		{
			button.gameObject.SetActive(false);
		}
		foreach (ShopMenuButton button in shotgunAmmoButtons)
		{
			button.gameObject.SetActive(false);
		}
		foreach (ShopMenuButton button in revolverUpButtons)
		{
			button.gameObject.SetActive(false);
		}
		foreach (ShopMenuButton button in shotgunUpButtons)
		{
			button.gameObject.SetActive(false);
		}
		foreach (ShopMenuButton button in rifleAmmoButtons)
		{
			button.gameObject.SetActive(true);
		}
		foreach (ShopMenuButton button in rifleUpButtons)
		{
			button.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Same as clickonWep1 for the shotgun: EquipWeapon(3) and the shotgun's buttons.
	/// </summary>
	private void clickonWep3(Vector3 pos)
	{
		clickedOnWeapon = true;
		marker.SetActive(true);
		marker.transform.position = pos;
		if (weaponShopItems[2].bought)
		{
			GetComponent<GameManager>().selfPlayer.GetComponent<PlayerControl>().EquipWeapon(3);
		}
		foreach (ShopMenuButton button in revolverAmmoButtons)
		{
			button.gameObject.SetActive(false);
		}
		foreach (ShopMenuButton button in rifleAmmoButtons)
		{
			button.gameObject.SetActive(false);
		}
		foreach (ShopMenuButton button in revolverUpButtons)
		{
			button.gameObject.SetActive(false);
		}
		foreach (ShopMenuButton button in rifleUpButtons)
		{
			button.gameObject.SetActive(false);
		}
		foreach (ShopMenuButton button in shotgunAmmoButtons)
		{
			button.gameObject.SetActive(true);
		}
		foreach (ShopMenuButton button in shotgunUpButtons)
		{
			button.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Handles a click from mouse button 0 or InControl's Action1 press. Checks run in order: tab
	/// 0, tab 1, quit, then ShopMenuButtons. Each handled case returns, so one hit triggers one
	/// action.
	/// </summary>
	private void MenuClick()
	{
		if (!Input.GetMouseButtonDown(0) && !InControl.InputManager.ActiveDevice.Action1.WasPressed)
		{
			return;
		}
		PlayerControl playerControl = GetComponent<GameManager>().selfPlayer.GetComponent<PlayerControl>();
		// The ray starts from the position PlayerControl keeps in mousePosition, not from Input
		// directly.
		Vector2 mousePosition = playerControl.mousePosition;
		Ray ray = UICam.ScreenPointToRay(mousePosition);
		RaycastHit hitInfo;
		// Layer mask 8192 is 1 << 13, so the ray hits only colliders on layer 13, within 100
		// units.
		if (!Physics.Raycast(ray, out hitInfo, 100f, 8192))
		{
			return;
		}
		if (hitInfo.transform == topButton[0].transform)
		{
			pickcat.SetActive(false);
			// If no weapon has been picked yet, the tab shows the pickwep prompt; otherwise the
			// marker from the earlier pick comes back.
			if (!clickedOnWeapon)
			{
				pickwep.SetActive(true);
				marker.SetActive(false);
			}
			else
			{
				marker.SetActive(true);
				pickwep.SetActive(false);
			}
			// Every selector is placed at the first selector's position with x moved under the tab
			// tile. shopSelectors[0] is read again on each pass, but only its x changes, so all
			// selectors end on the same row.
			foreach (GameObject selector in shopSelectors)
			{
				selector.SetActive(true);
				Vector3 position = shopSelectors[0].transform.position;
				position.x = topButton[0].tile.transform.position.x;
				selector.transform.position = position;
			}
			foreach (ShopMenuButton button in itemsButtons)
			{
				button.gameObject.SetActive(false);
			}
			foreach (ShopMenuButton button in weaponsButtons)
			{
				button.gameObject.SetActive(true);
			}
			return;
		}
		if (hitInfo.transform == topButton[1].transform)
		{
			// The items page has no weapon selection, so the marker and both prompts are hidden.
			marker.SetActive(false);
			pickcat.SetActive(false);
			pickwep.SetActive(false);
			foreach (GameObject selector in shopSelectors)
			{
				selector.SetActive(true);
				Vector3 position2 = shopSelectors[1].transform.position;
				position2.x = topButton[1].tile.transform.position.x;
				selector.transform.position = position2;
			}
			foreach (ShopMenuButton button in weaponsButtons)
			{
				button.gameObject.SetActive(false);
			}
			foreach (ShopMenuButton button in itemsButtons)
			{
				button.gameObject.SetActive(true);
			}
			return;
		}
		if (hitInfo.transform == quitButton)
		{
			GetComponent<GameManager>().uimgr.HideShop();
			return;
		}
		// Hits on objects without a ShopMenuButton are ignored. A "buy" child must therefore carry
		// its own ShopMenuButton to get past this check, while the item itself is read from its
		// parent's component.
		if (!hitInfo.transform.GetComponent<ShopMenuButton>())
		{
			return;
		}
		pickwep.SetActive(false);
		ShopMenuButton clickedButton = hitInfo.transform.GetComponent<ShopMenuButton>();
		if (clickedButton == weaponsButtons[0])
		{
			clickonWep1(hitInfo.transform.position);
		}
		else if (clickedButton == weaponsButtons[1])
		{
			clickonWep2(hitInfo.transform.position);
		}
		else if (clickedButton == weaponsButtons[2])
		{
			clickonWep3(hitInfo.transform.position);
		}
		else if (hitInfo.transform.name == "buy")
		{
			Buy(hitInfo.transform.parent.gameObject.GetComponent<ShopMenuButton>().shopItem);
			if (hitInfo.transform.parent.gameObject.GetComponent<ShopMenuButton>().shopItem == weaponShopItems[0])
			{
				clickonWep1(weaponsButtons[0].transform.position);
			}
			else if (hitInfo.transform.parent.gameObject.GetComponent<ShopMenuButton>().shopItem == weaponShopItems[1])
			{
				clickonWep2(weaponsButtons[1].transform.position);
			}
			else if (hitInfo.transform.parent.gameObject.GetComponent<ShopMenuButton>().shopItem == weaponShopItems[2])
			{
				clickonWep3(weaponsButtons[2].transform.position);
			}
		}
	}

	/// <summary>
	/// Applies one purchase. It refuses when cash is short, when quantity has reached max, or when
	/// a one-time item (packSize 0) is already owned. It does not look at prereq, which only
	/// affects button state in SetMenu. On success it charges the price, sets bought, adds packSize
	/// to quantity, applies the item's effect matched by reference in the else-if chain, and ends
	/// with SetMenu.
	/// </summary>
	private void Buy(ShopItem s)
	{
		if (cash < s.price)
		{
			return;
		}
		if (s.quantity >= s.max)
		{
			return;
		}
		if (s.packSize == 0 && s.bought)
		{
			return;
		}
		CharController charController = GetComponent<GameManager>().selfPlayer.GetComponent<CharController>();
		cash -= s.price;
		cashBackup = cash;
		s.bought = true;
		if (s.packSize > 0)
		{
			// Packs add to quantity here, but every ammo branch below overwrites quantity with the
			// clamped carryAmmo.
			s.quantity += s.packSize;
		}
		// Buying a gun records its 1-based number in boughtWeapon and equips it, then loads
		// standard ammo. Any special ammo is dropped, 20 rounds are added and clamped to the gun
		// item's max, the magazine is emptied and refilled, and gun2Ammo points back at item 0.
		if (s == weaponShopItems[1])
		{
			GetComponent<GameManager>().selfPlayer.GetComponent<CharController>().boughtWeapon.Add(2);
			GetComponent<GameManager>().selfPlayer.GetComponent<PlayerControl>().EquipWeapon(2);
			if (charController.weaponList[1].currentAmmoType != 0)
			{
				charController.weaponList[1].carryAmmo = 0;
			}
			charController.weaponList[1].currentAmmoType = 0;
			charController.weaponList[1].carryAmmo += 20;
			if (charController.weaponList[1].carryAmmo > s.max)
			{
				charController.weaponList[1].carryAmmo = s.max;
			}
			charController.weaponList[1].currentAmmo = 0;
			s.quantity = charController.weaponList[1].carryAmmo;
			charController.ManualReloadWeapon(play: true);
			gun2Ammo = 0;
		}
		else if (s == weaponShopItems[2])
		{
			GetComponent<GameManager>().selfPlayer.GetComponent<CharController>().boughtWeapon.Add(3);
			GetComponent<GameManager>().selfPlayer.GetComponent<PlayerControl>().EquipWeapon(3);
			if (charController.weaponList[2].currentAmmoType != 0)
			{
				charController.weaponList[2].carryAmmo = 0;
			}
			charController.weaponList[2].currentAmmoType = 0;
			charController.weaponList[2].carryAmmo += 20;
			if (charController.weaponList[2].carryAmmo > s.max)
			{
				charController.weaponList[2].carryAmmo = s.max;
			}
			charController.weaponList[2].currentAmmo = 0;
			s.quantity = charController.weaponList[2].carryAmmo;
			charController.ManualReloadWeapon(play: true);
			gun3Ammo = 0;
		}
		else if (s == revolverAmmoShopItems[1])
		{
			// Ammo packs switch the weapon to that type. Changing type throws away the old carry,
			// while buying the same type stacks. Example: the revolver on type 1 with 40 rounds
			// buys High velocity; carry drops to 0, the type becomes 2, 100 is added and clamped
			// to s.max, the magazine is emptied and reloaded, and gun1Ammo becomes 2.
			if (charController.weaponList[0].currentAmmoType != 1)
			{
				charController.weaponList[0].carryAmmo = 0;
			}
			charController.weaponList[0].currentAmmoType = 1;
			charController.weaponList[0].carryAmmo += s.packSize;
			if (charController.weaponList[0].carryAmmo > s.max)
			{
				charController.weaponList[0].carryAmmo = s.max;
			}
			s.quantity = charController.weaponList[0].carryAmmo;
			charController.weaponList[0].currentAmmo = 0;
			charController.ManualReloadWeapon(play: true);
			gun1Ammo = 1;
		}
		else if (s == revolverAmmoShopItems[2])
		{
			if (charController.weaponList[0].currentAmmoType != 2)
			{
				charController.weaponList[0].carryAmmo = 0;
			}
			charController.weaponList[0].currentAmmoType = 2;
			charController.weaponList[0].carryAmmo += s.packSize;
			if (charController.weaponList[0].carryAmmo > s.max)
			{
				charController.weaponList[0].carryAmmo = s.max;
			}
			charController.weaponList[0].currentAmmo = 0;
			s.quantity = charController.weaponList[0].carryAmmo;
			charController.ManualReloadWeapon(play: true);
			gun1Ammo = 2;
		}
		else if (s == rifleAmmoShopItems[0])
		{
			// The rifle and shotgun packs repeat the same switch, stack, clamp and reload steps,
			// and store their index in gun2Ammo or gun3Ammo.
			if (charController.weaponList[1].currentAmmoType != 0)
			{
				charController.weaponList[1].carryAmmo = 0;
			}
			charController.weaponList[1].currentAmmoType = 0;
			charController.weaponList[1].carryAmmo += s.packSize;
			if (charController.weaponList[1].carryAmmo > s.max)
			{
				charController.weaponList[1].carryAmmo = s.max;
			}
			charController.weaponList[1].currentAmmo = 0;
			s.quantity = charController.weaponList[1].carryAmmo;
			charController.ManualReloadWeapon(play: true);
			gun2Ammo = 0;
		}
		else if (s == rifleAmmoShopItems[1])
		{
			if (charController.weaponList[1].currentAmmoType != 1)
			{
				charController.weaponList[1].carryAmmo = 0;
			}
			charController.weaponList[1].currentAmmoType = 1;
			charController.weaponList[1].carryAmmo += s.packSize;
			if (charController.weaponList[1].carryAmmo > s.max)
			{
				charController.weaponList[1].carryAmmo = s.max;
			}
			charController.weaponList[1].currentAmmo = 0;
			s.quantity = charController.weaponList[1].carryAmmo;
			charController.ManualReloadWeapon(play: true);
			gun2Ammo = 1;
		}
		else if (s == rifleAmmoShopItems[2])
		{
			if (charController.weaponList[1].currentAmmoType != 2)
			{
				charController.weaponList[1].carryAmmo = 0;
			}
			charController.weaponList[1].currentAmmoType = 2;
			charController.weaponList[1].carryAmmo += s.packSize;
			if (charController.weaponList[1].carryAmmo > s.max)
			{
				charController.weaponList[1].carryAmmo = s.max;
			}
			charController.weaponList[1].currentAmmo = 0;
			s.quantity = charController.weaponList[1].carryAmmo;
			charController.ManualReloadWeapon(play: true);
			gun2Ammo = 2;
		}
		else if (s == shotgunAmmoShopItems[0])
		{
			if (charController.weaponList[2].currentAmmoType != 0)
			{
				charController.weaponList[2].carryAmmo = 0;
			}
			charController.weaponList[2].currentAmmoType = 0;
			charController.weaponList[2].carryAmmo += s.packSize;
			if (charController.weaponList[2].carryAmmo > s.max)
			{
				charController.weaponList[2].carryAmmo = s.max;
			}
			charController.weaponList[2].currentAmmo = 0;
			s.quantity = charController.weaponList[2].carryAmmo;
			charController.ManualReloadWeapon(play: true);
			gun3Ammo = 0;
		}
		else if (s == shotgunAmmoShopItems[1])
		{
			if (charController.weaponList[2].currentAmmoType != 1)
			{
				charController.weaponList[2].carryAmmo = 0;
			}
			charController.weaponList[2].currentAmmoType = 1;
			charController.weaponList[2].carryAmmo += s.packSize;
			if (charController.weaponList[2].carryAmmo > s.max)
			{
				charController.weaponList[2].carryAmmo = s.max;
			}
			charController.weaponList[2].currentAmmo = 0;
			s.quantity = charController.weaponList[2].carryAmmo;
			charController.ManualReloadWeapon(play: true);
			gun3Ammo = 1;
		}
		else if (s == shotgunAmmoShopItems[2])
		{
			if (charController.weaponList[2].currentAmmoType != 2)
			{
				charController.weaponList[2].carryAmmo = 0;
			}
			charController.weaponList[2].currentAmmoType = 2;
			charController.weaponList[2].carryAmmo += s.packSize;
			if (charController.weaponList[2].carryAmmo > s.max)
			{
				charController.weaponList[2].carryAmmo = s.max;
			}
			charController.weaponList[2].currentAmmo = 0;
			s.quantity = charController.weaponList[2].carryAmmo;
			charController.ManualReloadWeapon(play: true);
			gun3Ammo = 2;
		}
		else if (s == revolverUpgradeShopItems[0])
		{
			// Capacity is set on the weapon and on currentWeaponCapacity before the silent reload,
			// so the reload sees the new size; carryAmmo then gains 6, or 7 for the 8-round tier.
			charController.weaponList[0].capacity = 7;
			charController.currentWeaponCapacity = 7;
			charController.ManualReloadWeapon(play: false);
			charController.weaponList[0].carryAmmo += 6;
		}
		else if (s == revolverUpgradeShopItems[1])
		{
			charController.weaponList[0].capacity = 8;
			charController.currentWeaponCapacity = 8;
			charController.ManualReloadWeapon(play: false);
			charController.weaponList[0].carryAmmo += 7;
		}
		else if (s == revolverUpgradeShopItems[2])
		{
			// Speed Loader subtracts 0.5 from the revolver's reloadTime (2 becomes 1.5, for
			// example) and copies the result into currentReloadTime.
			charController.weaponList[0].reloadTime -= 0.5f;
			charController.currentReloadTime = charController.weaponList[0].reloadTime;
		}
		else if (s == revolverUpgradeShopItems[3])
		{
			// Each belt raises the revolver cap by 100 and copies it to the belt item and both
			// revolver packs. The packs are reached through revolverAmmoButtons' shopItem, which
			// SetMenu assigned, so SetMenu must have run first. Standard ammo at index 0 gets no
			// max.
			weaponShopItems[0].max += 100;
			revolverUpgradeShopItems[3].max = weaponShopItems[0].max;
			revolverAmmoButtons[1].shopItem.max = weaponShopItems[0].max;
			revolverAmmoButtons[2].shopItem.max = weaponShopItems[0].max;
		}
		else if (s == revolverUpgradeShopItems[4])
		{
			weaponShopItems[0].max += 100;
			revolverUpgradeShopItems[4].max = weaponShopItems[0].max;
			revolverAmmoButtons[1].shopItem.max = weaponShopItems[0].max;
			revolverAmmoButtons[2].shopItem.max = weaponShopItems[0].max;
		}
		else if (s == revolverUpgradeShopItems[5])
		{
			weaponShopItems[0].max += 100;
			revolverUpgradeShopItems[5].max = weaponShopItems[0].max;
			revolverAmmoButtons[1].shopItem.max = weaponShopItems[0].max;
			revolverAmmoButtons[2].shopItem.max = weaponShopItems[0].max;
		}
		else if (s == rifleUpgradeShopItems[0])
		{
		}
		else if (s == rifleUpgradeShopItems[1])
		{
			// Semi Auto Mod takes 0.1 off the rifle's reloadTime and copies it into
			// currentReloadTime.
			charController.weaponList[1].reloadTime -= 0.1f;
			charController.currentReloadTime = charController.weaponList[1].reloadTime;
		}
		else if (s == rifleUpgradeShopItems[2])
		{
			// Large stock doubles the rifle's melee damage modifier, and each further doubling
			// would compound.
			charController.weaponList[1].meleeDamageMod *= 2;
		}
		else if (s == rifleUpgradeShopItems[3])
		{
			// Rifle belts copy the raised cap to all three rifle packs, since each of them is a
			// pack.
			weaponShopItems[1].max += 100;
			rifleUpgradeShopItems[3].max = weaponShopItems[1].max;
			rifleAmmoButtons[0].shopItem.max = weaponShopItems[1].max;
			rifleAmmoButtons[1].shopItem.max = weaponShopItems[1].max;
			rifleAmmoButtons[2].shopItem.max = weaponShopItems[1].max;
		}
		else if (s == rifleUpgradeShopItems[4])
		{
			weaponShopItems[1].max += 100;
			rifleUpgradeShopItems[4].max = weaponShopItems[1].max;
			rifleAmmoButtons[0].shopItem.max = weaponShopItems[1].max;
			rifleAmmoButtons[1].shopItem.max = weaponShopItems[1].max;
			rifleAmmoButtons[2].shopItem.max = weaponShopItems[1].max;
		}
		else if (s == rifleUpgradeShopItems[5])
		{
			weaponShopItems[1].max += 100;
			rifleUpgradeShopItems[5].max = weaponShopItems[1].max;
			rifleAmmoButtons[0].shopItem.max = weaponShopItems[1].max;
			rifleAmmoButtons[1].shopItem.max = weaponShopItems[1].max;
			rifleAmmoButtons[2].shopItem.max = weaponShopItems[1].max;
		}
		else if (s == shotgunUpgradeShopItems[0])
		{
			// Shotgun magazine tiers set capacity 9 and then 10, using the same reload-then-add
			// order as the cylinders.
			charController.weaponList[2].capacity = 9;
			charController.currentWeaponCapacity = 9;
			charController.ManualReloadWeapon(play: false);
			charController.weaponList[2].carryAmmo += 8;
		}
		else if (s == shotgunUpgradeShopItems[1])
		{
			charController.weaponList[2].capacity = 10;
			charController.currentWeaponCapacity = 10;
			charController.ManualReloadWeapon(play: false);
			charController.weaponList[2].carryAmmo += 9;
		}
		else if (s == shotgunUpgradeShopItems[2])
		{
			// Loading port spring takes 1 off the shotgun's reloadTime.
			charController.weaponList[2].reloadTime--;
			charController.currentReloadTime = charController.weaponList[2].reloadTime;
		}
		else if (s == shotgunUpgradeShopItems[3])
		{
			weaponShopItems[2].max += 100;
			shotgunUpgradeShopItems[3].max = weaponShopItems[2].max;
			shotgunAmmoButtons[0].shopItem.max = weaponShopItems[2].max;
			shotgunAmmoButtons[1].shopItem.max = weaponShopItems[2].max;
			shotgunAmmoButtons[2].shopItem.max = weaponShopItems[2].max;
		}
		else if (s == shotgunUpgradeShopItems[4])
		{
			weaponShopItems[2].max += 100;
			shotgunUpgradeShopItems[4].max = weaponShopItems[2].max;
			shotgunAmmoButtons[0].shopItem.max = weaponShopItems[2].max;
			shotgunAmmoButtons[1].shopItem.max = weaponShopItems[2].max;
			shotgunAmmoButtons[2].shopItem.max = weaponShopItems[2].max;
		}
		else if (s == shotgunUpgradeShopItems[5])
		{
			weaponShopItems[2].max += 100;
			shotgunUpgradeShopItems[5].max = weaponShopItems[2].max;
			shotgunAmmoButtons[0].shopItem.max = weaponShopItems[2].max;
			shotgunAmmoButtons[1].shopItem.max = weaponShopItems[2].max;
			shotgunAmmoButtons[2].shopItem.max = weaponShopItems[2].max;
		}
		else if (s == boostShopItems[0])
		{
			// The boost effects below change flags and counters on CharController or PlayerControl
			// and do not touch weapons.
			charController.lucky = true;
		}
		else if (s == boostShopItems[1])
		{
			// The chest-plate sets shieldHP to 1 rather than adding to it, and its max of 1
			// prevents a second purchase.
			charController.shieldHP = 1;
			charController.hasShield = true;
		}
		else if (s == boostShopItems[2])
		{
			// The elixir's quantity is reset to nFXPotion, so the max of 2 is checked against the
			// potion count; once the count reaches 2, further purchases are refused.
			charController.nFXPotion++;
			boostShopItems[2].quantity = charController.nFXPotion;
			s.quantity = charController.nFXPotion;
		}
		else if (s == boostShopItems[3])
		{
			// Roll recovery lowers RollChargeTime by 0.5 on the PlayerControl of the same player
			// object.
			charController.GetComponent<PlayerControl>().RollChargeTime -= 0.5f;
		}
		// Refreshing here keeps the buttons in step after every purchase, including each one made
		// by buyAll.
		SetMenu();
	}

	/// <summary>
	/// Sets cash to 999999 and runs Buy over every list, so the usual max and already-owned checks
	/// still apply. Weapons go first, and within each weapon ammo comes before upgrades, so packs
	/// are clamped by the cap in force before the belts raise it. The last pack bought in each ammo
	/// list ends up as the current type, because each switch clears the previous carry. It then
	/// closes the shop.
	/// </summary>
	public void buyAll()
	{
		cash = 999999;
		foreach (ShopItem weaponShopItem in weaponShopItems)
		{
			Buy(weaponShopItem);
		}
		foreach (ShopItem revolverAmmoShopItem in revolverAmmoShopItems)
		{
			Buy(revolverAmmoShopItem);
		}
		foreach (ShopItem revolverUpgradeShopItem in revolverUpgradeShopItems)
		{
			Buy(revolverUpgradeShopItem);
		}
		foreach (ShopItem rifleAmmoShopItem in rifleAmmoShopItems)
		{
			Buy(rifleAmmoShopItem);
		}
		foreach (ShopItem rifleUpgradeShopItem in rifleUpgradeShopItems)
		{
			Buy(rifleUpgradeShopItem);
		}
		foreach (ShopItem shotgunAmmoShopItem in shotgunAmmoShopItems)
		{
			Buy(shotgunAmmoShopItem);
		}
		foreach (ShopItem shotgunUpgradeShopItem in shotgunUpgradeShopItems)
		{
			Buy(shotgunUpgradeShopItem);
		}
		foreach (ShopItem boostShopItem in boostShopItems)
		{
			Buy(boostShopItem);
		}
		GetComponent<GameManager>().uimgr.HideShop();
	}

	private void Update()
	{
		// Clicks are handled only while inShop is true.
		if (inShop)
		{
			MenuClick();
		}
	}
}
