/*
 * Links commands from the root node's "Commands" entry to the toolstrip items that trigger them,
 * and refreshes those items' enabled and check states. SetCommandSource, or SetStyleCommandSource
 * for the "Cell.", "Column." and "Row." variants, must register items before ProcessCommandUI can
 * affect them. An item shared by several commands stays enabled while any of them can execute.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// 用UI显示Command的执行结果
    /// </summary>
    internal class CommandUIManager
    {
        private readonly Node _root;
        private readonly ICommandManager _cmdMgr;

        /// <summary>
        /// Item-to-commands map; one item can belong to several commands, e.g. with style name X
        /// the same items are listed under Cell.X, Column.X and Row.X.
        /// </summary>
        private readonly Dictionary<ToolStripItem, List<Command>> _s2c = new Dictionary<ToolStripItem, List<Command>>();
        /// <summary>
        /// Command-to-items map that ProcessCommandUI uses to find which items to refresh.
        /// </summary>
        private readonly Dictionary<Command, List<ToolStripItem>> _c2s = new Dictionary<Command, List<ToolStripItem>>();
        private readonly Dictionary<Command, bool> _cmdVisible = new Dictionary<Command, bool>();

        /// <summary>
        /// 实例化对象
        /// </summary>
        /// <param name="root">ROOT</param>
        public CommandUIManager(Node root)
        {
            _root = root;
            // The "Commands" entry's value must be an ICommandManager or this cast throws.
            _cmdMgr = (ICommandManager)_root["Commands"].Value; 
        }
        /// <summary>
        /// 设置命令源（Command）
        /// </summary>
        /// <param name="commandName">命令名称</param>
        public void SetCommandSource(string commandName,params ToolStripItem[][] uiElements)
        { 
            // Names that do not resolve to a Command are ignored without error.
            Command command = _cmdMgr.GetCommand(commandName) as Command; 
            if (command != null)
            {
                // Re-registering a command replaces its item list here, but the command is
                // appended again to each item's list in _s2c.
                _c2s[command] = new List<ToolStripItem>();
                Image img;
                foreach (ToolStripItem[] uiElementArr in uiElements)
                {
                    _c2s[command].AddRange(uiElementArr);
                    //提供一个底层的image作为没有image的组合按钮，如cell merge(split)
                    if (uiElementArr.Length > 1)
                    {
                        // Only groups with more than one item are filled: the first item's image
                        // goes to any item without one, e.g. [A(image), B(null)] gives B A's
                        // image.
                        img = uiElementArr[0].Image;
                        foreach (ToolStripItem uiElement in uiElementArr)
                        {
                            if (uiElement.Image == null)
                            {
                                uiElement.Image = img;
                            }
                        }
                    }
                }

                List<Command> commands;
                foreach (ToolStripItem uiElement in _c2s[command])
                {
                    // Creates the item's command list on first use so later registrations add to
                    // it.
                    if (!_s2c.TryGetValue(uiElement, out commands))
                    {
                        commands = new List<Command>();
                        _s2c[uiElement] = commands;
                    }
                    commands.Add(command);
                }
            }
        }
                /// <summary>
        /// 设置样式命令源
        /// </summary>
        /// <param name="styleCommandName">样式命令名称</param>
        /// <param name="uiElements">菜单项、工具按钮</param>
        public void SetStyleCommandSource(string styleCommandName, params ToolStripItem[][] uiElements)
        {
            // Each prefixed name is registered on its own, so a prefix with no matching command is
            // skipped by SetCommandSource.
            string[] prefixs = new string[] { "Cell.", "Column.", "Row." };
            foreach (string prefix in prefixs)
            {
                string commandName = prefix + styleCommandName;
                SetCommandSource(commandName, uiElements);
            }
        }

        /// <summary>
        /// 手工(代码)设置命令的可见性
        /// </summary>
        /// <param name="commandName">命令名称</param>
        /// <param name="visible">可见性</param> 
        public void SetCommandVisible(string commandName, bool visible)
        {
            Command command = _cmdMgr.GetCommand(commandName) as Command;
            if (command != null)
            {
                // Stored per command; a later call overwrites the earlier value.
                _cmdVisible[command] = visible;
            }
        }

        /// <summary>
        /// 处理命令的UI
        /// </summary>
        /// <param name="command">命令</param>
        public void ProcessCommandUI(Command command)
        {
            List<ToolStripItem> uiElements;
            // Commands never registered through SetCommandSource leave the UI unchanged.
            if (_c2s.TryGetValue(command, out uiElements))
            {
                bool enabled;
                ToolStripButton button;
                ToolStripMenuItem menu;
                foreach (ToolStripItem uiElement in uiElements)
                {
                    enabled = false;
                    // Checks every command sharing this item, not only the one passed in, so the
                    // item is enabled if any of them can execute.
                    foreach (Command cmd in _s2c[uiElement])
                    {
                        if (cmd.CanExecute)
                        {
                            enabled = true;
                            break;
                        }
                    }
                        
                    uiElement.Enabled = enabled;
                    // A disabled button or menu item is also unchecked; other item types are only
                    // disabled.
                    if (!enabled)
                    {
                        button = uiElement as ToolStripButton;
                        if (button != null)
                        {
                            button.CheckState = CheckState.Unchecked;
                        }
                        else
                        {
                            menu = uiElement as ToolStripMenuItem;
                            if (menu != null)
                            {
                                menu.CheckState = CheckState.Unchecked;
                            }
                        }
                    }
                }
            }
        } 
    }
}
