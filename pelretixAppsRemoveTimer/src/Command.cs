/*
 * Adapts a pair of delegates to WPF's ICommand: Execute runs the action, CanExecute asks the
 * optional predicate, and WPF's CommandManager decides when bound controls query CanExecute again.
 */
using System;
using System.Windows.Input;

namespace pelretix.Apps.RemoveTimer
{
    //------------------------------------------------------------------------+
    // Class:   Command
    // Purpose: WPFのビューにコマンド追加が出来るクラス
    //------------------------------------------------------------------------+
    class Command : ICommand
    {
        #region Private Field
        private Action<Object> _command;
        private Func<Object, bool> _canExecute;
        #endregion

        #region Constructor

        //------------------------------------------------
        // コンストラクタ
        // ※コマンドは必須
        //------------------------------------------------
        public Command(Action<Object> command, Func<Object, bool> canExecute)
        {
            // Only the action is required; a null predicate is accepted and means the command is
            // always executable.
            if( command == null )
            {
                throw new ArgumentNullException();
            }

            this._command = command;
            this._canExecute = canExecute;
        }
        #endregion

        #region ICommand Implements
        public void Execute(object parameter)
        {
            this._command(parameter);
        }

        public bool CanExecute(object parameter)
        {
            return this._canExecute == null ? true : this._canExecute(parameter);
        }

        // CanExecuteChanged
        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to CommandManager.RequerySuggested, which WPF raises on input
            // and focus changes or on InvalidateRequerySuggested, so this command never raises the
            // event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        #endregion
    }
}
