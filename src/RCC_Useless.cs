/*
 * On Awake, selects the entry in the Dropdown on the same GameObject that matches the current
 * RCC_Settings. The useless field picks which setting is shown: the behavior type or the steering
 * input mode. Each setting is mapped to an option index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Miscellaneous stuff.
/// </summary>
public class RCC_Useless : MonoBehaviour {

    /// <summary>
    /// Set in the inspector; decides which branch of Awake runs.
    /// </summary>
    public Useless useless;
    public enum Useless { Controller, Behavior };

    //Initial checks.
    private void Awake() {

        // Stays 0 if the behavior type matches no case below.
        int id = 0;

        if (useless == Useless.Behavior) {

            switch (RCC_Settings.Instance.behaviorType) {

                case RCC_Settings.BehaviorType.Simulator:

                    id = 0;
                    break;

                case RCC_Settings.BehaviorType.Racing:

                    id = 1;
                    break;

                case RCC_Settings.BehaviorType.SemiArcade:

                    id = 2;
                    break;

                case RCC_Settings.BehaviorType.Drift:

                    id = 3;
                    break;

                case RCC_Settings.BehaviorType.Fun:

                    id = 4;
                    break;

                case RCC_Settings.BehaviorType.Custom:

                    id = 5;
                    break;

                case RCC_Settings.BehaviorType.HighwayRacer:

                    id = 6;
                    break;
            }

        } else {

            if (!RCC_Settings.Instance.useAccelerometerForSteering && !RCC_Settings.Instance.useSteeringWheelForSteering)
                id = 0;
            // These checks run in order, so when both flags are true the steering wheel wins and
            // id ends at 2.
            if (RCC_Settings.Instance.useAccelerometerForSteering)
                id = 1;
            if (RCC_Settings.Instance.useSteeringWheelForSteering)
                id = 2;

        }

        GetComponent<Dropdown>().value = id;
        // Updates the dropdown's caption to show the newly selected option.
        GetComponent<Dropdown>().RefreshShownValue();

    }

}
