// Stand-in for UnityScript's Array (UnityScript.Lang.Array, Unity 4 shape): a growable untyped list, no engine.
using System;
using System.Collections;

namespace UnityScript.Lang
{
    public class Array : CollectionBase
    {
        public Array() { }
        public object this[int index] { get { return InnerList[index]; } set { InnerList[index] = value; } }
        public int length { get { return InnerList.Count; } }
        public void Add(object value) { InnerList.Add(value); }
        public void Add(object value, params object[] items) { InnerList.Add(value); InnerList.AddRange(items); }
        public void clear() { InnerList.Clear(); }
        public System.Array ToBuiltin(Type type) { return InnerList.ToArray(type); }
    }
}
