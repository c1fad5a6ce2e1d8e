/*
 * Code-behind for the about screen. The constructor fills in the version line, the description and
 * the icon images, and hides the donate button when donations are disabled. Each click handler
 * asks one shared LinksManager for the address of a LinksListEnum entry and passes it to
 * Process.Start. Closing goes through the Window that hosts the control, found through Parent.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using sytazo.Properties;
using sytazo.tools.gui;
using sytazo.tools.links;
using sytazo.tools.logger;

namespace sytazo.gui.wpf
{
    public partial class AboutScreen
    {
        /// <summary>
        /// Version and build are read from shared constants when the screen is created. The
        /// constructor combines them, so version "1.2" with build "5" shows as "sytaZo version 1.2
        /// (build 5)".
        /// </summary>
        private readonly string _sytazoVersion = common.Constants.VERSION;
        private readonly string _sytazoBuild = common.Constants.BUILD;
        private readonly LinksManager _linksManager;

        /// <summary>
        /// When DonateEnabled is false the donate button is hidden. When it is true, the button
        /// keeps the visibility set in the markup.
        /// </summary>
        public AboutScreen(bool DonateEnabled)
        {
            // This must run first because it creates the named controls that the rest of the
            // constructor sets, such as btnDonate, sytaZoVersion and logo.
            InitializeComponent();

            this._linksManager = new LinksManager();

            if (!DonateEnabled)
            {
                // Hidden, unlike Collapsed, keeps the button's layout space, so the surrounding
                // controls do not move.
                this.btnDonate.Visibility = Visibility.Hidden;
            }

            this.sytaZoVersion.Text = @"sytaZo version " + this._sytazoVersion + @" (build " + this._sytazoBuild + @")";
            string txt = "sytaZo is an add-in extension for SparxSystems Enterprise Architect." + Environment.NewLine;
            txt += @"Features include elements and diagrams sorting, generate aliases, diagram breadcrumb trail, find in all diagrams, SysML helpers, ";
            txt += @"image asset support, compare diagrams, manage visible relations, etc.";
            this.sytaZoDescription.Text = txt;
            // Each embedded resource image is passed through WPFHelper.ConvertImage to get a value
            // usable as an Image control's Source.
            this.logo.Source = WPFHelper.Instance.ConvertImage(Properties.Resources.ea_utils_logo);
            this.user.Source = WPFHelper.Instance.ConvertImage(Properties.Resources.user);
            this.home.Source = WPFHelper.Instance.ConvertImage(Properties.Resources.home);
            this.blog.Source = WPFHelper.Instance.ConvertImage(Properties.Resources.pencil2);
            this.support.Source = WPFHelper.Instance.ConvertImage(Properties.Resources.mail);
            this.twitter.Source = WPFHelper.Instance.ConvertImage(Properties.Resources.twitter);
            this.youtube.Source = WPFHelper.Instance.ConvertImage(Properties.Resources.youtube);
        }

        private void OpenSite(object sender, MouseButtonEventArgs e)
        {
            // Process.Start with a single string hands the link text to the operating system to
            // open, rather than running a named program with arguments.
            Process.Start(this._linksManager.GetLinkfromItem(LinksListEnum.SITE_HOME));
        }

        private void OpenLinkedIn(object sender, MouseButtonEventArgs e)
        {
            Process.Start(this._linksManager.GetLinkfromItem(LinksListEnum.LINKEDIN));
        }

        private void OpenUmlChannel(object sender, MouseButtonEventArgs e)
        {
            Process.Start(this._linksManager.GetLinkfromItem(LinksListEnum.UMLCHANNEL));
        }

        private void MailSupport(object sender, MouseButtonEventArgs e)
        {
            Process.Start(this._linksManager.GetLinkfromItem(LinksListEnum.EMAIL_SUPPORT));
        }

        private void OpenTwitter(object sender, MouseButtonEventArgs e)
        {
            Process.Start(this._linksManager.GetLinkfromItem(LinksListEnum.TWITTER));
        }

        private void OpenYoutube(object sender, MouseButtonEventArgs e)
        {
            Process.Start(this._linksManager.GetLinkfromItem(LinksListEnum.YOUTUBE));
        }

        /// <summary>
        /// This handler takes RoutedEventArgs rather than MouseButtonEventArgs, so it is wired to a
        /// button click rather than a mouse press on an image.
        /// </summary>
        private void OpenPayPal(object sender, RoutedEventArgs e)
        {
            Process.Start(this._linksManager.GetLinkfromItem(LinksListEnum.PAYPAL));
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CloseScreen();
        }

        private void CloseScreen()
        {
            // If Parent is null or is not a Window, the null-conditional call does nothing and the
            // screen stays open.
            LoggerManager.Instance.DebugWriteLn("CloseScreen: close window");
            // close popup calling parent window : it is not a child window
            (this.Parent as Window)?.Close();
        }
    }
}
