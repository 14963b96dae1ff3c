using System;

namespace Lanroren
{
    /// <summary>
    /// A synced part of an entity, known by its id. It sits under a parent at a field name, is
    /// kept alive by the references counted in RefCount, and raises OnChanged once a sync that
    /// changed it is fully applied.
    /// </summary>
    public interface IComponent
    {
        ulong ID { get; }
        int RefCount { get; set; }
        IEntity Root { get; set; }
        IComponent Parent { get; set; }
        string FieldName { get; set; }
        Action OnDestroy { get; set; }
        Action<IComponent> OnChanged { get; set; }
        string GetFullPath();
        void IncChangeCount();
        void DecChangeCount(IComponent c);
        void Destroy(bool removeFromRoot = true);
        /// <summary>
        /// Reads this component's fields from a CodedInputStream limited to its payload.
        /// </summary>
        void ApplySync(IDisposable inputStream, ISyncContext context);
    }
}
