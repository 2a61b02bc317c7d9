namespace KepCurve
{
    partial class apertureImage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // apertureImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "apertureImage";
            this.Size = new System.Drawing.Size(175, 125);
            this.Load += new System.EventHandler(this.apertureImage_Load);
            this.Click += new System.EventHandler(this.apertureImage_Click);
            this.ResumeLayout(false);
        }
    }
}
