/*
 * Lets the user pick a horizontal and a vertical logo placement, each coded 0, 1 or 2, and keeps
 * the choice in the static cLogoData. The constructor stores the caller's data and activates a
 * visual-styles activation context. Load checks the radio buttons that match the stored codes,
 * each radio click overwrites one code, and Cancel sets both codes to -1. The caller reads the
 * result back through GetLogoPosition, and the Closed handler deactivates the context with the
 * cookie saved at construction.
 */
namespace WSWord
{ 
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Data.SqlClient;
	using System.Resources;
	
	using SytaNex;

	using Microsoft.Office.Interop.Word;
	using Microsoft.Office.Core;
	using word=Microsoft.Office.Interop.Word;
	using office=Microsoft.Office.Core;

	public class FormLogoPosition : System.Windows.Forms.Form
	{
		#region <-- Private Declarations -->
		/// <summary>
		/// Cookie filled by the activation in the constructor; the Closed handler passes it back to
		/// deactivate the same context. Static, so it is shared by every instance of the form.
		/// </summary>
		private static int XPVisualThemesCookie = 0;
		private static int XPVisualThemesContext = -1;

		public static int nVerticalPos = 0;
		public static int nHorizontalPos = 0;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbHLeft;
		private System.Windows.Forms.RadioButton rbHCenter;
		private System.Windows.Forms.RadioButton rbHRight;
		private System.Windows.Forms.Button pbOK;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton rbVTop;
		private System.Windows.Forms.RadioButton rbVCenter;
		private System.Windows.Forms.RadioButton rbVBottom;
		private System.Windows.Forms.Button pbCancel;

		public static WSWord.LOGOWIZDATA cLogoData;		
		#endregion

		#region Methods

		/// <summary>
		/// Builds the controls before activating the context, then keeps the caller's data in the
		/// static field that Load reads and the radio handlers write.
		/// </summary>
		public FormLogoPosition(ref WSWord.LOGOWIZDATA pLogoData)
		{
				InitializeComponent();
				SytaNex.WSProcWrapper.InitActivationContexts(ref XPVisualThemesContext);
				SytaNex.WSProcWrapper.WSActivateActCtx(XPVisualThemesContext, ref XPVisualThemesCookie);
				cLogoData = pLogoData;
		}
		private System.ComponentModel.Container components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormLogoPosition));
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbHLeft = new System.Windows.Forms.RadioButton();
			this.rbHCenter = new System.Windows.Forms.RadioButton();
			this.rbHRight = new System.Windows.Forms.RadioButton();
			this.pbOK = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rbVBottom = new System.Windows.Forms.RadioButton();
			this.rbVCenter = new System.Windows.Forms.RadioButton();
			this.rbVTop = new System.Windows.Forms.RadioButton();
			this.pbCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(256, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "How Do You Want The Logo Positioned?";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rbHLeft);
			this.groupBox1.Controls.Add(this.rbHCenter);
			this.groupBox1.Controls.Add(this.rbHRight);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Location = new System.Drawing.Point(16, 32);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(128, 88);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Tag = "";
			this.groupBox1.Text = "Horizontal";
			// 
			// rbHLeft
			// 
			this.rbHLeft.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbHLeft.Location = new System.Drawing.Point(16, 16);
			this.rbHLeft.Name = "rbHLeft";
			this.rbHLeft.Size = new System.Drawing.Size(80, 16);
			this.rbHLeft.TabIndex = 2;
			this.rbHLeft.Text = "&Left";
			this.rbHLeft.Click += new System.EventHandler(this.rbHLeft_CheckedChanged);
			// 
			// rbHCenter
			// 
			this.rbHCenter.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbHCenter.Location = new System.Drawing.Point(16, 40);
			this.rbHCenter.Name = "rbHCenter";
			this.rbHCenter.Size = new System.Drawing.Size(88, 16);
			this.rbHCenter.TabIndex = 2;
			this.rbHCenter.Text = "&Centered";
			this.rbHCenter.Click += new System.EventHandler(this.rbHCenter_CheckedChanged);
			// 
			// rbHRight
			// 
			this.rbHRight.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbHRight.Location = new System.Drawing.Point(16, 64);
			this.rbHRight.Name = "rbHRight";
			this.rbHRight.Size = new System.Drawing.Size(104, 16);
			this.rbHRight.TabIndex = 2;
			this.rbHRight.Text = "&Right";
			this.rbHRight.Click += new System.EventHandler(this.rbHRight_CheckedChanged);
			// 
			// pbOK
			// 
			this.pbOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.pbOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.pbOK.Location = new System.Drawing.Point(48, 128);
			this.pbOK.Name = "pbOK";
			this.pbOK.TabIndex = 2;
			this.pbOK.Text = "&OK";
			this.pbOK.Click += new System.EventHandler(this.pbOK_Clicked);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.rbVBottom);
			this.groupBox2.Controls.Add(this.rbVCenter);
			this.groupBox2.Controls.Add(this.rbVTop);
			this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox2.Location = new System.Drawing.Point(152, 32);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(120, 88);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Vertical";
			// 
			// rbVBottom
			// 
			this.rbVBottom.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbVBottom.Location = new System.Drawing.Point(16, 64);
			this.rbVBottom.Name = "rbVBottom";
			this.rbVBottom.Size = new System.Drawing.Size(80, 16);
			this.rbVBottom.TabIndex = 2;
			this.rbVBottom.Text = "&Bottom";
			this.rbVBottom.Click += new System.EventHandler(this.rbVBottom_CheckedChanged);
			// 
			// rbVCenter
			// 
			this.rbVCenter.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbVCenter.Location = new System.Drawing.Point(16, 40);
			this.rbVCenter.Name = "rbVCenter";
			this.rbVCenter.Size = new System.Drawing.Size(88, 16);
			this.rbVCenter.TabIndex = 1;
			this.rbVCenter.Text = "C&entered";
			this.rbVCenter.Click += new System.EventHandler(this.rbVCenter_CheckedChanged);
			// 
			// rbVTop
			// 
			this.rbVTop.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbVTop.Location = new System.Drawing.Point(16, 16);
			this.rbVTop.Name = "rbVTop";
			this.rbVTop.Size = new System.Drawing.Size(96, 16);
			this.rbVTop.TabIndex = 0;
			this.rbVTop.Text = "&Top";
			this.rbVTop.Click += new System.EventHandler(this.rbVTop_CheckedChanged);
			// 
			// pbCancel
			// 
			this.pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.pbCancel.Location = new System.Drawing.Point(184, 128);
			this.pbCancel.Name = "pbCancel";
			this.pbCancel.TabIndex = 4;
			this.pbCancel.Text = "C&ancel";
			this.pbCancel.Click += new System.EventHandler(this.pbCancel_Clicked);
			// 
			// FormLogoPosition
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.pbCancel;
			this.ClientSize = new System.Drawing.Size(292, 166);
			this.Controls.Add(this.pbCancel);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.pbOK);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormLogoPosition";
			this.Text = "Logo Position";
			this.Load += new System.EventHandler(this.FormLogoPosition_Load);
			this.Closed += new System.EventHandler(this.FormLogoPosition_Closed);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void FormLogoPosition_Load(object sender, System.EventArgs e)
		{
			try
			{
				this.CenterToParent();
				// Codes 0, 1 and 2 map to Left, Centered and Right. Any other value, such as the
				// -1 left by Cancel, leaves every button unchecked.
				if (cLogoData.nLocX == 0)
					rbHLeft.Checked = true;
				else if (cLogoData.nLocX == 1)
					rbHCenter.Checked = true;
				else if (cLogoData.nLocX == 2)
					rbHRight.Checked = true;

				if (cLogoData.nLocY == 0)
					rbVTop.Checked = true;
				else if (cLogoData.nLocY == 1)
					rbVCenter.Checked = true;
				else if (cLogoData.nLocY == 2)
					rbVBottom.Checked = true;
			}
			catch (Exception ex)
			{
				SytaNex.WSErrLog.ExceptionHandler(ex);
			}
		}

		private void FormLogoPosition_Closed(object sender, System.EventArgs e)
		{
			try
			{
				SytaNex.WSProcWrapper.WSDeactivateActCtx(XPVisualThemesContext, XPVisualThemesCookie);
			}
			catch (Exception ex)
			{
				SytaNex.WSErrLog.ExceptionHandler(ex);
			}
		}
		//==================
		// BUTTON ACTIONS
		//=================
		public void rbHLeft_CheckedChanged(object sender, System.EventArgs e)
		{
			// These handlers are wired to Click, not CheckedChanged, so setting Checked in Load
			// does not rewrite the codes; only a user click does.
			cLogoData.nLocX = 0;
		}

		public void rbHCenter_CheckedChanged(object sender, System.EventArgs e)
		{
			cLogoData.nLocX = 1;
		}

		public void rbHRight_CheckedChanged(object sender, System.EventArgs e)
		{
			cLogoData.nLocX = 2;
		}

		public void rbVTop_CheckedChanged(object sender, System.EventArgs e)
		{
			cLogoData.nLocY = 0;
		}

		public void rbVCenter_CheckedChanged(object sender, System.EventArgs e)
		{
			cLogoData.nLocY = 1;
		}

		public void rbVBottom_CheckedChanged(object sender, System.EventArgs e)
		{
			cLogoData.nLocY = 2;
		}

		public void pbOK_Clicked(object sender, System.EventArgs e)
		{
			this.Close();
		}

		public void pbCancel_Clicked(object sender, System.EventArgs e)
		{
			try
			{
				// -1 in both codes marks a cancelled choice for the caller, because valid codes
				// run from 0 to 2.
				cLogoData.nLocX = -1;
				cLogoData.nLocY = -1;
				this.Close();
			}
			catch (Exception ex)
			{
				SytaNex.WSErrLog.ExceptionHandler(ex);
			}
		}

		public void GetLogoPosition(ref WSWord.LOGOWIZDATA pLogoData)
		{
			try
			{
				// Returns the current codes, including -1 after Cancel; call it after the dialog
				// closes to get the final choice.
				pLogoData = cLogoData;
			}
			catch (Exception ex)
			{
				SytaNex.WSErrLog.ExceptionHandler(ex);
			}
		}
		#endregion
	}
}
