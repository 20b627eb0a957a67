namespace Welsano.OneMark.WebView
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.wv2 = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.reloadBtn = new System.Windows.Forms.Button();
            this.sourceBox = new System.Windows.Forms.TextBox();
            this.renderBtn = new System.Windows.Forms.Button();
            this.renderType = new System.Windows.Forms.GroupBox();
            this.mermaidBtn = new System.Windows.Forms.RadioButton();
            this.flowBtn = new System.Windows.Forms.RadioButton();
            this.sequenceBtn = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.wv2)).BeginInit();
            this.renderType.SuspendLayout();
            this.SuspendLayout();
            // 
            // wv2
            // 
            this.wv2.AllowExternalDrop = true;
            this.wv2.CreationProperties = null;
            this.wv2.DefaultBackgroundColor = System.Drawing.Color.White;
            this.wv2.Location = new System.Drawing.Point(28, 38);
            this.wv2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.wv2.Name = "wv2";
            this.wv2.Size = new System.Drawing.Size(494, 260);
            this.wv2.Source = new System.Uri("https://www.baidu.com", System.UriKind.Absolute);
            this.wv2.TabIndex = 0;
            this.wv2.ZoomFactor = 1D;
            // 
            // reloadBtn
            // 
            this.reloadBtn.Location = new System.Drawing.Point(28, 319);
            this.reloadBtn.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.reloadBtn.Name = "reloadBtn";
            this.reloadBtn.Size = new System.Drawing.Size(56, 18);
            this.reloadBtn.TabIndex = 1;
            this.reloadBtn.Text = "reload";
            this.reloadBtn.UseVisualStyleBackColor = true;
            this.reloadBtn.Click += new System.EventHandler(this.reloadBtn_Click);
            // 
            // sourceBox
            // 
            this.sourceBox.AcceptsReturn = true;
            this.sourceBox.AcceptsTab = true;
            this.sourceBox.Location = new System.Drawing.Point(566, 38);
            this.sourceBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.sourceBox.Multiline = true;
            this.sourceBox.Name = "sourceBox";
            this.sourceBox.Size = new System.Drawing.Size(199, 224);
            this.sourceBox.TabIndex = 2;
            // 
            // renderBtn
            // 
            this.renderBtn.Location = new System.Drawing.Point(566, 319);
            this.renderBtn.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.renderBtn.Name = "renderBtn";
            this.renderBtn.Size = new System.Drawing.Size(56, 18);
            this.renderBtn.TabIndex = 3;
            this.renderBtn.Text = "render";
            this.renderBtn.UseVisualStyleBackColor = true;
            this.renderBtn.Click += new System.EventHandler(this.renderBtn_Click);
            // 
            // renderType
            // 
            this.renderType.Controls.Add(this.mermaidBtn);
            this.renderType.Controls.Add(this.flowBtn);
            this.renderType.Controls.Add(this.sequenceBtn);
            this.renderType.Location = new System.Drawing.Point(566, 266);
            this.renderType.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.renderType.Name = "renderType";
            this.renderType.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.renderType.Size = new System.Drawing.Size(198, 31);
            this.renderType.TabIndex = 4;
            this.renderType.TabStop = false;
            // 
            // mermaidBtn
            // 
            this.mermaidBtn.AutoSize = true;
            this.mermaidBtn.Location = new System.Drawing.Point(124, 10);
            this.mermaidBtn.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.mermaidBtn.Name = "mermaidBtn";
            this.mermaidBtn.Size = new System.Drawing.Size(65, 16);
            this.mermaidBtn.TabIndex = 2;
            this.mermaidBtn.TabStop = true;
            this.mermaidBtn.Text = "mermaid";
            this.mermaidBtn.UseVisualStyleBackColor = true;
            // 
            // flowBtn
            // 
            this.flowBtn.AutoSize = true;
            this.flowBtn.Location = new System.Drawing.Point(76, 11);
            this.flowBtn.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.flowBtn.Name = "flowBtn";
            this.flowBtn.Size = new System.Drawing.Size(47, 16);
            this.flowBtn.TabIndex = 1;
            this.flowBtn.TabStop = true;
            this.flowBtn.Text = "flow";
            this.flowBtn.UseVisualStyleBackColor = true;
            // 
            // sequenceBtn
            // 
            this.sequenceBtn.AutoSize = true;
            this.sequenceBtn.Checked = true;
            this.sequenceBtn.Location = new System.Drawing.Point(5, 11);
            this.sequenceBtn.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.sequenceBtn.Name = "sequenceBtn";
            this.sequenceBtn.Size = new System.Drawing.Size(71, 16);
            this.sequenceBtn.TabIndex = 0;
            this.sequenceBtn.TabStop = true;
            this.sequenceBtn.Text = "sequence";
            this.sequenceBtn.UseVisualStyleBackColor = true;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(886, 360);
            this.Controls.Add(this.renderType);
            this.Controls.Add(this.renderBtn);
            this.Controls.Add(this.sourceBox);
            this.Controls.Add(this.reloadBtn);
            this.Controls.Add(this.wv2);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "Form1";
            this.Text = "Form1";
            ((System.ComponentModel.ISupportInitialize)(this.wv2)).EndInit();
            this.renderType.ResumeLayout(false);
            this.renderType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Microsoft.Web.WebView2.WinForms.WebView2 wv2;
        private System.Windows.Forms.Button reloadBtn;
        private System.Windows.Forms.TextBox sourceBox;
        private System.Windows.Forms.Button renderBtn;
        private System.Windows.Forms.GroupBox renderType;
        private System.Windows.Forms.RadioButton mermaidBtn;
        private System.Windows.Forms.RadioButton flowBtn;
        private System.Windows.Forms.RadioButton sequenceBtn;
    }
}
