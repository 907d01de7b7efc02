namespace Welretix.UI
{
    partial class ucDimensionSummaryView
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.advTree1 = new DevComponents.AdvTree.AdvTree();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.columnHeaderItem = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderLength = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderArea = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeaderVolume = new DevComponents.AdvTree.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).BeginInit();
            this.SuspendLayout();
            // 
            // advTree1
            // 
            this.advTree1.AllowDrop = true;
            this.advTree1.BackColor = System.Drawing.SystemColors.Window;
            this.advTree1.BackgroundStyle.Class = "TreeBorderKey";
            this.advTree1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.advTree1.Columns.Add(this.columnHeaderItem);
            this.advTree1.Columns.Add(this.columnHeaderLength);
            this.advTree1.Columns.Add(this.columnHeaderArea);
            this.advTree1.Columns.Add(this.columnHeaderVolume);
            this.advTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advTree1.GridRowLines = true;
            this.advTree1.HotTracking = true;
            this.advTree1.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.advTree1.Location = new System.Drawing.Point(0, 0);
            this.advTree1.Margin = new System.Windows.Forms.Padding(4);
            this.advTree1.MultiNodeDragDropAllowed = false;
            this.advTree1.MultiSelect = true;
            this.advTree1.Name = "advTree1";
            this.advTree1.NodesConnector = this.nodeConnector1;
            this.advTree1.NodeStyle = this.elementStyle1;
            this.advTree1.PathSeparator = ";";
            this.advTree1.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.FullRowSelect;
            this.advTree1.Size = new System.Drawing.Size(200, 185);
            this.advTree1.Styles.Add(this.elementStyle1);
            this.advTree1.TabIndex = 0;
            this.advTree1.Text = "advTree1";
            this.advTree1.NodeClick += new DevComponents.AdvTree.TreeNodeMouseEventHandler(this.advTree1_NodeClick);
            this.advTree1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.advTree1_MouseClick);
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // columnHeaderItem
            // 
            this.columnHeaderItem.ColumnName = "Item";
            this.columnHeaderItem.Name = "columnHeaderItem";
            this.columnHeaderItem.Text = "Item";
            this.columnHeaderItem.Width.Absolute = 90;
            // 
            // columnHeaderLength
            // 
            this.columnHeaderLength.ColumnName = "Length";
            this.columnHeaderLength.Name = "columnHeaderLength";
            this.columnHeaderLength.Text = "Length";
            this.columnHeaderLength.Width.Absolute = 60;
            // 
            // columnHeaderArea
            // 
            this.columnHeaderArea.ColumnName = "Area";
            this.columnHeaderArea.Name = "columnHeaderArea";
            this.columnHeaderArea.Text = "Area";
            this.columnHeaderArea.Width.Absolute = 60;
            // 
            // columnHeaderVolume
            // 
            this.columnHeaderVolume.ColumnName = "Volume";
            this.columnHeaderVolume.Name = "columnHeaderVolume";
            this.columnHeaderVolume.Text = "Volume";
            this.columnHeaderVolume.Width.Absolute = 60;
            // 
            // ucDimensionSummaryView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.advTree1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ucDimensionSummaryView";
            this.Size = new System.Drawing.Size(200, 185);
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).EndInit();
            this.ResumeLayout(false);

        }
        
        #endregion

        private DevComponents.AdvTree.AdvTree advTree1;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.AdvTree.ColumnHeader columnHeaderItem;
        private DevComponents.AdvTree.ColumnHeader columnHeaderLength;
        private DevComponents.AdvTree.ColumnHeader columnHeaderArea;
        private DevComponents.AdvTree.ColumnHeader columnHeaderVolume;
    }
}
