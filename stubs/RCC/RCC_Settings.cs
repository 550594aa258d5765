// Stand-in for Realistic Car Controller's RCC_Settings (the plug-in is not available here): the shared
// behaviour and steering settings. Instance is the asset the host registered with
// Resources.Register("RCCAssets/RCC_Settings", ...), or, when none is, one made with the defaults on first use.
using UnityEngine;

public class RCC_Settings : ScriptableObject
{
    public enum BehaviorType { Simulator, Racing, SemiArcade, Drift, Fun, Custom, HighwayRacer }

    public const string ResourcePath = "RCCAssets/RCC_Settings";
    static RCC_Settings instance;

    public static RCC_Settings Instance
    {
        get
        {
            if (instance == null) instance = Resources.Load<RCC_Settings>(ResourcePath) ?? CreateInstance<RCC_Settings>();
            return instance;
        }
    }

    public BehaviorType behaviorType = BehaviorType.Simulator;
    public bool useAccelerometerForSteering;
    public bool useSteeringWheelForSteering;
}
