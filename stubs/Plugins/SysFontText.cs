// Stand-in for the SysFont plugin's text component: holds the text, draws nothing.
using UnityEngine;

public class SysFontText : MonoBehaviour
{
    public string Text;
}
