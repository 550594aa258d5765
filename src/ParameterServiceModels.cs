/*
 * Response shapes. Each item carries a Status and a Data object, which parses as a name, a value
 * and a default value.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class ParameterResponseClass
{
    public int Status;
    public string Message;
    public object Data;
}

[Serializable]
public class ParameterResponseDataClass<T>
{
    public string Parameter;
    public T Value;
    public T DefaultValue;

    /// <summary>
    /// Write-only alias that fills Value.
    /// </summary>
    public T NewValue
    {
        set { Value = value; }
    }
}
