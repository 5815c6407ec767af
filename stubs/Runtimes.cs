// Stand-ins for the runtime helpers of Boo (Boo.Lang.Runtime) and UnityScript (UnityScript.Lang), which no
// registry serves: only what the scripts call.
using System;
using System.Collections.Generic;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        // A string joined with any value; null counts as empty.
        public static string op_Addition(string lhs, object rhs)
        {
            return lhs + rhs;
        }

        public static bool EqualityOperator(object lhs, object rhs)
        {
            return Equals(lhs, rhs);
        }

        // A boxed float, or a boxed int read as a float.
        public static float UnboxSingle(object value)
        {
            return Convert.ToSingle(value);
        }
    }
}

namespace UnityScript.Lang
{
    public class Array
    {
        readonly List<object> items = new List<object>();

        public int length
        {
            get { return items.Count; }
        }

        public object this[int index]
        {
            get { return items[index]; }
        }

        public void push(object value)
        {
            items.Add(value);
        }
    }
}
