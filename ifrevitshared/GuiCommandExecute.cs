using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// External command that executes the command instance 0.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class GuiCommandExecute0 : IExternalCommand
    {
        /// <summary>
        /// Manual transaction mode leaves opening transactions to the command code itself.
        /// </summary>
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The Revit application is bound only for this call, so the command and delayed tasks
            // can reach it.
            ApplicationContext.BindContext(commandData.Application, true);
            try
            {
                GuiManager.Instance().ExecuteCommand(0);
                // Delayed tasks run while the context is still bound, since they may need the
                // document.
                GuiManager.Instance().ExecuteDelayedTasks();
            }
            finally
            {
                // Unbinds the context, also when a step above throws.
                ApplicationContext.BindContext(null, false);
            }
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// External command that executes the command instance 1.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class GuiCommandExecute1 : IExternalCommand
    {
        /// <summary>
        /// Same steps as slot 0, for command slot 1.
        /// </summary>
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ApplicationContext.BindContext(commandData.Application, true);
            try
            {
                GuiManager.Instance().ExecuteCommand(1);
                GuiManager.Instance().ExecuteDelayedTasks();
            }
            finally
            {
                ApplicationContext.BindContext(null, false);
            }
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// External command that executes the command instance 2.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class GuiCommandExecute2 : IExternalCommand
    {
        /// <summary>
        /// Same steps as slot 0, for command slot 2.
        /// </summary>
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ApplicationContext.BindContext(commandData.Application, true);
            try
            {
                GuiManager.Instance().ExecuteCommand(2);
                GuiManager.Instance().ExecuteDelayedTasks();
            }
            finally
            {
                ApplicationContext.BindContext(null, false);
            }
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// External command that executes the command instance 3.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class GuiCommandExecute3 : IExternalCommand
    {
        /// <summary>
        /// Same steps as slot 0, for command slot 3.
        /// </summary>
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ApplicationContext.BindContext(commandData.Application, true);
            try
            {
                GuiManager.Instance().ExecuteCommand(3);
                GuiManager.Instance().ExecuteDelayedTasks();
            }
            finally
            {
                ApplicationContext.BindContext(null, false);
            }
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// External command that executes the command instance 4.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class GuiCommandExecute4 : IExternalCommand
    {
        /// <summary>
        /// Same steps as slot 0, for command slot 4.
        /// </summary>
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ApplicationContext.BindContext(commandData.Application, true);
            try
            {
                GuiManager.Instance().ExecuteCommand(4);
                GuiManager.Instance().ExecuteDelayedTasks();
            }
            finally
            {
                ApplicationContext.BindContext(null, false);
            }
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// External command that executes the command instance 5.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class GuiCommandExecute5 : IExternalCommand
    {
        /// <summary>
        /// Same steps as slot 0, for command slot 5.
        /// </summary>
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ApplicationContext.BindContext(commandData.Application, true);
            try
            {
                GuiManager.Instance().ExecuteCommand(5);
                GuiManager.Instance().ExecuteDelayedTasks();
            }
            finally
            {
                ApplicationContext.BindContext(null, false);
            }
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// External command that executes the command instance 6.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class GuiCommandExecute6 : IExternalCommand
    {
        /// <summary>
        /// Same steps as slot 0, for command slot 6.
        /// </summary>
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ApplicationContext.BindContext(commandData.Application, true);
            try
            {
                GuiManager.Instance().ExecuteCommand(6);
                GuiManager.Instance().ExecuteDelayedTasks();
            }
            finally
            {
                ApplicationContext.BindContext(null, false);
            }
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// External command that executes the command instance 7.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class GuiCommandExecute7 : IExternalCommand
    {
        /// <summary>
        /// Same steps as slot 0, for command slot 7.
        /// </summary>
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ApplicationContext.BindContext(commandData.Application, true);
            try
            {
                GuiManager.Instance().ExecuteCommand(7);
                GuiManager.Instance().ExecuteDelayedTasks();
            }
            finally
            {
                ApplicationContext.BindContext(null, false);
            }
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// External command that executes the command instance 8.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class GuiCommandExecute8 : IExternalCommand
    {
        /// <summary>
        /// Same steps as slot 0, for command slot 8.
        /// </summary>
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ApplicationContext.BindContext(commandData.Application, true);
            try
            {
                GuiManager.Instance().ExecuteCommand(8);
                GuiManager.Instance().ExecuteDelayedTasks();
            }
            finally
            {
                ApplicationContext.BindContext(null, false);
            }
            return Result.Succeeded;
        }
    }
}
