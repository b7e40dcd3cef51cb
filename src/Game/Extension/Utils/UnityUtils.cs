/*
 * Static helpers over the Unity API for finding, cloning, placing and destroying GameObjects and
 * components, changing layers and render settings, sending messages and timed invokes, loading
 * Resources assets, reading and writing PlayerPrefs, and finding NGUI buttons by their
 * UIButtonMessage handler name. The methods share no state, and most begin with a null guard that
 * returns null or does nothing. Several are extension methods. Overloads chain down to one worker,
 * such as Destroy to DestroyDelay or Call to the four-argument SendMessage wrapper.
 */
using System.Collections;
using UnityEngine;

namespace Game.Extension.Utils
{
    /// <summary>
    /// Unity语言的工具类
    /// </summary>
    public static class UnityUtils
    {
        #region GameObject
        /// <summary>
        /// 获取子物体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="go"></param>
        /// <returns></returns>
        public static T[] GetChildren<T>(GameObject go) where T : Component
        {
            // A null GameObject gives null rather than an empty array; otherwise Unity returns
            // each T on go and its active descendants.
            if (null == go)
            {
                return null;
            }
            return go.GetComponentsInChildren<T>();
        }

        /// <summary>
        /// 获取物体下某路径的子golde的Component(Could be MonoBehaviour's child class.)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="go"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T GetChild<T>(GameObject go, params string[] path) where T : MonoBehaviour
        {
            // This binds to the path overload because path is a string array; the result is the
            // first T on the node at the end of the path, or null if any step is missing.
            Transform transform = GetChild(go, path);
            return (null != transform) ? transform.GetComponent<T>() : null;
        }

        /// <summary>
        /// 获取物体下某路径的子物体
        /// </summary>
        /// <param name="go"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Transform GetChild(GameObject go, params string[] path)
        {
            if (null == go)
            {
                return null;
            }

            // Walks one level per path element: path ("UI", "Button") looks up child "UI" of go,
            // then child "Button" of that; an empty path returns go's own transform.
            Transform transform = go.transform;
            // The null test in the loop condition stops at the first missing segment, so the
            // method returns null instead of calling FindChild on null.
            for (int i = 0; i < path.Length && null != transform; i++)
            {
                transform = transform.FindChild(path[i]);
            }
            return transform;
        }

        /// <summary>
        /// ...:遍历函数
        /// </summary>
        /// <param name="go"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Transform GetChild(this GameObject go, string name)
        {
            // Depth-first search that tests go itself before its children, so a root whose own
            // name matches wins over a child with the same name. A call GetChild(go, "x") with a
            // single string binds here and not to the params path overload, because C# prefers a
            // method that applies in normal form over one that only applies in expanded form.
            if (GeneralUtils.IsStringEqual(go.name, name))
            {
                return go.transform;
            }

            // Each direct child is searched fully, through its whole subtree, before the next
            // child; the first match short-circuits the recursion, and null means no node anywhere
            // matched.
            IEnumerator iter = go.transform.GetEnumerator();
            while (iter.MoveNext())
            {
                Transform t = iter.Current as Transform;
                Transform ret = GetChild(t.gameObject, name);
                if (null != ret)
                {
                    return ret;
                }
            }
            return null;
        }

        /// <summary>
        /// 销毁物体
        /// </summary>
        /// <param name="obj"></param>
        public static void Destroy(this UnityEngine.Object obj)
        {
            // A zero delay goes straight to Object.Destroy, which removes the object at the end of
            // the current frame rather than at once.
            DestroyDelay(obj, 0.0f);
        }

        /// <summary>
        /// 延迟delay销毁物体
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="time"></param>
        public static void DestroyDelay(UnityEngine.Object obj, float time)
        {
            // A null input is ignored so callers can pass optional references; time is the delay
            // in seconds before Unity destroys the object.
            if (null == obj)
            {
                return;
            }
            UnityEngine.Object.Destroy(obj, time);
            obj = null;
        }

        /// <summary>
        /// 立即销毁物体
        /// </summary>
        /// <param name="obj"></param>
        public static void DestroyImmediate(UnityEngine.Object obj)
        {
            // Passing false means Unity refuses to destroy objects that are assets; only scene
            // objects are removed through this overload.
            DestroyImmediate(obj, false);
        }

        /// <summary>
        /// 立即销毁物体
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="destroyAsset"></param>
        public static void DestroyImmediate(UnityEngine.Object obj, bool destroyAsset)
        {
            if (null == obj)
            {
                return;
            }
            // Destruction happens at once rather than at frame end, so code later in the same
            // frame must not use obj.
            UnityEngine.Object.DestroyImmediate(obj, destroyAsset);
            obj = null;
        }

        /// <summary>
        /// 销毁所有场景上的display（注意：一般不推荐使用）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static void DestroyAll<T>() where T : Component
        {
            // FindObjectsOfType returns only components on active objects, so T components on
            // inactive objects survive. Each match is destroyed as a component, not its
            // GameObject.
            T[] objs = GameObject.FindObjectsOfType<T>();
            if (null == objs || objs.Length <= 0)
            {
                return;
            }

            for (int i = 0; i < objs.Length; i++)
            {
                UnityUtils.Destroy(objs[i]);
            }
        }

        /// <summary>
        /// 银河和Unity的坐标有点不太一样，故特此声明这系列的函数
        /// </summary>
        /// <param name="go"></param>
        /// <param name="pos"></param>
        /// <param name="ignoreZ">是否忽略Z轴的值</param>
        public static void SetPositionInWorld(GameObject go, Vector3 pos, bool ignoreZ = false)
        {
            // The GameObject overloads forward to the Transform overloads and ignore null objects.
            if (null != go)
            {
                SetPositionInWorld(go.transform, pos, ignoreZ);
            }
        }
        public static void SetPositionInWorld(Transform tsf, Vector3 pos, bool ignoreZ = false)
        {
            if (null != tsf)
            {
                // With ignoreZ the current world z is kept and only x and y change: pos (3,4,9) on
                // an object at z 2 gives (3,4,2).
                tsf.position = new Vector3(pos.x, pos.y, ignoreZ ? tsf.position.z : pos.z);
            }
        }
        public static void SetPositionInLocal(GameObject go, Vector3 pos, bool ignoreZ = false)
        {
            if (null != go)
            {
                SetPositionInLocal(go.transform, pos, ignoreZ);
            }
        }
        public static void SetPositionInLocal(Transform tsf, Vector3 pos, bool ignoreZ = false)
        {
            if (null != tsf)
            {
                // The same rule in parent space: with ignoreZ the current localPosition.z is kept.
                tsf.localPosition = new Vector3(pos.x, pos.y, ignoreZ ? tsf.localPosition.z : pos.z);
            }
        }

        #region 添加/复制物体

        /// <summary>
        /// 添加一个RootNode节点
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Transform AddRootNode(string name)
        {
            // No parent is assigned, so the new GameObject sits at the scene root.
            GameObject go = new GameObject(name);
            return go.transform;
        }

        /// <summary>
        /// 标准化节点参数
        /// </summary>
        /// <param name="transform"></param>
        public static void NormalizeNode(Transform transform)
        {
            if (null == transform)
            {
                return;
            }
            // World position and rotation are reset but local scale is set to one, so a node under
            // a scaled parent still shows that parent's scale.
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
        public static void NormalizeNode(Transform transform, Transform parent)
        {
            if (null == transform || null == parent)
            {
                return;
            }
            // Assigning parent keeps the node's world pose, so the reset that follows is needed to
            // move it to the world origin; if either argument is null nothing changes.
            transform.parent = parent;
            NormalizeNode(transform);
        }
        public static void NormalizeLocalNode(Transform transform)
        {
            if (null == transform)
            {
                return;
            }
            // Position and rotation are cleared by the helper, then scale is reset here, which
            // gives an identity local transform.
            NormalizeLocalNodeWithoutScale(transform);
            transform.localScale = Vector3.one;
        }
        public static void NormalizeLocalNodeWithoutScale(this Transform transform)
        {
            if (null == transform)
            {
                return;
            }
            // Local scale is left as is; NormalizeLocalNode resets it as well.
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// 添加一个复制节点
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parent"></param>
        /// <param name="normalize"></param>
        /// <returns></returns>
        public static GameObject AddNodeAsChild(string name, GameObject parent, bool normalize = false)
        {
            if (null == parent)
            {
                return null;
            }

            // The child is created at the world origin and reparented with its world pose kept, so
            // without normalize its local values depend on where the parent is.
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            if (normalize)
            {
                // normalize puts the child exactly on the parent: zero local offset, no local
                // rotation and unit local scale.
                child.transform.localPosition = Vector3.zero;
                child.transform.localRotation = Quaternion.identity;
                child.transform.localScale = Vector3.one;
            }
            return child;
        }

        /// <summary>
        /// 复制一个目标父物体的组件
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static T CloneComponent<T>(this GameObject target) where T : Component
        {
            if (null == target)
            {
                return null;
            }
            // The whole GameObject is cloned beside target, under the same parent and with the
            // same name, and its local pose is not reset; the first T on the clone or its
            // descendants is returned.
            GameObject go = CloneNodeAsBrother(target.name, target, false);
            return GetComponent<T>(go.transform);
        }

        /// <summary>
        /// 复制一个节点作为目标父物体的子物体
        /// </summary>
        /// <param name="name"></param>
        /// <param name="go"></param>
        /// <param name="parent"></param>
        /// <param name="normalize"></param>
        /// <returns></returns>
        public static GameObject CloneNodeAsChild(string name, GameObject parent, GameObject target, bool normalize = true)
        {
            if (null == parent
                || null == target)
            {
                return null;
            }
            // Instantiate copies target with all its children and components. The copy is renamed
            // and reparented with its world pose kept, unless normalize, true by default here,
            // resets its local pose.
            GameObject child = UnityEngine.Object.Instantiate(target) as GameObject;
            child.name = name;
            child.transform.parent = parent.transform;
            if (normalize)
            {
                child.transform.localPosition = Vector3.zero;
                child.transform.localRotation = Quaternion.identity;
                child.transform.localScale = Vector3.one;
            }
            return child;
        }

        /// <summary>
        /// 复制一个节点作为目标父物体的兄弟节点
        /// </summary>
        /// <param name="brother"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static GameObject CloneNodeAsBrother(string name, GameObject brother, bool normalize = true)
        {
            if (null == brother)
            {
                return null;
            }
            // The clone shares brother's parent, or becomes a root object when brother has none.
            // With normalize, the default, it lands on the parent's origin rather than at
            // brother's place.
            GameObject child = UnityEngine.Object.Instantiate(brother) as GameObject;
            child.name = name;
            child.transform.parent = brother.transform.parent;
            if (normalize)
            {
                child.transform.localPosition = Vector3.zero;
                child.transform.localRotation = Quaternion.identity;
                child.transform.localScale = Vector3.one;
            }
            return child;
        }

        /// <summary>
        /// 复制一个物体为obj的兄弟物体，并且复制体会出现在随机圆型范围的区域内
        /// </summary>
        /// <param name="name"></param>
        /// <param name="brother"></param>
        /// <param name="position"></param>
        /// <param name="quaternion"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public static GameObject CloneAtRandomPosInArea(string name, GameObject obj, Vector3 pos, Quaternion quaternion, float range)
        {
            if (null == obj)
            {
                return null;
            }
            // normalize defaults to true here; the world position and rotation set next replace
            // the reset pose, and local scale stays at one.
            GameObject balloon = CloneNodeAsBrother(name, obj);
            SetPositionInWorld(balloon, RandomPositionInArea(pos, range), false);
            balloon.transform.rotation = quaternion;
            return balloon;
        }

        /// <summary>
        /// 区域内的随机位置（圆型随机）
        /// </summary>
        /// <param name="position"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public static Vector3 RandomPositionInArea(Vector3 position, float range)
        {
            // x and z each get an independent offset from Random.Range(-range, range), and y is
            // copied for now: position (10,0,20) with range 5 gives x within 10±5 and z within
            // 20±5.
            Vector3 pos = new Vector3(position.x + Random.Range(-range, range), position.y, position.z + Random.Range(-range, range));

            RaycastHit hit;
            // The ray starts 500 units above the sampled point and runs down with no length limit,
            // so it finds the first collider below that height.
            const float MAX_RAY_DIST = 500;
            if (Physics.Raycast(pos + Vector3.up * MAX_RAY_DIST, Vector3.down, out hit, Mathf.Infinity))
            {
                // On a hit the point is raised 0.2 above the surface; with no hit, y keeps the
                // input position's y.
                pos.y = hit.point.y + 0.2f;
            }

            return pos;
        }

        /// <summary>
        /// 区域内的随机旋转四元数
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static Quaternion RandomQuaternion(Vector3 axis, float min, float max)
        {
            // Each Euler angle is drawn separately between min and max and then multiplied
            // component-wise by axis, so axis (0,1,0) with min 0 and max 360 gives a random turn
            // about Y only.
            Vector3 vector=new Vector3(Random.Range(min, max), Random.Range(min, max),Random.Range(min,max));
            vector.Scale(axis);
            return Quaternion.Euler(vector);
        }
        #endregion

        #region 获取物体或其组件

        /// <summary>
        /// 自下(深度优先)而上查找父物体上的第一个T类型的Component
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static T GetComponentInParent<T>(Transform trans) where T : Component
        {
            // The first lookup checks trans itself. The loop then climbs parent by parent until a
            // T is found or the root is passed, and returns null if no ancestor has one. trans
            // must be non-null, because it is used before any check.
            T component = trans.GetComponent<T>();
            while (null == component && null != trans)
            {
                component = trans.GetComponent<T>();
                trans = trans.parent;
            }
            return component;
        }

        /// <summary>
        /// 自上(广度优先)而下获取第一个T类型的Component
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static T GetComponent<T>(Transform trans) where T : Component
        {
            if (null == trans)
            {
                return null;
            }
            // The node's own component wins; otherwise Unity searches its active descendants, and
            // null is returned when none has a T.
            T component = trans.GetComponent<T>();
            if (null == component)
            {
                component = trans.GetComponentInChildren<T>();
            }
            return component;
        }
        #endregion

        #region 添加、移除组件
        /// <summary>
        /// 添加组件(ignoreExsited:是否忽略已经存在的组件)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="bindTarget"></param>
        public static T AddComponent<T>(this GameObject bindTarget, bool ignoreExsited = false) where T : Component
        {
            // A null target logs an error and returns null instead of throwing.
            if (null == bindTarget)
            {
                Debug.LogError("<Error> Can NOT add component because bing target is null!");
                return null;
            }

            T component = null;
            // With ignoreExsited false an existing T is reused, so repeated calls return the same
            // component; true always adds a new one, which can leave a GameObject with several T
            // components.
            if (!ignoreExsited)
            {
                component = bindTarget.GetComponent<T>();
            }

            if (null == component)
            {
                component = bindTarget.AddComponent<T>();
            }
            return component;
        }

        /// <summary>
        /// 添加组件（相当于添加一个空的物体节点以传参作为parent节点的孩子，在这个空节点上再添加这个组件xc）
        /// <typeparam name="T">要添加的组件</typeparam>
        /// <param name="name">空物体的名称</param>
        /// <param name="parent">空物体的父节点</param>
        /// <param name="normalize">是否要标准化空物体的节点数据</param>
        /// <returns></returns>
        public static T AddComponentAsChild<T>(string name, GameObject parent, bool normalize = false) where T : Component
        {
            if (null == parent)
            {
                return null;
            }

            // The child is a fresh empty GameObject, so the AddComponent call that follows adds a
            // new T.
            GameObject child = AddNodeAsChild(name, parent, normalize);
            return AddComponent<T>(child);
        }

        /// <summary>
        /// 移除组件
        /// </summary>
        public static void RemoveComponents<T>(GameObject go) where T : Component
        {
            // Destruction is deferred to the end of the frame.
            RemoveComponents<T>(go, false);
        }

        /// <summary>
        /// 移除go下的所有该组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="go"></param>
        /// <param name="immediately"></param>
        public static void RemoveComponents<T>(this GameObject go, bool immediately) where T : Component
        {
            if (null == go)
            {
                return;
            }

            // Only components on go itself are collected, not those on its children;
            // RemoveComponentsInChildren covers those.
            Component[] components = go.GetComponents<T>();
            foreach (T component in components)
            {
                // Immediate removal takes effect before the next line runs; deferred removal
                // leaves the components in place until the frame ends.
                if (immediately)
                {
                    DestroyImmediate(component);
                }
                else
                {
                    Destroy(component);
                }
            }
        }

        /// <summary>
        /// 移除子物体下的所有组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="go"></param>
        public static void RemoveComponentsInChildren<T>(GameObject go, bool includeInactived = true) where T : Component
        {
            if (null == go)
            {
                return;
            }

            // The search includes go itself and, by default, inactive descendants; removal is
            // always deferred.
            Component[] components = go.GetComponentsInChildren<T>(includeInactived);
            foreach (T component in components)
            {
                Destroy(component);
            }
        }
        #endregion

        #region Changing
        /// <summary>
        /// 改变一个实例物体下所有Layer
        /// </summary>
        /// <param name="go"></param>
        /// <param name="index"></param>
        public static void ChangeLayer(this GameObject go, int target)
        {
            if (null == go)
            {
                return;
            }

            // Every GameObject has a Transform, so this reaches go and all its descendants,
            // inactive ones included, and sets each of their layers.
            Transform[] transforms = go.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < transforms.Length; i++)
            {
                transforms[i].gameObject.layer = target;
            }
        }

        /// <summary>
        /// 改变一个梳理一个实例物体下所有的渲染Layer
        /// </summary>
        /// <param name="go"></param>
        /// <param name="target"></param>
        public static void ChangeRenderLayer(this GameObject go, int target)
        {
            if (null == go)
            {
                return;
            }

            // Only objects that carry a Renderer change layer; objects between them in the
            // hierarchy keep their own layer.
            Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].gameObject.layer = target;
            }
        }

        /// <summary>
        /// 改变一个实例物体下碰撞体的Layer
        /// </summary>
        /// <param name="go"></param>
        /// <param name="target"></param>
        public static void ChangeColliderLayer(GameObject go, int target)
        {
            if (null == go)
            {
                return;
            }

            // Objects are picked by their Collider; everything else keeps its layer.
            Collider[] colliders = go.GetComponentsInChildren<Collider>(true);
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].gameObject.layer = target;
            }
        }

        /// <summary>
        /// 改变一个实例物体下Renderer的queue
        /// </summary>
        /// <param name="go"></param>
        /// <param name="renderQueue"></param>
        public static void SetRenderQueue(GameObject go, int renderQueue)
        {
            if (null == go)
            {
                return;
            }

            Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                // Reading material gives each renderer its own material instance, so the queue
                // change doesn't reach other objects that share the material; only each renderer's
                // first material is changed.
                if (null != renderers[i].material)
                {
                    renderers[i].material.renderQueue = renderQueue;
                }
            }
        }

        /// <summary>
        /// 利用 灯光锚点 来频繁模拟实时光照
        /// </summary>
        public static void EnableLightProbes(GameObject obj, bool enable= true, Transform anchor = null)
        {
            // obj must be non-null. The search has no includeInactive flag, so only renderers on
            // active objects are changed, and objects activated later keep their previous probe
            // settings.
            MeshRenderer[] meshRenders = obj.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0, imax = meshRenders.Length; i < imax; i++)
            {
                meshRenders[i].useLightProbes = enable;
                // A null anchor makes Unity use each renderer's bounds center for the probe
                // lookup.
                meshRenders[i].lightProbeAnchor = anchor;
            }

            SkinnedMeshRenderer[] skinMeshRenders = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
            for(int i=0, imax = skinMeshRenders.Length; i < imax; i++)
            {
                skinMeshRenders[i].useLightProbes = enable;
                skinMeshRenders[i].lightProbeAnchor = anchor;
            }
        }

        /// <summary>
        /// 使能（(un)enable）物体下的组件家族
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="go"></param>
        /// <param name="enable"></param>
        public static void EnableComponents<T>(GameObject go, bool enable) where T : MonoBehaviour
        {
            if (null == go)
            {
                return;
            }

            // The root's component is set first; the search below also covers go and its inactive
            // descendants.
            T component = go.GetComponent<T>();
            if (null != component)
            {
                component.enabled = enable;
            }

            T[] components = go.GetComponentsInChildren<T>(true);
            for (int i = 0; i < components.Length; i++)
            {
                components[i].enabled = enable;
            }
        }
        #endregion
        #endregion
        #region 物理引擎采样优化
        /// <summary>
        /// 取得地形上的某个点的高度
        /// </summary>
        public static bool SampleTerrainPosition(ref Vector3 pos, int navLayer, float maxDistance = 10.0f)
        {
            // navLayer is passed as the area mask. pos is replaced by the nearest navmesh point
            // within maxDistance only when one is found, and stays unchanged when false is
            // returned.
            NavMeshHit hit=new NavMeshHit();

            // 用导航网格单元来采样
            if (NavMesh.SamplePosition(pos, out hit, maxDistance, navLayer))
            {
                pos = hit.position;
                return true;
            }

            return false;
        }
        #endregion

        #region SendMessage Call and Invoke(...)
        /// <summary>
        /// 调用
        /// </summary>
        /// <param name="go"></param>
        /// <param name="method"></param>
        public static void Call(this GameObject go, string method)
        {
            // A null argument is passed, so the receiver method is called through SendMessage with
            // no parameter.
            Call(go, method, null);
        }

        /// <summary>
        /// 带参数调用
        /// </summary>
        /// <param name="go"></param>
        /// <param name="method"></param>
        /// <param name="param"></param>
        public static void Call(GameObject go, string method, object param)
        {
            // DontRequireReceiver means no error is raised when no component on go has the method.
            Call(go, method, param, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// 使用SendMessage的机制调用
        /// </summary>
        /// <param name="go"></param>
        /// <param name="method"></param>
        /// <param name="param"></param>
        /// <param name="options"></param>
        public static void Call(GameObject go, string method, object param, SendMessageOptions options)
        {
            if (null == go)
            {
                return;
            }
            // SendMessage calls the named method on every MonoBehaviour attached to go itself, not
            // on its children.
            go.SendMessage(method, param, options);
        }

        /// <summary>
        /// Mono类的回调,通过Invoke函数来实现
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="method"></param>
        /// <param name="delay"></param>
        /// <param name="frequency"></param>
        public static void Invoke(MonoBehaviour mono, string method, float delay, float frequency = 0.0f)
        {
            if (null == mono
                || string.IsNullOrEmpty(method))
            {
                return;
            }

            // A frequency that GeneralUtils.Approximately judges equal to zero means one call
            // after delay seconds. Otherwise the call repeats every frequency seconds after the
            // first delay: delay 1 and frequency 2 call at 1, 3 and 5 seconds.
            if (GeneralUtils.Approximately(frequency, 0.0f))
            {
                //一次性的定时调用
                mono.Invoke(method, delay);
            }
            else
            {
                //周期性的定时调用/
                mono.InvokeRepeating(method, delay, frequency);
            }
        }

        /// <summary>
        /// 取消Invoke机制的调用
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="method"></param>
        public static void CancelInvoke(MonoBehaviour mono, string method)
        {
            if (null == mono)
            {
                return;
            }
            // Only invokes of that method name on this MonoBehaviour are cancelled.
            mono.CancelInvoke(method);
        }

        #endregion
        #region Resources - Load/Unload

        /// <summary>
        /// 从resource目录加载到并Instantiate到Unity的世界
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Object LoadGenerate(string path)
        {
            // The loaded asset is instantiated by default, so each call returns a new copy in the
            // scene.
            return LoadGenerate(path, true);
        }

        /// <summary>
        /// 从resource目录加载到并Instantiate到Unity的世界
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Object LoadGenerate(string path, bool instantiate)
        {
            // A missing resource logs an error and returns null; with instantiate false the loaded
            // asset itself is returned.
            Object obj = Resources.Load(path);
            if (null == obj)
            {
                Debug.LogError("<Load Error> Cannot load " + path);
                return null;
            }
            return instantiate ? UnityEngine.Object.Instantiate(obj) : obj;
        }

        /// <summary>
        /// 从resource目录加载到并Instantiate到Unity的世界
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T LoadGenerate<T>(string path) where T : UnityEngine.Object
        {
            // This goes through Load<T> with instantiation turned on.
            return Load<T>(path, true);
        }

        /// <summary>
        /// 加载resource下Path目录下的所有物体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        public static T[] LoadAll<T>(string path) where T : UnityEngine.Object
        {
            // No error is logged here; a missing folder gives an empty array.
            return Resources.LoadAll<T>(path);
        }

        /// <summary>
        /// 加载resource下Path目录下的对象T(是否实例化)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T Load<T>(this string path, bool instantiate = false) where T : UnityEngine.Object
        {
            // Loading by typeof(T) looks for an asset of that type at path; when none is found an
            // error is logged and null is returned.
            Object obj = Resources.Load(path, typeof(T));
            if (null == obj)
            {
                Debug.LogError("<Error>Cannot load " + path);
                return null;
            }
            // The result is cast with as, so a type mismatch yields null instead of throwing.
            return instantiate ? UnityEngine.Object.Instantiate(obj) as T : obj as T;
        }

        /// <summary>
        /// 释放Resource.Load中的对象
        /// </summary>
        /// <param name="obj"></param>
        public static void UnLoad(UnityEngine.Object obj)
        {
            if (null == obj)
            {
                return;
            }
            // UnloadAsset frees the asset's memory; if the asset is still referenced and used
            // later, it is loaded from disk again.
            Resources.UnloadAsset(obj);
            obj = null;
        }
        #endregion

        #region PlayerPrefs

        /// <summary>
        /// 存储Int键值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public static void SaveInt(string key, int val)
        {
            // PlayerPrefs errors are logged and not rethrown; PlayerPrefs.Save is not called here.
            try
            {
                PlayerPrefs.SetInt(key, val);
            }
            catch (PlayerPrefsException e)
            {
                Debug.LogError("<Exception> [Description]: " + e.Message + " \n[StackTrace]: " + e.StackTrace);
            }
        }

        /// <summary>
        /// 存储字符串键值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public static void SaveString(string key, string val)
        {
            // Errors are handled the same way as in SaveInt.
            try
            {
                PlayerPrefs.SetString(key, val);
            }
            catch (PlayerPrefsException e)
            {
                Debug.LogError("<Exception> [Description]: " + e.Message + " \n[StackTrace]: " + e.StackTrace);
            }
        }

        /// <summary>
        /// 存储浮点键值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public static void SaveFloat(string key, float val)
        {
            try
            {
                PlayerPrefs.SetFloat(key, val);
            }
            catch (PlayerPrefsException e)
            {
                Debug.LogError("<Exception> [Description]: " + e.Message + " \n[StackTrace]: " + e.StackTrace);
            }
        }

        /// <summary>
        /// 获取整型键值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static int GetInt(string key, int defaultVal = -1)
        {
            // A missing key returns defaultVal and also writes it, so later reads find the key:
            // GetInt("level") on a fresh install stores and returns -1.
            int val = defaultVal;
            try
            {
                if (PlayerPrefs.HasKey(key))
                {
                    val = PlayerPrefs.GetInt(key);
                }
                else
                {
                    PlayerPrefs.SetInt(key, defaultVal);
                }
            }
            catch (PlayerPrefsException e)
            {
                Debug.LogError("<Exception> [Description]: " + e.Message + " \n[StackTrace]: " + e.StackTrace);
            }
            return val;
        }

        /// <summary>
        /// 获取浮点型键值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static float GetFloat(string key, float defaultVal = 0.0f)
        {
            // The same read-or-seed rule applies, with a default of 0.0.
            float val = defaultVal;
            try
            {
                if (PlayerPrefs.HasKey(key))
                {
                    val = PlayerPrefs.GetFloat(key);
                }
                else
                {
                    PlayerPrefs.SetFloat(key, defaultVal);
                }
            }
            catch (PlayerPrefsException e)
            {
                Debug.LogError("<Exception> [Description]: " + e.Message + " \n[StackTrace]: " + e.StackTrace);
            }
            return val;
        }

        /// <summary>
        /// 获取字符串键值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string GetString(string key, string defaultVal = "null")
        {
            // The default is the four-letter text "null", not a null reference, and a missing key
            // gets that text written as its value.
            string val = defaultVal;
            try
            {
                if (PlayerPrefs.HasKey(key))
                {
                    val = PlayerPrefs.GetString(key);
                }
                else
                {
                    PlayerPrefs.SetString(key, defaultVal);
                }
            }
            catch (PlayerPrefsException e)
            {
                Debug.LogError("<Exception> [Description]: " + e.Message + " \n[StackTrace]: " + e.StackTrace);
            }
            return val;
        }

        /// <summary>
        /// 删除某个键值
        /// </summary>
        /// <param name="key"></param>
        public static void DeleteKey(string key)
        {
            try
            {
                // Deleting an absent key is skipped, and no PlayerPrefs exception reaches the
                // caller.
                if (PlayerPrefs.HasKey(key))
                {
                    PlayerPrefs.DeleteKey(key);
                }
            }
            catch (PlayerPrefsException e)
            {
                Debug.LogError("<Exception> [Description]: " + e.Message + " \n[StackTrace]: " + e.StackTrace);
            }
        }

        #endregion

        #region Window NGUI...

        /// <summary>
        /// 窗体的基准分辨率从(960*640)转换到(640*360)
        /// </summary>
        /// <returns></returns>
        public static int GetScreenWidthBasedHeight()
        {
            // Gives the width at the current aspect ratio for a height of 640: a 1920x1080 screen
            // gives 1920/1080*640 = 1137.8, truncated to 1137.
            return (int)(((float)Screen.width / (float)Screen.height) * 640);
        }

        /// <summary>
        /// 同理上
        /// </summary>
        /// <returns></returns>
        public static int GetScreenHeightBasedWidch()
        {
            // Gives the height at the current aspect ratio for a width of 960: 1920x1080 gives
            // 1080/1920*960 = 540.
            return (int)(((float)Screen.height / (float)Screen.width) * 960);
        }

        /// <summary>
        /// 获取按钮(UIButtonMessage的节点Transform)
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public static Transform GetButtonTransfom(this GameObject obj, string method, bool includeInActived = true)
        {
            // Takes the first UIButtonMessage whose functionName equals method, inactive ones
            // included by default. If none matches, an error is logged and obj's own transform is
            // returned, so the result is not null; obj must be non-null.
            UIButtonMessage[] buttons = obj.GetComponentsInChildren<UIButtonMessage>(includeInActived);
            Transform transform = null;
            for (int i = 0; i < buttons.Length; i++)
            {
                if (method == buttons[i].functionName)
                {
                    transform = buttons[i].transform;
                    break;
                }
            }
            if (null == transform)
            {
                Debug.LogError("Can NOT find button from method:" + method);
                transform = obj.transform;
            }
            return transform;
        }


        /// <summary>
        /// 检测按钮资源
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public static GameObject GetButtonTarget(GameObject obj, string method)
        {
            UIButtonMessage[] buttons = obj.GetComponentsInChildren<UIButtonMessage>(true);
            GameObject target = null;
            for (int i = 0; i < buttons.Length; i++)
            {
                if (method == buttons[i].functionName)
                {
                    // A matched button whose target is null also drops through to the fallback
                    // below, which logs the error and returns obj.
                    target = buttons[i].target;
                    break;
                }
            }
            if (null == target)
            {
                Debug.LogError("Can NOT find button target from target:" + method);
                target = obj;
            }
            return target;
        }

        /// <summary>
        /// 返回方法列表中一组物体方法的Transform
        /// (此而Transform是该物体的)
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="target"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public static Transform GetButtonTransfom(GameObject obj, GameObject target, string method)
        {
            // Both the handler name and the target must match; when none does, this overload
            // returns obj.transform without logging.
            UIButtonMessage[] buttons = obj.GetComponentsInChildren<UIButtonMessage>(true);
            for (int i = 0; i < buttons.Length; i++)
            {
                if (method == buttons[i].functionName && target == buttons[i].target)
                {
                    return buttons[i].transform;
                }
            }
            return obj.transform;
        }

        #endregion
    }
}
