/*
 * On start, splits a fixed percent-separated string, parses each part as an integer and stores the
 * results in intArr, so "1%2%10%23" yields 1, 2, 10 and 23.
 */
using System;
using UnityEngine;
using UnityScript.Lang;


public class Makenight : MonoBehaviour
{
    public string testString;
    public String[] tmpStringArr;
    public int[] intArr;

    public virtual void Start()
    {
        testString = "1%2%10%23";
        tmpStringArr = testString.Split('%');
        UnityScript.Lang.Array tmpList = new UnityScript.Lang.Array();
        for (int i = 0; i < tmpStringArr.Length; i++)
        {
            tmpList.Add(UnityBuiltins.parseInt(tmpStringArr[i]));
        }

        intArr = (int[]) tmpList.ToBuiltin(typeof(int));

    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
