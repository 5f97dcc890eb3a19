/*
 * Builds one command for each CommandAttribute found by Util.ActionByAttribute and stores each
 * under its name in a Commands node created below the root. It then resolves and runs commands by
 * path. Initialize must be called before GetCommand, Execute or NotifyTargetChange, because it
 * creates that node. Target changes of commands that ask for it are raised again as
 * CommandTargetChanged, with the command as sender.
 */
namespace FarPoint.Web.Spread.Design4
{
    using System;

    /// <summary>
    /// Keeps the designer's commands in the "Commands" node of the root, by their dotted names
    /// ("Commands.Cell.Font"), and runs them by name. An exception of a command goes to OnError,
    /// which ends it by returning true; otherwise it is thrown on.
    /// </summary>
    internal class CommandManager : ICommandManager
    {
        public const string CommandsName = "Commands";

        private readonly Node _root;
        private Node _commands;

        public event EventHandler CommandTargetChanged;

        public CommandManager(Node root)
        {
            _root = root;
        }

        public CommandErrorHandler OnError { get; set; }

        public void Initialize()
        {
            _commands = Node.CreateValue(CommandsName, _root, this);
            Util.ActionByAttribute<CommandAttribute>(AddCommand);
        }

        private void AddCommand(Type type, CommandAttribute attribute)
        {
            // Passing true lets command classes keep non-public constructors.
            Command command = (Command)Activator.CreateInstance(type, true);
            command.Root = _root;
            command.Tag = attribute.Name;
            if (attribute.NotifyTargetChangedToManager)
            {
                command.TargetChanged += Command_TargetChanged;
            }
            _commands[attribute.Name] = Node.CreateValue(command);
        }

        private void Command_TargetChanged(object sender, EventArgs e)
        {
            if (CommandTargetChanged != null)
            {
                CommandTargetChanged(sender, e);
            }
        }

        public void NotifyTargetChange(string cmdNodePath)
        {
            Command command = GetCommand(cmdNodePath) as Command;
            if (command != null)
            {
                command.OnTargetChanged();
            }
        }

        /// <summary>
        /// Returns null for an unknown path or for a node whose value is not an ICommand.
        /// </summary>
        public ICommand GetCommand(string cmdNodePath)
        {
            Node node = _commands[cmdNodePath];
            return node == null ? null : node.Value as ICommand;
        }

        public void Execute(string cmdNodePath, params object[] parameter)
        {
            ICommand command = GetCommand(cmdNodePath);
            // An unknown name is ignored without an error.
            if (command == null)
            {
                return;
            }
            try
            {
                command.Execute(parameter);
            }
            catch (Exception ex)
            {
                // A handler that returns true swallows the exception. With no handler, or when it
                // returns false, throw rethrows the exception with its original stack trace.
                if (OnError == null || !OnError(cmdNodePath, ex))
                {
                    throw;
                }
            }
        }
    }
}
