using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZENLANIX.Fleet.Cimphony;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENLANIX.Fleet.Tests
{
    /// <summary>
    /// The CIMPHONY stand-in server, started once, and the client pointed at it with a saved account
    /// </summary>
    internal static class Cimphony
    {
        /// <summary>
        /// Started once per test run, on the first read of SiteUrl, from the seed file copied to
        /// the output folder.
        /// </summary>
        private static readonly Lazy<string> site = new Lazy<string>(() =>
        {
            int port = FreePort();
            new CimphonyServer.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.xml")).Start(port);
            return string.Format("http://127.0.0.1:{0}/users/", port);
        });

        public static string SiteUrl { get { return site.Value; } }

        /// <summary>
        /// Points the client at the stand-in with the given account, saved where the add-in reads it
        /// </summary>
        public static void SignIn(string password = "pass1", string url = null)
        {
            Configuration.SiteUrl = url ?? SiteUrl;
            // A fresh folder for every sign-in, so one test's account file never reaches another.
            Configuration.AcountPath = Path.Combine(Temp.Folder(), "CimphonyAccount.config");
            new Account { Contract = "demo", UserName = "user1", Password = password }.Save(Configuration.AcountPath);
        }

        public static int FreePort()
        {
            // Port 0 lets the system choose a free port; stopping frees it again, which also gives
            // a URL where nothing listens.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Calls a service as another client would
        /// </summary>
        public static string Call(string service, string query, string user = "user1", string password = "pass1")
        {
            return new WebClient().DownloadString(string.Format("{0}ServiceScene/{1}/?customerId=demo&loginId={2}&loginPassword={3}&accessType=1000&{4}", SiteUrl, service, user, password, query));
        }

        /// <summary>
        /// Boxes of a construction's menu, as the client reads them
        /// </summary>
        public static BoxList Boxes(uint constructId, uint menuId)
        {
            // Reads boxes through the client's own request class, so the tests see what the add-in
            // would see.
            using (var request = new GetBoxList { ConstructId = constructId, MenuId = menuId })
            {
                request.PostRequest();
                request.GetResponse();
                return request.BoxList;
            }
        }
    }

    internal static class Temp
    {
        public static string Folder()
        {
            // Folders are never removed; the GUID only keeps runs and tests apart.
            string path = Path.Combine(Path.GetTempPath(), "fleet-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }

    /// <summary>
    /// Runs a job on a UI thread as the host does, answering each dialog and message box that it opens
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Runs the job on its own STA thread, which WinForms dialogs need; a timer on that thread
        /// visits each shown form once.
        /// </summary>
        public static T Run<T>(Func<T> job, Action<Form> onForm = null, List<string> messages = null, Func<string, DialogResult> answer = null)
        {
            T result = default(T);
            Exception error = null;
            var thread = new Thread(() =>
            {
                var seen = new HashSet<Form>();
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // A form not yet shown is not added to seen, so a later tick picks it up.
                        if (!form.Visible || !form.IsHandleCreated || !seen.Add(form))
                        {
                            continue;
                        }
                        string text = MessageText(form);
                        if (text != null)
                        {
                            messages?.Add(text);
                            DialogResult reply = answer == null ? DialogResult.OK : answer(text);
                            // Deferred until after the tick; setting DialogResult closes the modal
                            // box and ends its ShowDialog.
                            form.BeginInvoke((Action)(() => form.DialogResult = reply));
                            continue;
                        }
                        form.BeginInvoke((Action)(() =>
                        {
                            onForm?.Invoke(form);
                            // Closes a dialog that onForm left open without a result, so the job
                            // never waits on it.
                            if (form.Visible && form.DialogResult == DialogResult.None)
                            {
                                form.Close();
                            }
                        }));
                    }
                };
                // Mono hands a timer started on a thread with no message queue yet to the thread of the next
                // window activated, a worker's message box among them: DoEvents gives this thread its queue first
                Application.DoEvents();
                timer.Start();
                try
                {
                    result = job();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                // Disposed on the thread that created it.
                timer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // A two-minute limit makes a hung job fail the test rather than the whole run.
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the job did not end");
            if (error != null)
            {
                // Wrapped, so the job's own stack trace survives as InnerException.
                throw new TargetInvocationException(error);
            }
            return result;
        }

        public static void Run(Action job, Action<Form> onForm = null, List<string> messages = null, Func<string, DialogResult> answer = null)
        {
            Run(() => { job(); return 0; }, onForm, messages, answer);
        }

        /// <summary>
        /// The text of a message box (Mono's MessageBoxForm keeps it in msgbox_text), null for another form
        /// </summary>
        private static string MessageText(Form form)
        {
            // On a runtime without this field every form counts as a dialog, never as a message
            // box.
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return field == null ? null : (string)field.GetValue(form);
        }

        public static void Fill(Form form, string name, string text)
        {
            ((TextBox)form.Controls.Find(name, true).Single()).Text = text;
        }

        public static void Select(Form form, string name, int index)
        {
            ((ListBox)form.Controls.Find(name, true).Single()).SelectedIndex = index;
        }

        public static void Click(Form form, string name)
        {
            ((Button)form.Controls.Find(name, true).Single()).PerformClick();
        }
    }
}
