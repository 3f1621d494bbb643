using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace FeaturesDemo.Tests
{
    /// <summary>
    /// Application.OpenForms of every thread as it stands, read again when another thread opens or
    /// closes a form meanwhile (a message box of a worker thread, a feature's form). Left out are
    /// the forms whose thread has ended without closing them (the main program's self-test ends
    /// its features' threads so): Mono still lists them, shown, and nothing answers for them.
    /// </summary>
    static class FormsOpen
    {
        /// <summary>
        /// The thread that made the control's window (Mono's own field).
        /// </summary>
        static readonly FieldInfo creatorThread = typeof(Control).GetField("creator_thread", BindingFlags.NonPublic | BindingFlags.Instance);

        public static Form[] Now()
        {
            while (true)
            {
                try
                {
                    List<Form> forms = new List<Form>();
                    foreach (Form form in Application.OpenForms)
                    {
                        Thread thread = creatorThread.GetValue(form) as Thread;
                        if (thread == null || thread.IsAlive)
                        {
                            forms.Add(form);
                        }
                    }
                    return forms.ToArray();
                }
                catch (InvalidOperationException)
                {
                }
            }
        }
    }
}
