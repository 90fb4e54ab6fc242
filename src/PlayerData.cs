/*
 * Pairs a network player with a network view ID.
 */
using UnityEngine;

class PlayerData
{
	public NetworkPlayer networkPlayer;
	public NetworkViewID networkViewID;
}
