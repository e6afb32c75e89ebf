/*
 * Property attribute carrying a fixed list of strings, given directly or produced by calling a
 * named method once when the attribute is constructed.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Renvetra.Framework.PropertyDrawer
{
    public class StringListAttribute : PropertyAttribute
    {
        public delegate string[] GetStringList();

        public string[] List { get; private set; }

        public StringListAttribute(params string[] list)
        {
            List = list;
        }

        public StringListAttribute(Type type, string methodName)
        {
            // GetMethod finds only public methods, and Invoke gets no target, so the method must
            // be public, static and parameterless. A return value that is not a string[] leaves
            // List null, and so does a missing method, after an error is logged.
            MethodInfo method = type.GetMethod(methodName);
            if (method != null)
            {
                List = method.Invoke(null, null) as string[];
            }
            else
            {
                Debug.LogError("NO SUCH METHOD " + methodName + " FOR " + type);
            }
        }
    }
}
