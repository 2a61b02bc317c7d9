using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KepCurve.Tests
{
    /// <summary>
    /// Reaches the controls and handlers the program's forms keep private, and lays out a copy of
    /// the test star's files to work in.
    /// </summary>
    static class Gui
    {
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] arguments)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (method != null)
                {
                    return method.Invoke(owner, arguments);
                }
            }
            throw new MissingMethodException(owner.GetType().Name, name);
        }

        public static void Pump(Func<bool> until, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.True(until(), "timed out waiting");
        }

        /// <summary>
        /// Closes any modal window but the proposal editor, as a user would, noting its text; it
        /// would stop the test otherwise.
        /// </summary>
        public static Timer CloseDialogs(List<string> dialogs)
        {
            Timer watchdog = new Timer();
            watchdog.Interval = 200;
            watchdog.Tick += (sender, e) =>
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !(f is EditProposalForm)).ToList())
                {
                    // Mono's message box draws its text from a field of its own.
                    dialogs.Add(String.Join(" ", open.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                        .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(open))));
                    open.Close();
                }
            };
            watchdog.Start();
            return watchdog;
        }

        public static string DataFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(Gui).Assembly.Location), "data", "kplr001234567"); }
        }

        /// <summary>
        /// A fresh copy of the test star's FITS files, in a folder of its own under a new data
        /// directory.
        /// </summary>
        public static string CopyOfStar()
        {
            string folder = Path.Combine(Path.GetTempPath(), "kepcurve-" + Guid.NewGuid().ToString("N"), "kplr001234567");
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(DataFolder))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            return folder;
        }

        public static string QuarterFile(int quarter)
        {
            return Path.Combine(DataFolder, quarter == 1 ? "kplr001234567-2009166043257_llc.fits" : "kplr001234567-2009259160929_llc.fits");
        }
    }
}
