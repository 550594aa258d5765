/*
 * Unity component that connects IParameter objects to the remote calls of
 * TordeLix.Singleton<TordeLix.VelroraKit>. The fetch methods send a name string built by
 * ConvertParamsToString, while UpdateParameters posts the parameter objects themselves. Each
 * response callback first requires a success status on every item, and only then lets UpdateLocal
 * match the items back to the requesting parameters by name and write their local values. Awake
 * publishes Instance, so Instance is null until the component has woken.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TordeLix;
using UnityEngine;

public class ParameterHelper : MonoBehaviour
{
    public static ParameterHelper Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// callback is invoked on every outcome without a null check, so it must not be null.
    /// </summary>
    public void GetParametersById(int userId, Action<bool> callback, string eventId = null,
        params IParameter[] parameters)
    {
        TordeLix.Singleton<TordeLix.VelroraKit>.Instance.GetUserParameterById(userId,
            (status, response, message, code) =>
            {
                if (status)
                {
                    // A transport success still counts as a failure if any item's status is not
                    // 200, 201 or 204.
                    status = CheckResponse(response);
                    if (status)
                        UpdateLocal(response, parameters.ToDynList());
                }

                callback.Invoke(status);
            }, eventId, true, true, ConvertParamsToString(parameters));
    }

    /// <summary>
    /// Returns the request object. eventId -1 sends no event id, and callback may be null here.
    /// </summary>
    public RequestClass<ParameterResponseClass[]> GetParameters(Action<bool> callback, int eventId = -1, bool autoFire = true, bool forceRetry = true, params IParameter[] parameters)
    {
        return TordeLix.Singleton<TordeLix.VelroraKit>.Instance.GetParameters(
            (bool status, ParameterResponseClass[] response, string message, int code) =>
            {
                if (status)
                {
                    status = CheckResponse(response);
                    if (status)
                        UpdateLocal(response, parameters.ToDynList());
                }

                if (callback != null)
                    callback.Invoke(status);
            }, eventId != -1 ? eventId.ToString() : null, autoFire, forceRetry, ConvertParamsToString(parameters));

    }

    /// <summary>
    /// When updateLocal is false, responses are only checked and never written back to the local
    /// values.
    /// </summary>
    public void UpdateParameters(Action<bool> callback, bool updateLocal, bool forceRetry = true,
        params IParameter[] parameters)
    {
        TordeLix.Singleton<TordeLix.VelroraKit>.Instance.PostParameters(
            (bool status, ParameterResponseClass[] response, string message, int code) =>
            {
                if (status)
                {
                    status = CheckResponse(response);
                    if (status)
                    {
                        if (updateLocal)
                            UpdateLocal(response, parameters.ToDynList());
                    }
                }

                callback.Invoke(status);
            }, parameters, true, forceRetry);
    }

    /// <summary>
    /// True for an empty array. Stops at the first status outside 200, 201 and 204.
    /// </summary>
    public bool CheckResponse(ParameterResponseClass[] result)
    {
        bool status = true;
        for (var i = 0; i < result.Length; i++)
        {
            if (result[i].Status != 200 && result[i].Status != 201 && result[i].Status != 204)
            {
                status = false;
                break;
            }
        }

        return status;
    }

    /// <summary>
    /// Single parameters need an exact name match, and only the first matching item is used. Lists,
    /// and children that have a ParentParameter, match on the part of the response name before the
    /// first underscore.
    /// </summary>
    public void UpdateLocal(ParameterResponseClass[] updateParameters, List<IParameter> parameters)
    {
        for (var i = 0; i < parameters.Count; i++)
        {
            if (parameters[i].IsList || parameters[i].ParentParameter != null)
            {
                // A child made by SetListUpdateValue is resolved to its parent list, so the list
                // receives the item.
                var param = (parameters[i].IsList) ? parameters[i] : parameters[i].ParentParameter;
                List<KeyValuePair<int, object>> tempParams = new List<KeyValuePair<int, object>>();
                for (var j = 0; j < updateParameters.Length; j++)
                {
                    var value = JsonConvert.DeserializeObject<ParameterResponseDataClass<object>>(updateParameters[j].Data.ToString(), new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore});
                    // For example, "Items_3" splits into ["Items","3"].
                    string[] nameParts = value.Parameter.Split('_');
                    if (nameParts[0] == param.Parameter)
                    {
                        // On status 201, the response's DefaultValue is applied in place of Value.
                        if (updateParameters[j].Status == 201)
                        {
                            value.Value = value.DefaultValue;
                            Debug.logger.Log(string.Format("Parameter {0} value changed with DefValue {1}", nameParts[0], value.DefaultValue));
                        }
                        // Items with status 204 match but are not applied, so the local value is
                        // kept.
                        if (updateParameters[j].Status != 204)
                        {
                            if (param.IsAssocList())
                            {
                                
                                Debug.logger.Log(string.Format("Parameter {0} is assoc", nameParts[0]));
                                // An associative list is replaced whole from the first matching
                                // item, and the scan stops there.
                                param.SetAssocListLocalValue(value.Value);

                                break;
                            }
                            // Serialized again so that SetListLocalValue sees any substituted
                            // default. The id is the number after the underscore: "Items_3" gives
                            // id 3.
                            updateParameters[j].Data = JsonConvert.SerializeObject(value);
                            tempParams.Add(new KeyValuePair<int, object>(Int32.Parse(nameParts[1]),
                                updateParameters[j].Data));
                        }
                    }
                }

                // All collected items are merged in one call. Associative lists were already
                // handled inside the loop.
                if (!param.IsAssocList())
                    param.SetListLocalValue(tempParams);
            }
            else
            {
                for (var j = 0; j < updateParameters.Length; j++)
                {
                    var value = JsonConvert.DeserializeObject<ParameterResponseDataClass<object>>(updateParameters[j].Data.ToString(), new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore});
                    if (parameters[i].Parameter == value.Parameter)
                    {
                        if (updateParameters[j].Status == 201)
                        {
                            value.Value = value.DefaultValue;
                            // Written back into Data so that SetLocalValue reads the substituted
                            // default.
                            updateParameters[j].Data = JsonConvert.SerializeObject(value);
                            Debug.logger.Log(string.Format("Parameter {0} value changed with DefValue {1}",
                                parameters[i].Parameter, value.DefaultValue));
                        }

                        if (updateParameters[j].Status != 204)
                        {
                            parameters[i].SetLocalValue(updateParameters[j].Data);
                        }

                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Serializes each parameter with only Parameter, Operation, EventId and Value, because the
    /// other members are JsonIgnore or private.
    /// </summary>
    string GetPostParameters(IParameter[] parameters)
    {
        Debug.logger.Log(JsonConvert.SerializeObject(parameters));
        return JsonConvert.SerializeObject(parameters);
    }

    /// <summary>
    /// Comma-separated enum names. For example, single "Coins" plus non-associative list "Items"
    /// with ids 3 and 7 gives "Coins,Items_3,Items_7". IsList is checked first, so IsAssocList is
    /// only asked of lists.
    /// </summary>
    static string ConvertParamsToString(IParameter[] parameters)
    {
        string value = string.Empty;
        for (var i = 0; i < parameters.Length; i++)
        {
            if (i != 0)
                value += ",";

            if (parameters[i].IsList && !parameters[i].IsAssocList())
                for (var j = 0; j < parameters[i].GetListIds().Count; j++)
                {
                    if (j != 0)
                        value += ",";
                    value += parameters[i].parameter.ToString() + "_" + parameters[i].GetListIds()[j];
                }
            else
                value += parameters[i].parameter.ToString();
        }

        return value;
    }
}
