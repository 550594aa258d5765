/*
 * Chooses fade in, out or both, immediately or after a collision.
 */
#region

using TordeLix;
using UnityEngine;

#endregion

public enum FadeInOutStatus
{
    In,
    Out,
    InOut,
    In_OutAfterCollision,
    InAfterCollision,
    OutAfterCollision,
    InOutAfterCollision
}
