/*
 * Ribbon buttons reach the native GUI adapter through these pairs of classes, one pair per command
 * slot from 34 to 39, because Revit binds a push button to a class name. Each Execute binds the
 * Revit application into ApplicationContext, runs the slot's command, then runs the delayed tasks
 * the command posted, and unbinds in every case. Each availability class asks GuiManager whether
 * its slot may run. The pairs differ only in the slot number they pass.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
  using global::Rentadex.BelriTia.Revit.Properties;

  /// <summary>
  /// In manual mode Revit opens no transaction for the command, so any change to a document must
  /// open its own.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  public class GuiCommandExecute34 : IExternalCommand
  {
    /// <summary>
    /// Reports Succeeded whenever it returns; message and elements are not used. An exception from
    /// the command or a task reaches Revit after the context is unbound.
    /// </summary>
    virtual public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      ApplicationContext.BindContext(commandData.Application, true);
      try
      {
        // Tasks run after the command has finished and while the application is still bound, so
        // pane actions the command posted happen then.
        GuiManager.Instance().ExecuteCommand(34);
        GuiManager.Instance().ExecuteDelayedTasks();
      }
      finally
      {
        // Leaves no application bound between commands.
        ApplicationContext.BindContext(null, false);
      }

      return Autodesk.Revit.UI.Result.Succeeded;
    }
  }

  /// <summary>
  /// Revit asks this class whether the slot-34 button is enabled. The answer is false once
  /// GuiManager has released its adapter.
  /// </summary>
  public class GuiCommandCanExecute34 : IExternalCommandAvailability
  {
    virtual public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
      return GuiManager.Instance().CanExecuteCommand(34);
    }
  }

  /// <summary>
  /// The class name must stay "GuiCommandExecute" plus the slot number, because CreateRibbonButton
  /// builds that name as a string to bind slot 35's button.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  public class GuiCommandExecute35 : IExternalCommand
  {
    virtual public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      ApplicationContext.BindContext(commandData.Application, true);
      try
      {
        GuiManager.Instance().ExecuteCommand(35);
        GuiManager.Instance().ExecuteDelayedTasks();
      }
      finally
      {
        // Unbinds the context, also when ExecuteCommand or a delayed task throws.
        ApplicationContext.BindContext(null, false);
      }

      return Autodesk.Revit.UI.Result.Succeeded;
    }
  }

  /// <summary>
  /// Named the same way for the availability class that CreateRibbonButton sets on slot 35's
  /// button.
  /// </summary>
  public class GuiCommandCanExecute35 : IExternalCommandAvailability
  {
    virtual public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
      return GuiManager.Instance().CanExecuteCommand(35);
    }
  }

  [Transaction(TransactionMode.Manual)]
  public class GuiCommandExecute36 : IExternalCommand
  {
    virtual public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      ApplicationContext.BindContext(commandData.Application, true);
      try
      {
        GuiManager.Instance().ExecuteCommand(36);
        GuiManager.Instance().ExecuteDelayedTasks();
      }
      finally
      {
        ApplicationContext.BindContext(null, false);
      }

      return Autodesk.Revit.UI.Result.Succeeded;
    }
  }

  public class GuiCommandCanExecute36 : IExternalCommandAvailability
  {
    virtual public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
      return GuiManager.Instance().CanExecuteCommand(36);
    }
  }

  [Transaction(TransactionMode.Manual)]
  public class GuiCommandExecute37 : IExternalCommand
  {
    virtual public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      ApplicationContext.BindContext(commandData.Application, true);
      try
      {
        GuiManager.Instance().ExecuteCommand(37);
        GuiManager.Instance().ExecuteDelayedTasks();
      }
      finally
      {
        ApplicationContext.BindContext(null, false);
      }

      return Autodesk.Revit.UI.Result.Succeeded;
    }
  }

  public class GuiCommandCanExecute37 : IExternalCommandAvailability
  {
    virtual public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
      return GuiManager.Instance().CanExecuteCommand(37);
    }
  }

  [Transaction(TransactionMode.Manual)]
  public class GuiCommandExecute38 : IExternalCommand
  {
    virtual public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      ApplicationContext.BindContext(commandData.Application, true);
      try
      {
        GuiManager.Instance().ExecuteCommand(38);
        GuiManager.Instance().ExecuteDelayedTasks();
      }
      finally
      {
        ApplicationContext.BindContext(null, false);
      }

      return Autodesk.Revit.UI.Result.Succeeded;
    }
  }

  public class GuiCommandCanExecute38 : IExternalCommandAvailability
  {
    virtual public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
      return GuiManager.Instance().CanExecuteCommand(38);
    }
  }

  [Transaction(TransactionMode.Manual)]
  public class GuiCommandExecute39 : IExternalCommand
  {
    virtual public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      ApplicationContext.BindContext(commandData.Application, true);
      try
      {
        GuiManager.Instance().ExecuteCommand(39);
        GuiManager.Instance().ExecuteDelayedTasks();
      }
      finally
      {
        ApplicationContext.BindContext(null, false);
      }

      return Autodesk.Revit.UI.Result.Succeeded;
    }
  }

  public class GuiCommandCanExecute39 : IExternalCommandAvailability
  {
    virtual public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
      return GuiManager.Instance().CanExecuteCommand(39);
    }
  }
}
