namespace SkinnedForm {
    partial class MainForm {
        private System.ComponentModel.IContainer components = null;
        private NorbeRel.SyraViaLight syraViaLight1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button1;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.syraViaLight1 = new NorbeRel.SyraViaLight(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // syraViaLight1
            //
            this.syraViaLight1.Skin = NorbeRel.Skinset.Elegant;
            //
            // label1
            //
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Size = new System.Drawing.Size(60, 20);
            this.label1.Text = "Name:";
            //
            // textBox1
            //
            this.textBox1.Location = new System.Drawing.Point(78, 12);
            this.textBox1.Size = new System.Drawing.Size(180, 20);
            //
            // button1
            //
            this.button1.Location = new System.Drawing.Point(183, 45);
            this.button1.Size = new System.Drawing.Size(75, 25);
            this.button1.Text = "OK";
            //
            // MainForm
            //
            this.ClientSize = new System.Drawing.Size(270, 82);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.Text = "SyraVia Light";
            this.ResumeLayout(false);
        }
    }
}
