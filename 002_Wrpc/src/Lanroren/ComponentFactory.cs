using System;
using System.Collections.Generic;
using System.Text;
using Extensions.Data;

namespace Lanroren
{
    /// <summary>
    /// Knows every component class by its type hash, the xxHash32 of its full name that entity
    /// syncs carry, and makes new components of them.
    /// </summary>
    public static class ComponentFactory
    {
        private static Dictionary<ulong, Type> _types = new Dictionary<ulong, Type>();

        public static ulong GetTypeHash(Type type)
        {
            byte[] name = Encoding.UTF8.GetBytes(type.FullName);
            return XXHash.XXH32(name, 0, name.Length, 0);
        }

        /// <summary>
        /// Null when no loaded component class has this hash.
        /// </summary>
        public static Type GetType(ulong typeHash)
        {
            Type type;
            if (!_types.TryGetValue(typeHash, out type))
            {
                // Classes of assemblies loaded since the last lookup are added on a miss.
                _types = FindComponentTypes();
                _types.TryGetValue(typeHash, out type);
            }
            return type;
        }

        public static IComponent Create(IEntity root, ulong typeHash)
        {
            Type type = GetType(typeHash);
            if (type == null)
            {
                throw new Exception($"No component type has the hash {typeHash}");
            }
            var component = (IComponent)Activator.CreateInstance(type);
            component.Root = root;
            return component;
        }

        private static Dictionary<ulong, Type> FindComponentTypes()
        {
            var types = new Dictionary<ulong, Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] candidates;
                try
                {
                    candidates = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    candidates = e.Types;
                }
                foreach (var type in candidates)
                {
                    if (type != null && type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters
                        && typeof(IComponent).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        types[GetTypeHash(type)] = type;
                    }
                }
            }
            return types;
        }
    }
}
