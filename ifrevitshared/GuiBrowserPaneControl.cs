using System;
using System.Security.Permissions;
using System.Diagnostics;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// The control that implements the host browser.
    /// </summary>
    public class GuiBrowserPaneControl : UserControl
    {
        /// <summary>
        /// Designer variable
        /// </summary>
        private IContainer _components;

        /// <summary>
        /// The panel control.
        /// </summary>
        private Panel _hostPanel;

        /// <summary>
        /// The configuration of the browser pane.
        /// </summary>
        private GuiBrowserPaneConfiguration _configuration;

        /// <summary>
        /// The currently running helper process;
        /// </summary>
        private Process _helperProcess;

        /// <summary>
        /// The window handle of the browser that is hosted by the helper process.
        /// </summary>
        private IntPtr _helperHWND;

        /// <summary>
        /// Handles the exit of the hoster process.
        /// </summary>
        private EventHandler _helperExited;

        /// <summary>
        /// Initializes a new instance of the <c>GuiBrowserPaneControl</c> class.
        /// </summary>
        public GuiBrowserPaneControl()
        {
            // Result stays false if any step throws, so the finally block frees the half-built
            // control.
            bool result = false;
            try
            {
                InitializeComponent();

                _configuration = new GuiBrowserPaneConfiguration();

                // The browser window can only be parented once this control has a native handle,
                // so the work waits for these events.
                this.HandleCreated += OnHandleCreated;
                this.HandleDestroyed += OnHandleDestroyed;

                result = true;
            }
            finally
            {
                if (result == false)
                {
                    // The base Dispose is called straight away so the override's component cleanup
                    // is skipped for a failed build.
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Creates the controls of the pane.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            _hostPanel = new Panel();
            //
            // _hostPanel
            //
            _hostPanel.BackColor = Color.Transparent;
            _hostPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _hostPanel.Dock = DockStyle.Fill;
            _hostPanel.Location = new Point(0, 0);
            _hostPanel.TabIndex = 1;
            _hostPanel.Resize += new EventHandler(OnResize);
            //
            // GuiBrowserPaneControl
            //
            this.BackColor = Color.Transparent;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(_hostPanel);
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Creates the browser window and attaches it to the host panel.
        /// </summary>
        private void OnHandleCreated(object sender, EventArgs e)
        {
            // With no worker connected the pane stays empty, and it is not filled in later unless
            // the handle is created again.
            if (Services.WebApplication != null)
            {
                // The browser window belongs to the worker process; only its handle crosses over.
                _helperHWND = Services.WebApplication.CreateWebView();
                // Parenting it into the panel makes it move and clip with the docked pane.
                GuiNativeMethods.SetParent(_helperHWND, _hostPanel.Handle);
            }
        }

        /// <summary>
        /// Destroys the hosted browser window.
        /// </summary>
        private void OnHandleDestroyed(object sender, EventArgs e)
        {
            // The window is destroyed here because its parent handle is going away; the handle is
            // then cleared so resize and a second destroy do nothing.
            if (_helperHWND != IntPtr.Zero)
            {
                GuiNativeMethods.DestroyWindow(_helperHWND);
                _helperHWND = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The size has changed so we must resize the child window.
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
            if (_helperHWND != IntPtr.Zero)
            {
                // The browser fills the panel from its top-left corner, so only width and height
                // matter.
                int width = _hostPanel.ClientSize.Width;
                int height = _hostPanel.ClientSize.Height;

                GuiNativeMethods.MoveWindow(_helperHWND, 0, 0, width, height, true);
            }
        }

        /// <summary>
        /// Releases the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure base cleanup runs even if freeing the components
            // throws.
            try
            {
                if (disposing && _components != null)
                {
                    _components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
