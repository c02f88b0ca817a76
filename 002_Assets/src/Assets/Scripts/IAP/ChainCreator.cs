/*
 * Lock object component; OpenLock removes the lock's whole game object from the scene.
 */
using UnityEngine;

public class ChainCreator : MonoBehaviour
	{
	public ChainCreator()
		{
		
		}
	
	public void OpenLock()
		{
		Destroy(this.gameObject);
		}
	
	}
