/*
 * Draws a left-aligned tab strip itself on a dark background, using image resources for normal,
 * selected and hovered tabs. Tabs at indexes 0, 3 and 6 get no background image and bold text, so
 * they read as headings. OnPaint renders into an offscreen bitmap that is copied onto the control,
 * and OnMouseMove repaints while the pointer is over an enabled ordinary tab so the hover image
 * follows it. FireEvent is a separate reflection helper that raises an event from outside its
 * class.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

namespace TroveToolbox
{
    internal class MLSTabControl : TabControl
    {
        private List<TabCategory> TabCategoryList { get; set; }

        public MLSTabControl()
        {
            // UserPaint hands all drawing to OnPaint; the other two flags keep that drawing in one
            // buffered pass to reduce flicker.
            SetStyle(ControlStyles.UserPaint
                     | ControlStyles.AllPaintingInWmPaint
                     | ControlStyles.OptimizedDoubleBuffer,
                     true);

            DoubleBuffered = true;

            TabCategoryList = new List<TabCategory>();
        }

        protected override void CreateHandle()
        {
            base.CreateHandle();
            // Reapplied each time the window handle is created, so the tabs stay on the left side.
            Alignment = TabAlignment.Left;
        }

        PaintEventArgs lastPaintArgs;

        protected override void OnPaint(PaintEventArgs e)
        {
            lastPaintArgs = e;
            Bitmap offscreenBmp = new Bitmap(Width, Height);
            Graphics gfx = Graphics.FromImage(offscreenBmp);
            Font boldFont = new Font(Font.FontFamily, Font.Size, FontStyle.Bold);
            StringFormat format = new StringFormat() { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center };
            gfx.Clear(Color.FromArgb(15,12,13));
            for (int i = 0; i < TabCount; i++)
            {
                var tr = GetTabRect(i);
                // Example: with SelectedIndex 2, tab 2 gets the selected image, tabs 1, 4 and 5
                // the normal image, and tabs 0, 3 and 6 none.
                if (i == SelectedIndex && i != 3 && i != 6 && i != 0)
                    gfx.DrawImage(Properties.Resources.selected, tr);
                else if (i != 3 && i != 6 && i != 0)
                    gfx.DrawImage(Properties.Resources.normal, tr);
                if (GetTabRect(i).Contains(PointToClient(Cursor.Position)) && SelectedIndex != i && TabPages[i].Enabled)
                    gfx.DrawImage(Properties.Resources.mouseover, tr);

                //Text color
                if (i == 3)
                {
                    gfx.DrawString(string.Format(TabPages[i].Text), boldFont, Brushes.White, tr, format);
                    
                }
                else if (i == 6)
                {
                    gfx.DrawString(string.Format(TabPages[i].Text), boldFont, Brushes.White, tr, format);
                }
                else if (i == 0)
                {
                    gfx.DrawString(string.Format(TabPages[i].Text), boldFont, Brushes.White, tr, format);
                }
                else
                {
                    // Five leading spaces shift ordinary tab labels to the right within their tab
                    // rectangle.
                    gfx.DrawString(string.Format("     " + TabPages[i].Text), Font, Brushes.White, tr, format);
                }

                e.Graphics.DrawImage(Clone(offscreenBmp), 0, 0);
                base.OnPaint(e);
            }
            
            format.Dispose();
            boldFont.Dispose();
            gfx.Dispose();
            offscreenBmp.Dispose();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Rectangle r;
            Rectangle cursorPoint = new Rectangle(e.X, e.Y, 1, 1);
            for (int i = 0; i < TabCount; i++)
            {
                r = GetTabRect(i);

                if (r.IntersectsWith(cursorPoint) && i != 3 && i != 6 && i != 0)
                {
                    if (TabPages[i].Enabled)
                    {
                        Refresh();
                    }
                }
            }
            base.OnMouseMove(e);
        }

        //Invoke EventHandler.
        public static void FireEvent(Object onMe, string invokeMe, params Object[] eventParams)
        {
            MulticastDelegate eventDelegate = null;
            // Reads the non-public instance field named invokeMe, such as the delegate behind an
            // event, and calls its method on its target; an unknown name makes GetField return
            // null and this line throw.
            eventDelegate = (MulticastDelegate)onMe.GetType().GetField(invokeMe, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(onMe);
            eventDelegate.Method.Invoke(eventDelegate.Target, eventParams);
        }

        private Bitmap Clone(Bitmap b)
        {
            return b;
        }
    }
}
