// Stand-in for the measurement program's SDK (Vca.UI), which can't be had.
using System;
using System.Windows.Input;
using System.Windows.Media;

namespace Vca.UI.MVVM.Commands
{
    /// <summary>
    /// A command that runs and asks the two delegates it is given
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> m_Execute;
        private readonly Predicate<object> m_CanExecute;

        public DelegateCommand( Action<object> p_Execute, Predicate<object> p_CanExecute )
        {
            m_Execute = p_Execute;
            m_CanExecute = p_CanExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute( object p_Parameter )
        {
            return m_CanExecute( p_Parameter );
        }

        public void Execute( object p_Parameter )
        {
            m_Execute( p_Parameter );
        }
    }
}

namespace Vca.UI.Graphics
{
    /// <summary>
    /// The visual a render draws into on the host's plot
    /// </summary>
    public class VcaVisual : DrawingVisual
    {
    }
}
