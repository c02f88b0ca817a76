/*
 * At startup, adds a LineRenderer to the object and draws a red five-point line with additive
 * particle shading, placing each vertex on a curve that rises quadratically along x.
 */
using UnityEngine;
using System;

[Serializable]
public class linetest : MonoBehaviour
{
	public Color c;
	public int verts;

	public virtual void Start ()
	{
		c = Color.red;
	    //get a reference to our new LineRenderer
	    int vertexCount = 5;
	    var lr = gameObject.AddComponent (typeof(LineRenderer)) as LineRenderer;
	    lr.material = new Material(Shader.Find("Particles/Additive"));
	    lr.SetColors(c, c);
	    lr.SetWidth(0.2f, 0.2f);
	    lr.SetVertexCount(vertexCount);
	    for (int j = 0; j < vertexCount; j++) {
		    Vector3 pos = new Vector3(0, 0, 0);
		    // Vertex 0 is pinned to the origin because the general formula would put it at (0, 1,
		    // 0).
		    if (j == 0) {
		    	pos = new Vector3(0, 0, 0);
		    } else {
		    	// For example, j = 1 gives (0.5, 0, 0) and j = 4 gives (2, 9, 0).
		    	pos = new Vector3(j*0.5f, (j-1)*(j-1), 0);
		    }
		    print(pos);
		    (GetComponent (typeof(LineRenderer)) as LineRenderer).SetPosition(j, pos);
		}
	}

	public virtual void Update ()
	{
	}

	public virtual void Main ()
	{
	}
}
