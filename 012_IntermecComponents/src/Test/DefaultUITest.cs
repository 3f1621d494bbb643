/*
 * Walks a Windows Forms form and logs controls and items whose text or item list is empty,
 * returning false if any check fails. TestForm fills a static work queue with the form's controls
 * and top-level menu items. It then runs one check delegate on the head of the queue, which may
 * append child controls, list view items or tool strip items, and removes that head until the
 * queue is empty. Both delegates go through Control.Invoke when called off the UI thread. Tool
 * strip types are found once by reflection and cached, so those checks apply only where the types
 * exist.
 */
namespace Intermec.Components.Test
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// This class is a generic class that will test UI's
    /// for basic functionality such as if there is Text
    /// in the controls.
    /// </summary>
    public class DefaultUITest
    {

        #region private Fields
        /// <summary>
        /// Uh... Debug log
        /// </summary>
        private const string textIsEmpty = "{0}-{1} does not have its Text set!";
        /// <summary>
        /// Format for a ComboBox or DomainUpDown with zero items: {0} is the form name and {1} the
        /// control name.
        /// </summary>
        private const string controlIsEmpty = "{0}-{1} has no items!";
        /// <summary>
        /// Format for a failing ListViewItem: form name, the owning ListView's name, then the
        /// item's index in brackets.
        /// </summary>
        private const string itemIsEmpty = "{0}-{1}[{2}] is empty!";
        /// <summary>
        /// Name used in messages for MenuItem and tool strip entries, which are reported without
        /// their own name.
        /// </summary>
        private const string aMenuItem = "A Menu Item";

        /// <summary>
        /// Work queue of controls and items still to check; replaced at the start of each TestForm
        /// call and drained from the front.
        /// </summary>
        private static List<object> itemsToTest;

        #region Unknown support
        // These fields and the support for menus (which are not in
        // the compact framework) are for the menu support in the
        // Full Framework
        private static Type toolStripItem;
        private static Type menuStripType;
        /// <summary>
        /// Static, so the reflection lookup runs once per process; it is set before the lookup, so
        /// types that are not found are never searched for again.
        /// </summary>
        private static bool searchedFor_FF_Menu = false;
        /// <summary>
        /// Cached Text and Items properties; each stays null when its type was not found, which
        /// turns the matching branches off.
        /// </summary>
        private static PropertyInfo tsiText;
        private static PropertyInfo msItems;
        #endregion
        #endregion

        #region Public Methods
        /// <summary>
        /// pass in a form to be tested
        /// </summary>
        /// <param name="form">The form to be tested</param>
        public static bool TestForm(Form form)
        {
            // Captured by the anonymous delegates, so a failing check inside itemsDel changes the
            // value TestForm returns.
            bool result = true; // probably can't do methods ByRef, unfortunate

            // For pesky methods that don't take not-public delegates
            Action del;
            Action itemsDel = null;
            // Also captured and never incremented: it stays 0, so itemsDel always works on the
            // head of the queue.
            int i = 0;

            itemsToTest = new List<object>();
            #region Unknown Support - Try and find Methods we don't support in the Compact Framework
            if (!searchedFor_FF_Menu)
            {
                searchedFor_FF_Menu = true;
                toolStripItem = typeof(Form).Assembly.GetType("System.Windows.Forms.ToolStripItem");
                menuStripType = typeof(Form).Assembly.GetType("System.Windows.Forms.ToolStrip");
                if (toolStripItem != null)
                {
                    tsiText = toolStripItem.GetProperty("Text");
                }
                if (menuStripType != null)
                {
                    msItems = menuStripType.GetProperty("Items");
                }
            }
            #endregion
            #region Initial Stuff - Take the Form name and Controls collection

            // With a null form nothing is queued, the loop below does not run and the method
            // returns true.
            if (form != null)
            {
                del = delegate
                {
                    if (form.Controls.Count > 0)
                    {
                        foreach (Control c in form.Controls)
                        {
                            itemsToTest.Add(c);
                        }
                    }
                    if (form.Menu != null)
                    {
                        foreach (MenuItem m in form.Menu.MenuItems)
                        {
                            itemsToTest.Add(m);
                        }
                    }
                    // An empty form caption only logs a warning and does not set result to false.
                    if (string.IsNullOrEmpty(form.Text))
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.LogWarnings, string.Format(textIsEmpty, form.Name, string.Empty));
                    }
                };
                // Invoke runs the delegate on the form's UI thread and waits for it, so the queue
                // is filled before the loop starts.
                if (form.InvokeRequired)
                {
                    form.Invoke(del);
                }
                else
                {
                    del();
                }
            }
            #endregion
            #region Controls - Check that buttons have text etc...

            itemsDel = delegate
            {
                // Children are queued before the enabled and visible filter below, so controls
                // inside a skipped parent are still queued; whether each is checked depends on its
                // own Enabled and Visible values.
                if (itemsToTest[i] is Control && ((Control)itemsToTest[i]).Controls.Count > 0)
                {
                    foreach (Control c in ((Control)itemsToTest[i]).Controls)
                    {
                        itemsToTest.Add(c);
                    }
                }

                // Entries that are not controls, such as menu items, list view items and tool
                // strip items, are always checked; controls only when both enabled and visible.
                if (!(itemsToTest[i] is Control) || (((Control)itemsToTest[i]).Enabled && ((Control)itemsToTest[i]).Visible))
                {
                    // TabControl takes this branch, but the text test excludes it, so it gets no
                    // check of its own; its tab pages were queued as child controls.
                    if (itemsToTest[i] is Button || itemsToTest[i] is CheckBox || itemsToTest[i] is Label
                        || itemsToTest[i] is MenuItem || itemsToTest[i] is RadioButton || itemsToTest[i] is TabControl
                        || itemsToTest[i] is TabPage)
                    {
                        // Text equal to Name counts as unset. For example, a Button named button1
                        // whose Text is still button1 fails, while Text Button1 passes because the
                        // comparison is case-sensitive.
                        if (itemsToTest[i] is Control && !(itemsToTest[i] is TabControl) && (String.IsNullOrEmpty(((Control)itemsToTest[i]).Text) || String.Compare(((Control)itemsToTest[i]).Text, ((Control)itemsToTest[i]).Name) == 0))
                        {
                            result = false;
                            DebugLog.Write(DebugLog.LOGLEVEL.LogErrors, string.Format(textIsEmpty, form.Name, ((Control)itemsToTest[i]).Name));
                            // This return leaves only the delegate; the while loop keeps draining
                            // the queue, so later failures are logged as well.
                            return;
                        }
                        else if (itemsToTest[i] is MenuItem && String.IsNullOrEmpty(((MenuItem)itemsToTest[i]).Text))
                        {
                            result = false;
                            DebugLog.Write(DebugLog.LOGLEVEL.LogErrors, string.Format(textIsEmpty, form.Name, aMenuItem));
                            return;
                        }
                    }
                    else if (itemsToTest[i] is ComboBox)
                    {
                        if (((ComboBox)itemsToTest[i]).Items.Count == 0)
                        {
                            result = false;
                            DebugLog.Write(DebugLog.LOGLEVEL.LogErrors, string.Format(controlIsEmpty, form.Name, ((Control)itemsToTest[i]).Name));
                            return;
                        }
                    }
                    else if (itemsToTest[i] is DomainUpDown)
                    {
                        if (((DomainUpDown)itemsToTest[i]).Items.Count == 0)
                        {
                            result = false;
                            DebugLog.Write(DebugLog.LOGLEVEL.LogErrors, string.Format(controlIsEmpty, form.Name, ((Control)itemsToTest[i]).Name));
                            return;
                        }
                    }
                    else if (itemsToTest[i] is ListView)
                    {
                        // List view items are appended to the queue and judged by the ListViewItem
                        // branch on later passes.
                        if (((ListView)itemsToTest[i]).Items.Count > 0)
                        {
                            foreach (ListViewItem li in ((ListView)itemsToTest[i]).Items)
                            {
                                itemsToTest.Add(li);
                            }
                        }
                    }
                    else if (itemsToTest[i] is ListViewItem)
                    {
                        // An item fails when it has no image (ImageIndex -1) or no text.
                        if (((ListViewItem)itemsToTest[i]).ImageIndex == -1 || String.IsNullOrEmpty(((ListViewItem)itemsToTest[i]).Text))
                        {
                            result = false;
                            DebugLog.Write(DebugLog.LOGLEVEL.LogErrors, string.Format(itemIsEmpty, form.Name, ((Control)((ListViewItem)itemsToTest[i]).ListView).Name, ((ListViewItem)itemsToTest[i]).Index));
                            return;
                        }
                    }
                    else if (menuStripType != null && itemsToTest[i].GetType().IsSubclassOf(menuStripType))
                    {
                        // Items is read through the cached property and every element is queued,
                        // so tool strip items are checked on later passes.
                        foreach (object msItem in (System.Collections.IEnumerable)msItems.GetValue(itemsToTest[i], null))
                        {
                            itemsToTest.Add(msItem);
                        }
                    }
                    else if (toolStripItem != null && itemsToTest[i].GetType().IsSubclassOf(toolStripItem))
                    {
                        string text;
                        // Text is read by reflection; an empty value sets result to false.
                        text = (string)tsiText.GetValue(itemsToTest[i], null);
                        if (string.IsNullOrEmpty(text))
                        {
                            result = false;
                            DebugLog.Write(DebugLog.LOGLEVEL.LogErrors, string.Format(textIsEmpty, form.Name, aMenuItem));
                        }
                    }
                }
            };
            // Runs until the queue is empty; entries appended by itemsDel extend the loop, giving
            // a breadth-first walk of the form.
            while (i < itemsToTest.Count)
            {
                // Each queued entry is marshalled separately, so a worker-thread caller makes one
                // Invoke per entry.
                if (form.InvokeRequired)
                {
                    form.Invoke(itemsDel);
                }
                else
                {
                    itemsDel();
                }
                // Removes the head; index 0 holds the first occurrence, so Remove by value drops
                // the entry just checked.
                itemsToTest.Remove(itemsToTest[i]);
            }
            #endregion

            return result;
        }
        #endregion
    }
}
