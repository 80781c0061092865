/*
 * Keeps per-id stacks of inactive instances of Resources prefabs so they can be reused rather than
 * instantiated each time. ComponentPool maps each id to a PoolBuffer loaded from the base path
 * plus the id, and creates the buffer on first use. PoolBuffer treats its descriptor list as a
 * stack topped at _head, with -1 meaning empty: Obtain pops, instantiating into slot 0 when empty,
 * and Free pushes, growing the list when full.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.RunnerCore
{
    public class PoolableObjectDescriptor<T> where T : Component
    {
        private T _component = default(T);
        public PoolableObjectDescriptor(T component)
        {
            _component = component;
        }
        public T component
        {
            get { return _component; }
            set { _component = value; }
        }
    }

    public class ComponentPool<T> where T : Component
    {
        public class PoolBuffer
        {
            private GameObject _resource = null;
            private List<PoolableObjectDescriptor<T>> _list = null;
            /// <summary>
            /// Index of the topmost available descriptor; slots above it are handed out or unused.
            /// </summary>
            private int _head = -1;
            public PoolBuffer(string resourcePath, int initialCount = 0)
            {
                _resource = Resources.Load<GameObject>(resourcePath);
                _list = new List<PoolableObjectDescriptor<T>>((initialCount == 0) ? 30 : initialCount);
                if (initialCount > 0)
                {
                    // Example: initialCount 3 instantiates three objects and leaves _head at 2, so
                    // three Obtain calls can run before any new instantiation.
                    for (; initialCount > 0; initialCount--)
                    {
                        _list.Add(NewPopulatedDescriptor());
                        _head++;
                    }
                }
                else
                {
                    _list.Add(new PoolableObjectDescriptor<T>(null));
                    _head = -1;
                }
            }
            public int Head
            {
                get { return _head; }
            }
            private PoolableObjectDescriptor<T> NewPopulatedDescriptor()
            {
                GameObject gameObj = GameObject.Instantiate(_resource);
                // Renaming drops the "(Clone)" suffix Unity adds, so Obtain(T source) derives the
                // same id from the instance's name.
                gameObj.name = _resource.name;
                gameObj.SetActive(false);

                return new PoolableObjectDescriptor<T>(gameObj.GetComponent<T>());
            }
            private PoolableObjectDescriptor<T> PopulateDescriptor(PoolableObjectDescriptor<T> descriptor)
            {
                GameObject gameObj = GameObject.Instantiate(_resource);
                gameObj.SetActive(false);
                gameObj.name = _resource.name;

                descriptor.component = gameObj.GetComponent<T>();

                return descriptor;
            }

            public PoolableObjectDescriptor<T> Obtain()
            {
                PoolableObjectDescriptor<T> descriptor = null;
                if (_head < 0)
                {
                    _head = 0;
                    // Empty stack: a fresh instance replaces whatever component slot 0 held, and
                    // the decrement below sets _head back to -1.
                    PopulateDescriptor(_list[_head]);
                }
                // The descriptor stays in the list and the next Free into this slot overwrites its
                // component, so callers must read .component at once, as ComponentPool.Obtain
                // does; the object is still inactive.
                descriptor = _list[_head];
                _head--;
                return descriptor;
            }
            public void Free(T component)
            {

                component.gameObject.SetActive(false);

                component.transform.parent = null;
                _head++;
                // A full list grows by one; otherwise the freed component goes into the existing
                // descriptor at the new top.
                if (_head == _list.Count)
                {
                    _list.Add(new PoolableObjectDescriptor<T>(component));
                }
                else
                {
                    _list[_head].component = component;
                }
            }
        }

        private Dictionary<string, PoolBuffer> _pool = null;
        private string _resourcePath = string.Empty;

        public ComponentPool(string resourcePath)
        {
            _resourcePath = resourcePath;
            _pool = new Dictionary<string, PoolBuffer>();
        }
        public PoolBuffer PreloadObject(string id, int count)
        {
            PoolBuffer buffer = null;
            if (!_pool.TryGetValue(id, out buffer))
            {
                buffer = new PoolBuffer(_resourcePath + id, count);
                _pool[id] = buffer;
            }

            return buffer;
        }

        public void Free(T component, string id)
        {
            // An id never preloaded or obtained is missing from _pool, so the dictionary indexer
            // throws KeyNotFoundException.
            _pool[id].Free(component);
        }

        public T Obtain(string id)
        {
            PoolBuffer buffer = null;
            if (!_pool.TryGetValue(id, out buffer))
            {
                // An unknown id creates a buffer with one preloaded instance, which this call then
                // takes.
                buffer = PreloadObject(id, 1);
            }
            return buffer.Obtain().component;
        }

        public T Obtain(T source)
        {
            string id = source.name;
            IIdentifiable identifiable = source as IIdentifiable;
            if (identifiable != null)
            {
                id = identifiable.id;
            }
            return Obtain(id);
        }
        public override string ToString()
        {
            string result = string.Format("Resource Path: {0}, ID Count: {1}.\nIds and Count:", _resourcePath, _pool.Count);

            foreach (KeyValuePair<string, PoolBuffer> kvp in _pool)
            {
                // Head + 1 is the number of instances waiting in that buffer, e.g. _head 2 prints
                // 3.
                result += string.Format("\n{0} - {1}", kvp.Key, kvp.Value.Head + 1);
            }

            return result;
        }
    }
}
