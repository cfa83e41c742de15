/*
 * Class-level attribute that gives a command type a caption string; a class may carry it once, and
 * subclasses do not inherit it.
 */
using System;

namespace Origin.Command
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class CommandAttribute : Attribute
    {
        public CommandAttribute(string caption)
        {
            this.Caption = caption;
        }
        public string Caption
        {
            get;
            set;
        }
    }
}
