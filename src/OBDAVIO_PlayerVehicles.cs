/*
 * Lists the player vehicles with price, unlock flag and allowed modes; Instance loads the asset
 * from Resources on first access.
 */
using System;
using UnityEngine;

public class OBDAVIO_PlayerVehicles : ScriptableObject
{
	[Serializable]
	public class Vehicles
	{
		public GameObject vehicle;

		[Space]
		public float price;

		public bool unlocked;

		[Space]
		public bool selectableForHighway = true;

		public bool selectableForArena = true;
	}

	public static OBDAVIO_PlayerVehicles instance;

	public Vehicles[] vehicles;

	public static OBDAVIO_PlayerVehicles Instance
	{
		get
		{
			if (instance == null)
			{
				// Stays null if no asset of this type exists at that Resources path.
				instance = Resources.Load("OBDAVIO_PlayerVehicles") as OBDAVIO_PlayerVehicles;
			}
			return instance;
		}
	}
}
