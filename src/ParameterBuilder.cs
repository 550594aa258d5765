/*
 * Collects parameters across calls. AddMiddleParam adds a batch and chains; AddParam adds a final
 * batch and returns everything gathered so far as an array for a params call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParameterBuilder
{
    public List<IParameter> Parameter = new List<IParameter>();

    public IParameter[] AddParam(params IParameter[] batch)
    {
        Parameter.AddRange(batch);
        return Parameter.ToArray();
    }

    public ParameterBuilder AddMiddleParam(params IParameter[] batch)
    {
        Parameter.AddRange(batch);
        return this;
    }
}
