/*
 * Hands the UI graphic a material built from _shader in place of its own, and pushes blurSize to
 * _blurSizeXY every frame, even in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIBlur : MonoBehaviour, IMaterialModifier
{
    Material myMaterial;
    public Shader _shader;
    [SerializeField, Range(0.0F, 10.0f)]
    public float blurSize = 5.0f;

    void OnEnable()
    {
        if (myMaterial == null)
            myMaterial = new Material(_shader);
    }

    // Update is called once per frame
    void Update()
    {
        myMaterial.SetFloat("_blurSizeXY", blurSize);
    }


    public Material GetModifiedMaterial(Material baseMaterial)
    {
        return myMaterial;
    }
}
