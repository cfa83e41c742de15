/*
 * Plain settable record that describes one registered command: its name, caption, command type,
 * handler type, an optional handler object and a singleton flag. It checks nothing itself.
 */
using System;

namespace Origin.Command
{
    public class CommandDescriptor : ICommandDescriptor
    {
        public string CommandName
        {
            get;
            set;
        }

        public string CommandCaption
        {
            get;
            set;
        }

        public Type CommandType
        {
            get;
            set;
        }

        public Type CommandHandlerType
        {
            get;
            set;
        }

        public object CommandHandler
        {
            get;
            set;
        }

        public bool Singleton
        {
            get;
            set;
        }
    }
}
