/*
 * Shows a WPF panel that, across the whole repository, either copies the start of each Note and
 * Constraint element's description into its name or clears those names. The constructor counts the
 * matching elements once through UpdateDescription, and the radio buttons switch _actionDoUpdate
 * and refresh the text. BtRun_Click runs RunProcess on a worker task with a cancellation token.
 * BtCancel_Click and CloseScreen share _isThreadRunning and _tokenSource with that run to decide
 * whether to signal cancellation before closing the host window.
 */
using EA;
using sytazo.app;
using sytazo.common;
using sytazo.gui.wpfCommonParts;
using sytazo.tools.hotkey;
using sytazo.tools.gui;
using sytazo.tools.logger;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace sytazo.gui.wpf
{
    public partial class UpdateNotesScreen : UserControl
    {
        private Repository _repo;
        private CancellationTokenSource _tokenSource;
        private bool _isThreadRunning = false;

        private ScreenStatusViewModel DataContext { get { return (ScreenStatusViewModel) base.DataContext; } }

        private sytazo.tools.links.LinksManager _linksManager = new sytazo.tools.links.LinksManager();
        private SytaZoRepository _apprepo = new sytazo.app.SytaZoRepository();

        /// <summary>
        /// Element types passed to both the count and the copy calls; filled on the first
        /// UpdateDescription call.
        /// </summary>
        private List<EA_ObjectType_BrowserNotVisible> _notesList = new List<EA_ObjectType_BrowserNotVisible>();
        private bool _actionDoUpdate = true;
        /// <summary>
        /// Character limit passed to the copy call and quoted in the update description.
        /// </summary>
        private int _truncateCharsNum = 250;
        /// <summary>
        /// A value of -1 means not yet counted, and UpdateDescription counts only while it is
        /// negative. After a run it holds the number returned by the copy call.
        /// </summary>
        private int _processedElements = -1;

        public UpdateNotesScreen(Repository repo)
        {
            _repo = repo;
            
            InitializeComponent();
            
            // Fills _notesList and the count before any run, and RunProcess relies on both.
            UpdateDescription();

            updateNotes_screenHeader.screenTitle.Text = "Update EA notes";
            
            updateNotes_screenHeader.headerDock.Width = 580;
            updateNotes_screenHeader.statusStack.Width = 450;
            updateNotes_screenHeader.titleStack.Width = 440;
            updateNotes_screenHeader.btnHelp.Margin = new Thickness(294, 0, 0, 0);
            updateNotes_screenHeader.lblStatusReady.Margin = new Thickness(300, 5, 0, 0);
            updateNotes_screenHeader.lblStatusBusy.Margin = new Thickness(300, 5, 0, 0);

            updateNotes_screenHeader.UpdateLayout();

            DataContext.Status.ReadyVisibility = Visibility.Visible;
        }

        private void BtCancel_Click(object sender, RoutedEventArgs e)
        {
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click *************************************");
			
            btnCancel.IsEnabled = false;
            
            if (_isThreadRunning)
            { 
                ((Window)this.Parent).Name = "cancel";
            }
            else
            {
                ((Window)this.Parent).Name = "";
            }
            LoggerManager.Instance.DebugWriteLn("BtCancel_Click: window name = " + ((Window)this.Parent).Name);
            if(WindowLock.GetInstance().IsWindowOpened)
            {
                this.CloseScreen();
            }
        }

        //
        // CloseScreen()
        //
        private void CloseScreen()
        {                
            LoggerManager.Instance.DebugWriteLn("CloseScreen");

            if (_isThreadRunning && _tokenSource != null)
            {
                LoggerManager.Instance.DebugWriteLn("CloseScreen: release lock & close token cancelled --");
                _tokenSource?.Cancel();
            }

            ((Window)this.Parent)?.Close();
        }

        private void Radio_Changed(object sender, RoutedEventArgs e)
        {
            // If neither button is checked, the previous action is kept.
            if (Update.IsChecked.GetValueOrDefault())
            {
                _actionDoUpdate = true;
            }
            else if(Clear.IsChecked.GetValueOrDefault())
            {
                _actionDoUpdate = false;
            }
            UpdateDescription();
        }

        private void UpdateDescription()
        {
            // This guard adds the two types to _notesList only once; without it, each radio change
            // would append duplicates and count again.
            if (_processedElements < 0)
            {
                _notesList.Add(EA_ObjectType_BrowserNotVisible.Note);
                _notesList.Add(EA_ObjectType_BrowserNotVisible.Constraint);

                _processedElements = _apprepo.CountNotesElements(_repo, _notesList);
            }

            // With 12 matching elements and update chosen, the text starts with the count 12,
            // followed by the instruction quoting 250 characters.
            string description = "Number of Note and Contraint elements to process: "
                          + _processedElements.ToString() + Environment.NewLine;

            if (_actionDoUpdate)
            {
                description += String.Format("Click OK to update the name of all Notes and Contraints " + 
                    "with the first {0} characters of their description.",_truncateCharsNum);
            }
            else
            {
                description += "Click OK to clear the name of all Notes and Contraints to reset to the original state.";
            }

            description += Environment.NewLine + "Results can be checked with the Search Model (Ctrl+F) > sytaZo MDG > Find Model Notes";

            txtResultsTitle.Text = description;
        }

        //
        // BtRun_Click()
        //
        private async void BtRun_Click(object sender, RoutedEventArgs e)
        {
            ((Window)this.Parent)?.Activate();

            LoggerManager.Instance.DebugWriteLn("BtRun_Click");

            updateNotes_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Hidden;

            btnSave.IsEnabled = false;
            // The radio buttons are hidden so the action cannot change while RunProcess reads
            // _actionDoUpdate on the worker.
            Update.Visibility = Visibility.Hidden;
            Clear.Visibility = Visibility.Hidden;

            await Task.Run(() =>
            {
                for (int i=0;i<=1;i++)
                {
                    LoggerManager.Instance.DebugWriteLn(i.ToString());
                }
            });
       
            txtResultsTitle.FontWeight = FontWeights.Bold;

            _tokenSource = new CancellationTokenSource();
            CancellationToken ct = _tokenSource.Token;

            _isThreadRunning = true;
            
            LoggerManager.Instance.DebugWriteLn("Calling RunProcess...");
            
            string msg = "";
            
            try
            {
                msg = await Task.Run(() =>
                {
                    return msg = RunProcess(ct);
                }, ct);
            }
            catch (OperationCanceledException ex)
            {
                LoggerManager.Instance.WriteException(ex);
                // Unlike the SysML screen, a cancellation puts its text into msg, so it replaces
                // the description.
                msg = "Process CANCELLED during the execution. Some notes may have been updated.";
            }
            catch (Exception ex)
            {
                LoggerManager.Instance.WriteException(ex);
                // The error text also goes into msg and is shown in the description.
                msg = "Error: " + ex.Message;
                _isThreadRunning = false;
            }
            finally
            {
                _tokenSource.Dispose();
            }

            if (msg != "")
            {
                txtResultsTitle.Text = msg;
            }
            
            btnSave.Visibility = Visibility.Hidden;
            btnCancel.Content = "CLOSE";

            updateNotes_screenHeader.DataContext.Status.ReadyVisibility = Visibility.Visible;
        }

        //
        // RunProcess()
        //
        private string RunProcess(CancellationToken ct)
        {
            LoggerManager.Instance.DebugWriteLn("RunProcess START");

            SytaZoRepository app_repo = new sytazo.app.SytaZoRepository();

            string resultMsg = "";
            try
            {
                // Both branches make the same copy call, with the fourth argument switching
                // between update and clear; only the update branch reports the returned count.
                if (_actionDoUpdate)
                {
                    _processedElements = app_repo.CopyElementsNotesToName(_repo, _notesList, _truncateCharsNum, true, ct);
                    resultMsg = string.Format("Updated the name of {0} Notes or Constraints.", _processedElements);
                }
                else
                {
                    _processedElements = app_repo.CopyElementsNotesToName(_repo, _notesList, _truncateCharsNum, false, ct);
                    resultMsg = "Cleared the name of all Notes or Constraints."; ;
                }

            }
            catch (OperationCanceledException)
            {
                // The flag is cleared before rethrowing, so the caller's catch block receives the
                // cancellation with the run already marked as finished.
                LoggerManager.Instance.DebugWriteLn("Process Cancelled");
                _isThreadRunning = false;
                throw;
            }

            _isThreadRunning = false;

            LoggerManager.Instance.DebugWriteLn("RunProcess END");

            return resultMsg; ;
        }
    }
}
