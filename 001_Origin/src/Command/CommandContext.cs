/*
 * Holds the state of one command execution. Its identity is copied from the descriptor and the
 * command when it is constructed. Timing, result, exception and a scratch data bag are filled in
 * by whoever runs the command. The identifying properties have protected setters, so only the
 * constructor or a subclass can change them; the remaining properties are open to the executing
 * service.
 */
using System;
using System.Data;

namespace Origin.Command
{
    public class CommandContext<TCommand> : ICommandContext<TCommand>
        where TCommand : ICommand
    {
        private ICommandDictionary data;
        /// <summary>
        /// Both arguments are required, and a null in either throws before any property is copied.
        /// </summary>
        public CommandContext(ICommandDescriptor descriptor, TCommand command)
        {
            if (descriptor == null)
            {
                throw new ArgumentNullException("descriptor");
            }
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            this.CommandId = command.CommandId;
            this.CommandName = descriptor.CommandName;
            this.CommandCaption = descriptor.CommandCaption;
            this.CommandType = descriptor.CommandType;
            this.CommandHandler = descriptor.CommandHandlerType;
            this.Command = command;
        }
        public string CommandId
        {
            get;
            protected set;
        }

        public string CommandName
        {
            get;
            protected set;
        }

        public string CommandCaption
        {
            get;
            protected set;
        }

        public Type CommandType
        {
            get;
            protected set;
        }

        public Type CommandHandler
        {
            get;
            protected set;
        }

        public TCommand Command
        {
            get;
            protected set;
        }

        public DateTime StartTime
        {
            get;
            set;
        }

        public DateTime EndTime
        {
            get;
            set;
        }

        public ICommandResult CommandResult
        {
            get;
            set;
        }

        public ICommandDictionary Data
        {
            get
            {
                // Created on first access, so a context whose handler never touches Data allocates
                // no dictionary; later reads return the same instance.
                if (this.data == null)
                {
                    this.data = new CommandDictionary();
                }
                return this.data;
            }
        }

        public Exception Exception
        {
            get;
            set;
        }
    }
}
