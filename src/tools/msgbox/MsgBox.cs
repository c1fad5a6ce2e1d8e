using System;
using System.Windows.Forms;
using Microsoft.Win32;
using EA;

using sytazo.app;
using sytazo.tools.@file;



namespace sytazo.tools.msgbox
{
    /// <summary>
    /// Singleton pattern => only one instance of the class is accessible at a single point in time
    /// Static member variables belong to the type instead of a specific instance.
    /// so only one instance of a static class exists in any one AppDomain.(by default)
    /// </summary>
    public sealed class MsgBox : IMsgBox
    {
        /// <summary>
        /// Assigned once, by the static constructor. The runtime runs that constructor before
        /// Instance is first read.
        /// </summary>
        private static readonly MsgBox instance;


        /// <summary>
        /// private constructor see singleton pattern
        /// </summary>
        private MsgBox()
        {
        }


        /// <summary>
        /// static constructor see singleton pattern
        /// </summary>
        static MsgBox()
        {
            instance = new MsgBox();
        }
		
		

        /// <summary>
        /// singleton property see singleton pattern
        /// </summary>
        public static MsgBox Instance
        {
            get
            {
                return instance;
            }
        }
		
		
		
		#region methods used to access MessageBox
		/// <summary>
		/// Every box except showMsgBoxCustomTitle uses "sytaZo" as its title.
		/// </summary>
		public void showMsgBox(string msg)
		{ System.Windows.Forms.MessageBox.Show(msg, "sytaZo"); }
		
		
		
		public void showMsgBoxCustomTitle(string msg, string title)
		{ System.Windows.Forms.MessageBox.Show(msg, title); }
		
		
		
		public DialogResult showMsgBoxYesNo(string msg)
		{ return System.Windows.Forms.MessageBox.Show(msg, "sytaZo", MessageBoxButtons.YesNo); }

		
		
		/// <summary>
		/// Yes gives true, No gives false.
		/// </summary>
		public bool bShowMsgBoxYesNo(string msg)
		{
			if(System.Windows.Forms.MessageBox.Show(msg, "sytaZo", MessageBoxButtons.YesNo) == DialogResult.Yes)
				return true;
			else
				return false;
		}
		
		
		/// <summary>
		/// MessageBox.Show blocks until the user dismisses the box, so the file log is written only
		/// after that. The ExceptionFileLog instance is not kept.
		/// </summary>
		public void showExceptionMsgBox(Exception ex)
		{
            System.Windows.Forms.MessageBox.Show("An exception occurred. You can contact support@vendor.example to report it (source: "+ex.Source+")", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            new ExceptionFileLog(ex);
		}
		
		#endregion
		
		
		#region sytaZo HTMLReader methods
		
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }
		#endregion

	}
}
