/*
 * Wraps a map from keys to component ids so that callers see components: lookups, the indexer,
 * Values and the enumerator each resolve a stored id through the entity's GetComponent and cast it
 * to TValue. Sync data enters through ApplySync, which reads a nested change log when the
 * context's OpCode is 2 and otherwise reads consecutive full map entries. Each id that enters or
 * leaves the map during sync is reported to the context as a reference-count change of +1 or -1,
 * together with a parent change. Change counts pass up the Parent chain, and OnChanged fires when
 * this collection's own count returns to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lanroren
{
	public class ComponentsDictionary<TKey, TValue> : IComponent, IEnumerable<KeyValuePair<TKey, TValue>>, ITryGetValue<TKey,TValue>, ITryGetValue
	{
		private IEntity _entity;
		/// <summary>
		/// Holds ids rather than components; the dictionary passed to the constructor is this same
		/// instance, so the caller's dictionary sees every sync change.
		/// </summary>
		private Dictionary<TKey, ulong> _innerData;
		/// <summary>
		/// Pending-change counter, raised by IncChangeCount and lowered by DecChangeCount in pairs.
		/// </summary>
		private int _changeCount;

		public ulong ID { get; private set; }
		public int RefCount { get; set; }
		public IEntity Root { get; set; }
		public IComponent Parent { get; set; }
		public Action OnDestroy { get; set; }
		public Action<IComponent> OnChanged { get; set; }
		public string FieldName { get; set; }
		
		public ComponentsDictionary(IComponent parent, string fieldName, IEntity entity, Dictionary<TKey, ulong> items)
		{
			Parent = parent;
			FieldName = fieldName;
			Root = entity;
			_entity = entity;
			_innerData = items;
		}

		public bool ContainsKey(TKey key)
		{
			return _innerData.ContainsKey(key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			ulong id;
			if (_innerData.TryGetValue(key, out id))
			{
				// The id is resolved on every lookup, so the result is whatever the entity
				// currently holds for that id; an incompatible component makes the cast throw.
				value = (TValue) _entity.GetComponent(id);
				return true;
			}
			else
			{
				value = default(TValue);
				return false;
			}
		}

		public string GetFullPath()
		{
			// Recurses up the parents, e.g. a parent path "root.items" and FieldName "slots" give
			// "root.items.slots"; Parent must be set.
			return Parent.GetFullPath() + "." + FieldName;
		}

		public void IncChangeCount()
		{
			_changeCount++;
			// Each ancestor counts the pending change as well.
			Parent.IncChangeCount();
		}

		public void DecChangeCount(IComponent c)
		{
			_changeCount--;
			// Fires only when the count is back at exactly zero, so nested Inc/Dec pairs raise one
			// notification at the outermost Dec.
			if (_changeCount == 0 && OnChanged != null)
				OnChanged(this);

			// Forwarded after the local notification, with the original component c passed through
			// unchanged.
			Parent.DecChangeCount(c);
		}

		public void Destroy(bool removeFromRoot = true)
		{
			if (removeFromRoot)
			{
				// Only the referenced components are destroyed; the id map itself is not cleared.
				foreach (var id in _innerData.Values)
				{
					_entity.DestroyComponent(id);
				}
			}

			Root = null;
			Parent = null;
			RefCount = 0;
			OnChanged = null;
			OnDestroy = null;
		}

		public void ApplySync(IDisposable inputStream, ISyncContext context)
		{
			throw new NotImplementedException();
		}

		public bool TryGetValue(object key, out object value)
		{
			ulong id;
			// The key is cast to TKey, so a key of another type throws instead of returning false.
			if (_innerData.TryGetValue((TKey)key, out id))
			{
				value = (TValue) _entity.GetComponent(id);
				return true;
			}
			else
			{
				value = default(TValue);
				return false;
			}
		}

		/// Index into dictionary.
		public TValue this[TKey key]
		{
			// A missing key throws KeyNotFoundException from the inner dictionary.
			get { return (TValue) _entity.GetComponent(_innerData[key]); }
			set { throw new NotImplementedException(); }
		}

		public IEnumerable<TKey> Keys
		{
			get { return _innerData.Keys; }
		}

		public IEnumerable<TValue> Values
		{
			get
			{
				// Lazy: each component is fetched only when iteration reaches it.
				foreach (var kv in _innerData)
					yield return (TValue)_entity.GetComponent(kv.Value);
			}
			set { throw new NotImplementedException(); }
		}

		#region IEnumerable

		/// Returns an enumerator that iterates through the collection.
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return new Enumerator(_entity, _innerData);
		}

		/// Returns an enumerator that iterates through a collection.
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region List

		public int Count { get { return _innerData.Count; } set { throw new NotImplementedException(); } }

		/// Applies the given change log to the current collection
		public bool ApplySyncWireMapChangeLog(Google.Protobuf.CodedInputStream input, Google.Protobuf.Collections.MapField<TKey, ulong>.Codec codec, ISyncContext context)
		{
			bool changed = false;
			int command = 0;
			uint newLength = 0;
			bool itemCommand = false;

			Google.Protobuf.UnknownFieldSet unknownFields = null;
			uint tag;
			// Field 1 (tag 8) carries the command and field 3 (tag 26) starts a run of map
			// entries; other tags are consumed through UnknownFieldSet so the reader stays
			// aligned.
			while ((tag = input.ReadTag()) != 0)
			{
				switch (tag)
				{
					default:
						unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(unknownFields, input);
						break;

					case 8:
						{
							command = input.ReadInt32();
							break;
						}
					case 16:
						{
							newLength = input.ReadUInt32();
							break;
						}

					case 26:  // typical: 0x1a
						{
							itemCommand = true;
							// Command 1 replaces the whole map: every old id is released with -1
							// and a null parent before each new entry takes +1 with the current
							// collection as parent.
							if (command == 1)
							{
								Dictionary<TKey, ulong> list = _innerData;
								// First handle items being removed due to array re-init overwrite
								foreach (var kv in list)
								{
									var id = kv.Value;
									context.AddRefCountOperation(id, -1);
									context.ParentChanged(null, id, "*");
								}
								changed = true;
								list.Clear();

								var fieldCodec = new MapEntryAdapter<TKey, ulong>(codec);
								// The loop continues while the next tag has field number 3, e.g.
								// 26 >> 3 = 3; ReadTag has already consumed that tag, so
								// ReadMessage reads the following entry directly.
								do
								{
									fieldCodec.Reset();
									input.ReadMessage(fieldCodec);
									// Add throws if the same key appears twice in one replacement.
									list.Add(fieldCodec.Key, fieldCodec.Value);

									// Now handle items being added at the array re-init overwrite
									{
										var id = fieldCodec.Value;
										context.AddRefCountOperation(id, 1);
										context.ParentChanged(context.CurrentComponentCollection, id, "*");
									}
								} while (input.ReadTag() >> 3 == 3);
							}
							else
							{
								Dictionary<TKey, ulong> list = _innerData;
								var fieldCodec = new MapEntryAdapter<TKey, ulong>(codec);
								do
								{
									fieldCodec.Reset();
									input.ReadMessage(fieldCodec);

									ulong oldValue;
									// A missing key leaves oldValue at 0, so id 0 stands for "no
									// previous component" and is never released.
									list.TryGetValue(fieldCodec.Key, out oldValue);
									if (oldValue != 0)
									{
										context.AddRefCountOperation(oldValue, -1);
										context.ParentChanged(null, oldValue, "*");
									}

									// A deletion entry removes the key after its old id is
									// released; any other entry overwrites the key and takes a
									// reference on the new id.
									if (fieldCodec.Del)
									{
										changed = true;
										list.Remove(fieldCodec.Key);
									}
									else
									{
										changed = true;
										list[fieldCodec.Key] = fieldCodec.Value;

										{
											var id = fieldCodec.Value;
											context.AddRefCountOperation(id, 1);
											context.ParentChanged(context.CurrentComponentCollection, id, "*");
										}
									}
								} while (input.ReadTag() >> 3 == 3);
							}
							break;
						}
				}
			}

			// A replace command carrying no entries never reaches case 26, so the empty-map case
			// releases and clears the old ids here.
			if (command == 1 && !itemCommand)
			{
				// Handle specical case where the length is 0.
				foreach (var kv in _innerData)
				{
					var oldValue = kv.Value;
					context.AddRefCountOperation(oldValue, -1);
					context.ParentChanged(null, oldValue, "*");
				}
				changed = true;
				_innerData.Clear();
			}
			return changed;
		}

		public bool ApplySync(Google.Protobuf.CodedInputStream input, Google.Protobuf.Collections.MapField<TKey, ulong>.Codec codec, ISyncContext context)
		{
			bool changed = false;
			// The change log is a nested message; the value returned by StartSubItem is handed
			// back to EndSubItem to close it.
			if (context.OpCode == 2)
			{
				// This is the ChangeLog case
				int command = ProtoExtension.StartSubItem(input);
				{
					changed = ApplySyncWireMapChangeLog(input, codec, context);
				}
				ProtoExtension.EndSubItem(input, command);
			}
			else
			{
				// This is the full content case
				do
				{
					// Full content is appended without clearing first, so a key that already
					// exists makes Add throw; the loop continues while the next tag equals
					// codec.MapTag.
					var entry = new MapEntryAdapter<TKey, ulong>(codec);
					input.ReadMessage(entry);
					changed = true;
					_innerData.Add(entry.Key, entry.Value);

					{
						var id = _innerData[entry.Key];
						context.AddRefCountOperation(id, 1);
						context.ParentChanged(context.CurrentComponentCollection, id, "*");
					}
				} while (input.MaybeConsumeTag(codec.MapTag));
			}
			return changed;
		}

		/// <summary>
		/// Wraps the inner dictionary enumerator and resolves ids only when Current is read; Reset
		/// restarts from a fresh inner enumerator.
		/// </summary>
		[Serializable]
		public struct Enumerator : IEnumerator<KeyValuePair<TKey, TValue>>
		{
			private IEntity _entity;
			private Dictionary<TKey, ulong> _innerData;
			private Dictionary<TKey, ulong>.Enumerator _enumerator;

			internal Enumerator(IEntity entity, Dictionary<TKey, ulong> items)
			{
				_entity = entity;
				_innerData = items;
				_enumerator = items.GetEnumerator();
			}

			#region Implementation of IEnumerator

			public bool MoveNext()
			{
				return _enumerator.MoveNext();
			}

			public KeyValuePair<TKey, TValue> Current
			{
				get
				{
					// Each read of Current calls GetComponent again.
					return new KeyValuePair<TKey, TValue>(_enumerator.Current.Key, 
						(TValue) _entity.GetComponent(_enumerator.Current.Value));
				}
			}

			public void Dispose()
			{
			}

			void IEnumerator.Reset()
			{
				_enumerator = _innerData.GetEnumerator();
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			#endregion
		}

		#endregion
	}
}
