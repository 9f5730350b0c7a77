/*
 * Lists the DFLTLOGOS logos the logged-in user may use and returns the one picked. On Load,
 * GetLogosFromDB fills a tree with one top-level node per owner and one child per logo
 * description, then expands the current user's node. Double-clicking a logo, or pressing OK with a
 * logo selected, writes its description and owner into sImageText and closes the form; the caller
 * reads them through GetImageText. The constructor activates a visual-styles activation context,
 * and the Closed handler deactivates it.
 */
namespace WSWord
{ 
	using System;
	using System.Text;
	using System.IO;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Data.SqlClient;
	using System.Data;
	using System.Resources;
	using System.Reflection;
	
	using SytaNex;

	using Microsoft.Office.Interop.Word;
	using Microsoft.Office.Core;
	using word=Microsoft.Office.Interop.Word;
	using office=Microsoft.Office.Core;

	public class FormLogoSelect : System.Windows.Forms.Form
	{
		#region <-- Private Declarations -->

		private static int XPVisualThemesCookie = 0;
		private static int XPVisualThemesContext = -1;
		private System.Windows.Forms.TreeView treeViewLogos;
		public static SytaNex.WSLoginInfo cLoginInfo;
		public static System.Data.SqlClient.SqlConnection connMain = null;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button pbOK;
		private System.Windows.Forms.Button pbCancel;
		private System.Windows.Forms.Button pbSetup;
		
		/// <summary>
		/// Index 0 holds the chosen logo description and index 1 its owner's name; both stay null
		/// unless a child node was chosen before closing.
		/// </summary>
		public string[] sImageText = new string[2];
		#endregion

		#region Methods

		public FormLogoSelect()
		{
				InitializeComponent();
				SytaNex.WSProcWrapper.InitActivationContexts(ref XPVisualThemesContext);
				SytaNex.WSProcWrapper.WSActivateActCtx(XPVisualThemesContext, ref XPVisualThemesCookie);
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormLogoSelect));
			this.treeViewLogos = new System.Windows.Forms.TreeView();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.pbOK = new System.Windows.Forms.Button();
			this.pbCancel = new System.Windows.Forms.Button();
			this.pbSetup = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeViewLogos
			// 
			this.treeViewLogos.ImageIndex = -1;
			this.treeViewLogos.Location = new System.Drawing.Point(16, 24);
			this.treeViewLogos.Name = "treeViewLogos";
			this.treeViewLogos.SelectedImageIndex = -1;
			this.treeViewLogos.Size = new System.Drawing.Size(240, 208);
			this.treeViewLogos.TabIndex = 0;
			this.treeViewLogos.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLogos_AfterSelect);
			this.treeViewLogos.DoubleClick += new System.EventHandler(this.treeViewLogos_DoubleClick);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.treeViewLogos);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Location = new System.Drawing.Point(16, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(272, 256);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Double-Click to Select";
			// 
			// pbOK
			// 
			this.pbOK.DialogResult = System.Windows.Forms.DialogResult.None;
			this.pbOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.pbOK.Location = new System.Drawing.Point(136, 280);
			this.pbOK.Name = "pbOK";
			this.pbOK.TabIndex = 2;
			this.pbOK.Text = "&OK";
			this.pbOK.Click += new System.EventHandler(this.pbOK_Click);
			// 
			// pbCancel
			// 
			this.pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.pbCancel.Location = new System.Drawing.Point(213, 280);
			this.pbCancel.Name = "pbCancel";
			this.pbCancel.TabIndex = 3;
			this.pbCancel.Text = "&Cancel";
			this.pbCancel.Click += new System.EventHandler(this.pbCancel_Click);
			// 
			// pbSetup
			// 
			this.pbSetup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.pbSetup.Location = new System.Drawing.Point(16, 280);
			this.pbSetup.Name = "pbSetup";
			this.pbSetup.TabIndex = 1;
			this.pbSetup.Text = "Setup...";
			this.pbSetup.Click += new System.EventHandler(this.pbSetup_Click);
			// 
			// FormLogoSelect
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.pbCancel;
			this.ClientSize = new System.Drawing.Size(306, 312);
			this.Controls.Add(this.pbCancel);
			this.Controls.Add(this.pbOK);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.pbSetup);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormLogoSelect";
			this.Text = "Select Logo";
			this.Load += new System.EventHandler(this.frmLogoSelect_Load);
			this.Closed += new System.EventHandler(this.FormLogoSelect_Closed);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void frmLogoSelect_Load(object sender, System.EventArgs e)
		{
			try
			{
				this.CenterToParent();
				GetLogosFromDB();
			}
			catch (Exception ex)
			{
				SytaNex.WSErrLog.ExceptionHandler(ex);
			}
		}

		public string[] GetImageText()
		{
			return sImageText;
		}

		/// <summary>
		/// Rebuilds the tree from scratch. The catch logs any failure, and the finally closes the
		/// connection on every path, including when nothing was opened.
		/// </summary>
		private void GetLogosFromDB()
		{
			try
			{
				treeViewLogos.Nodes.Clear();
				cLoginInfo = new SytaNex.WSLoginInfo();

				connMain = new SqlConnection();
				System.Windows.Forms.ImageList iconImages = new System.Windows.Forms.ImageList();
			
				Stream uimage;
				Stream userimage;
				Assembly exe = Assembly.GetExecutingAssembly();
				// In the image list, index 0 is the picture icon and index 1 the user icon.
				uimage = exe.GetManifestResourceStream("WSWord.Icons.Picture.ico");
				iconImages.Images.Add(Image.FromStream(uimage));
				userimage = exe.GetManifestResourceStream("WSWord.Icons.user.ico");
				iconImages.Images.Add(Image.FromStream(userimage));
				treeViewLogos.ImageList = iconImages;
				treeViewLogos.ImageIndex = 0;
				treeViewLogos.SelectedImageIndex = 0;

				connMain.ConnectionString = cLoginInfo.ToString();
				// An empty connection string leaves the tree empty without running a query.
				if (connMain.ConnectionString.Length > 0)
				{
					connMain.Open();
					// Returns the user's own logos plus any with LOGOPRIVATE = 0, within a
					// 3-second timeout. Ordering by STAFF_REP keeps each owner's rows adjacent,
					// and the grouping loop below relies on that.
					SqlCommand cmdGetLogoList = new SqlCommand("SELECT IMAGE_DESC, STAFF_REP FROM DFLTLOGOS WHERE STAFF_REP = @user OR LOGOPRIVATE = 0 ORDER BY STAFF_REP", connMain);
					cmdGetLogoList.CommandTimeout = 3;

					SqlParameter parmUser = new SqlParameter();
					parmUser.ParameterName = "@user";
					parmUser.Direction = System.Data.ParameterDirection.Input;
					parmUser.SqlDbType = SqlDbType.NVarChar;
					parmUser.Value = cLoginInfo.UserName;
					cmdGetLogoList.Parameters.Add(parmUser);
					
					SqlDataReader reader = cmdGetLogoList.ExecuteReader(CommandBehavior.SingleResult);
					string szImageDesc;
					string szUserName;
					int i=1;
					TreeNode nodeRole = new TreeNode();

					while (reader.Read())
					{
						if (!reader.IsDBNull(0))
						{
							szImageDesc = reader.GetString(0);
							szUserName = reader.GetString(1);

							// A new owner node starts whenever the owner differs from the previous
							// row's. For rows (A, x), (A, y), (B, z), this gives A with children x
							// and y, then B with child z.
							if (nodeRole.Text != szUserName)
							{
								nodeRole = treeViewLogos.Nodes.Add(szUserName);
								nodeRole.ImageIndex = 0;
								nodeRole.SelectedImageIndex = 0;
							}
							nodeRole.Nodes.Add(szImageDesc);
							nodeRole.ImageIndex = 1;
							nodeRole.SelectedImageIndex = 1;
							i++;
						}
					}
					//Expand the current users images
					int nNodes = this.treeViewLogos.Nodes.Count;	
					// Walks the top-level siblings from the first node and expands, checks and
					// scrolls to the first one named after the current user. With no nodes, the
					// loop does not run.
					nodeRole = this.treeViewLogos.TopNode;
					for (int j = 0; j < nNodes; j++)
					{
						if (nodeRole.Text == cLoginInfo.UserName)
						{
							nodeRole.Expand();
							nodeRole.Checked = true;
							nodeRole.EnsureVisible();
							break;
						}
						else
							nodeRole = nodeRole.NextNode;
					}
				}
			}
			catch (Exception ex)
			{
				SytaNex.WSErrLog.ExceptionHandler(ex);
			}
			finally
			{
				connMain.Close();
			}
		}

		//==================
		// BUTTON ACTIONS
		//=================
		private void treeViewLogos_DoubleClick(object sender, System.EventArgs evargs)
		{
			try
			{
				// Only child nodes are logos, so double-clicking an owner node does nothing.
				if (treeViewLogos.SelectedNode.Parent != null)
				{
					sImageText[0] = treeViewLogos.SelectedNode.Text;
					sImageText[1] = treeViewLogos.SelectedNode.Parent.Text;
					this.Close();
				}
			}
			catch (Exception ex)
			{
				SytaNex.WSErrLog.ExceptionHandler(ex);
			}
		}

		private void treeViewLogos_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
		}
		#endregion

		private void FormLogoSelect_Closed(object sender, System.EventArgs e)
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

		private void pbOK_Click(object sender, System.EventArgs e)
		{
			// This button's DialogResult is None, so only these explicit Close calls close the
			// form. With nothing selected, it closes and leaves sImageText unfilled. With an owner
			// node selected, it stays open and asks for a logo.
			if (treeViewLogos.SelectedNode == null)
			{
				this.Close();
			}
			else
			{
				if (treeViewLogos.SelectedNode.Parent != null)
				{
					sImageText[0] = treeViewLogos.SelectedNode.Text;
					sImageText[1] = treeViewLogos.SelectedNode.Parent.Text;
					this.Close();
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("Select a logo before continuing.", "WinSearch", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
				}
			}
		}

		private void pbCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void pbSetup_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The form closes before the logo wizard runs, so sImageText stays unfilled.
				this.Close();
				SytaNex.WSProcWrapper.RunLogoWizard();
			}
			catch (Exception ex)
			{
				SytaNex.WSErrLog.ExceptionHandler(ex);
			}
		}

	}
}
