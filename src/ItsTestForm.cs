/*
 * A test window that runs one JProgressPie cycle on each mouse click: it starts the pie, pushes
 * 10,000 updates through it, then closes and disposes it. The click handler holds this thread
 * until the loop ends, while the pie repaints on its own thread.
 */
using System.Windows.Forms;

namespace JProgressBar
{
    public class ItsTestForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// 测试窗体
        /// </summary>

        private System.ComponentModel.IContainer components = null;


        public ItsTestForm()
        {
            InitializeComponent();
        }

        private void ItsTestForm_MouseClick(object sender, MouseEventArgs e)
        {
            JProgressPie _pie = new JProgressPie();
            _pie.FStart();
            for (int i = 0; i < 10000; i++)
            {
                // With total 10000, the last pass (i = 9999) rounds to 1.000 and the label shows
                // 100%. A zero sleep leaves each blocking Invoke as the only pacing.
                _pie.FUpdateVal(10000, i, "正在更新" + i.ToString(),0);
            }
            // Closing ends ShowDialog on the window thread; a closed modal form is not disposed
            // by Close, so it is disposed here.
            _pie.FClose();
            _pie.Dispose();
        }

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
            // ItsTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "ItsTestForm";
            this.Text = "测试页面";
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ItsTestForm_MouseClick);
            this.ResumeLayout(false);

        }
    }
}
