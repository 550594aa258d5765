/*
 * Extension helpers for list updates. ListValue turns 3.ListValue(x) into the (id, value) pair
 * that SetListUpdateValue takes, and ToValueArray drops the ids while keeping values in list
 * order.
 */
using System.Collections.Generic;

public static class KeyValueAction
{
    public static KeyValuePair<int, object> ListValue(this int index, object value)
    {
        return new KeyValuePair<int, object>(index, value);
    }

    public static T[] ToValueArray<T>(this List<BaseListParameterItemClass<T>> value)
    {
        T[] returnValue = new T[value.Count];
        for (int i = 0; i < value.Count; i++)
            returnValue[i] = value[i].Value;

        return returnValue;
    }

    /// <summary>
    /// The same parameters, in the same order, as a List.
    /// </summary>
    public static List<IParameter> ToDynList(this IParameter[] parameters)
    {
        return new List<IParameter>(parameters);
    }
}
