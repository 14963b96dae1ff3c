using System.Collections.Generic;

namespace Lanroren {
    /// <summary>
    /// State shared by one entity sync: the opcode being applied, the collection that new component
    /// ids belong to, the ref-count changes, parent changes and changed components it gathers.
    /// </summary>
    public interface ISyncContext {
        uint OpCode { get; set; }
        object CurrentComponentCollection { get; set; }
        void AddRefCountOperation(ulong oldVal, int p1);
        void ClearRefCountOperation();
        List<KeyValuePair<ulong, int>> GetAllRefCountOperation();
        void ParentChanged(object parent, ulong id, string fieldName = "*");
        Dictionary<ulong, KeyValuePair<object, string>> GetParentDictionary();
        void ComponentChanged(object c);
        List<object> GetChangedComponents();
    }
}
