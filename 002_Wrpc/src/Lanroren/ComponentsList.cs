/*
 * Exposes a list of component ids as a sequence of components of type T, resolving each id through
 * the entity when it is indexed or enumerated. ApplySync either appends a packed run of ids (full
 * content) or, when OpCode is 2, reads a nested change log. In the change log, command 1 replaces
 * the whole list; otherwise the list is resized to a new length and single index/value items
 * overwrite slots. Each id entering or leaving the list is reported to the context as a
 * reference-count change of +1 or -1 and a parent change, with a null parent on removal. Change
 * counts propagate up the Parent chain, and OnChanged fires when this list's count returns to
 * zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;

namespace Lanroren
{
	public class ComponentsList<T> : IComponent, IEnumerable<T>
	{
		private IEntity _entity;
		/// <summary>
		/// The caller's list instance, mutated in place by sync.
		/// </summary>
		private List<ulong> _innerData;
		private int _changeCount;

		public ulong ID { get; private set; }
		public int RefCount { get; set; }
		public IEntity Root { get; set; }
		public IComponent Parent { get; set; }
		public string FieldName { get; set; }
		
		public ComponentsList(IComponent parent, string fieldName, IEntity entity, List<ulong> items)
		{
			FieldName = fieldName;
			Parent = parent;
			Root = entity;
			_entity = entity;
			_innerData = items;
		}

		#region IEnumerable

		/// Returns an enumerator that iterates through the collection.
		public IEnumerator<T> GetEnumerator()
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

		public int Count { get { return _innerData.Count; } private set { throw new NotImplementedException(); } }

		/// <summary>
		/// An out-of-range index throws ArgumentOutOfRangeException from the inner list.
		/// </summary>
		public T this[int index] { get { return (T) _entity.GetComponent(_innerData[index]); } set { throw new NotImplementedException(); } }

		public string GetFullPath()
		{
			// For example, a parent path "root" and FieldName "slots" give "root.slots"; Parent
			// must be set.
			return Parent.GetFullPath() + "." + FieldName;
		}

		public void IncChangeCount()
		{
			_changeCount++;
			Parent.IncChangeCount();
		}

		public void DecChangeCount(IComponent c)
		{
			_changeCount--;
			// Fires only when the count returns to exactly zero, so nested changes notify once.
			if (_changeCount == 0 && OnChanged != null)
				OnChanged(this);

			Parent.DecChangeCount(c);
		}

		public Action OnDestroy { get; set; }
		public Action<IComponent> OnChanged { get; set; }

		public void Destroy(bool removeFromRoot = true)
		{
			if (removeFromRoot)
			{
				foreach (var id in _innerData)
				{
					// Ids are destroyed through Root, so Root must still be set when this runs.
					Root.DestroyComponent(id);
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

		/// Apply a given change log to the given component list respecting RefCount auto change.
		public bool ApplySyncWireArrayChangeLog(CodedInputStream input, Google.Protobuf.FieldCodec<ulong> codec, ISyncContext context)
		{
			bool changed = false;
			int command = 0;
			uint newLength = 0;
			ulong defaultValue = 0;
			bool itemCommand = false;

			Google.Protobuf.UnknownFieldSet unknownFields = null;
			uint tag;
			// Field 1 (tag 8) is the command, field 2 (tag 16) the new length, and field 3 arrives
			// as either tag 24 or tag 26; unknown fields are skipped via UnknownFieldSet.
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

					case 24:  // kItemsFieldNumber
					case 26:  // kItemsFieldNumberWireFormat
					{
						itemCommand = true;
						// Command 1 releases every old id, clears the list, reads a
						// length-prefixed packed run of ids, and then adds a reference for each
						// new id.
						if (command == 1)
						{
							var list = _innerData;
							// First handle items being removed due to array re-init overwrite
							ProcessComponentIdChange(_innerData, context, null, -1);

							changed = true;
							list.Clear();

							// A zero length leaves the list empty and adds no references.
							int length = input.ReadLength();
							if (length > 0)
							{
								var oldLimit = input.PushLimit(length);
								while (!input.ReachedLimit)
								{
									list.Add(input.ReadUInt64());
								}
								input.PopLimit(oldLimit);
							}

							// Now handle items being added at the array re-init overwrite
							ProcessComponentIdChange(_innerData, context, context.CurrentComponentCollection, 1);
						}
						else
						{
							// Otherwise the list is first padded with id 0 up to newLength, then
							// the item changes are applied, then it is trimmed from the end,
							// releasing each trimmed id; e.g. 5 items with newLength 3 release and
							// remove index 4, then index 3.
							var list = _innerData;

							{
								// Extend defaults
								while (list.Count < newLength)
								{
									changed = true;
									list.Add(defaultValue);
								}

								// Items arrive as sub-messages repeated under the tag that led
								// here.
								changed = ApplySyncWireArrayChangeLogItemRepeated(input, context, newLength);

								// Trim
								while (list.Count > newLength)
								{
									// First handle items being removed from resizing.
									{
										var id = list[list.Count-1];
										context.AddRefCountOperation(id, -1);
										context.ParentChanged(null, id, "*");
									}
									changed = true;
									list.RemoveAt(list.Count-1);
								}
							}
						}
						break;
					}
				}
			}

			// With no item field only the length applies: newLength 0, which is also the value
			// when field 2 is absent, releases and clears everything; otherwise the list is padded
			// with 0 or trimmed from the end as above.
			if (!itemCommand)
			{
				if (newLength == 0)
				{
					// Special case for empty array
					// Clear
					ProcessComponentIdChange(_innerData, context, null, -1);

					changed = true;
					_innerData.Clear();
				}
				else
				{
					// Extend defaults
					while (_innerData.Count < newLength)
					{
						changed = true;
						_innerData.Add(defaultValue);
					}

					// Trim
					while (_innerData.Count > newLength)
					{
						// First handle items being removed from resizing.
						{
							var id = _innerData[_innerData.Count-1];
							context.AddRefCountOperation(id, -1);
							context.ParentChanged(null, id, "*");
						}
						changed = true;
						_innerData.RemoveAt(_innerData.Count-1);
					}
				}
			}

			return changed;
		}

		/// <summary>
		/// Applies refCountVar to each id and reports its parent: callers pass null with -1 for
		/// removal and the current collection with +1 for addition.
		/// </summary>
		public static void ProcessComponentIdChange(IList<ulong> list, ISyncContext context, object currentComponentCollection, int refCountVar)
		{
			foreach (var id in list)
			{
				context.AddRefCountOperation(id, refCountVar);
				context.ParentChanged(currentComponentCollection, id, "*");
			}
		}

		/// Apply a given single change log item at given index to the given component list respecting RefCount auto change.
		private bool ApplySyncWireArrayChangeLogItem(CodedInputStream input, ISyncContext context, uint newLength)
		{
			int index = 0;
			ulong value = 0;

			Google.Protobuf.UnknownFieldSet unknownFields = null;
			uint tag;
			while ((tag = input.ReadTag()) != 0)
			{
				switch (tag)
				{
					default:
						unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(unknownFields, input);
						break;

					case 8:
					{
						index = (int) input.ReadUInt32();
						break;
					}
					case 16:
					{
						value = input.ReadUInt64();
						break;
					}
				}
			}

			var list = _innerData;
			// An index outside both newLength and the current count is ignored, e.g. index 4 with
			// newLength 3 changes nothing; the old id is released before the new one takes a
			// reference.
			if (index >= 0 && index < newLength && index < list.Count)
			{
				// First handle items being removed from replacing.
				{
					var id = list[index];
					context.AddRefCountOperation(id, -1);
					context.ParentChanged(null, id, "*");
				}

				list[index] = value;

				{
					var id = value;
					context.AddRefCountOperation(id, 1);
					context.ParentChanged(context.CurrentComponentCollection, id, "*");
				}
			}
			return true;
		}

		private bool ApplySyncWireArrayChangeLogItemRepeated(CodedInputStream input, ISyncContext context, uint newLength)
		{
			bool changed = false;
			// LastTag is the tag that introduced the first item, so the loop continues while the
			// next tag repeats it.
			var tag = input.LastTag;
			do
			{
				int command = ProtoExtension.StartSubItem(input);
				{
					changed = ApplySyncWireArrayChangeLogItem(input, context, newLength);
				}
				ProtoExtension.EndSubItem(input, command);
			}
			while (input.MaybeConsumeTag(tag));
			return changed;
		}

		public bool ApplySync(CodedInputStream input, Google.Protobuf.FieldCodec<ulong> codec, ISyncContext context)
		{
			var tag = input.LastTag;
				
			bool changed = false;
			// OpCode 2 selects the nested change log, bracketed by StartSubItem/EndSubItem; any
			// other value means full content.
			if (context.OpCode == 2)
			{
				int command = ProtoExtension.StartSubItem(input);
				{
					changed = ApplySyncWireArrayChangeLog(input, codec, context);
				}
				ProtoExtension.EndSubItem(input, command);
			}
			else
			{
				// Non delta version (only full)
				int length = input.ReadLength();
				// Full content is one packed run of ids appended to the existing list, each taking
				// a reference; a zero length adds nothing and returns false.
				if (length > 0)
				{
					var oldLimit = input.PushLimit(length);

					while (!input.ReachedLimit)
					{
						changed = true;
						_innerData.Add(input.ReadUInt64());

						{
							var id = _innerData[_innerData.Count-1];
							context.AddRefCountOperation(id, 1);
							context.ParentChanged(context.CurrentComponentCollection, id, "*");
						}
					}

					input.PopLimit(oldLimit);
				}
			}
		
			return changed;
		}

		/// <summary>
		/// Resolves ids only when Current is read; Reset restarts from a fresh inner enumerator
		/// over the same list.
		/// </summary>
		[Serializable]
		public struct Enumerator : IEnumerator<T>
		{
			private IEntity _entity;
			private List<ulong> _innerData;
			private List<ulong>.Enumerator _enumerator;

			internal Enumerator(IEntity entity, List<ulong> items)
			{
				_entity = entity;
				_innerData = items;
				_enumerator = items.GetEnumerator();
			}

			#region Implementation of IEnumerator

			public void Dispose()
			{
			}

			public bool MoveNext()
			{
				return _enumerator.MoveNext();
			}

			public T Current
			{
				get
				{
					return (T) _entity.GetComponent(_enumerator.Current);
				}
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			void IEnumerator.Reset()
			{
				_enumerator = _innerData.GetEnumerator();
			}


			#endregion
		}

		#endregion
	}
}
