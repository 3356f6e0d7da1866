/*
 * Starts a Windows Forms application whose only window is MainForm.
 */
using System;
using System.Windows.Forms;

namespace SkinnedForm {
    public partial class MainForm : Form {
        public MainForm() {
            InitializeComponent();
        }

        [STAThread]
        private static void Main() {
            // Called before any control is created, so visual styles apply to the first form.
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
