namespace MagStripeComponent
{
	partial class MagStripeView
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Panel pnlFail;
		private System.Windows.Forms.Label lblFail;
		private System.Windows.Forms.Panel pnlNoReader;
		private System.Windows.Forms.Label lblNoReader;
		private System.Windows.Forms.Panel pnlCreditCard;
		private System.Windows.Forms.Label lblCCAccountData;
		private System.Windows.Forms.Label lblCCAccountNumber;
		private System.Windows.Forms.Label lblCCNameData;
		private System.Windows.Forms.Label lblCCName;
		private System.Windows.Forms.Label lblCCExpirationData;
		private System.Windows.Forms.Label lblCCExpiration;
		private System.Windows.Forms.Panel pnlDriver;
		private System.Windows.Forms.Label lblDriverExpiresData;
		private System.Windows.Forms.Label lblDriverExpires;
		private System.Windows.Forms.Label lblDriverNumberData;
		private System.Windows.Forms.Label lblDriverNumber;
		private System.Windows.Forms.Label lblDriverNameData;
		private System.Windows.Forms.Label lblDriverName;
		private System.Windows.Forms.Label lblDriverRestrictionsData;
		private System.Windows.Forms.Label lblDriverRestrictions;
		private System.Windows.Forms.Label lblDriverEndorsementsData;
		private System.Windows.Forms.Label lblDriverEndorsements;
		private System.Windows.Forms.Label lblDriverGenderData;
		private System.Windows.Forms.Label lblDriverGender;
		private System.Windows.Forms.Label lblDriverAddressData;
		private System.Windows.Forms.Panel pnlConnecting;
		private System.Windows.Forms.Label lblConnecting;
		private System.Windows.Forms.MenuItem miMenu;
		private System.Windows.Forms.MenuItem miSwipe;
		private System.Windows.Forms.MenuItem miExit;
		private System.Windows.Forms.Panel pnlReady;
		private System.Windows.Forms.Label lblReady;
		private System.Windows.Forms.MenuItem miClear;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Label lblCCIssuerData;
		private System.Windows.Forms.Label lblCCIssuer;
		private System.Windows.Forms.MenuItem miAttached;

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miMenu = new System.Windows.Forms.MenuItem();
			this.miAttached = new System.Windows.Forms.MenuItem();
			this.miClear = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.miExit = new System.Windows.Forms.MenuItem();
			this.miSwipe = new System.Windows.Forms.MenuItem();
			this.pnlFail = new System.Windows.Forms.Panel();
			this.lblFail = new System.Windows.Forms.Label();
			this.pnlNoReader = new System.Windows.Forms.Panel();
			this.lblNoReader = new System.Windows.Forms.Label();
			this.pnlCreditCard = new System.Windows.Forms.Panel();
			this.lblCCIssuerData = new System.Windows.Forms.Label();
			this.lblCCIssuer = new System.Windows.Forms.Label();
			this.lblCCExpirationData = new System.Windows.Forms.Label();
			this.lblCCExpiration = new System.Windows.Forms.Label();
			this.lblCCAccountData = new System.Windows.Forms.Label();
			this.lblCCAccountNumber = new System.Windows.Forms.Label();
			this.lblCCNameData = new System.Windows.Forms.Label();
			this.lblCCName = new System.Windows.Forms.Label();
			this.pnlDriver = new System.Windows.Forms.Panel();
			this.lblDriverAddressData = new System.Windows.Forms.Label();
			this.lblDriverGenderData = new System.Windows.Forms.Label();
			this.lblDriverGender = new System.Windows.Forms.Label();
			this.lblDriverRestrictionsData = new System.Windows.Forms.Label();
			this.lblDriverRestrictions = new System.Windows.Forms.Label();
			this.lblDriverEndorsementsData = new System.Windows.Forms.Label();
			this.lblDriverEndorsements = new System.Windows.Forms.Label();
			this.lblDriverExpiresData = new System.Windows.Forms.Label();
			this.lblDriverExpires = new System.Windows.Forms.Label();
			this.lblDriverNumberData = new System.Windows.Forms.Label();
			this.lblDriverNumber = new System.Windows.Forms.Label();
			this.lblDriverNameData = new System.Windows.Forms.Label();
			this.lblDriverName = new System.Windows.Forms.Label();
			this.pnlConnecting = new System.Windows.Forms.Panel();
			this.lblConnecting = new System.Windows.Forms.Label();
			this.pnlReady = new System.Windows.Forms.Panel();
			this.lblReady = new System.Windows.Forms.Label();
			this.pnlFail.SuspendLayout();
			this.pnlNoReader.SuspendLayout();
			this.pnlCreditCard.SuspendLayout();
			this.pnlDriver.SuspendLayout();
			this.pnlConnecting.SuspendLayout();
			this.pnlReady.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.miMenu);
			this.mainMenu1.MenuItems.Add(this.miSwipe);
			// 
			// miMenu
			// 
			this.miMenu.MenuItems.Add(this.miAttached);
			this.miMenu.MenuItems.Add(this.miClear);
			this.miMenu.MenuItems.Add(this.menuItem1);
			this.miMenu.MenuItems.Add(this.miExit);
			this.miMenu.Text = "Menu";
			// 
			// miAttached
			// 
			this.miAttached.Text = "Attached Reader";
			this.miAttached.Click += new System.EventHandler(this.miAttached_Click);
			// 
			// miClear
			// 
			this.miClear.Text = "Clear";
			this.miClear.Click += new System.EventHandler(this.miClear_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "-";
			// 
			// miExit
			// 
			this.miExit.Text = "Exit";
			this.miExit.Click += new System.EventHandler(this.miExit_Click);
			// 
			// miSwipe
			// 
			this.miSwipe.Text = "Swipe";
			this.miSwipe.Click += new System.EventHandler(this.miSwipe_Click);
			// 
			// pnlFail
			// 
			this.pnlFail.Controls.Add(this.lblFail);
			this.pnlFail.Location = new System.Drawing.Point(189, 250);
			this.pnlFail.Name = "pnlFail";
			this.pnlFail.Size = new System.Drawing.Size(51, 18);
			// 
			// lblFail
			// 
			this.lblFail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFail.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblFail.Location = new System.Drawing.Point(0, 0);
			this.lblFail.Name = "lblFail";
			this.lblFail.Size = new System.Drawing.Size(51, 18);
			this.lblFail.Text = "Failure";
			this.lblFail.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// pnlNoReader
			// 
			this.pnlNoReader.Controls.Add(this.lblNoReader);
			this.pnlNoReader.Location = new System.Drawing.Point(173, 238);
			this.pnlNoReader.Name = "pnlNoReader";
			this.pnlNoReader.Size = new System.Drawing.Size(67, 17);
			// 
			// lblNoReader
			// 
			this.lblNoReader.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblNoReader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblNoReader.Location = new System.Drawing.Point(0, 0);
			this.lblNoReader.Name = "lblNoReader";
			this.lblNoReader.Size = new System.Drawing.Size(67, 17);
			this.lblNoReader.Text = "No reader";
			this.lblNoReader.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// pnlCreditCard
			// 
			this.pnlCreditCard.Controls.Add(this.lblCCIssuerData);
			this.pnlCreditCard.Controls.Add(this.lblCCIssuer);
			this.pnlCreditCard.Controls.Add(this.lblCCExpirationData);
			this.pnlCreditCard.Controls.Add(this.lblCCExpiration);
			this.pnlCreditCard.Controls.Add(this.lblCCAccountData);
			this.pnlCreditCard.Controls.Add(this.lblCCAccountNumber);
			this.pnlCreditCard.Controls.Add(this.lblCCNameData);
			this.pnlCreditCard.Controls.Add(this.lblCCName);
			this.pnlCreditCard.Location = new System.Drawing.Point(0, 138);
			this.pnlCreditCard.Name = "pnlCreditCard";
			this.pnlCreditCard.Size = new System.Drawing.Size(240, 99);
			// 
			// lblCCIssuerData
			// 
			this.lblCCIssuerData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblCCIssuerData.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCCIssuerData.Location = new System.Drawing.Point(83, 37);
			this.lblCCIssuerData.Name = "lblCCIssuerData";
			this.lblCCIssuerData.Size = new System.Drawing.Size(151, 20);
			this.lblCCIssuerData.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblCCIssuer
			// 
			this.lblCCIssuer.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCCIssuer.Location = new System.Drawing.Point(6, 37);
			this.lblCCIssuer.Name = "lblCCIssuer";
			this.lblCCIssuer.Size = new System.Drawing.Size(71, 20);
			this.lblCCIssuer.Text = "Issuer";
			// 
			// lblCCExpirationData
			// 
			this.lblCCExpirationData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblCCExpirationData.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCCExpirationData.Location = new System.Drawing.Point(83, 77);
			this.lblCCExpirationData.Name = "lblCCExpirationData";
			this.lblCCExpirationData.Size = new System.Drawing.Size(151, 20);
			this.lblCCExpirationData.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblCCExpiration
			// 
			this.lblCCExpiration.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCCExpiration.Location = new System.Drawing.Point(6, 77);
			this.lblCCExpiration.Name = "lblCCExpiration";
			this.lblCCExpiration.Size = new System.Drawing.Size(71, 20);
			this.lblCCExpiration.Text = "Expires";
			// 
			// lblCCAccountData
			// 
			this.lblCCAccountData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblCCAccountData.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCCAccountData.Location = new System.Drawing.Point(83, 57);
			this.lblCCAccountData.Name = "lblCCAccountData";
			this.lblCCAccountData.Size = new System.Drawing.Size(151, 20);
			this.lblCCAccountData.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblCCAccountNumber
			// 
			this.lblCCAccountNumber.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCCAccountNumber.Location = new System.Drawing.Point(6, 57);
			this.lblCCAccountNumber.Name = "lblCCAccountNumber";
			this.lblCCAccountNumber.Size = new System.Drawing.Size(71, 20);
			this.lblCCAccountNumber.Text = "Account";
			// 
			// lblCCNameData
			// 
			this.lblCCNameData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblCCNameData.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCCNameData.Location = new System.Drawing.Point(3, 17);
			this.lblCCNameData.Name = "lblCCNameData";
			this.lblCCNameData.Size = new System.Drawing.Size(231, 20);
			this.lblCCNameData.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblCCName
			// 
			this.lblCCName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCCName.Location = new System.Drawing.Point(6, 0);
			this.lblCCName.Name = "lblCCName";
			this.lblCCName.Size = new System.Drawing.Size(71, 20);
			this.lblCCName.Text = "Name";
			// 
			// pnlDriver
			// 
			this.pnlDriver.Controls.Add(this.lblDriverAddressData);
			this.pnlDriver.Controls.Add(this.lblDriverGenderData);
			this.pnlDriver.Controls.Add(this.lblDriverGender);
			this.pnlDriver.Controls.Add(this.lblDriverRestrictionsData);
			this.pnlDriver.Controls.Add(this.lblDriverRestrictions);
			this.pnlDriver.Controls.Add(this.lblDriverEndorsementsData);
			this.pnlDriver.Controls.Add(this.lblDriverEndorsements);
			this.pnlDriver.Controls.Add(this.lblDriverExpiresData);
			this.pnlDriver.Controls.Add(this.lblDriverExpires);
			this.pnlDriver.Controls.Add(this.lblDriverNumberData);
			this.pnlDriver.Controls.Add(this.lblDriverNumber);
			this.pnlDriver.Controls.Add(this.lblDriverNameData);
			this.pnlDriver.Controls.Add(this.lblDriverName);
			this.pnlDriver.Location = new System.Drawing.Point(0, 0);
			this.pnlDriver.Name = "pnlDriver";
			this.pnlDriver.Size = new System.Drawing.Size(240, 122);
			// 
			// lblDriverAddressData
			// 
			this.lblDriverAddressData.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverAddressData.Location = new System.Drawing.Point(6, 154);
			this.lblDriverAddressData.Name = "lblDriverAddressData";
			this.lblDriverAddressData.Size = new System.Drawing.Size(228, 81);
			this.lblDriverAddressData.Text = "Address";
			// 
			// lblDriverGenderData
			// 
			this.lblDriverGenderData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDriverGenderData.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverGenderData.Location = new System.Drawing.Point(122, 122);
			this.lblDriverGenderData.Name = "lblDriverGenderData";
			this.lblDriverGenderData.Size = new System.Drawing.Size(112, 20);
			this.lblDriverGenderData.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblDriverGender
			// 
			this.lblDriverGender.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverGender.Location = new System.Drawing.Point(6, 122);
			this.lblDriverGender.Name = "lblDriverGender";
			this.lblDriverGender.Size = new System.Drawing.Size(71, 20);
			this.lblDriverGender.Text = "Gender";
			// 
			// lblDriverRestrictionsData
			// 
			this.lblDriverRestrictionsData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDriverRestrictionsData.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverRestrictionsData.Location = new System.Drawing.Point(122, 102);
			this.lblDriverRestrictionsData.Name = "lblDriverRestrictionsData";
			this.lblDriverRestrictionsData.Size = new System.Drawing.Size(112, 20);
			this.lblDriverRestrictionsData.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblDriverRestrictions
			// 
			this.lblDriverRestrictions.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverRestrictions.Location = new System.Drawing.Point(6, 102);
			this.lblDriverRestrictions.Name = "lblDriverRestrictions";
			this.lblDriverRestrictions.Size = new System.Drawing.Size(99, 20);
			this.lblDriverRestrictions.Text = "Restrictions";
			// 
			// lblDriverEndorsementsData
			// 
			this.lblDriverEndorsementsData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDriverEndorsementsData.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverEndorsementsData.Location = new System.Drawing.Point(122, 82);
			this.lblDriverEndorsementsData.Name = "lblDriverEndorsementsData";
			this.lblDriverEndorsementsData.Size = new System.Drawing.Size(112, 20);
			this.lblDriverEndorsementsData.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblDriverEndorsements
			// 
			this.lblDriverEndorsements.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverEndorsements.Location = new System.Drawing.Point(6, 82);
			this.lblDriverEndorsements.Name = "lblDriverEndorsements";
			this.lblDriverEndorsements.Size = new System.Drawing.Size(110, 20);
			this.lblDriverEndorsements.Text = "Endorsements";
			// 
			// lblDriverExpiresData
			// 
			this.lblDriverExpiresData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDriverExpiresData.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverExpiresData.Location = new System.Drawing.Point(122, 62);
			this.lblDriverExpiresData.Name = "lblDriverExpiresData";
			this.lblDriverExpiresData.Size = new System.Drawing.Size(112, 20);
			this.lblDriverExpiresData.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblDriverExpires
			// 
			this.lblDriverExpires.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverExpires.Location = new System.Drawing.Point(6, 62);
			this.lblDriverExpires.Name = "lblDriverExpires";
			this.lblDriverExpires.Size = new System.Drawing.Size(71, 20);
			this.lblDriverExpires.Text = "Expires";
			// 
			// lblDriverNumberData
			// 
			this.lblDriverNumberData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDriverNumberData.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverNumberData.Location = new System.Drawing.Point(122, 42);
			this.lblDriverNumberData.Name = "lblDriverNumberData";
			this.lblDriverNumberData.Size = new System.Drawing.Size(112, 20);
			this.lblDriverNumberData.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblDriverNumber
			// 
			this.lblDriverNumber.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverNumber.Location = new System.Drawing.Point(6, 42);
			this.lblDriverNumber.Name = "lblDriverNumber";
			this.lblDriverNumber.Size = new System.Drawing.Size(110, 20);
			this.lblDriverNumber.Text = "License Number";
			// 
			// lblDriverNameData
			// 
			this.lblDriverNameData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDriverNameData.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverNameData.Location = new System.Drawing.Point(6, 20);
			this.lblDriverNameData.Name = "lblDriverNameData";
			this.lblDriverNameData.Size = new System.Drawing.Size(228, 20);
			this.lblDriverNameData.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblDriverName
			// 
			this.lblDriverName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDriverName.Location = new System.Drawing.Point(6, 0);
			this.lblDriverName.Name = "lblDriverName";
			this.lblDriverName.Size = new System.Drawing.Size(71, 20);
			this.lblDriverName.Text = "Name";
			// 
			// pnlConnecting
			// 
			this.pnlConnecting.Controls.Add(this.lblConnecting);
			this.pnlConnecting.Location = new System.Drawing.Point(103, 237);
			this.pnlConnecting.Name = "pnlConnecting";
			this.pnlConnecting.Size = new System.Drawing.Size(64, 31);
			// 
			// lblConnecting
			// 
			this.lblConnecting.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblConnecting.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblConnecting.Location = new System.Drawing.Point(0, 0);
			this.lblConnecting.Name = "lblConnecting";
			this.lblConnecting.Size = new System.Drawing.Size(64, 31);
			this.lblConnecting.Text = "Connecting...";
			this.lblConnecting.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// pnlReady
			// 
			this.pnlReady.Controls.Add(this.lblReady);
			this.pnlReady.Location = new System.Drawing.Point(33, 237);
			this.pnlReady.Name = "pnlReady";
			this.pnlReady.Size = new System.Drawing.Size(64, 31);
			// 
			// lblReady
			// 
			this.lblReady.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblReady.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblReady.Location = new System.Drawing.Point(0, 0);
			this.lblReady.Name = "lblReady";
			this.lblReady.Size = new System.Drawing.Size(64, 31);
			this.lblReady.Text = "Ready";
			this.lblReady.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// MagStripeView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.pnlReady);
			this.Controls.Add(this.pnlConnecting);
			this.Controls.Add(this.pnlDriver);
			this.Controls.Add(this.pnlCreditCard);
			this.Controls.Add(this.pnlNoReader);
			this.Controls.Add(this.pnlFail);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.Name = "MagStripeView";
			this.Text = "Mag Stripe";
			this.pnlFail.ResumeLayout(false);
			this.pnlNoReader.ResumeLayout(false);
			this.pnlCreditCard.ResumeLayout(false);
			this.pnlDriver.ResumeLayout(false);
			this.pnlConnecting.ResumeLayout(false);
			this.pnlReady.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
