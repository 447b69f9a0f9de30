using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using BackgroundWorker = System.ComponentModel.BackgroundWorker;
using DevExpress.XtraEditors;

public sealed class OperationProgressForm : XtraForm
{
    /// <summary>
    /// Create a new instance of the form, and try to connect to the device.
    /// </summary>
    /// <param name="connection">The device connection to use.</param>
    /// <param name="fileName">The firmware file to flash.</param>
    public OperationProgressForm(DeviceConnection connection, string fileName)
    {
        this.connection = connection ?? throw new ArgumentNullException(StringResolver.GetString(-1079635807));
        this.fileName = fileName;

        InitializeComponent();
        doneButton.Enabled = false;

        DeviceConnection.AddConnecting(new EventHandler<ConnectionState>(handler));

        if (!connection.TryConnect())
        {
            Logger.LogError(
                StringResolver.GetString(-1079635786) +
                ((connection.GetDevice() is SlammerDevice) ? StringResolver.GetString(-1079718847) : StringResolver.GetString(-1079758682)),
                String.Empty);

            doneButton.Enabled = true; doneButton.Text = StringResolver.GetString(-1079749877);
            state = DoneState.Done;
        }
        else
        {
            state = DoneState.NotDone;
        }

        // Begin the progress monitor
        {
            backgroundWorker.DoWork += MonitorProgress;
            backgroundWorker.RunWorkerAsync();
        }
    }

    void handler(object sender, ConnectionState connectionState)
    {
        if (connection != sender)
        {
            Logger.LogError(StringResolver.GetString(-1079635888), String.Empty);
            Close();
            return;
        }
        else
        {
            device = connection.GetDevice();
            if (device == null) { throw new ArgumentException(StringResolver.GetString(-1079635854), StringResolver.GetString(-1079635941)); }

            ControlExtensions.InvokeOnUiThread(this, form => { doneButton.Enabled = true; });
        }
    }

    void MonitorProgress(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
        while (true)
        {
            ControlExtensions.InvokeOnUiThread(this, form =>
            {
                progressBar.Value = (isIdle && state == DoneState.Done)
                    ? progressBar.Maximum
                    : (device?.GetProgress() ?? 0);
            });

            Thread.Sleep(progressMonitorInterval);
        }
    }

    void Done(object sender, EventArgs e)
    {
        if (state == DoneState.NotDone)
        {
            isIdle = false;
            doneButton.Enabled = false; doneButton.Text = StringResolver.GetString(-1079749877);
            state = DoneState.Done;

            DeviceSession.AddOperationCompleted(new EventHandler<bool>(OperationCompleted));
            DeviceSession.FlashFirmware(connection, fileName);
        }
        else if (state == DoneState.Done)
        {
            Close();
        }
    }

    void OperationCompleted(object sender, bool success)
    {
        isIdle = true;
        ControlExtensions.InvokeOnUiThread(this, form => { doneButton.Enabled = true; });

        if (success)
        {
            Logger.LogSuccess(StringResolver.GetString(-1079635921));
            return;
        }

        Logger.LogAttention(StringResolver.GetString(-1079633978), String.Empty);
    }

    void HandleFormClosing(object sender, FormClosingEventArgs e)
    {
        if (!isIdle || (connection.IsBusy() && !connection.RunBootloader())) { e.Cancel = true; return; }

        if (state == DoneState.Done)
        {
            connection.Refresh();
        }

        DeviceSession.RemoveOperationCompleted(new EventHandler<bool>(OperationCompleted));
        DeviceConnection.RemoveConnecting(new EventHandler<ConnectionState>(handler));
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null)) { components.Dispose(); }
        base.Dispose(disposing);
    }

    void InitializeComponent()
    {
        this.infoText = new RichTextBox();
        this.doneButton = new Button();
        this.progressBar = new ProgressBar();

        this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
        this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
        this.doneButtonItem = new DevExpress.XtraLayout.LayoutControlItem();
        this.progressBarItem = new DevExpress.XtraLayout.LayoutControlItem();
        this.infoTextItem = new DevExpress.XtraLayout.LayoutControlItem();

        ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
        this.layoutControl1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.doneButtonItem)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.progressBarItem)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.infoTextItem)).BeginInit();
        SuspendLayout();
        // 
        // infoText
        // 
        this.infoText.Location = new Point(12, 12);
        this.infoText.Name = StringResolver.GetString(-1079633936);
        this.infoText.Size = new Size(634, 240);
        this.infoText.TabIndex = 3;
        this.infoText.Text = String.Empty;
        //
        // doneButton
        //            
        this.doneButton.Location = new Point(569, 256);
        this.doneButton.Name = StringResolver.GetString(-1079634046);
        this.doneButton.Size = new Size(77, 27);
        this.doneButton.TabIndex = 6;
        this.doneButton.Text = StringResolver.GetString(-1079634028);
        this.doneButton.UseVisualStyleBackColor = true;
        this.doneButton.Click += this.Done;
        //
        // progressBar
        //            
        this.progressBar.Location = new Point(12, 256);
        this.progressBar.Name = StringResolver.GetString(-1079624560);
        this.progressBar.Size = new Size(553, 27);
        this.progressBar.TabIndex = 4;
        //
        // layoutControl1
        // 
        this.layoutControl1.Controls.Add(this.doneButton);
        this.layoutControl1.Controls.Add(this.progressBar);
        this.layoutControl1.Controls.Add(this.infoText);
        this.layoutControl1.Dock = DockStyle.Fill;
        this.layoutControl1.Location = new Point(0, 0);
        this.layoutControl1.Name = StringResolver.GetString(-1079634008);
        this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(681, 34, 650, 400);
        this.layoutControl1.Root = this.Root;
        this.layoutControl1.Size = new Size(658, 295);
        this.layoutControl1.TabIndex = 7;
        // 
        // Root
        // 
        this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
        this.Root.GroupBordersVisible = false;
        this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { this.doneButtonItem, this.progressBarItem, this.infoTextItem });
        this.Root.Name = StringResolver.GetString(-1079648840);
        this.Root.Size = new Size(658, 295);
        this.Root.TextVisible = false;
        // 
        // doneButtonItem
        // 
        this.doneButtonItem.Control = this.doneButton;
        this.doneButtonItem.Location = new Point(557, 244);
        this.doneButtonItem.MaxSize = new Size(81, 31);
        this.doneButtonItem.MinSize = new Size(81, 31);
        this.doneButtonItem.Name = StringResolver.GetString(-1079634087);
        this.doneButtonItem.Size = new Size(81, 31);
        this.doneButtonItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
        this.doneButtonItem.TextSize = new Size(0, 0);
        this.doneButtonItem.TextVisible = false;
        // 
        // progressBarItem
        // 
        this.progressBarItem.Control = this.progressBar;
        this.progressBarItem.Location = new Point(0, 244);
        this.progressBarItem.MaxSize = new Size(557, 31);
        this.progressBarItem.MinSize = new Size(557, 31);
        this.progressBarItem.Name = StringResolver.GetString(-1079634072);
        this.progressBarItem.Size = new Size(557, 31);
        this.progressBarItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
        this.progressBarItem.TextSize = new Size(0, 0);
        this.progressBarItem.TextVisible = false;
        // 
        // infoTextItem
        // 
        this.infoTextItem.Control = this.infoText;
        this.infoTextItem.Location = new Point(0, 0);
        this.infoTextItem.Name = StringResolver.GetString(-1079634061);
        this.infoTextItem.Size = new Size(638, 244);
        this.infoTextItem.TextSize = new Size(0, 0);
        this.infoTextItem.TextVisible = false;

        // 
        // OperationProgressForm
        // 
        this.Appearance.Options.UseFont = true;
        this.AutoScaleDimensions = new SizeF(7F, 15F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(658, 295);
        this.Controls.Add(this.layoutControl1);
        this.Font = new Font(StringResolver.GetString(-1079644256), 9F);
        this.Name = StringResolver.GetString(-1079634148);
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = StringResolver.GetString(-1079749813);
        this.FormClosing += new FormClosingEventHandler(this.HandleFormClosing);

        ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
        this.layoutControl1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.doneButtonItem)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.progressBarItem)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.infoTextItem)).EndInit();
        ResumeLayout(false);
    }

    public override System.ComponentModel.ISite Site
    {
        set
        {
            base.Site = value;
            SiteHelper.OnSiteChanged(value);
        }
        get
        {
            return base.Site;
        }
    }

    readonly DeviceConnection connection;
    readonly string fileName;

    readonly BackgroundWorker backgroundWorker = new BackgroundWorker();
    DeviceBase device;
    DoneState state = DoneState.NotDone;

    bool isIdle = true;
    TimeSpan progressMonitorInterval = TimeSpan.FromMilliseconds(25);

    enum DoneState
    {
        NotDone = 0,
        Done
    }

    System.ComponentModel.IContainer components;
    RichTextBox infoText;
    Button doneButton;
    ProgressBar progressBar;
    DevExpress.XtraLayout.LayoutControl layoutControl1;
    DevExpress.XtraLayout.LayoutControlGroup Root;
    DevExpress.XtraLayout.LayoutControlItem doneButtonItem;
    DevExpress.XtraLayout.LayoutControlItem progressBarItem;
    DevExpress.XtraLayout.LayoutControlItem infoTextItem;
}
