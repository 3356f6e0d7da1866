/*
 * Each test builds WinForms controls, passes them to Show, and then reads back through Module1's
 * callbacks what those controls hold, comparing colours as 0x00BBGGRR values. Several tests also
 * pass a handle, index or list type that matches nothing, to pin down what comes back then. One
 * test draws through a callback into a bitmap and checks the pixels.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace SyraVia.Tests {
    // The native skin engine's part: Module1's callbacks called with the handles of real controls on a shown Form.
    public unsafe class CallbackTests {
        /// <summary>
        /// Show makes every handle exist, and DoEvents handles the messages that showing queued
        /// before any callback runs; callers dispose the returned Form, which disposes the controls
        /// on it.
        /// </summary>
        private static Form Show(params Control[] controls) {
            Form form = new Form();
            form.Controls.AddRange(controls);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Reading Control.Handle creates the window if it has none yet; the value is only cast to
        /// the native handle type.
        /// </summary>
        private static HWND__* H(Control control) {
            return (HWND__*)control.Handle.ToPointer();
        }

        [Test]
        public void SubclassWindowKeepsControlWorking() {
            Button button = new Button();
            int clicks = 0;
            button.Click += delegate { clicks++; };
            using (Show(button)) {
                // The cookie is an int GCHandle to the SCNativeWindow that now wraps the button's
                // window; the test checks that the wrapper holds the same handle and keeps the
                // button as its parent.
                int cookie = Module1.MSubclassWindow(H(button), 0);
                SCNativeWindow window = (SCNativeWindow)GCHandle.FromIntPtr(new IntPtr(cookie)).Target;
                Assert.AreEqual(button.Handle, window.Handle);
                Assert.AreSame(button, typeof(SCNativeWindow).GetField("m_pParent", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window));

                Assert.AreEqual(1, Module1.MSCNWDefWndProc(cookie, H(button), 0x20, (uint)button.Handle, 1)); // WM_SETCURSOR, HTCLIENT: set
                // After a message has gone through the wrapper, PerformClick must still raise
                // Click once, so subclassing leaves the button's own handling in place.
                button.PerformClick();
                Assert.AreEqual(1, clicks);

                // Unsubclassing detaches the wrapper from the handle, while Control.FromHandle
                // still maps the handle to the button.
                Module1.MUnsubclassWindow(cookie);
                Assert.AreEqual(IntPtr.Zero, window.Handle);
                Assert.AreSame(button, Control.FromHandle(button.Handle));
            }
        }

        [Test]
        public void ListViewItemLook() {
            ListViewItem item = new ListViewItem(new[] { "a", "b" });
            item.UseItemStyleForSubItems = false;
            item.ForeColor = Color.FromArgb(1, 2, 3);
            item.BackColor = Color.FromArgb(4, 5, 6);
            item.SubItems[1].ForeColor = Color.FromArgb(7, 8, 9);
            item.SubItems[1].BackColor = Color.FromArgb(10, 11, 12);
            item.Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold | FontStyle.Italic);
            ListView listView = new ListView();
            listView.Items.AddRange(new[] { item, new ListViewItem("c") });
            using (Show(listView)) {
                HWND__* h = H(listView);
                // The last argument picks fore (1) or back (0). Colours come back as 0x00BBGGRR,
                // so FromArgb(1, 2, 3) as fore gives 0x030201 and the sub-item's back (10, 11, 12)
                // gives 0x0c0b0a.
                Assert.AreEqual(0x030201u, Module1.MGetLVItemColor(h, 0, 0, 1));
                Assert.AreEqual(0x060504u, Module1.MGetLVItemColor(h, 0, 0, 0));
                Assert.AreEqual(0x090807u, Module1.MGetLVItemColor(h, 0, 1, 1));
                Assert.AreEqual(0x0c0b0au, Module1.MGetLVItemColor(h, 0, 1, 0));
                // Item 0 has UseItemStyleForSubItems off and gives 0, while item 1 keeps the
                // default and gives 1.
                Assert.AreEqual(0, Module1.MLVUseItemStyleForSubitems(h, 0));
                Assert.AreEqual(1, Module1.MLVUseItemStyleForSubitems(h, 1));

                tagLOGFONTW native;
                Assert.AreEqual(1, Module1.MGetLVItemLogFont(h, &native, 0));
                SCLOGFONT font = new SCLOGFONT(true);
                Marshal.PtrToStructure(new IntPtr(&native), font);
                // A 12 point font at 96 DPI is 16 pixels high, stored negative as a character
                // height; 700 is the bold weight and lfItalic 1 marks italic.
                Assert.AreEqual(-16, font.lfHeight);
                Assert.AreEqual(700, font.lfWeight);
                Assert.AreEqual(1, font.lfItalic);
                Assert.AreEqual(item.Font.Name, font.lfFaceName);

                // No item 2: what the window system answers.
                Assert.AreEqual(0, Module1.MGetLVItemLogFont(h, &native, 2));
                Assert.AreEqual((uint)Module1.SendMessageA(h, 0x1000, 0, 0), Module1.MGetLVItemColor(h, 2, 0, 0)); // LVM_GETBKCOLOR
                Assert.AreEqual(Module1.GetSysColor(8), Module1.MGetLVItemColor(h, 2, 0, 1)); // COLOR_WINDOWTEXT
            }
        }

        [Test]
        public void TreeNodeLook() {
            TreeNode styled = new TreeNode("styled");
            styled.BackColor = Color.FromArgb(1, 2, 3);
            styled.ForeColor = Color.FromArgb(4, 5, 6);
            styled.NodeFont = new Font(FontFamily.GenericSansSerif, 10);
            TreeNode plain = new TreeNode("plain");
            TreeView treeView = new TreeView();
            treeView.Nodes.AddRange(new[] { styled, plain });
            using (Show(treeView)) {
                uint back, fore;
                HFONT__* font;
                // The node's Handle serves as the tree item. The call writes the back colour, the
                // fore colour and an HFONT through the three pointers and returns 1 for a node of
                // this tree.
                Assert.AreEqual(1, Module1.MGetTreeItemInfo(H(treeView), (_TREEITEM*)styled.Handle.ToPointer(), &back, &fore, &font));
                Assert.AreEqual(0x030201u, back);
                Assert.AreEqual(0x060504u, fore);
                Assert.IsTrue(font != null);

                Assert.AreEqual(1, Module1.MGetTreeItemInfo(H(treeView), (_TREEITEM*)plain.Handle.ToPointer(), &back, &fore, &font));
                Assert.AreEqual(0xff000000u, back); // Mono gives a plain node the tree's fore colour and font

                // A value that is no node's handle makes the call return 0.
                Assert.AreEqual(0, Module1.MGetTreeItemInfo(H(treeView), (_TREEITEM*)0x7fff0000, &back, &fore, &font));
            }
        }

        [Test]
        public void ButtonLook() {
            CheckBox check = new CheckBox();
            CheckBox checkButton = new CheckBox();
            checkButton.Appearance = Appearance.Button;
            RadioButton radio = new RadioButton();
            RadioButton radioButton = new RadioButton();
            radioButton.Appearance = Appearance.Button;
            Button button = new Button();
            button.TextAlign = ContentAlignment.TopLeft;
            using (Show(check, checkButton, radio, radioButton, button)) {
                // Only the check box and the radio button with Appearance.Button count as
                // button-like; the plain ones give 0.
                Assert.AreEqual(0, Module1.MIsCheckButtonLike(H(check)));
                Assert.AreEqual(1, Module1.MIsCheckButtonLike(H(checkButton)));
                Assert.AreEqual(0, Module1.MIsRadioButtonLike(H(radio)));
                Assert.AreEqual(1, Module1.MIsRadioButtonLike(H(radioButton)));
                Assert.AreEqual(9472u, Module1.MGetButtonBaseTextAlign(H(button)));
            }
        }

        [Test]
        public void WindowKind() {
            Button button = new Button();
            using (Form form = Show(button))
            using (Form bare = new Form()) {
                // The bare form has no border and has a two-item right-to-left MainMenu, the
                // opposite of the shown form on both counts.
                bare.FormBorderStyle = FormBorderStyle.None;
                bare.Menu = new MainMenu(new[] { new MenuItem("a"), new MenuItem("b") });
                bare.Menu.RightToLeft = RightToLeft.Yes;
                bare.Show();
                Application.DoEvents();

                Assert.AreEqual(1, Module1.MIsDotNetControl(H(button)));
                Assert.AreEqual(0, Module1.MIsDotNetControl(null));
                Assert.AreEqual(1, Module1.MIsWindowFrame(H(form)));
                Assert.AreEqual(0, Module1.MIsWindowFrame(H(bare)));
                Assert.AreEqual(0, Module1.MIsMenu(H(form)));
                Assert.AreEqual(1, Module1.MIsMenu(H(bare)));
                int count = 0;
                // The call returns 1 for the right-to-left menu and writes its item count, 2; the
                // shown form has no menu and gives 0.
                Assert.AreEqual(1, Module1.isMenuRightToLeft(H(bare), &count));
                Assert.AreEqual(2, count);
                Assert.AreEqual(0, Module1.isMenuRightToLeft(H(form), &count));
            }
        }

        [Test]
        public void StatusBarPanelAlignment() {
            StatusBar statusBar = new StatusBar();
            statusBar.ShowPanels = true;
            foreach (HorizontalAlignment alignment in new[] { HorizontalAlignment.Left, HorizontalAlignment.Center, HorizontalAlignment.Right })
                statusBar.Panels.Add(new StatusBarPanel { Alignment = alignment });
            using (Show(statusBar)) {
                // The panels were added Left, Center, Right, whose HorizontalAlignment values are
                // 0, 2, 1, yet the answers are 0, 1, 2: the callback maps Center to 1 and Right to
                // 2 instead of passing the enum through.
                Assert.AreEqual(0u, Module1.MGetStatusBarItemAlignment(H(statusBar), 0));
                Assert.AreEqual(1u, Module1.MGetStatusBarItemAlignment(H(statusBar), 1));
                Assert.AreEqual(2u, Module1.MGetStatusBarItemAlignment(H(statusBar), 2));
                // With ShowPanels off, the Right panel at index 2 is answered as 0.
                statusBar.ShowPanels = false;
                Assert.AreEqual(0u, Module1.MGetStatusBarItemAlignment(H(statusBar), 2));
            }
        }

        [Test]
        public void CheckedListBoxItemState() {
            CheckedListBox list = new CheckedListBox();
            list.Items.AddRange(new object[] { "a", "b", "c" });
            using (Show(list)) {
                // The states are set after Show, on the live control, and are read back as
                // Unchecked 0, Checked 1 and Indeterminate 2.
                list.SetItemCheckState(1, CheckState.Checked);
                list.SetItemCheckState(2, CheckState.Indeterminate);
                Assert.AreEqual(0, Module1.MGetCLBItemCheckState(H(list), 0));
                Assert.AreEqual(1, Module1.MGetCLBItemCheckState(H(list), 1));
                Assert.AreEqual(2, Module1.MGetCLBItemCheckState(H(list), 2));
            }
        }

        [Test]
        public void MonthCalendarBoldedDates() {
            MonthCalendar calendar = new MonthCalendar();
            calendar.AnnuallyBoldedDates = new[] { new DateTime(2026, 12, 25) };
            calendar.BoldedDates = new[] { new DateTime(2026, 3, 4), new DateTime(2026, 5, 6) };
            calendar.MonthlyBoldedDates = new[] { new DateTime(2026, 1, 15) };
            using (Show(calendar)) {
                DateTime[][] expected = { calendar.AnnuallyBoldedDates, calendar.BoldedDates, calendar.MonthlyBoldedDates };
                // Types 0, 1 and 2 ask for the annual, the one-off and the monthly bolded dates;
                // count starts at -1 so the test can see that the call writes it.
                for (int type = 0; type < 3; type++) {
                    int count = -1;
                    NativeTypes.COleDateTime* dates = Module1.MGetMCBoldedDates(H(calendar), type, &count);
                    Assert.AreEqual(expected[type].Length, count);
                    for (int i = 0; i < count; i++) {
                        // Entries are 12 bytes apart: an OLE Automation date as a double at offset
                        // 0, matching the date part of each bolded date, and then a 4-byte int at
                        // offset 8 that must be 0.
                        byte* date = (byte*)dates + 12 * i;
                        Assert.AreEqual(expected[type][i].Date.ToOADate(), *(double*)date);
                        Assert.AreEqual(0, *(int*)(date + 8));
                    }
                    // Each returned array is unmanaged memory that the caller hands back through
                    // FreeMemoryBlock; type 3 names no list and returns null.
                    Module1.FreeMemoryBlock(dates);
                }
                int none = 0;
                Assert.IsTrue(Module1.MGetMCBoldedDates(H(calendar), 3, &none) == null);
            }
        }

        [Test]
        public void PictureBoxImageDrawnAsSizeModePlacesIt() {
            Bitmap image = new Bitmap(10, 10);
            using (Graphics g = Graphics.FromImage(image))
                g.Clear(Color.Red);
            PictureBox box = new PictureBox();
            box.Size = new Size(40, 30);
            using (Show(box)) {
                Assert.AreEqual(0, Module1.MDrawPictureBoxImage(H(box), null));
                box.Image = image;
                // Whether the corner, the centre and the far corner of the client area are drawn red.
                Point[] points = { new Point(2, 2), new Point(20, 15), new Point(35, 25) };
                // The client area is 40 by 30 and the image 10 by 10. Stretched, the image covers
                // all three points. Centred, it spans (15, 10) to (25, 20) and covers only (20,
                // 15). In Normal mode it sits at (0, 0) to (10, 10) and covers only (2, 2).
                var modes = new[] {
                    (PictureBoxSizeMode.StretchImage, new[] { true, true, true }),
                    (PictureBoxSizeMode.CenterImage, new[] { false, true, false }),
                    (PictureBoxSizeMode.Normal, new[] { true, false, false })
                };
                foreach ((PictureBoxSizeMode mode, bool[] red) in modes) {
                    box.SizeMode = mode;
                    using (Bitmap target = new Bitmap(box.ClientSize.Width, box.ClientSize.Height)) {
                        using (Graphics g = Graphics.FromImage(target)) {
                            // The call draws through the bitmap's HDC. The HDC is released before
                            // the Graphics is disposed and the pixels are read, since GDI+ can't
                            // use a Graphics while its HDC is out.
                            IntPtr hdc = g.GetHdc();
                            Assert.AreEqual(1, Module1.MDrawPictureBoxImage(H(box), (HDC__*)hdc.ToPointer()));
                            g.ReleaseHdc(hdc);
                        }
                        for (int i = 0; i < points.Length; i++)
                            Assert.AreEqual(red[i], target.GetPixel(points[i].X, points[i].Y).ToArgb() == Color.Red.ToArgb(), mode + " at " + points[i]);
                    }
                }
            }
        }

        [Test]
        public void ScrollPosition() {
            VScrollBar vertical = new VScrollBar();
            HScrollBar horizontal = new HScrollBar();
            Panel large = new Panel();
            large.Bounds = new Rectangle(0, 0, 2000, 2000);
            using (Form form = Show(vertical, horizontal, large)) {
                Module1.MSetVScrollBarPos(H(vertical), H(form), 30);
                Module1.MSetHScrollBarPos(H(horizontal), H(form), 40);
                Assert.AreEqual(30, vertical.Value);
                Assert.AreEqual(40, horizontal.Value);

                // AutoScroll and the 2000 by 2000 panel give the form a scroll range once DoEvents
                // lets layout run. With a null bar the calls scroll the form itself, and
                // AutoScrollPosition reports the offsets negated: horizontal 60 as X and vertical
                // 50 as Y.
                form.AutoScroll = true;
                Application.DoEvents();
                Module1.MSetVScrollBarPos(null, H(form), 50);
                Module1.MSetHScrollBarPos(null, H(form), 60);
                Assert.AreEqual(new Point(-60, -50), form.AutoScrollPosition);
            }
        }
    }
}
