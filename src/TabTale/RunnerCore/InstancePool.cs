/*
 * Keeps inactive copies of one prefab component for reuse. The inner buffer is a stack of
 * descriptor slots whose top available entry is _head. Obtain pops from it and Free pushes back,
 * instantiating a new copy only when the stack is empty. InstancePool forwards to a single buffer
 * and hands out the component rather than the descriptor.
 */
namespace TabTale.RunnerCore
{
    using System.Collections.Generic;
    using UnityEngine;

    public class InstancePool<T> where T : Component
    {
        InstancePoolBuffer<T> _pool;

        public InstancePool(T resource) : this(resource, 0)
        {
        }

        public InstancePool(T resource, int count)
        {
            _pool = PreloadObject(resource, count);
        }

        public InstancePoolBuffer<T> PreloadObject(T resource, int count)
        {
            return new InstancePoolBuffer<T>(resource, count);
        }

        public void Free(T component)
        {
            _pool.Free(component);
        }

        public T Obtain()
        {
            return _pool.Obtain().component;
        }

        public class InstancePoolBuffer<T1> where T1 : Component
        {
            T1 _resource;
            List<PoolableObjectDescriptor<T1>> _list;
            /// <summary>
            /// Index of the top slot holding an available component; -1 means none.
            /// </summary>
            int _head = -1;
            public InstancePoolBuffer(T1 resource, int initialCount = 0)
            {
                _resource = resource;

                // With no preload, the list gets room for 30 and one empty slot, so the first
                // Obtain has a slot to fill.
                _list = new List<PoolableObjectDescriptor<T1>>(initialCount == 0 ? 30 : initialCount);
                if (initialCount > 0)
                {
                    while (initialCount > 0)
                    {
                        _list.Add(NewPopulatedDescriptor());
                        _head++;
                        initialCount--;
                    }
                }
                else
                {
                    _list.Add(new PoolableObjectDescriptor<T1>(null));
                    _head = -1;
                }
            }

            public int Head
            {
                get
                {
                    return _head;
                }
            }

            /// <summary>
            /// Copies are renamed to the prefab's name, dropping the suffix Instantiate adds, and
            /// start inactive.
            /// </summary>
            PoolableObjectDescriptor<T1> NewPopulatedDescriptor()
            {
                var result = Object.Instantiate(_resource);
                result.gameObject.name = _resource.name;
                result.gameObject.SetActive(false);
                return new PoolableObjectDescriptor<T1>(result);
            }

            PoolableObjectDescriptor<T1> PopulateDescriptor(PoolableObjectDescriptor<T1> descriptor)
            {
                var result = Object.Instantiate(_resource);
                result.gameObject.SetActive(false);
                result.gameObject.name = _resource.name;
                descriptor.component = result;

                return descriptor;
            }

            public PoolableObjectDescriptor<T1> Obtain()
            {
                PoolableObjectDescriptor<T1> result = null;

                // On an empty stack, slot 0 is filled with a new copy and handed out. With a
                // preload of 2, _head goes 1, 0, -1 over two calls, and a third call instantiates.
                if (_head < 0)
                {
                    _head = 0;
                    PopulateDescriptor(_list[_head]);
                }

                result = _list[_head];
                _head--;

                return result;
            }

            public void Free(T1 component)
            {
                // Freed components are deactivated and detached from their parent before the push.
                component.gameObject.SetActive(false);
                component.transform.parent = null;
                _head++;

                // The list grows only when every slot is in use; otherwise the slot above the old
                // top is reused.
                if (_head == _list.Count)
                {
                    _list.Add(new PoolableObjectDescriptor<T1>(component));
                }
                else
                {
                    _list[_head].component = component;
                }
            }
        }
    }
}
