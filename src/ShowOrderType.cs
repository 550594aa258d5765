/*
 * Picks ordering by network order or by package order, network first.
 */
#region

using TordeLix;
using UnityEngine;

#endregion

public enum ShowOrderType
{
    networkOrder,

    packageOrder
}
