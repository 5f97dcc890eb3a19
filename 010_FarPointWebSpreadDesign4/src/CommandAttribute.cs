namespace FarPoint.Web.Spread.Design4
{
    using System;

    /// <summary>
    /// Registers a command type under a name (a type may carry several, one command each). With
    /// NotifyTargetChangedToManager the manager tells of the command's target changes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal sealed class CommandAttribute : Attribute
    {
        private readonly string _name;

        public CommandAttribute(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }

        public bool NotifyTargetChangedToManager { get; set; }
    }
}
