using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Backend.Tests
{
    /// <summary>
    /// A WinForms UI thread for a window under test (the display is Xvfb's). Message boxes the
    /// window shows are answered by Answer and their texts kept in Messages.
    /// </summary>
    public sealed class UiThread : IDisposable
    {
        private readonly Thread thread;
        private Form host;
        public List<string> Messages { get; } = new List<string>();
        public Func<string, DialogResult> Answer { get; set; } = text => DialogResult.No;

        public UiThread()
        {
            var ready = new ManualResetEventSlim();
            thread = new Thread(() =>
            {
                host = new Form { ShowInTaskbar = false };
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) => AnswerMessageBoxes();
                timer.Start();
                host.Load += (s, e) => ready.Set();
                host.Opacity = 0;
                Application.Run(host);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.Wait(20000);
        }

        public T Run<T>(Func<T> action) => (T)host.Invoke(action);

        public void Run(Action action) => host.Invoke(action);

        /// <summary>Runs the action on the UI thread without waiting for it (it may show a message box).</summary>
        public void Post(Action action) => host.BeginInvoke(action);

        private void AnswerMessageBoxes()
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                string text = box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)).FirstOrDefault(t => t != null && t != box.Text) ?? box.Text;
                lock (Messages) Messages.Add(text);
                box.DialogResult = Answer(text);
                box.Close();
            }
        }

        public void Dispose()
        {
            host.BeginInvoke(new Action(() => Application.ExitThread()));
            thread.Join(5000);
        }
    }
}
