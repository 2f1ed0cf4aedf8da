/*
 * Shows a fixed-size about dialog and fills its version labels at load time. They come from the
 * entry assembly and from the assembly that defines RunningModuleType, and the caption and logo
 * are swapped for some module families. Link labels open the website or a prefilled mail message
 * through the shell. On the first layout pass the client area is resized to the background image
 * scaled by the form's autoscale factor.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;

namespace ELNODOR.VDAS.Forms
{
	/// <summary>
	/// Summary description for About.
	/// </summary>
	public class AboutBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelVDASDescription;
		private System.Windows.Forms.Label labelAppVersion;
		private System.Windows.Forms.Label labelBaseVersion;
		private System.Windows.Forms.Label labelModuleVersion;
		/// <summary>
		/// Read only in the Load handler, so it has to be set before the form is shown:
		/// Assembly.GetAssembly throws on a null type.
		/// </summary>
		private System.Type runningModuleType;
		private System.Windows.Forms.PictureBox pictureBoxVdasLogo;
		private System.Windows.Forms.Label labelCopyright;
		private System.Windows.Forms.LinkLabel linkLabelWebsite;
		private System.Windows.Forms.Label labelDPI;
		private System.Windows.Forms.LinkLabel linkLabelSalesEmail;
		private System.Windows.Forms.LinkLabel linkLabelCustomerCareEmail;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Set after the first resize so that later Layout events, including the one the resize
        /// itself raises, leave the size alone.
        /// </summary>
        private bool adjustedClientSize;
        private float dpi;

        public Type RunningModuleType
		{
			get
			{ return this.runningModuleType; }
			set
			{ runningModuleType = value; } 
		}

		public AboutBox()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBox));
            this.labelVDASDescription = new System.Windows.Forms.Label();
            this.labelAppVersion = new System.Windows.Forms.Label();
            this.labelBaseVersion = new System.Windows.Forms.Label();
            this.labelModuleVersion = new System.Windows.Forms.Label();
            this.pictureBoxVdasLogo = new System.Windows.Forms.PictureBox();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.linkLabelWebsite = new System.Windows.Forms.LinkLabel();
            this.labelDPI = new System.Windows.Forms.Label();
            this.linkLabelSalesEmail = new System.Windows.Forms.LinkLabel();
            this.linkLabelCustomerCareEmail = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVdasLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // labelVDASDescription
            // 
            this.labelVDASDescription.BackColor = System.Drawing.Color.Transparent;
            this.labelVDASDescription.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVDASDescription.Location = new System.Drawing.Point(249, 42);
            this.labelVDASDescription.Name = "labelVDASDescription";
            this.labelVDASDescription.Size = new System.Drawing.Size(215, 73);
            this.labelVDASDescription.TabIndex = 7;
            this.labelVDASDescription.Text = "Versatile Data Acquisition Software";
            // 
            // labelAppVersion
            // 
            this.labelAppVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelAppVersion.Location = new System.Drawing.Point(250, 142);
            this.labelAppVersion.Name = "labelAppVersion";
            this.labelAppVersion.Size = new System.Drawing.Size(240, 24);
            this.labelAppVersion.TabIndex = 9;
            this.labelAppVersion.Text = "Application Version: 1.1234.1234.1234";
            // 
            // labelBaseVersion
            // 
            this.labelBaseVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelBaseVersion.Location = new System.Drawing.Point(250, 166);
            this.labelBaseVersion.Name = "labelBaseVersion";
            this.labelBaseVersion.Size = new System.Drawing.Size(240, 24);
            this.labelBaseVersion.TabIndex = 10;
            this.labelBaseVersion.Text = "Base Form Version: 1.1234.1234.1234";
            this.labelBaseVersion.Visible = false;
            // 
            // labelModuleVersion
            // 
            this.labelModuleVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelModuleVersion.Location = new System.Drawing.Point(250, 118);
            this.labelModuleVersion.Name = "labelModuleVersion";
            this.labelModuleVersion.Size = new System.Drawing.Size(240, 24);
            this.labelModuleVersion.TabIndex = 11;
            this.labelModuleVersion.Text = "Module Version: 1.1234.1234.1234";
            // 
            // pictureBoxVdasLogo
            // 
            this.pictureBoxVdasLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxVdasLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxVdasLogo.Image")));
            this.pictureBoxVdasLogo.Location = new System.Drawing.Point(253, 21);
            this.pictureBoxVdasLogo.Name = "pictureBoxVdasLogo";
            this.pictureBoxVdasLogo.Size = new System.Drawing.Size(55, 18);
            this.pictureBoxVdasLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxVdasLogo.TabIndex = 12;
            this.pictureBoxVdasLogo.TabStop = false;
            // 
            // labelCopyright
            // 
            this.labelCopyright.BackColor = System.Drawing.Color.Transparent;
            this.labelCopyright.Location = new System.Drawing.Point(250, 190);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new System.Drawing.Size(240, 24);
            this.labelCopyright.TabIndex = 13;
            this.labelCopyright.Text = "Copyright © 2005 - 2018";
            // 
            // linkLabelWebsite
            // 
            this.linkLabelWebsite.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelWebsite.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelWebsite.Location = new System.Drawing.Point(250, 254);
            this.linkLabelWebsite.Name = "linkLabelWebsite";
            this.linkLabelWebsite.Size = new System.Drawing.Size(200, 20);
            this.linkLabelWebsite.TabIndex = 14;
            this.linkLabelWebsite.TabStop = true;
            this.linkLabelWebsite.Text = "www.vendor.example";
            this.linkLabelWebsite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelWebsiteClicked);
            // 
            // labelDPI
            // 
            this.labelDPI.BackColor = System.Drawing.Color.Transparent;
            this.labelDPI.Location = new System.Drawing.Point(1, 289);
            this.labelDPI.Name = "labelDPI";
            this.labelDPI.Size = new System.Drawing.Size(232, 24);
            this.labelDPI.TabIndex = 16;
            this.labelDPI.Paint += new System.Windows.Forms.PaintEventHandler(this.labelDPI_Paint);
            // 
            // linkLabelSalesEmail
            // 
            this.linkLabelSalesEmail.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelSalesEmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelSalesEmail.Location = new System.Drawing.Point(250, 234);
            this.linkLabelSalesEmail.Name = "linkLabelSalesEmail";
            this.linkLabelSalesEmail.Size = new System.Drawing.Size(200, 20);
            this.linkLabelSalesEmail.TabIndex = 17;
            this.linkLabelSalesEmail.TabStop = true;
            this.linkLabelSalesEmail.Text = "sales@vendor.example";
            this.linkLabelSalesEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelSalesClicked);
            // 
            // linkLabelCustomerCareEmail
            // 
            this.linkLabelCustomerCareEmail.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelCustomerCareEmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelCustomerCareEmail.Location = new System.Drawing.Point(250, 214);
            this.linkLabelCustomerCareEmail.Name = "linkLabelCustomerCareEmail";
            this.linkLabelCustomerCareEmail.Size = new System.Drawing.Size(200, 20);
            this.linkLabelCustomerCareEmail.TabIndex = 18;
            this.linkLabelCustomerCareEmail.TabStop = true;
            this.linkLabelCustomerCareEmail.Text = "customer.care@vendor.example";
            this.linkLabelCustomerCareEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelCustomerCareClicked);
            // 
            // AboutBox
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(516, 321);
            this.Controls.Add(this.linkLabelCustomerCareEmail);
            this.Controls.Add(this.pictureBoxVdasLogo);
            this.Controls.Add(this.labelVDASDescription);
            this.Controls.Add(this.labelModuleVersion);
            this.Controls.Add(this.labelAppVersion);
            this.Controls.Add(this.labelBaseVersion);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.linkLabelWebsite);
            this.Controls.Add(this.linkLabelSalesEmail);
            this.Controls.Add(this.labelDPI);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.Text = "About SyvoTra Software";
            this.Load += new System.EventHandler(this.AboutBox_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.AboutBox_Layout);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVdasLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void AboutBox_Load(object sender, System.EventArgs e)
		{
			// Get version of the running application 
			AssemblyName appAssemblyName = Assembly.GetEntryAssembly().GetName();
			Version appVersion = appAssemblyName.Version;
			// Shows the version of the hosting executable, while the module label below shows the
			// version of the assembly behind RunningModuleType.
			this.labelAppVersion.Text = String.Format("{0} Version : {1}", "GTDAS", appVersion);

			// Find out which module we are currently running, e.g. EFL, CEL200 etc.
            AssemblyName moduleAssemblyName = Assembly.GetAssembly(this.runningModuleType).GetName();
			Version moduleVersion = moduleAssemblyName.Version;			 
            // Uppercased only for the tag matching below; the label text keeps the name's original
            // casing.
            string moduleName = moduleAssemblyName.Name.ToUpperInvariant();

            // Set the type of module and specific version information in about dialog
            this.labelModuleVersion.Text = String.Format("{0} Version: {1}", moduleAssemblyName.Name, moduleVersion);

            // Replace GTDAS logo and description for DMS2 and GT
            if (moduleName.IndexOf("DMS2") >= 0)
            {
                // DMS2 module
                this.pictureBoxVdasLogo.Hide();
                this.labelVDASDescription.Text = "DMS2\n\rData Management System";
            }
            else if (moduleName.IndexOf("GT") == 0)
            {
                // GT module
                this.pictureBoxVdasLogo.Hide();
                this.labelVDASDescription.Text = "Gas Turbine\n\rData Acquisition Software";
            }
        }

        private void LinkLabelWebsiteClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Open the website in the default browser
			System.Diagnostics.Process.Start("http://www.vendor.example/");
		}

		private void LinkLabelSalesClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			OpenEmailClient("sales@vendor.example");
		}

        private void LinkLabelCustomerCareClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            OpenEmailClient("customer.care@vendor.example");
        }

        /// <summary>
        /// Everything but the recipient is fixed. For an address A the shell receives
        /// mailto:A?subject=[ plus the fixed application tag plus Help], and it opens whatever mail
        /// handler the user has registered.
        /// </summary>
        public static void OpenEmailClient(String address)
		{
			// Construct email sting
			System.Text.StringBuilder emailString = new System.Text.StringBuilder();
			emailString.Append("mailto:" + address + "?subject=["); // Recepient
			emailString.Append("GTDAS");							// Application Name
			emailString.Append(" Help]");							
			
			// Open client's used email and open mail client with defined recipient and subjectline
			System.Diagnostics.Process.Start(emailString.ToString());

		}

        private void AboutBox_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
            if (!this.adjustedClientSize)
            {
                // Width and height are rounded separately, and Math.Round rounds halves to even: a
                // 400×250 image at factor 1.25 gives 500×312, not 313. This relies on
                // BackgroundImage being set, as InitializeComponent does.
                this.ClientSize = new System.Drawing.Size((int)System.Math.Round(this.AutoScaleFactor.Width * this.BackgroundImage.Size.Width), (int)System.Math.Round(this.AutoScaleFactor.Height * this.BackgroundImage.Size.Height));
                this.adjustedClientSize = true;
            }
        }

        private void labelDPI_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

        }
    }
}
