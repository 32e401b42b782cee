namespace Syrovio.Phone.Forms
{
    partial class PhoneClassForm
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
            this.components = new System.ComponentModel.Container();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.noneClassTextBox = new System.Windows.Forms.TextBox();
            this.label64 = new System.Windows.Forms.Label();
            this.localClassTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.domesticClassTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.overseasClassTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // noneClassTextBox
            // 
            this.noneClassTextBox.Location = new System.Drawing.Point(178, 32);
            this.noneClassTextBox.Name = "noneClassTextBox";
            this.noneClassTextBox.Size = new System.Drawing.Size(103, 21);
            this.noneClassTextBox.TabIndex = 16;
            this.noneClassTextBox.Text = "0";
            // 
            // label64
            // 
            this.label64.AutoSize = true;
            this.label64.Location = new System.Drawing.Point(120, 35);
            this.label64.Name = "label64";
            this.label64.Size = new System.Drawing.Size(41, 12);
            this.label64.TabIndex = 15;
            this.label64.Text = "不开通";
            // 
            // localClassTextBox
            // 
            this.localClassTextBox.Location = new System.Drawing.Point(178, 67);
            this.localClassTextBox.Name = "localClassTextBox";
            this.localClassTextBox.Size = new System.Drawing.Size(103, 21);
            this.localClassTextBox.TabIndex = 18;
            this.localClassTextBox.Text = "1";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(108, 70);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 17;
            this.label1.Text = "本地市话";
            // 
            // domesticClassTextBox
            // 
            this.domesticClassTextBox.Location = new System.Drawing.Point(178, 101);
            this.domesticClassTextBox.Name = "domesticClassTextBox";
            this.domesticClassTextBox.Size = new System.Drawing.Size(103, 21);
            this.domesticClassTextBox.TabIndex = 20;
            this.domesticClassTextBox.Text = "2";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(108, 104);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 19;
            this.label2.Text = "国内长途";
            // 
            // overseasClassTextBox
            // 
            this.overseasClassTextBox.Location = new System.Drawing.Point(178, 138);
            this.overseasClassTextBox.Name = "overseasClassTextBox";
            this.overseasClassTextBox.Size = new System.Drawing.Size(103, 21);
            this.overseasClassTextBox.TabIndex = 22;
            this.overseasClassTextBox.Text = "3";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(108, 141);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 21;
            this.label3.Text = "国际长途";
            // 
            // PhoneClassForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(404, 205);
            this.Controls.Add(this.overseasClassTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.domesticClassTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.localClassTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.noneClassTextBox);
            this.Controls.Add(this.label64);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PhoneClassForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "分级等级设置";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PhoneClassForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.BindingSource bindingSource;
        private System.Windows.Forms.TextBox noneClassTextBox;
        private System.Windows.Forms.Label label64;
        private System.Windows.Forms.TextBox localClassTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox domesticClassTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox overseasClassTextBox;
        private System.Windows.Forms.Label label3;
    }
}
