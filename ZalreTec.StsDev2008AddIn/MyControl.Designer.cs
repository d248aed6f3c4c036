namespace ZalreTec.StsDev2008AddIn
{
    public partial class MyControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView m_dataGridView;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem solutionToolStripMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn SolutionName;
        private System.Windows.Forms.DataGridViewTextBoxColumn DeploymentState;
        private System.Windows.Forms.DataGridViewTextBoxColumn DeployedTo;
        private System.Windows.Forms.DataGridViewTextBoxColumn SolutionId;
        private System.Windows.Forms.OpenFileDialog openFileDialog;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.SolutionName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeploymentState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeployedTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SolutionId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.solutionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AllowUserToAddRows = false;
            this.m_dataGridView.AllowUserToDeleteRows = false;
            this.m_dataGridView.AllowUserToOrderColumns = true;
            this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SolutionName,
            this.DeploymentState,
            this.DeployedTo,
            this.SolutionId});
            this.m_dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_dataGridView.Location = new System.Drawing.Point(0, 24);
            this.m_dataGridView.MultiSelect = false;
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.ReadOnly = true;
            this.m_dataGridView.RowHeadersVisible = false;
            this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dataGridView.Size = new System.Drawing.Size(150, 126);
            this.m_dataGridView.TabIndex = 0;
            // 
            // SolutionName
            // 
            this.SolutionName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SolutionName.HeaderText = "Solution Name";
            this.SolutionName.Name = "SolutionName";
            this.SolutionName.ReadOnly = true;
            // 
            // DeploymentState
            // 
            this.DeploymentState.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.DeploymentState.HeaderText = "Deployment State";
            this.DeploymentState.Name = "DeploymentState";
            this.DeploymentState.ReadOnly = true;
            // 
            // DeployedTo
            // 
            this.DeployedTo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.DeployedTo.HeaderText = "Deployed To";
            this.DeployedTo.Name = "DeployedTo";
            this.DeployedTo.ReadOnly = true;
            // 
            // SolutionId
            // 
            this.SolutionId.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.SolutionId.HeaderText = "Solution ID";
            this.SolutionId.Name = "SolutionId";
            this.SolutionId.ReadOnly = true;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.solutionToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(150, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // solutionToolStripMenuItem
            // 
            this.solutionToolStripMenuItem.Name = "solutionToolStripMenuItem";
            this.solutionToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
            this.solutionToolStripMenuItem.Text = "Solution";
            this.solutionToolStripMenuItem.DropDownOpening += new System.EventHandler(this.AddMenuItems);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            this.openFileDialog.Filter = "Solution Files (*.wsp)|*.wsp|All files|*.*";
            // 
            // MyControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.m_dataGridView);
            this.Controls.Add(this.menuStrip1);
            this.Name = "MyControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
