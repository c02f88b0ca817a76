/*
 * Declares an empty MonoBehaviour whose constructor does nothing.
 */
using UnityEngine;

public class RestoreAppstorePurchases : MonoBehaviour 
	{
	public RestoreAppstorePurchases()
		{
		
		}
	}
