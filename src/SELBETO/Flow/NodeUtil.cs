/*
 * Builds a node tree from stored data and provides lookups for scene objects and assets.
 * CreateNodes works in three passes: it keeps the first NodeInfo for each ID, creates one inactive
 * GameObject per node with a component of the stored type and copies stored field values onto it
 * by reflection, then links composite nodes to their children by ID. The asset helpers try a
 * project loader first and fall back to Resources.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

using DG.Tweening;
using TouchScript.Gestures;
using UnityEngine;
namespace SELBETO.Flow
{
    public class NodeUtil
    {
        /// <summary>
        /// 根据数据创建节点列表
        /// </summary>
        /// <param name="_nodeInfoList">节点批量数据对象</param>
        /// <returns>节点列表</returns>
        public static List<IBaseNode> CreateNodes(NodeInfoList _nodeInfoList)
        {
            Dictionary<string, NodeInfo> nodelist = new Dictionary<string, NodeInfo>();
            List<IBaseNode> MonoBaseNodes = new List<IBaseNode>();
            // A repeated ID keeps its first entry; later duplicates are dropped without a message.
            for (int i = 0; i < _nodeInfoList.NodeList.Count; i++)
            {
                NodeInfo n = _nodeInfoList.NodeList[i];
                if (!nodelist.ContainsKey(n.ID))
                {
                    nodelist.Add(n.ID, n);
                }
            }

            Dictionary<string, IBaseNode> clonelist = new Dictionary<string, IBaseNode>();
            foreach (KeyValuePair<string, NodeInfo> kvp in nodelist)
            {
                if (!clonelist.ContainsKey(kvp.Value.ID))
                {
                    NodeInfo info = kvp.Value;
                    // NodeType must resolve through Type.GetType, which needs an
                    // assembly-qualified name unless the type is in the calling assembly or
                    // mscorlib. Each node gets its own new GameObject named NodeName, kept
                    // inactive until its fields are set, so Awake reads the stored values.
                    GameObject nodeObject = new GameObject(info.NodeName);
                    nodeObject.SetActive(false);
                    IBaseNode node = nodeObject.AddComponent(Type.GetType(info.NodeType)) as IBaseNode;
                    MonoBaseNodes.Add(node);
                    List<NodeParameterInfo> att = kvp.Value.FieldList;
                    if (att.Count > 0)
                    {
                        // Duplicate field names keep their first value, as with node IDs above.
                        Dictionary<string, object> valueList = new Dictionary<string, object>();
                        foreach (NodeParameterInfo ab in att)
                        {
                            if (!valueList.ContainsKey(ab.FieldName))
                            {
                                valueList.Add(ab.FieldName, ab.FieldValue);
                            }
                        }
                        // GetFields returns only public fields, and matching is by the C# field
                        // name, not the NodeParameter label; a stored value for a private field or
                        // for a type not listed below is ignored.
                        foreach (FieldInfo fi in Type.GetType(kvp.Value.NodeType).GetFields())
                        {
                            if (valueList.ContainsKey(fi.Name))
                            {
                                // Every value is turned into text and parsed back, so the stored
                                // form must be the invariant text form, for example "0.5" for a
                                // float and "True" or "false" for a bool.
                                string value = valueList[fi.Name].ToString();
                                Debug.Log(fi.FieldType + "-----" + value);
                                if (fi.FieldType == typeof(string))
                                {
                                    fi.SetValue(node, value);
                                }
                                else if (fi.FieldType == typeof(Int32))
                                {
                                    int a = int.Parse(value, CultureInfo.InvariantCulture);
                                    fi.SetValue(node, a);
                                    Debug.Log(a);
                                }
                                else if (fi.FieldType == typeof(Single))
                                {
                                    float a = float.Parse(value, CultureInfo.InvariantCulture);
                                    fi.SetValue(node, a);
                                }
                                else if (fi.FieldType == typeof(Vector3))
                                {
                                    // Expects the text form of a Vector3 such as "(1.0, 2.0,
                                    // 3.0)"; see ParseVector3.
                                    Vector3 a = ParseVector3(value);
                                    fi.SetValue(node, a);
                                }
                                else if (fi.FieldType == typeof(double))
                                {
                                    float a = float.Parse(value, CultureInfo.InvariantCulture);
                                    fi.SetValue(node, a);
                                }
                                else if (fi.FieldType == typeof(bool))
                                {
                                    bool a = bool.Parse(value);
                                    fi.SetValue(node, a);
                                }
                                else if (fi.FieldType == typeof(Transform))
                                {
                                    // GameObject.Find resolves the value as a name or path and
                                    // returns only active objects.
                                    var v = GameObject.Find(value);
                                    if (v == null)
                                    {
                                        Debug.LogError(value + "该对象没有找到!");

                                        break;
                                    }
                                    fi.SetValue(node, v.transform);
                                }
                                else if (fi.FieldType == typeof(GameObject))
                                {
                                    var v = GameObject.Find(value);
                                    if (v == null)
                                    {
                                        Debug.LogError(value + "该对象没有找到!");

                                        break;
                                    }
                                    fi.SetValue(node, v);
                                }
                                else if (fi.FieldType == typeof(Ease))
                                {

                                    // Enum.Parse accepts a member name with exact case or a
                                    // numeric string; anything else throws, and the exception ends
                                    // CreateNodes.
                                    Ease type = (Ease)Enum.Parse(typeof(Ease), value);
                                    fi.SetValue(node, type);
                                }

                                else if (fi.FieldType == typeof(AreaCode))
                                {

                                    var type = (AreaCode)Enum.Parse(typeof(AreaCode), value);
                                    fi.SetValue(node, type);
                                }

                            }

                        }
                    }
                    // ID is assigned before activation, so Awake, which runs on SetActive(true),
                    // can already read it, as Rotate does in its error log.
                    node.ID = info.ID;
                    nodeObject.SetActive(true);

                    clonelist.Add(info.ID, node);
                }
            }
            foreach (var item in clonelist)
            {

                NodeInfo info = nodelist[item.Key];
                // Only types whose immediate base class is CompositeNode are linked, and a child
                // ID with no node throws KeyNotFoundException. Children are attached after every
                // node is already active, so their Awake has already run.
                if (Type.GetType(info.NodeType).BaseType == typeof(CompositeNode))
                {
                    CompositeNode node = item.Value as CompositeNode;

                    foreach (string childrenID in info.ChildrenNodeID)
                    {
                        node.AddChild(clonelist[childrenID]);
                    }
                }
            }
            // The list holds every created node, children included, not only the roots.
            return MonoBaseNodes;
        }

        public static Vector3 ParseVector3(string _v)
        {
            // Strips the parentheses and splits on commas; float.Parse tolerates the space left
            // after each comma. Example: "(1.5, 0, -2)" gives (1.5, 0, -2). Fewer than three parts
            // throws IndexOutOfRangeException, and extra parts are ignored.
            string[] a = _v.Replace("(", "").Replace(")", "").Split(',');
            return new Vector3(float.Parse(a[0], CultureInfo.InvariantCulture), float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture));
        }

        public static GameObject FindObject(string _name)
        {
            if (string.IsNullOrEmpty(_name)) return null;
            // Searches only active objects tagged GameController and returns the first whose name
            // matches exactly, or null.
            GameObject[] GOs = GameObject.FindGameObjectsWithTag("GameController");

            for (int i = 0; i < GOs.Length; i++)
            {
                if (GOs[i].name == _name)
                {
                    return GOs[i];
                }
            }
            return null;
        }

        public static AudioClip GetAudioClip(string _path)
        {
            AudioClip atx_temp = null;
            if (string.IsNullOrEmpty(_path)) return null;
            // The AudioManager lookup is tried first; Resources.Load expects a path under a
            // Resources folder without the file extension.
            atx_temp = MonoSingleton<AudioManager>.Instance.GetAudioClip(_path);
            if (atx_temp != null)
            {
                return atx_temp;
            }
            atx_temp = Resources.Load(_path, typeof(AudioClip)) as AudioClip;
            return atx_temp;
        }
        public static Texture GetTexture(string _path)
        {

            Texture atx_temp = null;
            if (string.IsNullOrEmpty(_path)) return null;
            // The IResLoad service from SimpleContext is tried before Resources, in the same order
            // as in GetAudioClip.
            atx_temp = SimpleContext.Get<IResLoad>().LoadAsset<Texture>(_path);
            if (atx_temp != null)
            {
                return atx_temp;
            }
            atx_temp = Resources.Load(_path, typeof(Texture)) as Texture;
            return atx_temp;
        }
    }
}
