/*
 * Keeps values by string key up to a capacity. TryGetObject raises a found entry's use count and
 * stamps it from a shared clock. AddObject evicts by those two fields before it stores.
 */
using System.Collections.Generic;

/// <summary>
/// Keeps up to a fixed number of objects by name; when full, adding drops the one used least
/// often (the older of equals).
/// </summary>
public class FrequencyCache<T>
{
    class Entry
    {
        public T value;
        public int uses;
        public long lastUse;
    }

    private readonly int _capacity;
    private readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>();
    private long _clock;

    public FrequencyCache(int capacity)
    {
        _capacity = capacity;
    }

    public bool TryGetObject(string key, out T value)
    {
        Entry entry;
        if (_entries.TryGetValue(key, out entry))
        {
            entry.uses++;
            entry.lastUse = ++_clock;
            value = entry.value;
            return true;
        }
        value = default(T);
        return false;
    }

    public void AddObject(string key, T value)
    {
        // Overwriting a key that is present never evicts; only a new key at capacity does.
        if (!_entries.ContainsKey(key) && _entries.Count >= _capacity)
        {
            string drop = null;
            Entry least = null;
            foreach (var pair in _entries)
            {
                // Fewest uses loses first, then the older stamp: with A (2 uses, stamp 5), B (1,
                // 7) and C (1, 3), C is dropped.
                if (least == null || pair.Value.uses < least.uses || (pair.Value.uses == least.uses && pair.Value.lastUse < least.lastUse))
                {
                    least = pair.Value;
                    drop = pair.Key;
                }
            }
            _entries.Remove(drop);
        }
        // A stored or replaced entry restarts at one use.
        _entries[key] = new Entry { value = value, uses = 1, lastUse = ++_clock };
    }
}
