/*
 * Runs a named public method of a ContextObject on Revit's API context for code outside it, and
 * hands back its result or its exception. ContextObject reaches the Revit application objects
 * through an InvokeHelper, which also owns the one ExternalEvent raised for every call. Each
 * Invoke overload stores the target, the method name and the boxed arguments in the helper's
 * fields, raises the event, sends window messages to Revit's main window and polls until Execute,
 * called by Revit, clears m_executing or stores an error. Execute binds the UIApplication into
 * ApplicationContext only for the length of the call. The helper's fields hold a single request,
 * which Invoke fills before raising the event and Execute reads when it runs.
 */
using System;
using System.Reflection;
using DebuggerHidden   = System.Diagnostics.DebuggerHiddenAttribute;
using Document         = Autodesk.Revit.DB.Document;
using Element          = Autodesk.Revit.DB.Element;
using IExternalEventHandler= Autodesk.Revit.UI.IExternalEventHandler;
using UIApplication    = Autodesk.Revit.UI.UIApplication;
using XYZ              = Autodesk.Revit.DB.XYZ;
#pragma warning disable CS1591

namespace Rentadex.BelriTia.Revit
{
    /// <summary>Context object</summary>
    public class ContextObject
    {
        /// <summary>Constructor.</summary>
        public ContextObject( InvokeHelper helper )
        {
            // Context objects built on the same helper share its ExternalEvent, its request fields
            // and its application objects.
            invokeHelper = helper;
        }
        
        /// <summary>Constructor.</summary>
        /// <param name="uiApplication">Autodesk Revit Controlled Application context.</param>
        public ContextObject(Autodesk.Revit.UI.UIControlledApplication uiApplication)
        {
            // A new helper creates its own ExternalEvent in its constructor.
            invokeHelper = new InvokeHelper();
            // Stored in the helper; RevitControlledApplication reads through it, so with the other
            // constructor it stays null until it is set.
            RevitUIControlledApplication = uiApplication;
        }

        public string PluginName { get { return invokeHelper.PluginName; } }
        public virtual Autodesk.Revit.UI.UIControlledApplication RevitUIControlledApplication
        {
            get { return invokeHelper.RevitUIControlledApplication; }
            set { invokeHelper.RevitUIControlledApplication = value; }
        }

        public virtual Autodesk.Revit.ApplicationServices.ControlledApplication RevitControlledApplication
        {
            get { return invokeHelper.RevitControlledApplication; }
        }
        public virtual Autodesk.Revit.UI.UIApplication RevitUIApplication 
        {
            get { return invokeHelper.RevitUIApplication; }
            // Setting does not store the value in the helper; it rebinds ApplicationContext's
            // UIContext.
            set { invokeHelper.RevitUIApplication = value; }
        }

        public virtual Autodesk.Revit.ApplicationServices.Application RevitDBApplication
        {
            get { return invokeHelper.RevitDBApplication; }
        }

        /// <summary>Check if a Revit API command is currently doing something.</summary>
        /// <returns>true if running, false if not.</returns>
        public virtual bool IsUICommandRunning
        {
            get { return invokeHelper.IsUICommandRunning; }
        }

        public InvokeHelper Helper
        {
            get { return invokeHelper; } 
        }

        private InvokeHelper invokeHelper;
    }

    /// <summary>
    /// Acts as the IExternalEventHandler of its own ExternalEvent, so Revit calls this instance's
    /// Execute, which runs the request that an Invoke overload stored.
    /// </summary>
    public class InvokeHelper : Autodesk.Revit.UI.IExternalEventHandler
    {
        public InvokeHelper()
        {
            // The event is bound to this handler, so each accepted Raise leads Revit to call this
            // instance's Execute.
            m_event = Autodesk.Revit.UI.ExternalEvent.Create(this);
            m_methodName = string.Empty;
        }
        
        public string PluginName { get { return ApplicationContext.PluginName; } }

        public Autodesk.Revit.UI.UIControlledApplication RevitUIControlledApplication 
        {
            get { return uiControlledApplication; }
            set { uiControlledApplication = value; }
        }

        public Autodesk.Revit.ApplicationServices.ControlledApplication RevitControlledApplication
        {
            // Throws NullReferenceException when no UIControlledApplication has been set.
            get { return uiControlledApplication.ControlledApplication; }
        }
        
        /// <summary> For exposing this instance's context </summary>
        public Autodesk.Revit.UI.UIApplication RevitUIApplication 
        {
            get { return ApplicationContext.UIContext; }
            // Rebinds the UIContext shared through ApplicationContext and keeps its current
            // IsUICommandRunning flag, so every helper reading UIContext sees the new value.
            set { ApplicationContext.BindContext( value, ApplicationContext.IsUICommandRunning ); }
        }

        public Autodesk.Revit.ApplicationServices.Application RevitDBApplication
        {
            // Once Execute's finally has unbound the context, UIContext is null and this throws
            // NullReferenceException.
            get { return ApplicationContext.UIContext.Application; }
        }

        /// <summary>Check if a Revit API command is currently doing something.</summary>
        /// <returns>true if running, false if not.</returns>
        public bool IsUICommandRunning
        {
            get { return ApplicationContext.IsUICommandRunning; }
        }

        /// <summary> For exposing context state for external event plugins </summary>
        public bool InvokeRequired
        {
            // True whenever no UIApplication is bound, which is the state Execute leaves behind
            // after each request.
            get { return ApplicationContext.UIContext == null; }
        }

        public bool HasError
        {
            get { return m_error != null; }
        }

        public Exception Error
        {
            get {
                // Reading takes the error and clears it, so HasError is false afterwards and a
                // second read returns null; Invoke throws through this getter, which leaves
                // m_error null for the next request.
                Exception error = m_error;
                m_error = null;
                return error;
            }
            set { m_error = value; }
        }
        #region Invoke
        /// <summary> For external event plugins thread state management </summary>
        public unsafe TRet Invoke<TRet, TArg1, TArg2, TArg3, TArg4, TArg5>(ContextObject target, string methodName, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5)
        {
            // All request fields are set before Raise, because Execute reads them as soon as Revit
            // runs the accepted request.
            m_target = target;
            m_methodName = methodName;
            m_error = null;
            // Arguments are boxed in order; if their count or types do not fit the target's
            // parameters, MethodInfo.Invoke throws and Execute stores that exception in m_error.
            m_arguments = new object[] { arg1, arg2, arg3, arg4, arg5 };
            m_result = null;
            // Set last and cleared only in Execute's finally; the wait below ends on this flag.
            m_executing = true;
            // Raise queues the request, or refuses it (already pending, disabled or denied), which
            // throws here. The SendMessageW that follows sends message 6 with
            // wParam 1 to the main window so that Revit gets to idle processing and runs Execute.
            Autodesk.Revit.UI.ExternalEventRequest request = m_event.Raise();
            if (request != Autodesk.Revit.UI.ExternalEventRequest.Accepted)
                throw new InvalidOperationException("The external event request was " + request);
            using (System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess())
                Module1.SendMessageW((HWND__*)process.MainWindowHandle.ToPointer(), 6, 1, 0);
            // Skips the wait when Execute has already finished by the time the send returns.
            if (m_executing)
            {
                unsafe
                {
                    // Each pass calls mzComSleep(8, 0, 0) and then sleeps 8 ms; the loop ends only
                    // when Execute stores an error or clears m_executing, and it has no timeout,
                    // so Invoke blocks until Revit runs Execute.
                    while (m_error == null)
                    {
                        Module1.mzComSleep(8, 0, 0);
                        System.Threading.Thread.Sleep(8);
                        if(!m_executing)break;
                    }
                }
            }
            // An error takes precedence over the result: throw Error rethrows the target method's
            // own exception, which Execute unwrapped, and clears it.
            if (m_error!=null)
                throw Error;
            // Keeps the helper, and the ExternalEvent it holds, reachable until the result has
            // been read.
            System.GC.KeepAlive(this);
            // MethodInfo.Invoke yields null for a void method; the cast then gives null for a
            // reference TRet but throws NullReferenceException for a value type, so TRet must
            // match the target's return type.
            return (TRet)m_result;
        }
        /// <summary> For external event plugins thread state management </summary>
        public unsafe TRet Invoke<TRet, TArg1, TArg2, TArg3, TArg4>(ContextObject target, string methodName, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4)
        {
            // Same sequence as the five-argument overload, with four boxed arguments.
            m_target = target;
            m_methodName = methodName;
            m_error = null;
            m_arguments = new object[] { arg1, arg2, arg3, arg4 };
            m_result = null;
            m_executing = true;
            Autodesk.Revit.UI.ExternalEventRequest request = m_event.Raise();
            if (request != Autodesk.Revit.UI.ExternalEventRequest.Accepted)
                throw new InvalidOperationException("The external event request was " + request);
            using (System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess())
                Module1.SendMessageW((HWND__*)process.MainWindowHandle.ToPointer(), 6, 1, 0);
            if (m_executing)
            {
                unsafe
                {
                    while (m_error == null)
                    {
                        Module1.mzComSleep(8, 0, 0);
                        System.Threading.Thread.Sleep(8);
                        if(!m_executing)break;
                    }
                }
            }
            if (m_error!=null)
                throw Error;
            System.GC.KeepAlive(this);
            return (TRet)m_result;
        }

        /// <summary> For external event plugins thread state management </summary>
        public unsafe TRet Invoke<TRet, TArg1, TArg2, TArg3>(ContextObject target, string methodName, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            // Same sequence as the five-argument overload, with three boxed arguments.
            m_target = target;
            m_methodName = methodName;
            m_error = null;
            m_arguments = new object[] { arg1, arg2, arg3 };
            m_result = null;
            m_executing = true;
            Autodesk.Revit.UI.ExternalEventRequest request = m_event.Raise();
            if (request != Autodesk.Revit.UI.ExternalEventRequest.Accepted)
                throw new InvalidOperationException("The external event request was " + request);
            using (System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess())
                Module1.SendMessageW((HWND__*)process.MainWindowHandle.ToPointer(), 6, 1, 0);
            if (m_executing)
            {
                unsafe
                {
                    while (m_error == null)
                    {
                        Module1.mzComSleep(8, 0, 0);
                        System.Threading.Thread.Sleep(8);
                        if(!m_executing)break;
                    }
                }
            }
            if (m_error!=null)
                throw Error;
            System.GC.KeepAlive(this);
            return (TRet)m_result;
        }

        /// <summary> For external event plugins thread state management </summary>
        public unsafe TRet Invoke<TRet,TArg1,TArg2>(ContextObject target, string methodName, TArg1 arg1, TArg2 arg2)
        {
            // Same sequence as the five-argument overload, with two boxed arguments.
            m_target = target;
            m_methodName = methodName;
            m_error = null;
            m_arguments = new object[] { arg1, arg2 };
            m_result = null;
            m_executing = true;
            Autodesk.Revit.UI.ExternalEventRequest request = m_event.Raise();
            if (request != Autodesk.Revit.UI.ExternalEventRequest.Accepted)
                throw new InvalidOperationException("The external event request was " + request);
            using (System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess())
                Module1.SendMessageW((HWND__*)process.MainWindowHandle.ToPointer(), 6, 1, 0);
            if (m_executing)
            {
                unsafe
                {
                    while (m_error == null)
                    {
                        Module1.mzComSleep(8, 0, 0);
                        System.Threading.Thread.Sleep(8);
                        if(!m_executing)break;
                    }
                }
            }
            if (m_error!=null)
                throw Error;
            System.GC.KeepAlive(this);
            return (TRet)m_result;
        }

        /// <summary> For external event plugins thread state management </summary>
        public unsafe TRet Invoke<TRet, TArg1>(ContextObject target, string methodName, TArg1 arg1)
        {
            // Same sequence as the five-argument overload, with one boxed argument.
            m_target = target;
            m_methodName = methodName;
            m_error = null;
            m_arguments = new object[] { arg1 };
            m_result = null;
            m_executing = true;
            Autodesk.Revit.UI.ExternalEventRequest request = m_event.Raise();
            if (request != Autodesk.Revit.UI.ExternalEventRequest.Accepted)
                throw new InvalidOperationException("The external event request was " + request);
            using (System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess())
                Module1.SendMessageW((HWND__*)process.MainWindowHandle.ToPointer(), 6, 1, 0);
            if (m_executing)
            {
                unsafe
                {
                    while (m_error == null)
                    {
                        Module1.mzComSleep(8, 0, 0);
                        System.Threading.Thread.Sleep(8);
                        if(!m_executing)break;
                    }
                }
            }
            if (m_error!=null)
                throw Error;
            System.GC.KeepAlive(this);
            return (TRet)m_result;
        }
        /// <summary> For external event plugins thread state management </summary>
        public unsafe TRet Invoke<TRet>(ContextObject target, string methodName)
        {
            m_target = target;
            m_methodName = methodName;
            // Null arguments suit a parameterless target method, since MethodInfo.Invoke accepts
            // null for an empty parameter list.
            m_arguments = null;
            m_error = null;
            m_result = null;
            m_executing = true;
            Autodesk.Revit.UI.ExternalEventRequest request = m_event.Raise();
            if (request != Autodesk.Revit.UI.ExternalEventRequest.Accepted)
                throw new InvalidOperationException("The external event request was " + request);
            // The handle is copied out before the Process is disposed, so both messages below can
            // use it.
            System.IntPtr hWnd;
            using (System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess())
                hWnd = process.MainWindowHandle;
            Module1.SendMessageW((HWND__*)hWnd.ToPointer(), 6, 1, 0);
            // Only this overload also posts message 15 with zero parameters; PostMessageW queues
            // it and returns at once, unlike SendMessageW.
            Module1.PostMessageW((HWND__*)hWnd.ToPointer(), 15u, 0u, 0u);
            if (m_executing)
            {
                unsafe
                {
                    while (m_error == null)
                    {
                        Module1.mzComSleep(8, 0, 0);
                        System.Threading.Thread.Sleep(8);
                        if(!m_executing)break;
                    }
                }
            }
            if (m_error != null)
                throw Error;
            System.GC.KeepAlive(this);
            return (TRet)m_result;
        }
        /// <summary>
        /// Revit asks the handler for its name through GetName; the runtime type name lets
        /// subclasses report their own name.
        /// </summary>
        public virtual string GetName() { return GetType().Name; }
        /// <summary>
        /// Called by Revit on its API context after Raise was accepted; runs the stored request
        /// once.
        /// </summary>
        public virtual void Execute(UIApplication uiApp)
        {
            try
            {
                // Binds uiApp into ApplicationContext, so that during the call the target method
                // sees a live RevitUIApplication and RevitDBApplication.
                RevitUIApplication = uiApp;
                var type = m_target.GetType();
                // GetMethod matches public methods by name only: an overloaded name throws
                // AmbiguousMatchException, and a missing one returns null, whose Invoke throws
                // NullReferenceException; both exceptions end up in m_error.
                MethodInfo mi = type.GetMethod(m_methodName);
                // MethodInfo.Invoke wraps exceptions in TargetInvocationException; the catch below
                // keeps the method's own exception in m_error for the waiting caller to throw.
                m_result = mi.Invoke(m_target, m_arguments);
            }
            catch (Exception exception)
            {
                // Unwraps one level of TargetInvocationException; any other exception, such as one
                // from GetMethod, is stored as it was thrown.
                m_error = (exception as TargetInvocationException)?.InnerException ?? exception;
            }
            finally
            {
                // Unbinds the context whatever happened, so after each request UIContext is null
                // and InvokeRequired is true again.
                ApplicationContext.BindContext( null, ApplicationContext.IsUICommandRunning );
                // Cleared last, after m_result or m_error is stored and the context is unbound, so
                // the polling caller never reads a half-finished request.
                m_executing = false;
            }
        }
        #endregion Invoke
        #region Implementation
        /// <summary> UIControlledApplication object. </summary>
        private Autodesk.Revit.UI.UIControlledApplication uiControlledApplication;
        /// <summary> Interface builder internal. </summary>
        private ContextObject m_target;
        /// <summary> Interface builder internal. </summary>
        private Autodesk.Revit.UI.ExternalEvent m_event;
        /// <summary> Interface builder internal. </summary>
        private string m_methodName;
        /// <summary> Interface builder internal. </summary>
        private object[] m_arguments;
        /// <summary> Interface builder internal. </summary>
        private object m_result;
        /// <summary> Interface builder internal. </summary>
        private Exception m_error;
        /// <summary> Interface builder internal. </summary>
        private volatile bool m_executing;
        #endregion Implementation
    }
}
