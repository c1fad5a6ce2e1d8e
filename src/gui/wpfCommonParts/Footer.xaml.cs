namespace sytazo.gui.wpfCommonParts {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using EA;
    using sytazo.common;
    using sytazo.tools.links;

    /// <summary>
    /// Logique d'interaction pour Footer.xaml
    /// </summary>
    public partial class Footer : UserControl {

        LinksManager _linksManager;

        public Footer() {
            InitializeComponent();
            _linksManager = new LinksManager();
            copyrightInfo.Text = "Copyright © Sample Author. All rights reserved.";
        }

        /// <summary>
        /// Hands the URL straight to Process.Start, so the system's default handler opens it.
        /// </summary>
        private void OpenSite(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            System.Diagnostics.Process.Start(_linksManager.GetLinkfromItem(LinksListEnum.SITE_HOME));
        }
    }
}
