/*
 * Declares the ad network kinds and the contract each network wrapper follows: debug toggling,
 * version reporting, initialization with its check, and showing a named ad unit.
 */
#pragma warning disable 1584, 1711, 1572, 1581, 1580

using UnityEngine;
using System.Collections.Generic;
    
	public enum AdsNetworkType
    {
        Unity,
        Tapligh,
		Tapsell
    }

	public interface IAdvertisingNetwork 
    {
		List<string> AdvertisingUnitNames {get;} 
        bool DebugMode {get;set;}
        AdsNetworkType NetworkType { get; set; }
        void SetDebugMode(bool debugMode);
        string GetVersion();
        void Init();
        bool isInitialized();
        IAdvertisingNetwork GetNetwork();
        void ShowAdvertisingUnitByName(string name);
    }
