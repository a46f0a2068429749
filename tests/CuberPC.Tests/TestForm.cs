using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The tests share one settings file and build windows, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BridaLor.CuberPC.Tests
{
    /// <summary>
    /// MainForm as the program shows it, with the mouse, painting and menus reachable from a test.
    /// </summary>
    public class TestForm : MainForm
    {
        public static readonly string SettingsPath = Path.Combine(
            Path.GetDirectoryName(new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath), "Cuber PC.xml");

        /// <summary>
        /// Starts from the given settings, or from none.
        /// </summary>
        public static TestForm Start(GameSettings settings = null)
        {
            File.Delete(SettingsPath);
            settings?.Save();
            TestForm form = new TestForm();
            form.Show();
            return form;
        }

        public MenuItem Item(params string[] path)
        {
            return Find(this, path);
        }

        /// <summary>
        /// Follows the menu texts down from the form's main menu.
        /// </summary>
        public static MenuItem Find(Form form, params string[] path)
        {
            Menu.MenuItemCollection items = form.Menu.MenuItems;
            MenuItem found = null;
            foreach (string text in path)
            {
                found = null;
                foreach (MenuItem item in items)
                {
                    if (item.Text == text && found == null)
                        found = item;
                }
                Assert.NotNull(found);
                items = found.MenuItems;
            }
            return found;
        }

        public void ClickMenu(params string[] path)
        {
            Item(path).PerformClick();
        }

        /// <summary>
        /// The item beside Menu.
        /// </summary>
        public MenuItem Aux
        {
            get { return Menu.MenuItems[1]; }
        }

        public Bitmap Shot()
        {
            Bitmap bitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                OnPaint(new PaintEventArgs(g, ClientRectangle));
            }
            return bitmap;
        }

        public void Press(Point p, MouseButtons button = MouseButtons.Left)
        {
            OnMouseDown(new MouseEventArgs(button, 1, p.X, p.Y, 0));
        }

        public void MoveTo(Point p, MouseButtons button = MouseButtons.Left)
        {
            OnMouseMove(new MouseEventArgs(button, 1, p.X, p.Y, 0));
        }

        /// <summary>
        /// Presses, moves a few pixels towards the end, then on to it, and lets go there.
        /// </summary>
        public void Drag(Point from, Point to, MouseButtons button = MouseButtons.Left)
        {
            Press(from, button);
            MoveTo(new Point(from.X + Math.Sign(to.X - from.X) * 5, from.Y + Math.Sign(to.Y - from.Y) * 5), button);
            MoveTo(to, button);
            OnMouseUp(new MouseEventArgs(button, 1, to.X, to.Y, 0));
        }

        public void Wheel(int delta)
        {
            OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta));
        }

        public void LoseFocus()
        {
            OnDeactivate(EventArgs.Empty);
        }

        public void DoubleClickAt(Point p)
        {
            Cursor.Position = PointToScreen(p);
            Press(p);
            OnDoubleClick(EventArgs.Empty);
        }

        static FieldInfo PrivateField(string name)
        {
            return typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public T Field<T>(string name)
        {
            return (T)PrivateField(name).GetValue(this);
        }

        public void SetField(string name, object value)
        {
            PrivateField(name).SetValue(this, value);
        }

        /// <summary>
        /// Answers the next modal box from a timer, while the action waits on it.
        /// </summary>
        public static void Answer(DialogResult answer, Action action)
        {
            using (Timer timer = new Timer())
            {
                timer.Interval = 200;
                timer.Tick += (sender, e) =>
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (open.Modal)
                        {
                            timer.Stop();
                            open.DialogResult = answer;
                            return;
                        }
                    }
                };
                timer.Start();
                action();
            }
        }

        /// <summary>
        /// Counts the pixels that are neither white, grey nor black, that is the coloured stickers.
        /// </summary>
        public static int CountColoured(Bitmap bitmap)
        {
            return Count(bitmap, c => !(c.R == c.G && c.G == c.B));
        }

        /// <summary>
        /// Matches pixels of exactly one colour.
        /// </summary>
        public static Func<Color, bool> Exactly(Color colour)
        {
            return c => c.ToArgb() == colour.ToArgb();
        }

        public static int Count(Bitmap bitmap, Func<Color, bool> match, Rectangle? area = null)
        {
            Rectangle r = area ?? new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            int count = 0;
            for (int x = r.Left; x < r.Right; x++)
                for (int y = r.Top; y < r.Bottom; y++)
                    if (match(bitmap.GetPixel(x, y)))
                        count++;
            return count;
        }

        /// <summary>
        /// The centre of the pixels of exactly one colour.
        /// </summary>
        public static Point Centre(Bitmap bitmap, Color colour)
        {
            Func<Color, bool> match = Exactly(colour);
            long sx = 0, sy = 0, n = 0;
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                    if (match(bitmap.GetPixel(x, y)))
                    {
                        sx += x;
                        sy += y;
                        n++;
                    }
            Assert.True(n > 0);
            return new Point((int)(sx / n), (int)(sy / n));
        }

        public static int Differences(Bitmap a, Bitmap b)
        {
            int count = 0;
            for (int x = 0; x < a.Width; x++)
                for (int y = 0; y < a.Height; y++)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y))
                        count++;
            return count;
        }
    }
}
