/*
 * Adds colour highlighting and single selection to a sign label. OnInit collects the materials of
 * every mesh renderer under the label, with a parallel list of their starting colours.
 * DisplayHighLight paints them all translucent blue and DisplayNormal restores each colour by
 * index. The static LastSignInfoObject, one per closed type T, holds the last clicked label, so a
 * new click returns it to normal before highlighting itself and asking the UI to show
 * SelectedObjectWindow.
 */
using System.Collections.Generic;
using UnityEngine;
using SELBETO;
using SELBETO.UI;

public abstract class ModelSignInfo<T> : ModelSignInfoBase where T : ModelSignInfoBase
{
    protected List<Color> normalColor = new List<Color>();
    protected List<Material> materials = new List<Material>();
    protected Dictionary<string, Material[]> dicMaterials = new Dictionary<string, Material[]>();
    public static T LastSignInfoObject;
    private Material highlightMat;
    protected Color highLightColor;

    public override void OnInit(Transform _parent, SignLabel _info)
    {
        base.OnInit(_parent, _info);
        highLightColor = Color.blue;
        highLightColor.a = 0.5f;

        MeshRenderer[] renders = signObject.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renders.Length; i++)
        {
            Material[] _mats = renders[i].materials;
            // Keyed by GameObject name, so two child renderers sharing a name make Dictionary.Add
            // throw.
            dicMaterials.Add(renders[i].gameObject.name, _mats);
            for (int j = 0; j < _mats.Length; j++)
            {
                materials.Add(_mats[j]);
                // normalColor is filled in the same order as materials, which lets DisplayNormal
                // pair them by the same index.
                normalColor.Add(_mats[j].color);
            }
        }
    }

    public override void Dispose()
    {
        LastSignInfoObject = default(T);
        normalColor = null;
        materials = null;
        dicMaterials = null;
        base.Dispose();
    }

    /// <summary>
    /// 点击标签：高亮并打开选中物体窗口
    /// </summary>
    public override void OnClick(object _eventData = null)
    {
        // A click that lands on UI is ignored, so labels behind panels do not react.
        if (UIUtil.CheckUIRayCast()) return;

        if (LastSignInfoObject != null)
        {
            LastSignInfoObject.DisplayNormal();
        }
        DisplayHighLight();
        // The as cast yields null when this is not a T, leaving no previous label to restore on
        // the next click.
        LastSignInfoObject = this as T;
        ManagerCenter.Dispatch(0, "UI_SHOW", new MessageData<object, object>("SelectedObjectWindow", this));
    }

    public override void OnUpdate()
    {
    }

    public override void DisplayHighLight()
    {
        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].color = highLightColor;
        }
    }

    public override void DisplayNormal()
    {
        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].color = normalColor[i];
        }
    }
}
