using System;
using Google.Protobuf;

namespace Lanroren
{
    /// <summary>
    /// What every synced component class shares. Its payload in a sync is a protobuf message whose
    /// field 1 is the component's id; ApplyField reads the class's own fields.
    /// </summary>
    public abstract class ComponentBase : IComponent
    {
        private int _changeCount;

        public ulong ID { get; private set; }
        public int RefCount { get; set; }
        public IEntity Root { get; set; }
        public IComponent Parent { get; set; }
        public string FieldName { get; set; }
        public Action OnDestroy { get; set; }
        public Action<IComponent> OnChanged { get; set; }

        public virtual string GetFullPath()
        {
            return Parent.GetFullPath() + "." + FieldName;
        }

        public void IncChangeCount()
        {
            _changeCount++;
            if (Parent != null)
                Parent.IncChangeCount();
        }

        public void DecChangeCount(IComponent c)
        {
            _changeCount--;
            if (_changeCount == 0 && OnChanged != null)
                OnChanged(this);

            if (Parent != null)
                Parent.DecChangeCount(c);
        }

        public virtual void Destroy(bool removeFromRoot = true)
        {
            if (OnDestroy != null)
                OnDestroy();

            Root = null;
            Parent = null;
            RefCount = 0;
            OnChanged = null;
            OnDestroy = null;
        }

        public void ApplySync(IDisposable inputStream, ISyncContext context)
        {
            var input = (CodedInputStream)inputStream;
            bool changed = false;
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if (tag == 8)
                {
                    ID = input.ReadUInt64();
                }
                else if (ApplyField(input, tag, context))
                {
                    changed = true;
                }
                else
                {
                    input.SkipLastField();
                }
            }

            if (changed)
                context.ComponentChanged(this);
        }

        /// <summary>
        /// Reads the field of this tag and returns true, or returns false for a tag the class does
        /// not have.
        /// </summary>
        protected abstract bool ApplyField(CodedInputStream input, uint tag, ISyncContext context);

        /// <summary>
        /// A field holding a component id moved from oldId to newId: the old component loses a
        /// reference, the new one gains it and sits under this component at fieldName.
        /// </summary>
        protected void ComponentIdChanged(ISyncContext context, ulong oldId, ulong newId, string fieldName)
        {
            if (oldId != 0)
            {
                context.AddRefCountOperation(oldId, -1);
                context.ParentChanged(null, oldId, fieldName);
            }
            context.AddRefCountOperation(newId, 1);
            context.ParentChanged(this, newId, fieldName);
        }
    }
}
