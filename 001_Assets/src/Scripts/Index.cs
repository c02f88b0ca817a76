/*
 * Holds inspector-set values for other code to read, can show the first texture sized to its
 * aspect ratio on start, and destroys the objects it references when it is destroyed.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using Boo.Lang.Runtime;
public class Index : MonoBehaviour
{
    public int index;
    public string varString;
    public bool varBool;
    public float varFloat;
    public GameObject[] varObjectArr;
    public GameObject varObject;
    public Vector2[] varVec2;
    public Vector3[] varVec3;
    public Transform[] varTransforms;
    public Texture2D[] tex;
    public Material mat;
    public UnityScript.Lang.Array varArr;
    public bool doTex;

    public virtual void Start()
    {
        if (tex.Length != 0 && doTex)
        {
            renderer.material.mainTexture = tex[0];
            // Width over height: a 200 by 100 texture gives a ratio of 2, so a y scale of 3 sets
            // the x scale to 6.
            float ratio = UnityBuiltins.parseFloat(tex[0].width) / UnityBuiltins.parseFloat(tex[0].height);
            Vector3 temp = transform.localScale;
            temp.x = ratio * transform.localScale.y;
            transform.localScale = temp;
        }

    }

    /// <summary>
    /// Destroys each non-null object in varObjectArr and varObject, and empties varArr without
    /// destroying its contents.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (!RuntimeServices.EqualityOperator(varObjectArr, null) && varObjectArr.Length > 0)
        {
            foreach (var obj in varObjectArr)
                if (obj != null)
                    Destroy(obj);
        }
        if (varObject != null) Destroy(varObject);
        if (!RuntimeServices.EqualityOperator(varArr, null)) varArr.Clear();
    }
    public virtual void Main()
    {
    }
}
