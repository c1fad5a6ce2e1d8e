/*
 * Hosts a screen that compares two diagrams reached through hyperlinks on the given diagram and
 * lists the result. The Run handler creates a cancellation source, sets a running flag and runs
 * the comparison on a worker thread. The Cancel handler reads that flag to mark the parent window
 * and, through CloseScreen, cancels the token before closing. Result lines come back as strings,
 * are shown coloured in the log list and are gathered in a buffer that the clipboard button
 * copies.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using sytazo.tools.gui;
using sytazo.gui.wpf;
using sytazo.tools.logger;
using sytazo.common;
using sytazo.tools.links;
using EA;
using sytazo.tools.msgbox;
using sytazo.app;

namespace sytazo.gui.wpf
{
	/// <summary>
	/// Interaction logic for CompareDiagramsScreen.xaml
	/// </summary>
	public partial class CompareDiagramsScreen : UserControl
	{
		public CompareDiagramsScreen( Repository repo, Diagram diag )
		{
			this._repo = repo;
			this._diag = diag;
			InitializeComponent();
			// The header controls exist only after InitializeComponent, so every header setting
			// below must follow it.
			this.compareDiagrams_screenHeader.screenMenu = this._menu;
			this.compareDiagrams_screenHeader.Uid = this._menu.ToString().ToLower();
			this._parentPkg = this._repo.GetPackageByID( this._diag.PackageID );
			this.compareDiagrams_screenHeader.screenTitle.Text = "Compare Diagrams";
			this.compareDiagrams_screenHeader.headerDock.Width = 580;
			this.compareDiagrams_screenHeader.statusStack.Width = 460;
			this.compareDiagrams_screenHeader.titleStack.Width = 459;
			this.compareDiagrams_screenHeader.btnHelp.Margin = new Thickness( 260, 5, 0, 0 );
			this.compareDiagrams_screenHeader.lblStatusReady.Margin = new Thickness( 305, 5, 0, 0 );
			this.compareDiagrams_screenHeader.lblStatusBusy.Margin = new Thickness( 305, 5, 0, 0 );
			this.compareDiagrams_screenHeader.UpdateLayout();
			// The description quotes the alias values from the same fields that are later passed
			// to runCompareDiagrams, so changing a field changes both the text and the comparison.
			this.txtDescription.Text = "Compare the content between 2 diagrams identified by the hyperlinks on diagram [" + this._diag.Name + "]." +
			                           Environment.NewLine +
			                           "The first and second diagram hyperlinks must have their Alias values respectively set to '" +
			                           this._linkCompareValue1 + "' and '" + this._linkCompareValue2 +
			                           "'. Change the hyperlinks font colour to customize the comparison legend.";
			// The DataContext property casts the base data context, so this line throws if the
			// context is not a ScreenStatusViewModel.
			DataContext.Status.ReadyVisibility = Visibility.Visible;
		}
		//
		// Data page overloads methods
		//
		private ScreenStatusViewModel DataContext => (ScreenStatusViewModel)base.DataContext;

		private void BtCancel_Click( object sender, RoutedEventArgs e ) // Close button
		{
			LoggerManager.Instance.DebugWriteLn( "BtCancel_Click *************************************" );
			this.btnCancel.IsEnabled = false;
			// The parent window's Name records whether a comparison was running when the button
			// was pressed: it is "cancel" if so, otherwise empty. Parent must be a Window, or the
			// cast throws.
			if ( this._isThreadRunning )
			{
				( (Window)this.Parent ).Name = "cancel";
			}
			else
			{
				( (Window)this.Parent ).Name = "";
			}
			LoggerManager.Instance.DebugWriteLn( "BtCancel_Click: window name = " + ( (Window)this.Parent ).Name );
			// The screen closes only while WindowLock reports a window open; otherwise the button
			// is only disabled.
			if ( tools.hotkey.WindowLock.GetInstance().IsWindowOpened )
			{
				this.CloseScreen();
			}
		}

		private void CloseScreen()
		{
			LoggerManager.Instance.DebugWriteLn( "CloseScreen" );
			// Cancellation is requested only while a run is in progress and a source exists; the
			// window closes in either case.
			if ( this._isThreadRunning && this._tokenSource != null )
			{
				LoggerManager.Instance.DebugWriteLn( "CloseScreen: release lock & close token cancelled --" );
				_tokenSource?.Cancel();
			}
			( this.Parent as Window )?.Close();
		}

		private async void BtRun_Click( object sender, RoutedEventArgs e )
		{
			( this.Parent as Window )?.Activate();
			LoggerManager.Instance.DebugWriteLn( "BtRun_Click" );
			this.compareDiagrams_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Hidden;
			this.btnSave.IsEnabled = false;
			await Task.Run( () =>
			{
				for ( int i = 0; i <= 1; i++ )
				{
					LoggerManager.Instance.DebugWriteLn( i.ToString() );
				}
			} );
			// A new source is made for each run; its token goes to both Task.Run and RunProcess,
			// so the comparison can observe it.
			this._tokenSource = new CancellationTokenSource();
			var ct = _tokenSource.Token;
			this._isThreadRunning = true;
			LoggerManager.Instance.DebugWriteLn( "Calling RunProcess..." );
			List<string> returnLogs = new List<string>();
			try
			{
				// If the token is cancelled before the task starts, the await throws
				// OperationCanceledException, which is only logged; returnLogs then stays empty
				// and no lines are shown.
				returnLogs = await Task.Run( () => this.RunProcess( ct ), ct );
			}
			catch ( OperationCanceledException exc )
			{
				LoggerManager.Instance.WriteException( exc );
			}
			finally
			{
				this._tokenSource.Dispose();
			}
			// Update UI with result
			if ( returnLogs.Count > 0 )
			{
				foreach ( string s in returnLogs )
				{
					ListViewItem logItem = new ListViewItem();
					logItem.FontSize = 10.5;
					logItem.Content = s;
					// A line is shown red when it contains "ERROR" or "CANCELLED", and green
					// otherwise.
					if ( s.Contains( "ERROR" ) || s.Contains( "CANCELLED" ) )
					{
						logItem.Foreground = Brushes.Red;
					}
					else
					{
						logItem.Foreground = Brushes.Green;
					}
					this.compareLogs.Items.Add( logItem );
					// Each line goes into the buffer with a leading space and a trailing newline;
					// nothing clears the buffer, so it keeps lines from every run of this screen.
					this._clipBoard.Append( " " + s + Environment.NewLine );
				}
				this.compareLogs.Items.Refresh();
				this.btnClip.IsEnabled = true;
			}
			this.btnSave.Visibility = Visibility.Hidden;
			this.btnCancel.Content = "CLOSE";
			this.compareDiagrams_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Visible;
		}

		private List<String> RunProcess( CancellationToken ct )
		{
			LoggerManager.Instance.DebugWriteLn( "RunProcess START" );
			var returnLogs = this._sytaZoDiag.runCompareDiagrams( this._repo, this._diag, this._linkCompareValue1,
				this._linkCompareValue2, this.compareLogs, ct );
			// Clearing the flag here, on the worker thread, stops later Cancel clicks from marking
			// the window "cancel" or cancelling the token.
			this._isThreadRunning = false;
			LoggerManager.Instance.DebugWriteLn( "RunProcess END" );
			return returnLogs;
		}

		private void BtClip_Click( object sender, RoutedEventArgs e )
		{
			Clipboard.SetData( DataFormats.Text, this._clipBoard.ToString() );
			MsgBox.Instance.showMsgBox( "Logs copied to the clipboard" );
		}
		private EA.Repository _repo;
		private EA.Package _parentPkg;
		private EA.Diagram _diag;
		private LinksManager _linksManager = new LinksManager();
		private CancellationTokenSource _tokenSource = null;
		private bool _isThreadRunning = false;
		private SytaZoFeaturesMenu _menu = SytaZoFeaturesMenu.COMPARE_DIAGRAMS;
		private string _linkCompareValue1 = "sytazo_compare_v1";
		private string _linkCompareValue2 = "sytazo_compare_v2";
		private StringBuilder _clipBoard = new StringBuilder();
		private SytaZoDiagram _sytaZoDiag = new SytaZoDiagram();
	}
}
