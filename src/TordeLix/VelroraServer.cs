#region

using TordeLix;
using UnityEngine;

#endregion

namespace TordeLix
{
    /// <summary>
    /// Core is 0, so an unset VelroraServer means Core.
    /// </summary>
    public enum VelroraServer
    {
        Core,

        Prediction
    }
}
