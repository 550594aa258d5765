using System;

namespace TordeLix
{
    /// <summary>
    /// Base of the SDK's stored records (UserModel, Score, Package).
    /// </summary>
    [Serializable]
    public abstract class DbRecord<T>
    {
    }
}
