/*
 * Exercises the barge-in settings window on a shared UI thread, reading and setting its private
 * controls and calling its private save handler through reflection. The constructor starts SQL and
 * the relay, then resets the BargeIn table to two rows: 'Gone Group', and 'Sales Team' with
 * frequency 9. Open must run first in each test, because it creates the form and waits for its
 * load handler; Choose, Save and Control all work on the form it leaves in the field. Message
 * texts the form shows are read from the UiThread fixture's Messages list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BargeIn.Config;
using DevExpress.XtraEditors;
using LanvoLix.AdvancedUtils;
using Xunit;

namespace Backend.Tests.BargeInConfigTests
{
    /// <summary>
    /// IClassFixture gives every test in the class one UiThread. Each test still gets a new class
    /// instance, and so a new form.
    /// </summary>
    public class SettingsFormTests : IDisposable, IClassFixture<UiThread>
    {
        private readonly UiThread ui;
        private SettingsForm form;

        public SettingsFormTests(UiThread ui)
        {
            this.ui = ui;
            StandIns.StartSql();
            StandIns.StartRelay();
            StandIns.Scalar(StandIns.RecordingBeep, "DELETE FROM BargeIn");
            StandIns.Scalar(StandIns.RecordingBeep, "INSERT INTO BargeIn ([Group Name]) VALUES ('Gone Group')");
            StandIns.Scalar(StandIns.RecordingBeep, "INSERT INTO BargeIn ([Group Name], [Frequency]) VALUES ('Sales Team', '9')");
        }

        public void Dispose()
        {
            // The close goes through ui.Run because the form belongs to the UI thread. The ?.
            // covers a test that failed before Open set the field.
            ui.Run(() => form?.Close());
        }

        /// <summary>Opens the window as Main does and waits until its load handler has filled the group list.</summary>
        private void Open()
        {
            ui.Run(() => { form = new SettingsForm(new ApplicationMultiTenantHelper()); form.Show(); });
            // The item count is read on the UI thread inside each poll. WaitFor repeats it every
            // 100 ms for up to 15 seconds, until the list holds the three groups.
            Assert.True(StandIns.WaitFor(() => ui.Run(() => Control<ComboBoxEdit>("ExtnGrpList").Properties.Items.Count) == 3, 15000));
        }

        /// <summary>
        /// Reads a private instance field of the form by name. A renamed control therefore breaks
        /// these tests only at run time, and a different control type makes the cast throw.
        /// </summary>
        private T Control<T>(string name) => (T)typeof(SettingsForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        private void Choose(string group) => ui.Run(() =>
        {
            var list = Control<ComboBoxEdit>("ExtnGrpList");
            // Selecting by index is what makes the form show that group's stored settings, as the
            // save test checks.
            list.SelectedIndex = list.Properties.Items.IndexOf(group);
        });

        private void Save()
        {
            // The messages already shown are counted first, so the wait below ends only on a
            // message raised by this save.
            int seen = ui.Messages.Count;
            // The handler is queued with Post, and its end is detected by a new entry in Messages
            // rather than by waiting on the call. null and EventArgs.Empty fill the sender and
            // arguments of a click.
            ui.Post(() => typeof(SettingsForm).GetMethod("btnSave_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty }));
            Assert.True(StandIns.WaitFor(() => ui.Messages.Count > seen, 10000));
            // The extra 1.5 seconds give the handler time to finish its writes and show any
            // message that follows the first one.
            System.Threading.Thread.Sleep(1500);
        }

        /// <summary>
        /// Reads the group names one row at a time, in name order, with OFFSET 0 to 9. Past the
        /// last row ExecuteScalar returns null, and those nulls are dropped, so at most ten groups
        /// are seen.
        /// </summary>
        private static List<string> Groups() =>
            Enumerable.Range(0, 10).Select(i => StandIns.Scalar(StandIns.RecordingBeep, $"SELECT [Group Name] FROM BargeIn ORDER BY [Group Name] LIMIT 1 OFFSET {i}")).Where(g => g != null).Cast<string>().ToList();

        [Fact]
        public void Load_KeepsTheBargeInTableInStepWithTheRelaysGroups()
        {
            Open();

            // After load, the table holds exactly DEFAULT, Front Desk and Sales Team. 'Gone Group'
            // is gone, and the existing Sales Team row keeps its frequency of 9.
            Assert.Equal(new[] { "DEFAULT", "Front Desk", "Sales Team" }, Groups());
            Assert.Equal("9", StandIns.Scalar(StandIns.RecordingBeep, "SELECT Frequency FROM BargeIn WHERE [Group Name] = 'Sales Team'"));
        }

        [Fact]
        public void Save_StoresTheChosenGroupsSettings_WhichComeBackWhenItIsChosenAgain()
        {
            Open();
            Choose("Sales Team");
            ui.Run(() =>
            {
                Control<DevExpress.DataAccess.UI.Wizard.RadioButton>("chkboxinbound").Checked = true;
                Control<DevExpress.DataAccess.UI.Wizard.RadioButton>("chkbxplayonce").Checked = true;
                Control<SpinEdit>("txtbxFrequency").Text = "7";
                Control<SpinEdit>("txtbxdelay").Text = "3";
                Control<TextEdit>("txtBargeExtension").Text = "200";
                // The user clicked into the group's name: the caret is there, nothing is highlighted.
                var list = Control<ComboBoxEdit>("ExtnGrpList");
                list.Select(list.Text.Length, 0);
            });

            Save();
            Assert.Contains("Settings Saved Successfully", ui.Messages);
            Assert.Contains("Do you want to restart the service", ui.Messages);

            // Choosing another group and then coming back shows that the values are reloaded from
            // the stored row, not left over in the controls.
            Choose("DEFAULT");
            Assert.False(ui.Run(() => Control<DevExpress.DataAccess.UI.Wizard.RadioButton>("chkboxinbound").Checked));
            Choose("Sales Team");
            ui.Run(() =>
            {
                Assert.True(Control<DevExpress.DataAccess.UI.Wizard.RadioButton>("chkboxinbound").Checked);
                Assert.False(Control<DevExpress.DataAccess.UI.Wizard.RadioButton>("chkboxoutbound").Checked);
                Assert.True(Control<DevExpress.DataAccess.UI.Wizard.RadioButton>("chkbxplayonce").Checked);
                Assert.Equal("7", Control<SpinEdit>("txtbxFrequency").Text);
                Assert.Equal("3", Control<SpinEdit>("txtbxdelay").Text);
                Assert.Equal("200", Control<TextEdit>("txtBargeExtension").Text);
            });
        }

        [Theory]
        [InlineData("-5")]
        [InlineData("")]
        public void Save_RefusesANegativeOrBlankFrequency(string frequency)
        {
            Open();
            Choose("Sales Team");
            // The user selects the box's text and types over it (or deletes it).
            ui.Run(() => { var box = Control<SpinEdit>("txtbxFrequency"); box.SelectAll(); box.SelectedText = frequency; Control<TextEdit>("txtBargeExtension").Text = "200"; });

            Save();

            // The refusal must be the last message shown, and the stored frequency must still be
            // 9, so a negative or blank value writes nothing.
            Assert.Equal("Freqency and Delay should be greater than zero", ui.Messages.Last());
            Assert.Equal("9", StandIns.Scalar(StandIns.RecordingBeep, "SELECT Frequency FROM BargeIn WHERE [Group Name] = 'Sales Team'"));
        }
    }
}
