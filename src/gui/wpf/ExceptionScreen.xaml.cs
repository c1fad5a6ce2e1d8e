/*
 * Shows the details of an exception in a red-titled screen, with a button that closes the parent
 * window and a handler that opens the support link.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using sytazo.common;
using sytazo.gui;
using System.Windows.Media;
using sytazo.gui.wpf;
using sytazo.tools.links;
using System.Diagnostics;

namespace sytazo.gui.wpf
{
	/// <summary>
	/// Interaction logic for ExceptionScreen.xaml
	/// </summary>
	public partial class ExceptionScreen : System.Windows.Controls.UserControl
	{
		public ExceptionScreen(System.Exception exception)
		{
			this._exception = exception;
			this.InitializeComponent();
			this.txtExceptionName.Text = exception.GetType().Name;
			// The message, source, help link and stack trace appear one per line; a null part
			// leaves an empty line, because string concatenation treats null as empty.
			this.txtExceptionMsg.Text = exception.Message + Environment.NewLine + exception.Source +
			                       Environment.NewLine + exception.HelpLink + Environment.NewLine +
			                       exception.StackTrace;
			this.exception_screenHeader.screenTitle.Text = "sytaZo Exception";
			this.exception_screenHeader.screenTitle.Foreground = Brushes.Red;
			this.exception_screenHeader.screenTitle.Background = Brushes.MistyRose;
			this.exception_screenHeader.headerDock.Width = 500;
			this.exception_screenHeader.statusStack.Width = 450;
			this.exception_screenHeader.titleStack.Width = 440;
			// The header shows only the title: the help button and both status labels are hidden.
			this.exception_screenHeader.btnHelp.Visibility = Visibility.Hidden;
			this.exception_screenHeader.lblStatusReady.Visibility = Visibility.Hidden;
			this.exception_screenHeader.lblStatusBusy.Visibility = Visibility.Hidden;
			this.exception_screenHeader.UpdateLayout();
		}
		private void BtClose_Click( object sender, RoutedEventArgs e )
		{
			this.CloseScreen();
		}

		private void CloseScreen()
		{
			( this.Parent as Window )?.Close();
		}

		private void MailSupport( object sender, System.Windows.Input.MouseButtonEventArgs e )
		{
			// Process.Start receives whatever string the links manager returns for EMAIL_SUPPORT
			// and lets the shell open it.
			Process.Start( this._linksManager.GetLinkfromItem( LinksListEnum.EMAIL_SUPPORT ) );
		}
		private System.Exception _exception;
		private LinksManager _linksManager = new LinksManager();
	}
}
