namespace KepCurve
{
    partial class skyGroupImage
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
            // skyGroupImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "skyGroupImage";
            this.Size = new System.Drawing.Size(100, 100);
            this.Load += new System.EventHandler(this.skyGroupImage_Load);
            this.ResumeLayout(false);
        }
    }
}
