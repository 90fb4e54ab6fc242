/*
 * Declares four InControl player actions, each created and registered with the set in the
 * constructor under its own name.
 */
using InControl;


public class PlayerActions : PlayerActionSet
{
	public PlayerAction Fire;
	public PlayerAction Melee;
	public PlayerAction Roll;
	public PlayerAction Bomb;
	
	public PlayerActions()
	{
		Fire = CreatePlayerAction( "Fire" );
		Melee = CreatePlayerAction( "Melee" );
		Roll = CreatePlayerAction( "Roll" );
		Bomb = CreatePlayerAction( "Bomb" );
	}
}
