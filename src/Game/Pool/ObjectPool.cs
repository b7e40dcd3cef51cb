/*
 * Reuses instances per concrete type. Create<T> makes sure a cache exists for that type. If the
 * cache holds an object, it is popped and re-initialised through its own Create method with the
 * given arguments; if not, a new one is built with Activator. Destroy calls Release on the object
 * and pushes it onto the cache keyed by its runtime type. OnInit must run first because it builds
 * the dictionary; OnDelete empties every stack and then passes the dictionary to
 * GeneralUtils.Destroy.
 */
using Game.Extension;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Game.Pool
{

    /// <summary>
    /// 缓存池的缓存对象
    /// </summary>
    public class ObjectPool : BaseManager<ObjectPool>
    {
		
        private class ObjectCache : Base
        {
            protected Stack<ICachedObject> objectStack;
            protected Type type;
				
            public ObjectCache(Type type)
            {
                this.type = type;
                objectStack = new Stack<ICachedObject>();
            }
    		
            /// <summary>
            /// A reused object receives param through ICachedObject.Create, while a new one
            /// receives it as constructor arguments, so the type needs a constructor that matches
            /// those arguments.
            /// </summary>
            public ICachedObject Create(params object[] param)
            {
                // 取出一个可用的被缓存对象
                if (objectStack.Count > 0) {
                    ICachedObject cachedObject = objectStack.Pop();
                    cachedObject.Create(param);
                    return cachedObject;
                }
                else {
                    // The as cast yields null when the created type doesn't implement
                    // ICachedObject.
                    return Activator.CreateInstance(type, param) as ICachedObject;
                }
            }
    		
            public void Destroy(ICachedObject obj)
            {
                obj.Release();
                objectStack.Push(obj);
            }
            
            public void ReleaseRefs()
            {
                objectStack.Clear();
                objectStack.TrimExcess();
            }
            
            protected override void DisposeUnmanaged()
            {
                ReleaseRefs();
                objectStack = null;
            }
        }

        private Dictionary<Type, ObjectCache> pool;
        
        protected override bool OnInit()
        {
            pool = new Dictionary<Type, ObjectCache>();
            return true;
        }

        #region Create
        /// <summary>
        /// 在池中创建一个T类型的对象
        /// </summary>
        public static T Create<T>(params object[] param)
        {
            Type type = typeof(T);
            // Going through object lets the ICachedObject result be cast to an unconstrained T.
            return (T)(object)_Get.Create(type, param);
        }
        
        private ICachedObject Create(Type type, params object[] param)
        {
            // 确保有这个缓存池
            MakeSureCacheValid(type);
            // 在相对的缓存池里取出一个对象
            return pool[type].Create(param);
        }
        #endregion
        
        #region Destroy

        private void MakeSureCacheValid(Type type)
        {
            ObjectCache cache = null;
            
            // Caches are made lazily, one per exact Type, so a subclass gets its own cache apart
            // from its base.
            if (!pool.TryGetValue(type, out cache)) {
                pool[type] = new ObjectCache(type);
            }
        }

        /// <summary>
        /// 销毁一个对象
        /// </summary>
        public static void Destroy(ICachedObject obj)
        {
            _Get.Release(obj);
        }

        private void Release(ICachedObject obj)
        {
            Type type = obj.GetType();
            
            // An object whose runtime type has no cache is neither released nor stored.
            if (pool.ContainsKey(type)) {
                MakeSureCacheValid(type);
                pool[type].Destroy(obj);
            }
        }
        #endregion
        
        public void ReleaseRefs()
        {
            // Only the stacks are emptied; the caches and the dictionary stay for later use.
            foreach (ObjectCache cache in pool.Values) {
                cache.ReleaseRefs();
            }
        }
        
        protected override void OnDelete()
        {
            ReleaseRefs();
            Game.Extension.Utils.GeneralUtils.Destroy(ref pool);
        }
    }
}
