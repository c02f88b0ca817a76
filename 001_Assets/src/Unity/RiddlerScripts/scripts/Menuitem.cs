/*
 * Unity component with no behaviour that only carries a public string, type.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Menuitem : MonoBehaviour {
	public string type;
}
