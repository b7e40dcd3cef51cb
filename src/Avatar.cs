  /*
   * Maps named bones of a model hierarchy to attachment points and answers position queries for
   * them. InitBindingNode must run first: it scans every child transform once and fills the
   * DUMMY_POINT table and the root bone through SetDummyPoint. GetDummyPoint and GetDummyPosition
   * then read that table, and they fall back to the avatar's own transform for any point that was
   * never bound.
   */
  using UnityEngine;
  using Game.Data;
  using Game.Context;
  using Game.Extension;
  using Game.Extension.Utils;
  using System.Collections.Generic;

  public class Avatar : ObjectInstance
  {
      protected Transform boneNode;
      protected Dictionary<DUMMY_POINT, Transform> dummyNodes = new Dictionary<DUMMY_POINT, Transform>();

      public void InitBindingNode()
      {
          // GetComponentsInChildren with true includes inactive children and the root itself.
          // Because SetDummyPoint keeps only the first entry per point, the first matching node in
          // this traversal wins each slot.
          var nodes = _CachedTransform.GetComponentsInChildren<Transform>(true);
          for (int i = 0; i < nodes.Length; ++i)
          {
              if (nodes[i].name.IsStringEqual("Top_Dummy"))
              {
                  SetDummyPoint(DUMMY_POINT.TOP, nodes[i]);
              }
              if (nodes[i].name.IsStringEqual("Bottom_Dummy"))
              {
                  SetDummyPoint(DUMMY_POINT.BOTTOM, nodes[i]);
              }
              if (nodes[i].name.IsStringEqual("Bip01 L Hand") || nodes[i].name.IsStringEqual("Bip001 L Hand"))
              {
                  SetDummyPoint(DUMMY_POINT.LEFT_HAND, nodes[i]);
              }
              if (nodes[i].name.IsStringEqual("Bip01 R Hand") || nodes[i].name.IsStringEqual("Bip001 R Hand"))
              {
                  SetDummyPoint(DUMMY_POINT.RIGHT_HAND, nodes[i]);
              }
              if (nodes[i].name.IsStringEqual("Bone_weapon1_02") ||
                  nodes[i].name.IsStringEqual("Bone_weapon01_02") ||
                  nodes[i].name.IsStringEqual("Bone_weapom1_02") ||
                  nodes[i].name.IsStringEqual("Bone_weapom01_02") ||
                  nodes[i].name.IsStringEqual("Bone_weapom_01"))
              {
                  SetDummyPoint(DUMMY_POINT.WEAPON1, nodes[i]);
              }
              if (nodes[i].name.IsStringEqual("Bone_weapon2_02") ||
                  nodes[i].name.IsStringEqual("Bone_weapon02_02") ||
                  nodes[i].name.IsStringEqual("Bone_weapom2_02") ||
                  nodes[i].name.IsStringEqual("Bone_weapom02_02") ||
                  nodes[i].name.IsStringEqual("Bone_weapom_02"))
              {
                  SetDummyPoint(DUMMY_POINT.WEAPON2, nodes[i]);
              }
              // CENTER keeps the first "Bip01"/"Bip001" node found, but boneNode is reassigned on
              // every match and so ends up holding the last one.
              if (nodes[i].name.IsStringEqual("Bip01") || nodes[i].name.IsStringEqual("Bip001"))
              {
                  SetDummyPoint(DUMMY_POINT.CENTER, nodes[i]);
                  boneNode = nodes[i];
              }
          }

          // This runs only when no Bip root matched. If "Bone01" is not found either,
          // SetDummyPoint ignores the null and CENTER stays unbound.
          if (null == boneNode)
          {
              boneNode = _CachedGameObject.GetChild("Bone01");
              SetDummyPoint(DUMMY_POINT.CENTER, boneNode);
          }
      }
      /// <summary>
      /// Does nothing when the point is already bound or the transform is null, so the first
      /// binding is never overwritten.
      /// </summary>
      protected void SetDummyPoint(DUMMY_POINT point, Transform transf)
      {
          if (!dummyNodes.ContainsKey(point) && null != transf)
          {
              dummyNodes.Add(point, transf);
          }
      }
      /// <summary>
      /// An unbound point resolves to the avatar root. For example, a model with no "Top_Dummy"
      /// node reports its own transform for TOP.
      /// </summary>
      public Transform GetDummyPoint(DUMMY_POINT point)
      {
          return dummyNodes.ContainsKey(point) ? dummyNodes[point] : _CachedTransform;
      }
      /// <summary>
      /// isLocal selects the node's position relative to its parent instead of its world position.
      /// </summary>
      public Vector3 GetDummyPosition(DUMMY_POINT point, bool isLocal = false)
      {
          var node = GetDummyPoint(point);
          if (null == node)
          {
              Debug.LogError("Can NOT find dummy point:" + point + " in avatar:" + _CachedGameObject.name);
          }

          return isLocal ? node.localPosition : node.position;
      }
  }
