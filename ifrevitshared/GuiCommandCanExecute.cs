using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Check whether the command instance 0 is enabled.
    /// </summary>
    public class GuiCommandCanExecute0 : IExternalCommandAvailability
    {
        /// <summary>
        /// Revit asks this to decide whether the ribbon button for command slot 0 is enabled.
        /// </summary>
        public virtual bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Each class wraps one fixed slot number, because Revit links a button to a class, not
            // to an argument.
            return GuiManager.Instance().CanExecuteCommand(0);
        }
    }

    /// <summary>
    /// Check whether the command instance 1 is enabled.
    /// </summary>
    public class GuiCommandCanExecute1 : IExternalCommandAvailability
    {
        /// <summary>
        /// Same check as slot 0, for command slot 1.
        /// </summary>
        public virtual bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return GuiManager.Instance().CanExecuteCommand(1);
        }
    }

    /// <summary>
    /// Check whether the command instance 2 is enabled.
    /// </summary>
    public class GuiCommandCanExecute2 : IExternalCommandAvailability
    {
        /// <summary>
        /// Same check as slot 0, for command slot 2.
        /// </summary>
        public virtual bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return GuiManager.Instance().CanExecuteCommand(2);
        }
    }

    /// <summary>
    /// Check whether the command instance 3 is enabled.
    /// </summary>
    public class GuiCommandCanExecute3 : IExternalCommandAvailability
    {
        /// <summary>
        /// Same check as slot 0, for command slot 3.
        /// </summary>
        public virtual bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return GuiManager.Instance().CanExecuteCommand(3);
        }
    }

    /// <summary>
    /// Check whether the command instance 4 is enabled.
    /// </summary>
    public class GuiCommandCanExecute4 : IExternalCommandAvailability
    {
        /// <summary>
        /// Same check as slot 0, for command slot 4.
        /// </summary>
        public virtual bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return GuiManager.Instance().CanExecuteCommand(4);
        }
    }

    /// <summary>
    /// Check whether the command instance 5 is enabled.
    /// </summary>
    public class GuiCommandCanExecute5 : IExternalCommandAvailability
    {
        /// <summary>
        /// Same check as slot 0, for command slot 5.
        /// </summary>
        public virtual bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return GuiManager.Instance().CanExecuteCommand(5);
        }
    }

    /// <summary>
    /// Check whether the command instance 6 is enabled.
    /// </summary>
    public class GuiCommandCanExecute6 : IExternalCommandAvailability
    {
        /// <summary>
        /// Same check as slot 0, for command slot 6.
        /// </summary>
        public virtual bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return GuiManager.Instance().CanExecuteCommand(6);
        }
    }

    /// <summary>
    /// Check whether the command instance 7 is enabled.
    /// </summary>
    public class GuiCommandCanExecute7 : IExternalCommandAvailability
    {
        /// <summary>
        /// Same check as slot 0, for command slot 7.
        /// </summary>
        public virtual bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return GuiManager.Instance().CanExecuteCommand(7);
        }
    }

    /// <summary>
    /// Check whether the command instance 8 is enabled.
    /// </summary>
    public class GuiCommandCanExecute8 : IExternalCommandAvailability
    {
        /// <summary>
        /// Same check as slot 0, for command slot 8.
        /// </summary>
        public virtual bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return GuiManager.Instance().CanExecuteCommand(8);
        }
    }
}
