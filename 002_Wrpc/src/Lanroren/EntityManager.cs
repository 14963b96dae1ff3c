/*
 * Keeps client-side entities keyed by id and type hash and rebuilds them from protobuf-encoded
 * sync messages. ApplyBundle and ApplyEntity feed a CodedInputStream into Apply. Apply reads a run
 * of opcode records that create, update or remove the entity and its components through
 * ComponentFactory, ApplySync and the shared sync context. After the records it sweeps components
 * whose reference counts reach zero, sets parents and field names, fires the creation event, hooks
 * change callbacks from EventSystem and raises change events, in that order. Static reflection
 * helpers compare and dump object graphs property by property.
 */
using System;
using System.Collections.Generic;
using System.Text;
using data;
using Google.Protobuf;
using Network;

namespace Lanroren
{
	public class EntityManager
	{
		#region fileds

		/// <summary>
		/// The outer key is the entity id and the inner key the type hash, so one id can hold
		/// several entities of different types at once.
		/// </summary>
		private readonly Dictionary<ulong, Dictionary<ulong, IEntity>> _entities = new Dictionary<ulong, Dictionary<ulong, IEntity>>();

		private int _entityCount = 0;

		private readonly EventSystem _eventSystem = new EventSystem();

		/// <summary>
		/// One context is reused by every Apply call; Sweep, BuildHierarchy and RaiseEvent empty
		/// the lists they take from it after use.
		/// </summary>
		private readonly ISyncContext _syncContext = new SyncContext();

		/// <summary>
		/// Static, so the static Equals and ToString helpers write to the logger passed to the most
		/// recently constructed manager.
		/// </summary>
		private static ILogger _logger;

		/// <summary>
		/// Static and shared by all managers. Apply sets it to the entity addressed by the first
		/// record of a message and leaves it set after returning.
		/// </summary>
		public static IEntity CurrentEntity { get; private set; }

		#endregion

		#region Construct and Getter

		public EntityManager(ILogger logger)
        {
            _logger = logger;
        }

		public EventSystem EventSystem => _eventSystem;

		#endregion

		#region Entities

		/// <summary>
		/// 根据id获取Entity
		/// </summary>
		/// <param name="id">Entity的id</param>
		/// <typeparam name="T">需要获取的Entity类型</typeparam>
		/// <returns>返回指定的Entity</returns>
		/// <exception cref="Exception">抛出与期望类型不匹配的异常</exception>
		public T GetEntity<T>(UInt64 id) where T : IEntity
		{
			// The type hash of T selects the inner entry. A missing id or hash gives null, which
			// fails the type test below and so also throws.
			var entity = GetEntity(id, ComponentFactory.GetTypeHash(typeof(T)));
			if (entity is T ret)
				return ret;

			throw new Exception($"The entity with id = {id} is not type {typeof(T)}");
		}

		public IEntity GetEntity(UInt64 id, UInt64 typeHash)
		{
			if (_entities.TryGetValue(id, out var dict)
				&& dict.TryGetValue(typeHash, out var entity))
			{
				return entity;
			}

			return null;
		}

		/// <summary>
		/// 获取Entity的数量
		/// </summary>
		/// <returns>返回Entity的数量</returns>
		public int GetEntityCount()
		{
			// Counts distinct ids, so an id holding two type hashes counts once.
			return _entities.Count;
		}

		public IEnumerable<T> GetEntities<T>() where T : IEntity
		{
			// Lazily walks every id and every type hash under it; changing _entities while the
			// sequence is being enumerated makes the dictionary enumerator throw.
			foreach (var kvs in _entities)
			{
				foreach (var kv in kvs.Value)
				{
					if (kv.Value is T ret)
						yield return ret;
				}
			}
		}

		/// <summary>
		/// 将Entity添加到容器中
		/// </summary>
		/// <param name="entity">需要添加的Entity</param>
		private void AddEntity(IEntity entity)
		{
			if (!_entities.TryGetValue(entity.ID, out var entityDict))
			{
				entityDict = new Dictionary<UInt64, IEntity>();
				_entities[entity.ID] = entityDict;
			}

			// An entity already stored under the same id and type hash is replaced, not
			// duplicated.
			entityDict[entity.GetTypeHash()] = entity;
			
			_entityCount++;
		}

		private bool EntityExist(IEntity entity)
		{
			return GetEntity(entity.ID, entity.GetTypeHash()) != null;
		}

		/// <summary>
		/// 销毁Entity
		/// </summary>
		/// <param name="id">需要销毁的Entity的Id</param>
		private void DestroyEntity(UInt64 id, UInt64 typeHash)
		{
			if (_entities.TryGetValue(id, out var entityDict))
			{
				// The entity's Destroy(true) runs before it leaves the dictionary, and the id
				// entry is dropped once its last type hash is removed.
				if (entityDict.TryGetValue(typeHash, out var entity) && entity != null)
				{
					entity.Destroy(true);
				}

				entityDict.Remove(typeHash);

				_entityCount--;

				if (entityDict.Count == 0)
				{
					_entities.Remove(id);
				}
			}
		}

		/// <summary>
		/// Reads a sequence of entries, each introduced by tag 8 and a varint length. Each
		/// non-empty entry is bounded with PushLimit so Apply stops at the entry's end, then
		/// PopLimit restores the outer bound before the next entry. A zero length skips the entry.
		/// Any exception, from the stream or from Apply, is logged and ends the rest of the bundle.
		/// </summary>
		public void ApplyBundle(byte[] s)
		{
			try
			{
				using (var input = new CodedInputStream(s))
				{
					while (input.MaybeConsumeTag(8))
					{
						int subMsgLength = input.ReadLength();
						if (subMsgLength > 0)
						{
							int oldLimit = input.PushLimit(subMsgLength);
							// Each Apply call handles one run of records, and the loop calls it
							// again until the entry's bytes are used up.
							while (!input.ReachedLimit)
							{
								Apply(input);
							}
							input.PopLimit(oldLimit);
						}
					}
				}
			}
			catch (System.Exception e)
			{
				_logger.Exception(e);
			}
		}

		/// <summary>
		/// Treats the whole buffer as one message for Apply; exceptions are logged rather than
		/// thrown.
		/// </summary>
		public void ApplyEntity(byte[] s)
		{
			try
			{
				using (var input = new CodedInputStream(s))
				{
					Apply(input);
				}
			}
			catch (System.Exception e)
			{
				_logger.Exception(e);
			}
		}

		/// <summary>
		/// Each record starts with tag 8 and a varint opcode, followed by optional fields read by
		/// field number. Field 2 is the type hash as fixed32, 3 the id, and 4 a length-prefixed
		/// payload for ApplySync. The first record addresses the entity itself, and later records
		/// address components of that entity, found by id through CurrentEntity. Opcode 1 creates,
		/// 2 updates an existing object, 3 removes an entity, and 0 carries no fields.
		/// </summary>
		private void Apply(CodedInputStream stream)
		{
			CurrentEntity = null;

			// Counts every record, including skipped ones, so count == 1 marks the first record of
			// this message.
			int count = 0;

			// Set only when the first record adds an entity that was not stored yet; it triggers
			// OnEntityCreated after the hierarchy is built.
			var isAdd = false;

			var ctx = _syncContext;

			while (stream.MaybeConsumeTag(8))
			{
				count++;

				uint opcode = stream.ReadUInt32();

				// The context carries the opcode into ApplySync for the record being read.
				ctx.OpCode = opcode;

				ulong id = 0;
				uint tag = 0;
				switch (opcode)
				{
					case 0: //Skip.
						break;
					case 1:
						{
							uint componentType = 0;

							// Shifting the tag right by three drops the protobuf wire type and
							// leaves the field number; for example, a fixed32 field 2 has tag 21,
							// which becomes 2. Fields are read in the order 2, 3, 4, and an absent
							// one keeps its default of zero.
							tag = stream.ReadTag() >> 3;
							if (tag == 2)
							{
								componentType = stream.ReadFixed32();
								tag = stream.ReadTag() >> 3;
							}

							if (tag == 3)
							{
								id = stream.ReadUInt64();
								tag = stream.ReadTag() >> 3;
							}

							// Without a field 4 payload the record creates nothing.
							if (tag == 4)
							{
								// check for add.
								IEntity check_exist = GetEntity(id, componentType);
								// A stored object under this id and hash whose runtime type
								// differs from the type the hash maps to aborts the whole message.
								if (check_exist != null)
								{
									var component_type = ComponentFactory.GetType(componentType);
									if (check_exist.GetType() != component_type)
									{
										throw new Exception($"entity:[{id}] type:[{check_exist.GetType()}] is not type:[{component_type}]");
									}
								}
								IComponent component = null;
								try
								{
									component = ComponentFactory.Create(null, componentType);
								}
								catch (Exception e)
								{
									_logger.Exception(e);
								}
								// If creation failed, the payload is skipped so the stream stays
								// aligned on the next record. count is already raised, so a failed
								// first record leaves CurrentEntity null and a later component
								// record throws.
								if (component == null)
								{
									stream.SkipLastField();
      								continue;
								}
								int length = stream.ReadLength();
								int oldLimit = stream.PushLimit(length);
								component.ApplySync(stream, ctx);
								stream.PopLimit(oldLimit);
								if (component != null)
								{
									// On the first record the new object becomes CurrentEntity and
									// is stored, replacing any entity with the same id and hash,
									// so an add for a known id rebuilds it from the payload.
									if (count == 1)
									{
										CurrentEntity = component as IEntity;

										if(!EntityExist(CurrentEntity))
											isAdd = true;

										AddEntity(CurrentEntity);

										if(CurrentEntity.OnChanged == null) // 只有一个地方监听使用第一个添加 专门检查entity change 事件
											EventSystem.AddEventToComponent(CurrentEntity.GetFullPath(), CurrentEntity);
									}
									else
									{
										if (CurrentEntity == null)
										{
											throw new Exception($"CurrentEntity is null when add new component. id = {component.ID} type = {component.GetType()}");
										}
										// A component with no Root yet is attached to
										// CurrentEntity; one that already has a Root is left as it
										// is.
										if(component.Root == null)
											CurrentEntity.AddComponent(component);
									}
								}
							}
							break;
						}

					case 2:
						{
							uint componentType = 0;
							IComponent component;
							bool isEntity = false;

							tag = stream.ReadTag() >> 3;
							if (tag == 2)
							{
								componentType = stream.ReadFixed32();
								tag = stream.ReadTag() >> 3;
							}

							if (tag == 3)
							{
								id = stream.ReadUInt64();
								tag = stream.ReadTag() >> 3;
							}

							// Updates never create anything. The first record must name a stored
							// entity and later ones a component already on CurrentEntity;
							// otherwise the message aborts with an exception.
							if (count == 1)
							{
								var entity = GetEntity(id, componentType);

								if (entity != null)
								{
									CurrentEntity = entity;
									isEntity = true;
									component = entity;
								}
								else
								{
									throw new Exception("sync entity error.");
								}
							}
							else
							{
								component = CurrentEntity.GetComponent(id);

								if (component == null)
								{
									throw new Exception($"sync component error. {id} can not found.");
								}
							}

							if (tag == 4)
							{
								// If the stored entity's type differs from the type the hash maps
								// to, Apply returns at once with the payload unread, before Sweep,
								// BuildHierarchy and the events run.
								if(isEntity)
								{
									var t = ComponentFactory.GetType(componentType);
									if (component.GetType() != t)
									{
										return;
									}
								}
								
								int length = stream.ReadLength();
								int oldLimit = stream.PushLimit(length);

								component.ApplySync(stream, ctx);

								stream.PopLimit(oldLimit);

								// An updated entity gets its change hook again only while it has
								// none; a component with no Root is attached to CurrentEntity.
								if (isEntity)
								{
									if(CurrentEntity.OnChanged == null)
										EventSystem.AddEventToComponent(CurrentEntity.GetFullPath(), CurrentEntity);
								}
								else if (component.Root == null)
								{
									CurrentEntity.AddComponent(component);
								}
							}

							break;
						}

					case 3:
						{
							// Removal needs field 3; with only a type hash nothing is removed.
							// OnEntityDestroyed and unhooking run only when the entity is found,
							// but DestroyEntity is called either way.
							tag = stream.ReadTag() >> 3;
							ulong componentType = 0;

							if (tag == 2)
							{
								componentType = stream.ReadFixed32();
								tag = stream.ReadTag() >> 3;
							}

							if (tag == 3)
							{
								id = stream.ReadUInt64();
								var entity = GetEntity(id, componentType);
								if (entity != null)
								{
									// CurrentEntity keeps the removed entity, so the steps after
									// the loop still run for it.
									CurrentEntity = entity;

									if (EventSystem.OnEntityDestroyed != null)
									{
										EventSystem.OnEntityDestroyed(entity);
									}

									// Unhooks using the path the entity has before Destroy runs.
									EventSystem.RemoveEventFromComponent(entity.GetFullPath(), entity);
								}
								DestroyEntity(id, componentType);
							}

							break;
						}
				}
			}

			// The order matters. Sweep and BuildHierarchy run before SubscribeEvent, which needs
			// each component's final full path, and RaiseEvent runs last so listeners see the
			// finished state. All of these need CurrentEntity, so a message containing only
			// skips or a remove of an entity that is not stored ends here.
			if (CurrentEntity == null)
				return;

			Sweep(CurrentEntity, ctx.GetAllRefCountOperation());

			BuildHierarchy(CurrentEntity, ctx.GetParentDictionary());

			if (isAdd)
				EventSystem.OnEntityCreated?.Invoke(CurrentEntity);

			SubscribeEvent();

			RaiseEvent(ctx.GetChangedComponents());
		}

		/// <summary>
		/// Scratch list reused by Sweep. Ids are collected first and destroyed afterwards, so
		/// DestroyComponent does not run while GetAllComponents is being enumerated.
		/// </summary>
		private readonly List<ulong> _sweepList = new List<ulong>();
		/// <summary>
		/// Static and shared. SubscribeEvent drains it: entries with a Parent are hooked, and the
		/// list is cleared either way.
		/// </summary>
		public static readonly List<IComponent> NewlyCreatedComponents = new List<IComponent>();

		/// <summary>
		/// Adds each reference-count delta from the context to the matching component of the
		/// entity, ignoring ids it cannot find. It then destroys every non-entity component left at
		/// exactly zero. Example: RefCount 1 with delta -1 reaches 0 and is destroyed, while
		/// RefCount 0 with delta +1 reaches 1 and survives. The entity itself is never swept.
		/// </summary>
		private void Sweep(IEntity entity, List<KeyValuePair<ulong, int>> opers)
		{
			// 抵消
			foreach (var oper in opers)
			{
				var component = entity.GetComponent(oper.Key);

				if (component != null)
				{
					component.RefCount += oper.Value;
				}
			}

			_sweepList.Clear();
			foreach (var component in entity.GetAllComponents())
			{
				if (component.RefCount == 0 && !(component is IEntity))
				{
					_sweepList.Add(component.ID);
				}
			}

			foreach (ulong rc in _sweepList)
			{
				var component = entity.GetComponent(rc);
				if (component != null)
				{
					entity.DestroyComponent(rc);
				}
			}

			opers.Clear();
		}

		/// <summary>
		/// Both passes skip components without a Parent, so every increment has a matching
		/// decrement. Example: a component listed twice reaches 2 in the first pass and falls to 0
		/// only at its second decrement, so it publishes once, after every change is counted.
		/// </summary>
		private void RaiseEvent(List<object> components)
		{
			//第一轮只加次数不发布事件确保组件属性是最新值
			foreach (IComponent component in components)
			{
				if (component.Parent != null)
					component.IncChangeCount();
			}

			//第二轮才开始发布事件并且检查change计数是否是0，如果是0才能发布
			foreach (IComponent component in components)
			{
				if (component.Parent != null)
					component.DecChangeCount(component);
			}

			components.Clear();
		}

		private readonly List<IComponent> _waitToAddEvent = new List<IComponent>();

		/// <summary>
		/// dict maps a component id to its parent object and the field name it sits under; ids not
		/// found on the entity are dropped. Each matched component is queued so SubscribeEvent can
		/// hook it under its new full path.
		/// </summary>
		private void BuildHierarchy(IEntity entity, Dictionary<ulong, KeyValuePair<object, string>> dict)
		{
			_waitToAddEvent.Clear();
			foreach (var pair in dict)
			{
				var component = entity.GetComponent(pair.Key);
				if (component != null)
				{
					if(component.Parent != null)//已经有父组件不用全部替换 
						component.OnChanged = null; //备注：这里修改了切换parent的实现方式，不再替换而是切换，所以要移除OnChanged。
					
					// A parent that is not an IComponent becomes null through the as cast.
					component.Parent = pair.Value.Key as IComponent;
					component.FieldName = pair.Value.Value;

					_waitToAddEvent.Add(component);
				}
			}

			dict.Clear();
		}

		/// <summary>
		/// Runs after BuildHierarchy so GetFullPath sees the new Parent and FieldName. The root is
		/// told first, then the EventSystem hook for that path is added.
		/// </summary>
		private void SubscribeEvent()
		{
			foreach (var c in _waitToAddEvent)
			{
				string fullpath = c.GetFullPath();
				c.Root.RaiseComponentAttached(fullpath, c);
				EventSystem.AddEventToComponent(fullpath, c);
			}
			
			foreach (var c in NewlyCreatedComponents)
			{
				if (c.Parent != null)
				{
					string fullpath = c.GetFullPath();
					c.Root.RaiseComponentAttached(fullpath, c);
					EventSystem.AddEventToComponent(fullpath, c);
				}
			}
			NewlyCreatedComponents.Clear();
		}

		#endregion

		#region Utilities

		/// <summary>
		/// Lists each id, then each type hash under it with the entity and all its components, one
		/// ToString per line.
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder();
			foreach (var kv1 in _entities)
			{
				sb.Append("EntityId:").Append(kv1.Key).AppendLine();
				foreach (var kv2 in kv1.Value)
				{
					sb.Append("ViewId:").AppendLine(kv2.Key.ToString());
					sb.AppendLine(kv2.Value.ToString());
					foreach (var kv in kv2.Value.GetAllComponents())
					{
						sb.AppendLine(kv.ToString());
					}
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Reads a public property by name through reflection; it serves the Key and Value of the
		/// pairs a ComponentsDictionary enumerates. A missing property makes GetProperty return
		/// null and the GetValue call throw.
		/// </summary>
		private static System.Object GetPropValue(System.Object src, string propName)
		{
			return src.GetType().GetProperty(propName).GetValue(src, null);
		}

		/// <summary>
		/// Deep comparison of public properties through reflection. Null equals an empty byte
		/// array, differing runtime types are unequal, strings compare by value, and going deeper
		/// than 100 levels counts as unequal. Any exception while comparing one property is logged,
		/// and that property is treated as matching.
		/// </summary>
		public static bool Equals(object left, object right, int level = 0, string path = "")
		{
			if (level > 100)
				return false;

			if (left == null && right == null)
				return true;
			if (Object.ReferenceEquals(left, right))
				return true;

			if (left == null)
			{
				var bytes = right as byte[];
				if (bytes != null && bytes.Length == 0)
				{
					return true;
				}

				return false;
			}

			if (right == null)
			{
				var bytes = left as byte[];
				if (bytes != null && bytes.Length == 0)
				{
					return true;
				}

				return false;
			}

			if (left.GetType() != right.GetType())
				return false;

			if (left.GetType() == typeof(string))
			{
				if ((left as string) != (right as string))
				{
					return false;
				}
			}
			else
			{
				var fields = right.GetType().GetProperties();
				foreach (var field in fields)
				{
					try
					{
						// Delegates, protobuf metadata, the indexer and Root are not compared.
						if (field.Name == "Descriptor"
							|| field.Name == "OnChanged"
							|| field.Name == "Parser"
							|| field.Name == "OnDestroy"
							|| field.Name == "Item")
						{
							continue;
						}

						if (field.Name == "Root")
						{
							continue;
						}

						// Parents match when their IDs match; the parent objects themselves are
						// not walked.
						if (field.Name == "Parent")
						{
							object left_val = field.GetValue(left, null);
							object right_val = field.GetValue(right, null);
							var lefy_c = (IComponent)left_val;
							var right_c = (IComponent)right_val;
							if (lefy_c.ID != right_c.ID)
							{
								return false;
							}
							else
							{
								continue;
							}
						}

						object distVal = null;
						object srcValue = null;
						try
						{
							distVal = field.GetValue(right, new object[0]);
							srcValue = field.GetValue(left, new object[0]);
						}
						catch (Exception e)
						{
							_logger.Error(right.GetType().Name + "." + field.Name + " : " + e.ToString());
						}

						if (srcValue == null && distVal == null)
							continue;

						if (srcValue == null)
						{
							var bytes = distVal as byte[];
							if (bytes != null && bytes.Length == 0)
							{
								continue;
							}

							return false;
						}

						if (distVal == null)
						{
							var bytes = srcValue as byte[];
							if (bytes != null && bytes.Length == 0)
							{
								continue;
							}

							return false;
						}

						// Generic lists compare their counts first, then each element in order.
						if (srcValue is System.Collections.IList && field.PropertyType.IsGenericType || distVal is System.Collections.IList && field.PropertyType.IsGenericType)
						{
							var srcValue1 = srcValue as System.Collections.IList;
							var distVal1 = distVal as System.Collections.IList;

							if (srcValue1.Count != distVal1.Count)
							{
								return false;
							}

							if (srcValue1 != null && srcValue1.Count > 0)
							{
								for (int i = 0; i < srcValue1.Count; i++)
								{
									if (!Equals(srcValue1[i], distVal1[i], level + 1, path + "." + field.Name))
										return false;
								}
							}
						}
						else if ((srcValue.GetType().IsGenericType && srcValue.GetType().Name.StartsWith("ComponentsList")) || (distVal.GetType().IsGenericType && distVal.GetType().Name.StartsWith("ComponentsList")))
						{
							// ComponentsList values are walked with two enumerators in lockstep;
							// if one runs out before the other, the values are unequal.
							var srcValue1 = srcValue as System.Collections.IEnumerable;
							var distVal1 = distVal as System.Collections.IEnumerable;

							var e1 = srcValue1.GetEnumerator();
							var e2 = distVal1.GetEnumerator();

							while (e1.MoveNext())
							{
								if (e2.MoveNext())
								{
									if (!Equals(e1.Current, e2.Current, level + 1, path + "." + field.Name))
										return false;
								}
								else
								{
									return false;
								}
							}

							if (e2.MoveNext())
							{
								return false;
							}
						}
						else if ((srcValue.GetType().IsGenericType && srcValue.GetType().Name.StartsWith("ComponentsDictionary")) || (distVal.GetType().IsGenericType && distVal.GetType().Name.StartsWith("ComponentsDictionary")))
						{
							var srcValue1 = srcValue as System.Collections.IEnumerable;
							// Every key of the left value must be found through ITryGetValue on
							// the right, holding an equal value.
							var distVal1 = distVal as ITryGetValue;

							var e1 = srcValue1.GetEnumerator();

							while (e1.MoveNext())
							{
								var key = GetPropValue(e1.Current, "Key");

								object retVal;
								if (distVal1.TryGetValue(key, out retVal))
								{
									if (!Equals(GetPropValue(e1.Current, "Value"), retVal, level + 1, path + "." + field.Name))
										return false;
								}
								else
								{
									return false;
								}
							}
						}
						else if ((srcValue is System.Collections.IDictionary && field.PropertyType.IsGenericType) || (distVal is System.Collections.IDictionary && field.PropertyType.IsGenericType))
						{
							// Generic dictionaries need the same count and, for each left key, an
							// equal value under the same key on the right. Example: {a:1,b:2} and
							// {a:1,c:2} have equal counts but fail on b.
							var srcValue1 = srcValue as System.Collections.IDictionary;
							var distVal1 = distVal as System.Collections.IDictionary;

							if (srcValue1.Count != distVal1.Count)
							{
								return false;
							}

							if (srcValue1 != null && srcValue1.Count > 0)
							{
								foreach (System.Collections.DictionaryEntry pair in srcValue1)
								{
									if (distVal1.Contains(pair.Key))
									{
										if (!Equals(srcValue1[pair.Key], distVal1[pair.Key], level + 1, path + "." + field.Name))
											return false;
									}
									else
									{
										return false;
									}
								}
							}
						}
						else if ((srcValue is ByteString) && (distVal is ByteString))
						{
							// ByteString contents compare byte by byte once the lengths match.
							var srcValue1 = srcValue as Google.Protobuf.ByteString;
							var distVal1 = distVal as Google.Protobuf.ByteString;

							if (srcValue1.Length != distVal1.Length)
							{
								return false;
							}

							for (int i = 0; i < srcValue1.Length; i++)
							{
								if (srcValue1[i] != distVal1[i])
								{
									return false;
								}
							}
						}
						else //Object
						{
							// Value types and strings use their own Equals; other objects recurse
							// one level deeper.
							Type fieldType = srcValue.GetType();
							if (fieldType.IsValueType || (srcValue is string))
							{
								bool isEqual = srcValue.Equals(distVal);
								if (!isEqual)
								{
									return false;
								}
							}
							else
							{
								bool isEqual = Equals(srcValue, distVal, level + 1, path + "." + field.Name);
								if (!isEqual)
								{
									return false;
								}
							}
						}
					}
					catch (Exception e)
					{
						_logger.Error(right.GetType().Name + "." + field.Name + " : " + e.ToString());
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Appends a reflection dump of an object's public properties to sb, indenting each nesting
		/// level by two more spaces and stopping past 100 levels. Root and Parent are left out.
		/// Byte arrays are written as Base64, value types and strings in single quotes, and
		/// collections one element at a time.
		/// </summary>
		public static string ToString(object entity, string space = "", int level = 0, StringBuilder sb = null)
		{
			if (sb == null)
				sb = new StringBuilder();

			if (level > 100)
				return sb.ToString();

			if (entity == null)
			{
				return String.Empty;
			}

			var fields = entity.GetType().GetProperties();
			sb.Append(entity.GetType().Name).AppendLine(":");
			foreach (var field in fields)
			{
				try
				{
					if (field.Name == "Root")
					{
						continue;
					}

					if (field.Name == "Parent")
					{
						continue;
					}

					object distVal = null;
					try
					{
						distVal = field.GetValue(entity, new object[0]);
					}
					catch (Exception e)
					{
						_logger.Error(entity.GetType().Name + "." + field.Name + " : " + e.ToString()); 
					}

					if (distVal == null)
					{
						sb.Append(space).Append(field.Name).AppendLine(":null");
						return sb.ToString();
					}

					sb.Append(space).Append(field.Name).Append("(").Append(field.PropertyType.Name).Append(")").Append(":");
					if (distVal is System.Collections.IList && field.PropertyType.IsGenericType)
					{
						var distVal1 = distVal as System.Collections.IList;

						if (distVal1 != null && distVal1.Count > 0)
						{
							for (int i = 0; i < distVal1.Count; i++)
							{
								ToString(distVal1[i], space + "  ", level + 1, sb);
							}
						}
					}
					else if ((distVal.GetType().IsGenericType && distVal.GetType().Name.StartsWith("ComponentsList")))
					{
						var distVal1 = distVal as System.Collections.IEnumerable;
						var e2 = distVal1.GetEnumerator();

						while (e2.MoveNext())
						{
							ToString(e2.Current, space + "  ", level + 1, sb);
						}
					}
					else if ((distVal.GetType().IsGenericType && distVal.GetType().Name.StartsWith("ComponentsDictionary")))
					{
						var distVal1 = distVal as System.Collections.IEnumerable;

						var e2 = distVal1.GetEnumerator();

						while (e2.MoveNext())
						{
							// Each dictionary pair is written as its key followed by its value.
							ToString(GetPropValue(e2.Current, "Key"), space + "  ", level + 1, sb);
							ToString(GetPropValue(e2.Current, "Value"), space + "  ", level + 1, sb);

						}
					}
					else if ((distVal is System.Collections.IDictionary && field.PropertyType.IsGenericType))
					{
						var distVal1 = distVal as System.Collections.IDictionary;

						if (distVal1 != null && distVal1.Count > 0)
						{
							foreach (System.Collections.DictionaryEntry pair in distVal1)
							{
								ToString(distVal1[pair.Key], space + "  ", level + 1, sb);
							}
						}
					}
					else if (distVal is byte[])
					{
						var bytes = distVal as byte[];
						sb.Append(System.Convert.ToBase64String(bytes));
					}
					else //Object
					{
						Type fieldType = distVal.GetType();
						if (fieldType.IsValueType || (distVal is string))
						{
							sb.Append("'").Append(distVal).Append("'");
						}
						else
						{
							ToString(distVal, space + "  ", level + 1, sb);
						}
					}
				}
				catch (Exception e)
				{
					_logger.Error(entity.GetType().Name + "." + field.Name + " : " + e.ToString()); 
				}

				sb.AppendLine();
			}

			return sb.ToString();
		}

		#endregion

	}
}
