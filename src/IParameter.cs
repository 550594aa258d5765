/*
 * Keeps named values that are sent to and read back from a remote parameter service. IParameter
 * holds the outgoing part: Value, Operation and EventId, which Json.NET writes together with the
 * Parameter name, since the other fields are JsonIgnore. Parameter<T> keeps one typed local value
 * and ListParameter<T> keeps a list of id-keyed items. Callers stage an update with SetUpdateValue
 * or SetListUpdateValue and send the returned parameters; responses then come back through
 * SetLocalValue, SetListLocalValue or SetAssocListLocalValue. A non-associative list is sent as
 * separate children named "name_id" that point back to the list through ParentParameter, while an
 * associative list travels as a single value holding every item.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public abstract class IParameter
{
    /// <summary>
    /// When true, the staged Value is itself a JSON string, so it is encoded twice. Incoming values
    /// are read as a string first and then parsed into the target type.
    /// </summary>
    [JsonIgnore] public bool IsJson;
    /// <summary>
    /// Enum name, used by Parameter when no string name is set. ConvertParamsToString and
    /// SetListUpdateValueByLocalValues always use it directly.
    /// </summary>
    [JsonIgnore] public ParameterNameEnum parameter;
    [JsonIgnore] public string _Parameter;
    [JsonIgnore] public bool IsList;
    /// <summary>
    /// Set on child parameters made for single list items, so UpdateLocal can send their responses
    /// to the owning list.
    /// </summary>
    [JsonIgnore] public IParameter ParentParameter;
    public ParameterOperationEnum Operation;
    public string EventId;
    /// <summary>
    /// Private but marked JsonProperty, so it goes into the request body. It holds the staged
    /// update, not the local copy.
    /// </summary>
    [JsonProperty] private object Value;

    public string Parameter
    {
        // A string name always wins. For example, Parameter<int>("Coins") gives "Coins", while an
        // enum-built parameter gives the enum member's name.
        get { return _Parameter != null ? _Parameter : parameter.ToString(); }
        protected set { _Parameter = value; }
    }

    /// <summary>
    /// -1 means no event and leaves EventId null. Any other number is sent as its decimal string.
    /// </summary>
    private void SetEventId(int eventId)
    {
        if (eventId == -1)
            EventId = null;
        else EventId = eventId.ToString();
    }

    /// <summary>
    /// Returns this, so the call can be chained or placed straight into a params array.
    /// </summary>
    public IParameter SetUpdateValue(object value, ParameterOperationEnum operation = ParameterOperationEnum.Replace,
        int eventId = -1)
    {
        SetEventId(eventId);
        // With IsJson, an object such as {a:1} is stored as the string "{\"a\":1}".
        Value = IsJson ? JsonConvert.SerializeObject(value) : value;
        Operation = operation;
        return this;
    }

    // Method for SingleParameter
    public IParameter SetUpdateValue(ParameterOperationEnum operation = ParameterOperationEnum.Replace,
        int eventId = -1)
    {
        SetEventId(eventId);
        // Same as above, but it stages the current local copy taken from the subclass instead of
        // an argument.
        Value = IsJson ? JsonConvert.SerializeObject(GetLocalObjectValue()) : GetLocalObjectValue();
        Operation = operation;
        return this;
    }

    public abstract IParameter SetLocalValue(object value);
    protected abstract object GetLocalObjectValue();
    public abstract IParameter SetListLocalValue(List<KeyValuePair<int, object>> childItems);
    public abstract IParameter SetAssocListLocalValue(object jsonList);
    public abstract int GetListCount();
    protected abstract List<BaseListParameterItemClass<object>> GetLocalListValueObject();
    public abstract bool IsAssocList();
    public abstract List<int> GetListIds();
    public abstract IParameter SetGetListId(params int[] ids);

    /// <summary>
    /// Takes (id, value) pairs, for example built with 3.ListValue(x). An associative list returns
    /// itself holding the merged whole list; any other list returns one new child per pair.
    /// </summary>
    public IParameter[] SetListUpdateValue(ParameterOperationEnum operation = ParameterOperationEnum.Replace,
        int eventId = -1, params KeyValuePair<int, object>[] id_Value)
    {
        if (IsAssocList())
        {
            IParameter[] parameters = new IParameter[1];

            parameters[0] = this;
            SetEventId(eventId);
            // ListParameter builds fresh wrappers here, so the edits and additions below leave
            // LocalValue unchanged until a response is applied.
            var tempList = new List<BaseListParameterItemClass<object>>(
                GetLocalListValueObject());
            for (int i = 0; i < id_Value.Length; i++)
            {
                // An existing id gets its value replaced and an unknown id is appended. For
                // example, local [(1,a),(2,b)] with pairs (2,c),(5,d) stages [(1,a),(2,c),(5,d)].
                var item = tempList.Find((x) => x.Id == id_Value[i].Key);
                if (item != null)
                    item.Value = id_Value[i].Value;
                else
                    tempList.Add(new BaseListParameterItemClass<object>(id_Value[i].Key, id_Value[i].Value));
            }

            // On this branch the whole merged list is always staged with Replace, and the
            // operation argument is not used.
            parameters[0].SetUpdateValue(tempList, ParameterOperationEnum.Replace, eventId);

            return parameters;
        }
        else
        {
            IParameter[] parameters = new IParameter[id_Value.Length];

            for (int i = 0; i < parameters.Length; i++)
            {
                // Child named from the list name and item id, so list "Items" with pair (3, v)
                // gives "Items_3". Only the child's staged Value is used, so its type argument
                // plays no part.
                parameters[i] = new Parameter<int>($"{Parameter}_{id_Value[i].Key}", IsJson);
                parameters[i].SetEventId(eventId);
                // Lets UpdateLocal send the child's response to this list.
                parameters[i].ParentParameter = this;
                parameters[i].SetUpdateValue(id_Value[i].Value, operation, eventId);
            }

            return parameters;
        }
    }

    public IParameter[] SetListUpdateValueByLocalValues(ParameterOperationEnum operation = ParameterOperationEnum.Replace,
        int eventId = -1)
    {
        var localValueTemp = GetLocalListValueObject();
        if (IsAssocList())
        {
            return new IParameter[1];
        }
        else
        {
            // One child per local item, in local order, each carrying the item's current value.
            IParameter[] parameters = new IParameter[localValueTemp.Count];
            for (int i = 0; i < parameters.Length; i++)
            {
                // Children are named "name_id" by item Id, and the name uses the enum, ignoring
                // any string name.
                parameters[i] = new Parameter<object>($"{parameter}_{localValueTemp[i].Id}", IsJson);
                parameters[i].SetUpdateValue(localValueTemp[i].Value, operation);
                parameters[i].ParentParameter = this;
                parameters[i].SetEventId(eventId);
            }

            return parameters;
        }
    }

    /// <summary>
    /// The staged value, which is a JSON string when IsJson is set.
    /// </summary>
    public object GetUpdateValue()
    {
        return Value;
    }
}

/// <summary>
/// Single-valued parameter whose local copy is LocalValue, of type T.
/// </summary>
[Serializable]
public class Parameter<T> : IParameter
{
    [JsonIgnore] public T LocalValue;

    public Parameter(ParameterNameEnum id, bool isJson = false)
    {
        parameter = id;
        IsJson = isJson;
    }

    /// <summary>
    /// Goes through the protected setter, so this string name overrides the enum name.
    /// </summary>
    public Parameter(string id, bool isJson = false)
    {
        Parameter = id;
        IsJson = isJson;
    }

    /// <summary>
    /// value is one response Data JSON of the form {"Parameter":…,"Value":…}. With IsJson, Value is
    /// read as a string and then parsed into T; otherwise Value is parsed directly as T. Missing
    /// members are ignored, so an absent Value leaves default(T).
    /// </summary>
    public override IParameter SetLocalValue(object value)
    {
        if (IsJson)
        {
            string json = value.ToString();
            json = JsonConvert.DeserializeObject<ParameterResponseDataClass<string>>(json, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore}).Value;
            LocalValue = JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore });
        }
        else
            LocalValue = JsonConvert.DeserializeObject<ParameterResponseDataClass<T>>(value.ToString(), new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore }).Value;

        return this;
    }

    public override IParameter SetListLocalValue(List<KeyValuePair<int, object>> childItems)
    {
        throw new System.NotImplementedException();
    }


    public T GetLocalValue()
    {
        return LocalValue;
    }

    /// <summary>
    /// A single value has no list items.
    /// </summary>
    public override int GetListCount()
    {
        return 0;
    }

    protected override List<BaseListParameterItemClass<object>> GetLocalListValueObject()
    {
        throw new System.NotImplementedException();
    }

    protected override object GetLocalObjectValue()
    {
        return LocalValue;
    }

    public override bool IsAssocList()
    {
        throw new System.NotImplementedException();
    }

    public override IParameter SetAssocListLocalValue(object jsonList)
    {
        throw new System.NotImplementedException();
    }

    public override List<int> GetListIds()
    {
        throw new System.NotImplementedException();
    }

    public override IParameter SetGetListId(params int[] ids)
    {
        throw new System.NotImplementedException();
    }
}

/// <summary>
/// Pairs an item id with its value. The value is written under the key "V", so list JSON looks like
/// [{"Id":3,"V":…}].
/// </summary>
[Serializable]
public class BaseListParameterItemClass<T>
{
    /// <summary>
    /// The key used for merging and for "name_id" child names; it is not the item's position.
    /// </summary>
    public int Id;
    [JsonProperty("V")]
    public T Value;

    public BaseListParameterItemClass(int id, T value)
    {
        Id = id;
        Value = value;
    }
}

/// <summary>
/// The new() constraint is used only by GetObject.
/// </summary>
[Serializable]
public class ListParameter<T> : IParameter where T : new()
{
    /// <summary>
    /// True means the list is sent and received as one whole value; false means item by item
    /// through named children.
    /// </summary>
    [JsonIgnore] public bool IsAssoc;
    [JsonIgnore] public List<BaseListParameterItemClass<T>> LocalValue = new List<BaseListParameterItemClass<T>>();
    /// <summary>
    /// Ids to request on a fetch, read by ConvertParamsToString for non-associative lists.
    /// </summary>
    [JsonIgnore] private List<int> GetIdsList = new List<int>();

    /// <summary>
    /// isListItemJson applies to each item's value, not to the list as a whole.
    /// </summary>
    public ListParameter(ParameterNameEnum id, bool isListItemJson = false, bool isAssoc = false)
    {
        IsList = true;
        parameter = id;
        IsJson = isListItemJson;
        IsAssoc = isAssoc;
    }

    protected T GetObject()
    {
        return new T();
    }

    /// <summary>
    /// Each pair's key is an item id and its value is that child's response Data JSON. The value is
    /// decoded as in Parameter&lt;T&gt;.SetLocalValue and then merged. Items whose ids are not in
    /// childItems keep their current values.
    /// </summary>
    public override IParameter SetListLocalValue(List<KeyValuePair<int, object>> childItems)
    {
        for (int i = 0; i < childItems.Count; i++)
        {
            T value;
            if (IsJson)
            {
                string json = childItems[i].Value.ToString();
                json = JsonConvert.DeserializeObject<ParameterResponseDataClass<string>>(json, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore }).Value;
                Debug.logger.Log(json);
                value = JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore });
            }
            else
                value = JsonConvert.DeserializeObject<ParameterResponseDataClass<T>>(childItems[i].Value.ToString(), new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore }).Value;

            var item = LocalValue.Find((x) => x.Id == childItems[i].Key);
            if (item != null)
            {
                item.Value = value;
                Debug.logger.Log("Id: " + childItems[i].Key + " updated to: " + item.Value + " | List: " + parameter);
            }
            else
            {
                LocalValue.Add(new BaseListParameterItemClass<T>(childItems[i].Key, value));
                Debug.logger.Log("Id: " + childItems[i].Key + " added value: " +
                          LocalValue[LocalValue.Count - 1].Value + " to List: " + parameter);
            }
        }

        return this;
    }

    public override IParameter SetAssocListLocalValue(object jsonList)
    {
        Debug.logger.Log(jsonList);
        // Replaces the entire local list with the deserialized JSON array of {Id, V} items,
        // instead of merging.
        LocalValue =
            JsonConvert.DeserializeObject<List<BaseListParameterItemClass<T>>>(jsonList.ToString(), new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore });
        return this;
    }

    public override IParameter SetLocalValue(object value)
    {
        throw new System.NotImplementedException();
    }

    public override int GetListCount()
    {
        return LocalValue.Count;
    }

    public override List<int> GetListIds()
    {
        // Returns the internal list itself, not a copy.
        return GetIdsList;
    }

    public override IParameter SetGetListId(params int[] ids)
    {
        // Clearing first means each call replaces the earlier selection instead of adding to it.
        GetIdsList.Clear();
        GetIdsList.AddRange(ids);
        return this;
    }

    /// <summary>
    /// Boxes each item into a new wrapper, so changing the result's items does not reach
    /// LocalValue.
    /// </summary>
    protected override List<BaseListParameterItemClass<object>> GetLocalListValueObject()
    {
        List<BaseListParameterItemClass<object>> items = new List<BaseListParameterItemClass<object>>();
        foreach (var item in LocalValue)
        {
            items.Add(new BaseListParameterItemClass<object>(item.Id, item.Value));
        }

        return items;
    }

    protected override object GetLocalObjectValue()
    {
        throw new NotImplementedException();
    }

    public override bool IsAssocList()
    {
        return IsAssoc;
    }

    /// <summary>
    /// Appends without clearing, using positions as ids. For example, [a,b] adds (0,a) and (1,b).
    /// </summary>
    public void SetLocalValue(List<T> values)
    {
        for (int i = 0; i < values.Count; i++)
            LocalValue.Add(new BaseListParameterItemClass<T>(i, values[i]));
    }

    /// <summary>
    /// Reads a public int field named exactly "id" from each value's runtime type by reflection,
    /// such as PredictionMatchModel.id, and uses it as the item id. All ids are read before any
    /// item is appended.
    /// </summary>
    public void SetLocalValueById(List<T> values)
    {
        List<int> ids = new List<int>();
        for (int i = 0; i < values.Count; i++)
        {
            Type TempType = values[i].GetType();
            System.Reflection.FieldInfo FieldFromType = TempType.GetField("id");
            ids.Add((int) FieldFromType.GetValue(values[i]));
        }

        for (int i = 0; i < values.Count; i++)
            LocalValue.Add(new BaseListParameterItemClass<T>(ids[i], values[i]));
    }
}
