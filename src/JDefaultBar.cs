/*
 * A borderless strip window that shows a message, a percentage and a progress bar on a thread of
 * its own, so a busy caller can still update it. FStart wires three private events to handlers and
 * starts a worker thread that raises the open event, and that handler shows the form modally on
 * that thread. FUpdateVal and FClose raise their events on the caller's thread, and their handlers
 * re-raise themselves through Invoke onto the window thread. Until FStart runs, the events are
 * empty and the other two calls do nothing.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Timers;
namespace JProgressBar
{
    public class JDefaultBar : System.Windows.Forms.Form
    {
        /// <summary>
        /// This field is static, so all instances share it, and each FStart overwrites it with its
        /// new thread.
        /// </summary>
        static Thread _thr;

        private delegate void UpDateValueHandler(long _total, long _current, string _str);

        private event UpDateValueHandler onUpdateValue;

        private delegate void OpenFormHandler();

        private event OpenFormHandler onOpenForm;

        private delegate void CloseFormHandler();

        private event CloseFormHandler onCloseForm;

        private System.Windows.Forms.ProgressBar _Ctrl_pBar;
        private System.Windows.Forms.Label _Ctrl_lbStr;
        private System.Windows.Forms.Label _Ctrl_lbPer;

        #region 构造方法
        /// <summary>    
        /// 构造方法    
        /// </summary>    
        public JDefaultBar()
        {
            InitializeComponent();
        }
        #endregion
        #region 功能函数
        /// <summary>    
        /// 启动线程进行更行    
        /// </summary>    
        public void FStart()
        {
            _thr = new Thread(FThread);
            onOpenForm += JDefaultBar_onOpenForm;
            onUpdateValue += JDefaultBar_onUpdateValue;
            onCloseForm += JDefaultBar_onClose;
            // Returns once the window is visible, so updates and FClose go through Invoke.
            ManualResetEventSlim visible = new ManualResetEventSlim();
            VisibleChanged += delegate { visible.Set(); };
            _thr.Start();
            visible.Wait();
        }
        /// <summary>    
        /// 启动线程    
        /// </summary>    
        public void FThread()
        {
            if (onOpenForm != null)
            {
                onOpenForm();
            }
        }

        /// <summary>    
        /// 进行线程，更新UI    
        /// </summary>    
        /// <param name="_total"></param>    
        /// <param name="_current"></param>    
        /// <param name="_str"></param>    
        public void FUpdateVal(long _total, long _current, string _str, int _sleepmilliseconds)
        {
            // The handler runs synchronously. Off the window thread, its Invoke blocks until the
            // window has applied the values, and only then does the sleep add its delay.
            if (onUpdateValue != null)
            {
                onUpdateValue(_total, _current, _str);
                Thread.Sleep(_sleepmilliseconds);
            }
        }
        /// <summary>    
        /// 关闭方法    
        /// </summary>    
        public void FClose()
        {
            if (onCloseForm != null)
            {
                onCloseForm();
            }
        }

        #endregion

        #region  事件

        private void JDefaultBar_onOpenForm()
        {
            if (this.InvokeRequired)
            {
                OpenFormHandler d = new OpenFormHandler(onOpenForm);
                this.Invoke(d);
            }
            else
            {
                // This is reached from the worker thread before the handle exists, so that thread
                // owns the window and its modal loop, and it stays inside this call until the
                // dialog closes.
                this.ShowDialog();
            }
        }

        private void JDefaultBar_onClose()
        {
            // The label lives on the form's window thread, so its thread check answers for the
            // whole form.
            if (this._Ctrl_lbStr.InvokeRequired)
            {
                CloseFormHandler d = new CloseFormHandler(onCloseForm);
                this._Ctrl_lbStr.Invoke(d);
            }
            else
            {
                Close();
            }
        }

        private void JDefaultBar_onUpdateValue(long _total, long _current, string _str)
        {
            try
            {
                if (this._Ctrl_lbStr.InvokeRequired)
                {
                    // Re-raising the event on the window thread brings the call back here with
                    // InvokeRequired false.
                    UpDateValueHandler d = new UpDateValueHandler(onUpdateValue);
                    this._Ctrl_lbStr.Invoke(d, new object[] { _total, _current, _str });
                }
                else
                {
                    this._Ctrl_lbStr.Text = _str;

                    // For example, current 250 of total 1000 rounds to 0.250 and shows 25%. A
                    // total of 0 makes the decimal division throw, and the empty catch drops the
                    // whole update.
                    this._Ctrl_lbPer.Text = (Math.Round((decimal)_current / (decimal)_total, 3)).ToString("##%");

                    // Maximum is set before Value so that a current above the previous maximum is
                    // already in range when assigned. If current exceeds total, setting Value
                    // throws into the empty catch after both labels have changed.
                    this._Ctrl_pBar.Maximum = (int)_total;

                    this._Ctrl_pBar.Value = (int)_current;


                }
            }
            catch (Exception ex)
            { }
            finally
            {
            }
        }

        #endregion

        #region 组件生成的代码

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this._Ctrl_pBar = new System.Windows.Forms.ProgressBar();
            this._Ctrl_lbStr = new System.Windows.Forms.Label();
            this._Ctrl_lbPer = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _Ctrl_pBar
            // 
            this._Ctrl_pBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._Ctrl_pBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(108)))), ((int)(((byte)(156)))), ((int)(((byte)(211)))));
            this._Ctrl_pBar.Location = new System.Drawing.Point(13, 14);
            this._Ctrl_pBar.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._Ctrl_pBar.Name = "_Ctrl_pBar";
            this._Ctrl_pBar.Size = new System.Drawing.Size(416, 36);
            this._Ctrl_pBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this._Ctrl_pBar.TabIndex = 0;
            // 
            // _Ctrl_lbStr
            // 
            this._Ctrl_lbStr.AutoSize = true;
            this._Ctrl_lbStr.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(108)))), ((int)(((byte)(156)))), ((int)(((byte)(211)))));
            this._Ctrl_lbStr.Location = new System.Drawing.Point(13, 55);
            this._Ctrl_lbStr.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._Ctrl_lbStr.Name = "_Ctrl_lbStr";
            this._Ctrl_lbStr.Size = new System.Drawing.Size(37, 19);
            this._Ctrl_lbStr.TabIndex = 1;
            this._Ctrl_lbStr.Text = "更新";
            // 
            // _Ctrl_lbPer
            // 
            this._Ctrl_lbPer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._Ctrl_lbPer.AutoSize = true;
            this._Ctrl_lbPer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(108)))), ((int)(((byte)(156)))), ((int)(((byte)(211)))));
            this._Ctrl_lbPer.Location = new System.Drawing.Point(391, 55);
            this._Ctrl_lbPer.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._Ctrl_lbPer.Name = "_Ctrl_lbPer";
            this._Ctrl_lbPer.Size = new System.Drawing.Size(40, 19);
            this._Ctrl_lbPer.TabIndex = 1;
            this._Ctrl_lbPer.Text = "00%";
            this._Ctrl_lbPer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // JDefaultBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 19F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(212)))), ((int)(((byte)(219)))));
            this.ClientSize = new System.Drawing.Size(442, 81);
            this.ControlBox = false;
            this.Controls.Add(this._Ctrl_lbPer);
            this.Controls.Add(this._Ctrl_lbStr);
            this.Controls.Add(this._Ctrl_pBar);
            this.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "JDefaultBar";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JDefaultBar";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion
    }
}
