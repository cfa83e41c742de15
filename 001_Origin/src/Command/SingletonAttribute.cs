/*
 * Marker attribute with no data, allowed once per class and not inherited.
 */
using System;

namespace Origin.Command
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class SingletonAttribute : Attribute
    {
        public SingletonAttribute()
        {
        }
    }
}
