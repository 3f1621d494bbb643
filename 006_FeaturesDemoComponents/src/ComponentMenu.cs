using System;
using System.Windows.Forms;

namespace FeaturesDemoComponents
{
    public class ComponentMenu:ListView
    {
        /// <summary>
        /// This event occurs when an item is open. 
        /// Item activation is ignored.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnItemActivate(System.EventArgs e)
        {

        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        
    


        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // The base paint is skipped in LargeIcon view and drawn normally in every other view.
            if (this.View == View.LargeIcon)
            {
                return;
            }

            base.OnPaint(e);
        }
    }
}
