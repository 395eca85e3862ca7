using System;
using System.Windows.Input;

namespace Shared.Commands
{
    /// <summary>
    /// Command that runs an action with the command parameter; it can always execute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<Object> m_Execute;

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public DelegateCommand(Action<Object> execute)
        {
            m_Execute = execute;
        }

        public Boolean CanExecute(Object parameter)
        {
            return true;
        }

        public void Execute(Object parameter)
        {
            m_Execute(parameter);
        }
    }
}
