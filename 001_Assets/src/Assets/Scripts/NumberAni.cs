/*
 * At start, shrinks the object's width and texture tiling to one eleventh, so one of eleven
 * texture cells shows, and moves it left.
 */
using UnityEngine;

public class NumberAni : MonoBehaviour
{
	public GameObject balloon;
	public int currentIndex;
	public float fraction;
	public float scaleX;
	
	void Start()
	{
		fraction = 1.0f/11.0f;
		scaleX = transform.localScale.x;
		Vector3 scale = transform.localScale;
		scale.x = scaleX*fraction;
		transform.localScale = scale;
		Vector3 pos = transform.position;
		// With scaleX 11, width becomes 1 and x becomes -10.
		pos.x = -scaleX+scaleX*fraction;
		transform.position = pos;
		renderer.material.mainTextureScale = new Vector2(fraction,1);
	}
	
	void Update()
	{

	}
}
