using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FeaturesDemo.Tests
{
    /// <summary>
    /// Application.OpenForms of every thread as it stands, read again when another thread opens or
    /// closes a form meanwhile (a message box of a worker thread, a feature's form).
    /// </summary>
    static class FormsOpen
    {
        public static Form[] Now()
        {
            while (true)
            {
                try
                {
                    List<Form> forms = new List<Form>();
                    foreach (Form form in Application.OpenForms)
                    {
                        forms.Add(form);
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
