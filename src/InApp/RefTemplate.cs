/*
 * Abstract base wrapping one value of type T, assigned by its constructor.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace InApp
{
    public abstract class RefTemplate<T>
    {
        public T Value;

        public RefTemplate(T v)
        {
            Value = v;
        }
    }
}
