using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of an ad network component, the scene's singleton of TNetwork. Its units are listed in
/// advertisingUnits, and ShowState mirrors the state of the unit that moved last.
/// </summary>
public abstract class AdvertisingNetwork<TNetwork, TUnitType, TErrorType> : GameToolkit.Singleton<TNetwork>, IAdvertisingNetwork
    where TNetwork : MonoBehaviour
{
    public string networkAppKey;
    public List<AdvertisingUnit> advertisingUnits = new List<AdvertisingUnit>();
    private bool debugMode;

    public ShowState ShowState { get; set; }
    public AdsNetworkType NetworkType { get; set; }

    public List<string> AdvertisingUnitNames
    {
        get { return advertisingUnits.ConvertAll(x => x.name); }
    }

    /// <summary>
    /// Setting the property hands the value on to SetDebugMode.
    /// </summary>
    public bool DebugMode
    {
        get { return debugMode; }
        set
        {
            debugMode = value;
            SetDebugMode(value);
        }
    }

    /// <summary>
    /// The network initialises itself when it starts, after every Awake of its scene has run.
    /// </summary>
    protected virtual void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        foreach (AdvertisingUnit advertisingUnit in advertisingUnits)
        {
            advertisingUnit.Init();
        }
    }

    public virtual void OnError(AdvertisingUnit advertisingUnit, TErrorType error)
    {
        ShowState = ShowState.OnError;
        Debug.Log(NetworkType + " error on " + advertisingUnit.name + ": " + error);
    }

    public abstract IAdvertisingNetwork GetNetwork();
    public abstract string GetVersion();
    public abstract void SetDebugMode(bool debugMode);
    public abstract bool isInitialized();
    public abstract void ShowAdvertisingUnitByName(string name);

    /// <summary>
    /// One ad zone of the network: unitKey is the zone's key, name is what the game asks for.
    /// showState moves Ready, OnLoad, Loaded, OnShow and OnHide as the unit is used.
    /// </summary>
    [Serializable]
    public class AdvertisingUnit
    {
        public string name;
        public string unitKey;
        public TUnitType unitType;
        public ShowState showState;

        public virtual void Init() { showState = ShowState.Ready; }
        public virtual void LoadAd() { showState = ShowState.OnLoad; }
        public virtual void OnAdLoaded() { showState = ShowState.Loaded; }
        public virtual void ShowAd() { showState = ShowState.OnShow; }
        public virtual void HideAd() { showState = ShowState.OnHide; }
    }
}
