/*
 * Loads assets from Resources by path and caches them in a static dictionary, but only when no
 * type is given.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ResourcesLoader
{
    public class Loader
    {
        static Dictionary<string, Object> ResourcesList = new Dictionary<string, Object>();
        public static Object Load(string res, System.Type type)
        {
            // A cached entry is returned whatever type is requested.
            if (ResourcesList.ContainsKey(res))
            {
                return ResourcesList[res];
            }

            Object Asset = null;
            // Typed loads, sprites included, are never cached and go to Resources on every call.
            if (type != null)
            {
                if (type == typeof(Sprite))
                {
                    return Resources.Load<Sprite>(res);
                }

                return Resources.Load(res, type);
            }
            else
            {
                // Even a null result is cached under its path.
                Asset = Resources.Load(res);
                ResourcesList.Add(res, Asset);
            }

            return Asset;
        }
    }
}
