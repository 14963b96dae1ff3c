using System.Collections.Generic;

namespace Lanroren
{
    /// <summary>
    /// The root component of a synced object: it holds every component below it by id.
    /// </summary>
    public interface IEntity : IComponent
    {
        ulong GetTypeHash();
        void AddComponent(IComponent component);
        IComponent GetComponent(ulong id);
        IEnumerable<IComponent> GetAllComponents();
        void DestroyComponent(ulong id);
        void RaiseComponentAttached(string fullPath, IComponent component);
    }
}
