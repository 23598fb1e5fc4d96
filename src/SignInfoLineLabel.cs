/*
 * A sign label drawn as a line with the label name at its tip, kept readable from the camera.
 * OnInit finds the Line child and the TextMesh, sets the text to the label name, and rebuilds the
 * highlight lists without the text's renderer so only the line changes colour. OnUpdate scales the
 * line and the text with camera distance and turns the text toward the camera.
 */
using UnityEngine;
using SELBETO;

/// <summary>
/// 带引线的文字标签
/// </summary>
public class SignInfoLineLabel : ModelSignInfo<SignInfoLineLabel>
{
    private Camera mainCam;
    private TextMesh nameLabel;
    private Transform textParent;
    private Transform line;
    private Vector3 LinePos;
    private Vector3 LineSize;
    private float dis;
    private Vector3 size;

    public override void OnInit(Transform _parent, SignLabel _info)
    {
        base.OnInit(_parent, _info);
        line = Util.FindChildTrans(signObject, "Line");
        LinePos = line.localPosition;
        LineSize = line.localScale;
        mainCam = Camera.main;
        nameLabel = signObject.GetComponentInChildren<TextMesh>();
        nameLabel.text = mName;
        textParent = nameLabel.transform;

        //文字不参与高亮
        dicMaterials.Clear();
        materials.Clear();
        normalColor.Clear();

        MeshRenderer[] renders = signObject.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renders.Length; i++)
        {
            if (renders[i].gameObject != nameLabel.gameObject)
            {
                Material[] _mats = renders[i].materials;
                dicMaterials.Add(renders[i].gameObject.name, _mats);
                for (int j = 0; j < _mats.Length; j++)
                {
                    materials.Add(_mats[j]);
                    normalColor.Add(_mats[j].color);
                }
            }
        }
    }

    protected override string GetSignPath()
    {
        return "Bundles/Prefabs/ModelSignLabel/SignInfoLineLabel";
    }

    public override void OnUpdate()
    {
        dis = Vector3.Distance(mainCam.transform.position, textParent.transform.position);
        // For example, a camera 2 units away gives 2 × 0.55 = 1.1, so the line height clamps to
        // 0.6 and the width is clamp(1.1, 1, 10) × 0.002 = 0.0022. Any distance past 3 is treated
        // as 3.
        dis = Mathf.Clamp(dis, 0.1f, 3f) * 0.55f;
        // Negative x flips the text mesh, so after LookAt turns it toward the camera the text
        // reads the right way round.
        size.x = dis * -1f;
        size.y = dis;
        size.z = dis * -1f;

        LineSize.y = LinePos.y = Mathf.Clamp(dis, 0.005f, 0.6f);
        LineSize.x = LineSize.z = Mathf.Clamp(dis, 1f, 10f) * 0.002f;
        line.localPosition = LinePos;
        line.localScale = LineSize;

        // The text is raised by twice the line's y scale, so it moves as the line lengthens.
        textParent.localPosition = new Vector3(0f, LineSize.y * 2f, 0f);
        textParent.localScale = size;

        nameLabel.transform.LookAt(mainCam.transform);
        // Slerp with t = 0 returns its first rotation, so this keeps the LookAt result.
        nameLabel.transform.rotation = Quaternion.Slerp(nameLabel.transform.rotation, Quaternion.LookRotation(mainCam.transform.position - nameLabel.transform.position), 0f);
    }
}
