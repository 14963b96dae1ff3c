using System;
using System.Collections.Generic;

namespace Lanroren
{
    /// <summary>
    /// What every synced entity class shares: the components below it by id. Its path is its class
    /// name, the root of every pattern below it.
    /// </summary>
    public abstract class EntityBase : ComponentBase, IEntity
    {
        private readonly Dictionary<ulong, IComponent> _components = new Dictionary<ulong, IComponent>();

        /// <summary>
        /// Raised with the full path of each component that a sync hangs below this entity.
        /// </summary>
        public Action<string, IComponent> OnComponentAttached;

        public ulong GetTypeHash()
        {
            return ComponentFactory.GetTypeHash(GetType());
        }

        public override string GetFullPath()
        {
            return GetType().Name;
        }

        public void AddComponent(IComponent component)
        {
            component.Root = this;
            _components[component.ID] = component;
        }

        public IComponent GetComponent(ulong id)
        {
            IComponent component;
            _components.TryGetValue(id, out component);
            return component;
        }

        public IEnumerable<IComponent> GetAllComponents()
        {
            return _components.Values;
        }

        public void DestroyComponent(ulong id)
        {
            IComponent component;
            if (_components.TryGetValue(id, out component))
            {
                _components.Remove(id);
                component.Destroy();
            }
        }

        public void RaiseComponentAttached(string fullPath, IComponent component)
        {
            if (OnComponentAttached != null)
                OnComponentAttached(fullPath, component);
        }

        public override void Destroy(bool removeFromRoot = true)
        {
            foreach (var id in new List<ulong>(_components.Keys))
            {
                DestroyComponent(id);
            }
            base.Destroy(removeFromRoot);
        }
    }
}
