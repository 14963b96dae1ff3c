/*
 * Collects the side effects of applying changes: reference-count operations as id and int pairs,
 * each id's latest parent and field name, and the changed components. The getters return the live
 * collections, not copies, so callers see and can alter the stored state.
 */
using System.Collections.Generic;

namespace Lanroren {
    public class SyncContext : ISyncContext {
        /// <summary>
        /// Per instance, so ref-count operations and changed components belong to one
        /// SyncContext and persist until cleared; the parent dictionary is per instance too.
        /// </summary>
        private readonly List<KeyValuePair<ulong, int>> _refCountOperations =
            new List<KeyValuePair<ulong, int>>();

        private readonly Dictionary<ulong, KeyValuePair<object, string>> _parentDictionary =
            new Dictionary<ulong, KeyValuePair<object, string>>();

        private readonly List<object> _changedComponents = new List<object>();
        public uint OpCode { get; set; }
        public object CurrentComponentCollection { get; set; }

        /// <summary>
        /// Each call appends, even for an id already present, so repeated ids keep every operation
        /// in call order.
        /// </summary>
        public void AddRefCountOperation(ulong oldVal, int p1) {
            _refCountOperations.Add(new KeyValuePair<ulong, int>(oldVal, p1));
        }

        public void ClearRefCountOperation() {
            _refCountOperations.Clear();
        }

        public List<KeyValuePair<ulong, int>> GetAllRefCountOperation() {
            return _refCountOperations;
        }

        /// <summary>
        /// Id 0 is ignored, and a later call for the same id replaces its parent entry.
        /// </summary>
        public void ParentChanged(object parent, ulong id, string fieldName = "*") {
            if (id > 0)
                _parentDictionary[id] = new KeyValuePair<object, string>(parent, fieldName);
        }

        public Dictionary<ulong, KeyValuePair<object, string>> GetParentDictionary() {
            return _parentDictionary;
        }

        public void ComponentChanged(object c) {
            _changedComponents.Add(c);
        }

        public List<object> GetChangedComponents() {
            return _changedComponents;
        }
    }
}
