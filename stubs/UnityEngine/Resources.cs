// Stand-in for UnityEngine.Resources and ScriptableObject (Unity is not available here): Load returns what
// the host registered under that path (prefabs, ScriptableObject assets, sprites).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The host's part: registers an asset; a GameObject becomes a prefab, out of the scene.</summary>
        public static T Register<T>(string path, T asset) where T : Object
        {
            if (asset is GameObject go) Engine.MakeAsset(go);
            assets[path] = asset;
            return asset;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            return assets.TryGetValue(path, out var a) && Object.IsAlive(a) && systemTypeInstance.IsInstanceOfType(a) ? a : null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }
}
