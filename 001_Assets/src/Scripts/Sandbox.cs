/*
 * Makes the mesh wobble: each frame every vertex moves along its own direction from the origin by
 * a random, frame-time-scaled amount, is kept between radius 0.5 and 2, and the normals are then
 * recomputed.
 */
using System;
using UnityEngine;


public class Sandbox : MonoBehaviour
{
    public Mesh mesh;
    public Vector3[] verts;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        verts = ((MeshFilter) this.GetComponent(typeof(MeshFilter))).mesh.vertices;
        for (int i = 0; i < verts.Length; i++)
        {
            // The random factor can be negative, so a vertex may move outward or inward.
            verts[i] = (verts[i] + ((verts[i].normalized * UnityEngine.Random.Range(-1.5f, 1.5f))) * Time.deltaTime);
            // Squared lengths 0.25 and 4 correspond to radii 0.5 and 2.
            if (verts[i].sqrMagnitude < 0.25f)
            {
                verts[i] = verts[i].normalized * 0.5f;
            }

            if (verts[i].sqrMagnitude > 4f)
            {
                verts[i] = verts[i].normalized * 2;
            }

        }

        ((MeshFilter) this.GetComponent(typeof(MeshFilter))).mesh.vertices = verts;
        ((MeshFilter) this.GetComponent(typeof(MeshFilter))).mesh.RecalculateNormals();
    }

    public virtual void Main()
    {
    }
}
