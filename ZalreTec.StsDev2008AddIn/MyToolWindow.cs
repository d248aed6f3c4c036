using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace ZalreTec.StsDev2008AddIn
{
	/// <summary>
	/// This class implements the tool window exposed by this package and hosts a user control.
	///
	/// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
	/// usually implemented by the package implementer.
	///
	/// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
	/// implementation of the IVsWindowPane interface.
	/// </summary>
	[Guid(GuidList.guidToolWindowPersistanceString)]
	public class MyToolWindow : ToolWindowPane
	{
		private MyControl control;
        
		/// <summary>
		/// A null service provider is passed; the shell sites the pane after it is created.
		/// </summary>
		public MyToolWindow() 
            : base(null)
        {
			this.Caption = Resources.ToolWindowTitle;
            // Icon comes from bitmap resource 301, picking image index 1 from that strip.
            this.BitmapResourceID = 301;
            this.BitmapIndex = 1;
            // A single control is created up front and handed back on every Window request.
            control = new MyControl();
        }

        /// <summary>
        /// This property returns the handle to the user control that should
        /// be hosted in the Tool Window.
        /// </summary>
        override public System.Windows.Forms.IWin32Window Window
        {
            get
            {
                return control;
            }
        }
	}
}
