/*
 * Lists sources: none at zero, then coin and medal.
 */
using UnityEngine;

public enum SourceType
{
    None,

    Coin,
    Medal
}
