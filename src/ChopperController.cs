using UnityEngine;

/// <summary>
/// The helicopter over the highway.
/// </summary>
public class ChopperController : MonoBehaviour
{
}
