/*
 * A borderless square window that draws progress as a ring swept clockwise from the top, with a
 * centred percentage label. FStart hooks three private events and starts a thread whose open
 * handler shows the form with ShowDialog, so the window and its message loop belong to that
 * thread. FUpdateVal and FClose are raised on the caller's thread, and their handlers marshal
 * themselves back with Invoke. The update handler stores a fraction that OnPaint turns into the
 * sweep angle.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;
//----------------------------------------------------进度饼


namespace JProgressBar
{
    public class JProgressPie : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared by all instances; each FStart replaces it.
        /// </summary>
        static System.Threading.Thread _thr;

        private delegate void UpDateValueHandler(long _total, long _current, string _str);

        private event UpDateValueHandler onUpdateValue;

        private delegate void OpenFormHandler();

        private event OpenFormHandler onOpenForm;

        private delegate void CloseFormHandler();

        private event CloseFormHandler onCloseForm;

        /// <summary>
        /// Fraction done, from 0 to 1 while current stays within total. It is written on the window
        /// thread and read by OnPaint.
        /// </summary>
        double _AglPer = 0;
        int _XCentre;
        int _YCentre;

        private System.Windows.Forms.Label _Ctrl_label;

        #region 构造方法
        /// <summary>    
        /// 构造方法    
        /// </summary>    
        public JProgressPie()
        {
            InitializeComponent();
            // With double buffering, each repaint after Invalidate is drawn off-screen first, so
            // the redrawn ring does not flicker.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }
        #endregion
        #region 功能方法

        public void FStart()
        {
            _thr = new Thread(FThread);
            onOpenForm += JProgressPie_onOpenForm;
            onUpdateValue += JProgressPie_onUpdateValue;
            onCloseForm += JProgressPie_onCloseForm;
            // Returns once the window thread has made the window visible, so that updates and
            // FClose reach it through Invoke and never touch it while its handles are made.
            ManualResetEventSlim visible = new ManualResetEventSlim();
            VisibleChanged += delegate { visible.Set(); };
            _thr.Start();
            visible.Wait();
        }

        public void FUpdateVal(long _total, long _current, string _str, int _sleepmilliseconds)
        {
            // Before FStart the event is empty, so no update happens and there is no sleep either.
            if (onUpdateValue != null)
            {
                onUpdateValue(_total, _current, _str);
                Thread.Sleep(_sleepmilliseconds);
            }
        }
        public void FClose()
        {
            if (onCloseForm != null)
            {
                onCloseForm();
            }
        }
        #endregion

        #region 事件处理

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            _XCentre = (int)g.VisibleClipBounds.Width / 2;
            _YCentre = (int)g.VisibleClipBounds.Height / 2;
            // Angles run clockwise from the x axis, so 270 starts at twelve o'clock. With _AglPer
            // at 0.25, the wedge sweeps 90 degrees and fills the top-right quarter.
            using (SolidBrush ringBrush = new SolidBrush(Color.FromArgb(255, 229, 169, 107)))
            g.FillPie(ringBrush,
new Rectangle(0, 0, ((int)g.VisibleClipBounds.Width), (int)g.VisibleClipBounds.Height)
, 270, (float)_AglPer * 360);

            // The same wedge over the middle third, painted in the back colour, hollows out the
            // centre. On the 300 by 300 client it spans 100 to 200 on both axes, which leaves a
            // 100-pixel band.
            using (SolidBrush backBrush = new SolidBrush(this.BackColor))
            g.FillPie(backBrush,
new Rectangle(((int)g.VisibleClipBounds.Width) / 3, (int)g.VisibleClipBounds.Height / 3, ((int)g.VisibleClipBounds.Width) / 3, (int)g.VisibleClipBounds.Height / 3)
, 270, (float)_AglPer * 360);
        }
        #endregion
        private void JProgressPie_onUpdateValue(long _total, long _current, string _str)
        {
            try
            {
                if (this._Ctrl_label.InvokeRequired)
                {
                    UpDateValueHandler d = new UpDateValueHandler(onUpdateValue);
                    this._Ctrl_label.Invoke(d, new object[] { _total, _current, _str });
                }
                else
                {
                    _Ctrl_label.Text = (Math.Round((decimal)_current / (decimal)_total, 3)).ToString("##%");
                    // This is rounded to two places, so the ring moves in 1% steps (3/10000 stays
                    // 0) while the label keeps three places. A total of 0 throws in the division,
                    // and the empty catch drops the update.
                    _AglPer = (double)Math.Round((decimal)_current / (decimal)_total, 2);
                    this.Invalidate();
                }
            }
            catch (Exception ex)
            { }
            finally
            {
            }
        }

        private void JProgressPie_onCloseForm()
        {
            // The label shares the form's thread, so its check decides whether to Invoke. On the
            // window thread, Close ends the modal loop, onOpenForm returns and the worker thread
            // runs out.
            if (_Ctrl_label.InvokeRequired)
            {
                CloseFormHandler d = new CloseFormHandler(onCloseForm);
                _Ctrl_label.Invoke(d);
            }
            else
            {
                Close();
            }
        }
        private void JProgressPie_onOpenForm()
        {
            if (this.InvokeRequired)
            {
                OpenFormHandler d = new OpenFormHandler(onOpenForm);
                this.Invoke(d);
            }
            else
            {
                // This runs on the fresh worker thread before any handle exists, so InvokeRequired
                // was false and this thread owns the window until the dialog closes.
                ShowDialog();
            }
        }
        public void FThread()
        {
            if (onOpenForm != null)
            {
                onOpenForm();
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._Ctrl_label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _Ctrl_label
            // 
            this._Ctrl_label.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._Ctrl_label.AutoSize = true;
            this._Ctrl_label.Font = new System.Drawing.Font("微软雅黑", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this._Ctrl_label.Location = new System.Drawing.Point(130, 139);
            this._Ctrl_label.Name = "_Ctrl_label";
            this._Ctrl_label.Size = new System.Drawing.Size(54, 19);
            this._Ctrl_label.TabIndex = 0;
            this._Ctrl_label.Text = "label1";
            this._Ctrl_label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // JProgressPie
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Silver;
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.Controls.Add(this._Ctrl_label);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "JProgressPie";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "JProgressPie";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
