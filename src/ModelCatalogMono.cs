using UnityEngine;
using DG.Tweening;
using SELBETO.Anatomy;

/// <summary>
/// Holds only a sub-resource name; the empty Start and Update add no behaviour.
/// </summary>
public class ModelCatalogMono : MonoBehaviour
{
    /// <summary>
    /// 子资源的名称
    /// </summary>
    public string Name;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
