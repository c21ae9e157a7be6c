// Stand-in for the DevExpress WinForms tab control (DevExpress.XtraTab) and splash screen manager
// (DevExpress.XtraSplashScreen).
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage
    {
    }

    public class XtraTabControl : TabControl, ISupportInitialize
    {
        public XtraTabControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Appearance = new AppearanceObject(this);
        }
        public new AppearanceObject Appearance { get; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public XtraTabPage SelectedTabPage { get => SelectedTab as XtraTabPage; set => SelectedTab = value; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraSplashScreen
{
    public static class SplashScreenManager
    {
        /// <summary>Shows a splash form of the given type until the parent form is shown.</summary>
        public static void ShowForm(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut, bool throwExceptionIfAlreadyOpened)
        {
            // The fade and already-opened flags are ignored, and the splash runs on the calling
            // thread, unlike DevExpress, which shows it on a thread of its own.
            var splash = (Form)Activator.CreateInstance(splashFormType);
            splash.StartPosition = FormStartPosition.CenterScreen;
            splash.Show();
            splash.Refresh();
            if (parentForm != null)
                parentForm.Shown += (sender, e) => splash.Close();
        }
    }
}
