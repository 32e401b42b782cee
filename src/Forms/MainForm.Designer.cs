namespace Syrovio.Phone.Forms
{
    partial class MainForm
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
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.softwareMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.phoneClassMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.receiverLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.senderLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.usernameLabel = new System.Windows.Forms.Label();
            this.phoneBillGridView = new System.Windows.Forms.DataGridView();
            this.callNumberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.calledNumberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.calledAreaColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.callStartTimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.callTimeSpanColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.moneyColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.menuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.phoneBillGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.softwareMenuItem,
            this.phoneClassMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(760, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // softwareMenuItem
            // 
            this.softwareMenuItem.Name = "softwareMenuItem";
            this.softwareMenuItem.Text = "计费软件定义";
            this.softwareMenuItem.Click += new System.EventHandler(this.softwareMenuItem_Click);
            // 
            // phoneClassMenuItem
            // 
            this.phoneClassMenuItem.Name = "phoneClassMenuItem";
            this.phoneClassMenuItem.Text = "分级等级设置";
            this.phoneClassMenuItem.Click += new System.EventHandler(this.phoneClassMenuItem_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "话单接收：";
            // 
            // receiverLabel
            // 
            this.receiverLabel.AutoSize = true;
            this.receiverLabel.Location = new System.Drawing.Point(83, 36);
            this.receiverLabel.Name = "receiverLabel";
            this.receiverLabel.Size = new System.Drawing.Size(0, 12);
            this.receiverLabel.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "话单发送：";
            // 
            // senderLabel
            // 
            this.senderLabel.AutoSize = true;
            this.senderLabel.Location = new System.Drawing.Point(83, 60);
            this.senderLabel.Name = "senderLabel";
            this.senderLabel.Size = new System.Drawing.Size(0, 12);
            this.senderLabel.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(540, 36);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "当前用户：";
            // 
            // usernameLabel
            // 
            this.usernameLabel.AutoSize = true;
            this.usernameLabel.Location = new System.Drawing.Point(611, 36);
            this.usernameLabel.Name = "usernameLabel";
            this.usernameLabel.Size = new System.Drawing.Size(0, 12);
            this.usernameLabel.TabIndex = 6;
            // 
            // phoneBillGridView
            // 
            this.phoneBillGridView.AllowUserToAddRows = false;
            this.phoneBillGridView.AllowUserToDeleteRows = false;
            this.phoneBillGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.phoneBillGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.callNumberColumn,
            this.calledNumberColumn,
            this.calledAreaColumn,
            this.callStartTimeColumn,
            this.callTimeSpanColumn,
            this.moneyColumn});
            this.phoneBillGridView.Location = new System.Drawing.Point(12, 84);
            this.phoneBillGridView.Name = "phoneBillGridView";
            this.phoneBillGridView.ReadOnly = true;
            this.phoneBillGridView.RowHeadersVisible = false;
            this.phoneBillGridView.Size = new System.Drawing.Size(736, 380);
            this.phoneBillGridView.TabIndex = 7;
            // 
            // callNumberColumn
            // 
            this.callNumberColumn.HeaderText = "主叫";
            this.callNumberColumn.Name = "callNumberColumn";
            // 
            // calledNumberColumn
            // 
            this.calledNumberColumn.HeaderText = "被叫";
            this.calledNumberColumn.Name = "calledNumberColumn";
            this.calledNumberColumn.Width = 140;
            // 
            // calledAreaColumn
            // 
            this.calledAreaColumn.HeaderText = "被叫区域";
            this.calledAreaColumn.Name = "calledAreaColumn";
            // 
            // callStartTimeColumn
            // 
            this.callStartTimeColumn.HeaderText = "开始时间";
            this.callStartTimeColumn.Name = "callStartTimeColumn";
            this.callStartTimeColumn.Width = 150;
            // 
            // callTimeSpanColumn
            // 
            this.callTimeSpanColumn.HeaderText = "通话时长";
            this.callTimeSpanColumn.Name = "callTimeSpanColumn";
            // 
            // moneyColumn
            // 
            this.moneyColumn.HeaderText = "话费";
            this.moneyColumn.Name = "moneyColumn";
            // 
            // timer
            // 
            this.timer.Interval = 10000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 476);
            this.Controls.Add(this.phoneBillGridView);
            this.Controls.Add(this.usernameLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.senderLabel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.receiverLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "酒店电话计费";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.phoneBillGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem softwareMenuItem;
        private System.Windows.Forms.ToolStripMenuItem phoneClassMenuItem;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label receiverLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label senderLabel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label usernameLabel;
        private System.Windows.Forms.DataGridView phoneBillGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn callNumberColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn calledNumberColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn calledAreaColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn callStartTimeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn callTimeSpanColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn moneyColumn;
        private System.Windows.Forms.Timer timer;
    }
}
