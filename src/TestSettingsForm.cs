/*
 * Shows the session's tests in a grid with their per-test settings, lets the user pick the target
 * device, loads or saves the rows as CSV, and writes the result back to the session. settingsList
 * is the grid's data source. Toggle_Slammer rebuilds it from the session's tests for the chosen
 * device, and LoadSettingsFile rebuilds it from a file. Both paths seed each row from a
 * mode-specific controller and gather the row's values into its Settings array. Opening a row's
 * edit form builds one slider editor per Settings entry, and hiding the form pushes the editor
 * values back into the bound settings. Accepting replaces the session's test list with the rows.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using LibSlammer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using System.Windows.Forms;
using UnitsNet;
using UnitsNet.Units;
using ConverterContext = CsvHelper.CsvReader;
using CsvWriter = CsvHelper.CsvWriter;

public sealed partial class TestSettingsForm : DevExpress.XtraEditors.XtraForm
{
    /// <summary>
    /// Row whose edit form is open; gridView1_EditFormShowing assigns it, and
    /// OnImpedanceSettingChanged reads it.
    /// </summary>
    public SlamminGUI.GenericTestSettings? SelectedSettings;
    /// <summary>
    /// Panel that the grid uses as its custom edit form. It holds only the editors built in
    /// gridView1_EditFormShowing, which FindEditorFor and the EditFormHidden handler rely on.
    /// </summary>
    public EditFormPanel editFormPanel = new EditFormPanel();
    /// <summary>
    /// Data source of the grid. Toggle_Slammer, LoadSettingsFile and the Open handler all clear it,
    /// and btn_AcceptEdits_Click reads it.
    /// </summary>
    public List<SlamminGUI.GenericTestSettings> settingsList = new List<SlamminGUI.GenericTestSettings>();
    public TestSettingsForm()
    {
        var SlamDeviceType = MainForm.Current.session.GetPreferedLSDeviceType();
        if (SlamDeviceType == LSDeviceType.Invalid)
        {
            //If Error default to LSP_RS
            SlamDeviceType = LSDeviceType.LSP_RS;
        }
            
        // The controls must exist before the edit form layout, combo items and device value below
        // can be set.
        InitializeComponent();

        gridView1.OptionsEditForm.CustomEditFormLayout = editFormPanel;
        // Invalid, names starting with LSP_RS, and ME_HC_5A are not offered in the device list.
        // The fallback above can still select LSP_RS as the initial value.
        foreach (string Device_Name in Enum.GetNames(typeof(LSDeviceType)))
        {
            if (!Device_Name.StartsWith("LSP_RS") && Device_Name != nameof(LSDeviceType.Invalid))
            {
                if (Device_Name != "ME_HC_5A") { BoolRepo_DeviceEdit.Items.Add(Device_Name); }
            }
        }
        
        // The device combo shows the enum name as a string, which Toggle_Slammer parses back with
        // Enum.Parse.
        barListItem_Slammer.EditValue = Enum.GetName(typeof(LSDeviceType), SlamDeviceType);

        // Called directly to fill settingsList from the session's tests for the initial device.
        Toggle_Slammer(this, EventArgs.Empty);
    }

	/// <summary>
	/// Replaces the contents of settingsList with one row per CSV data row. Name, Device and Mode
	/// pick the controller, and the remaining columns override the controller's defaults. Rows read
	/// from a file never get an ID, so accepting turns every one of them into a new test.
	/// </summary>
	public void LoadSettingsFile(string file)
	{
		using ConverterContext reader = new ConverterContext(File.OpenText(file), CultureInfo.CurrentCulture, false);

		// Counts file rows with the header included, so the first data row is reported as Test #2.
		int index = 0;
		string failedStatusString = string.Empty;

		// The first Read moves onto the header row; ReadHeader then turns it into the field names
		// used by GetField.
		reader.Read();
		index++;
		reader.ReadHeader();
		if (!reader.HeaderRecord.Contains("Name") ||
			!reader.HeaderRecord.Contains("Device") ||
			!reader.HeaderRecord.Contains("Mode"))
		{
			// This check returns before the try block, so the grid is not refreshed, and it keeps
			// whatever the Open handler left, which is an empty list.
			Logger.LogFailure("Individual test configuration error");
			return;
		}

		try
		{
			// A return anywhere inside this loop still runs the finally block below.
			while (reader.Read())
			{
				index++;
				string name = reader.GetField("Name");

				if (!Enum.TryParse(reader.GetField("Device"), out LSDeviceType device))
				{
					// An unknown device or mode stops the load without setting failedStatusString,
					// so rows already read stay in the list and are shown.
					Logger.LogFailure(string.Format("Unknown Device ({0}) in Test #{1}", reader.GetField("Device"), index));
					return;
				}

				if (!Enum.TryParse(reader.GetField("Mode"), out SlamminGUI.Slamming.TestMode mode))
				{
					Logger.LogFailure(string.Format("Unknown Test Mode ({0}) in Test #{1}", reader.GetField("Mode"), index));
					return;
				}

				(barListItem_Slammer as DevExpress.XtraBars.BarEditItem).Tag = new object();
				barListItem_Slammer.EditValue = Enum.GetName(typeof(LSDeviceType), device);
				(barListItem_Slammer as DevExpress.XtraBars.BarEditItem).Tag = null;
				// ID is left at Guid.Empty here.
				SlamminGUI.GenericTestSettings settings = new SlamminGUI.GenericTestSettings
				{
					Name = name,
					Mode = mode,
					Device = device,
				};

				// TestMode.None gives a null control, which matches no case below, so the row is
				// added with no Settings. Any other unlisted mode throws, and the finally block
				// still refreshes the grid.
				IDeviceConnection control = mode switch
				{
					SlamminGUI.Slamming.TestMode.None => null,
					SlamminGUI.Slamming.TestMode.Transient => new SweepController(),
					SlamminGUI.Slamming.TestMode.PulseTrain => new SweepSettings2(),
					SlamminGUI.Slamming.TestMode.Impedance => new SweepChannel(),
					SlamminGUI.Slamming.TestMode.DCLoad => new SlammerDeviceConfig(),
					SlamminGUI.Slamming.TestMode.Delay => new DelayTest(),
					_ => throw new InvalidOperationException(),
				};

				switch (control)
				{
					case SweepController tc:
						// The controller is sent this row's device before any of its getters are
						// read.
						tc.Send(64, device, 1, null);
						// Each setting starts from the controller's value. The matching CSV field
						// is then parsed into it, and a missing or unparsable field ends the load.
						settings.Offset = new BoundedValue<UnitsNet.ElectricCurrent>(tc.CurrentBaseline());
						settings.Amplitude = new SweepParameter<UnitsNet.ElectricCurrent>((BoundedValue<UnitsNet.ElectricCurrent>)tc.CurrentSweep(), true);
						settings.OnTime = new BoundedValue<UnitsNet.Duration>(tc.GetDelayTime());
						settings.OffTime = new BoundedValue<UnitsNet.Duration>(tc.GetHoldTime());
						settings.EdgeTime = new SweepParameter<UnitsNet.Duration>((BoundedValue<UnitsNet.Duration>)tc.GetPulseDurationSweep(), true);
						settings.CaptureCount = new BoundedValue<ushort>(tc.GetSampleCount());

						if (!reader.TryGetField("Offset", out string offsetCurrent) || !settings.Offset.TryParseText(offsetCurrent))
						{
							failedStatusString = "Offset";
							return;
						}

						if (!reader.TryGetField("Amplitude", out string amplitudeCurrent) || !settings.Amplitude.TryParseText(amplitudeCurrent))
						{
							failedStatusString = "Amplitude";
							return;
						}

						if (!reader.TryGetField("OnTime", out string onTime) || !settings.OnTime.TryParseText(onTime))
						{
							failedStatusString = "OnTime";
							return;
						}

						if (!reader.TryGetField("OffTime", out string offTime) || !settings.OffTime.TryParseText(offTime))
						{
							failedStatusString = "OffTime";
							return;
						}

						if (!reader.TryGetField("EdgeTime", out string edgeTime) || !settings.EdgeTime.TryParseText(edgeTime))
						{
							failedStatusString = "EdgeTime";
							return;
						}

						if (!reader.TryGetField("CaptureCount", out string captureCount) || !settings.CaptureCount.TryParseText(captureCount))
						{
							failedStatusString = "CaptureCount";
							return;
						}

						// Editors in the edit form appear in the order of this array.
						settings.Settings = new ITypeQuery[]
						{
							settings.Offset,
							settings.Amplitude,
							settings.OnTime,
							settings.OffTime,
							settings.EdgeTime,
							settings.CaptureCount,
						};

						break;

					case SweepSettings2 pc:
						pc.Send(64, device, 1, null);
						settings.Offset = new BoundedValue<UnitsNet.ElectricCurrent>(pc.GetHighCurrent());
						// The second argument is false here, where the sweep-based parameters in
						// this case pass true.
						settings.Amplitude = new SweepParameter<UnitsNet.ElectricCurrent>(pc.GetLowCurrent(), false);
						settings.Frequency = new SweepParameter<UnitsNet.Frequency>((BoundedValue<UnitsNet.Frequency>)pc.GetFrequencySweep(), true);
						settings.Duty = new SweepParameter<UnitsNet.Ratio>((BoundedValue<UnitsNet.Ratio>)pc.GetRatioSweep(), true);
						settings.OnTime = new SweepParameter<UnitsNet.Duration>(pc.GetDurationSetting(), true);
						settings.CaptureCount = new BoundedValue<ushort>(pc.GetSampleCount());

						if (!reader.TryGetField("Offset", out string ptOffsetCurrent) || !settings.Offset.TryParseText(ptOffsetCurrent))
						{
							failedStatusString = "Offset";
							return;
						}

						if (!reader.TryGetField("Amplitude", out string ptAmplitudeCurrent) || !settings.Amplitude.TryParseText(ptAmplitudeCurrent))
						{
							failedStatusString = "Amplitude";
							return;
						}

						if (!reader.TryGetField("Frequency", out string ptFrequency) || !settings.Frequency.TryParseText(ptFrequency))
						{
							failedStatusString = "Frequency";
							return;
						}

						if (!reader.TryGetField("Duty", out string ptDuty) || !settings.Duty.TryParseText(ptDuty))
						{
							failedStatusString = "Duty";
							return;
						}

						if (!reader.TryGetField("OnTime", out string ptOnTime) || !settings.OnTime.TryParseText(ptOnTime))
						{
							failedStatusString = "OnTime";
							return;
						}

						if (!reader.TryGetField("CaptureCount", out string ptCaptureCount) || !settings.CaptureCount.TryParseText(ptCaptureCount))
						{
							failedStatusString = "CaptureCount";
							return;
						}

						settings.Settings = new ITypeQuery[]
						{
							settings.Offset,
							settings.Amplitude,
							settings.OnTime,
							settings.Frequency,
							settings.Duty,
							settings.CaptureCount,
						};
						break;

					case SweepChannel ic:
						ic.Send(64, device, 1, null);
						settings.Offset = new BoundedValue<UnitsNet.ElectricCurrent>(ic.GetHighCurrent());
						settings.Amplitude = new SweepParameter<UnitsNet.ElectricCurrent>(ic.GetLowCurrent(), false);
						settings.Frequency = new SweepParameter<UnitsNet.Frequency>((BoundedValue<UnitsNet.Frequency>)ic.GetFrequency(), true);

						if (!reader.TryGetField("Offset", out string iOffsetCurrent) || !settings.Offset.TryParseText(iOffsetCurrent))
						{
							failedStatusString = "Offset";
							return;
						}

						if (!reader.TryGetField("Amplitude", out string iAmplitudeCurrent) || !settings.Amplitude.TryParseText(iAmplitudeCurrent))
						{
							failedStatusString = "Amplitude";
							return;
						}

						if (!reader.TryGetField("Frequency", out string iFrequency) || !settings.Frequency.TryParseText(iFrequency))
						{
							failedStatusString = "Frequency";
							return;
						}

						settings.Settings = new ITypeQuery[]
						{
							settings.Offset,
							settings.Amplitude,
							settings.Frequency,
						};
						break;

					case SlammerDeviceConfig dc:
						dc.Send(64, device, 1, null);
						settings.Amplitude = new SweepParameter<UnitsNet.ElectricCurrent>(dc.GetCurrentParameter(), false);
						settings.OnTime = new BoundedValue<UnitsNet.Duration>(dc.GetDurationParameter());

						if (!reader.TryGetField("Amplitude", out string dcAmplitudeCurrent) || !settings.Amplitude.TryParseText(dcAmplitudeCurrent))
						{
							failedStatusString = "Amplitude";
							return;
						}

						if (!reader.TryGetField("OnTime", out string dcOnTime) || !settings.OnTime.TryParseText(dcOnTime))
						{
							failedStatusString = "OnTime";
							return;
						}

						settings.Settings = new ITypeQuery[]
						{
							settings.Amplitude,
							settings.OnTime,
						};
						break;

					case DelayTest tdc:
						tdc.Send(64, device, 1, null);
						settings.OnTime = new BoundedValue<UnitsNet.Duration>(tdc.GetDelayTime());

						if (!reader.TryGetField("OnTime", out string ddcOnTime) || !settings.OnTime.TryParseText(ddcOnTime))
						{
							failedStatusString = "OnTime";
							return;
						}

						settings.Settings = new ITypeQuery[]
						{
							settings.OnTime,
						};
						break;
				}

				// Reached only once every field that this mode needs has parsed.
				settingsList.Add(settings);
			}
		}
		finally
		{
			// Only field failures set this string. For example, a bad Duty on Test #3 clears the
			// rows that were already added and reports "Failure to assign Duty to Test #3".
			if (!string.IsNullOrWhiteSpace(failedStatusString))
			{
				settingsList.Clear();
				MessageBox.Show($"Failure to assign {failedStatusString} to Test #{index}", "Error Reading File", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// Runs on success, on early return and on an exception, so the grid always shows the
			// final list.
			LoadSlammerEditorView.RefreshDataSource();
		}
	}

	/// <summary>
	/// The list is cleared and rebound before the dialog is shown, so cancelling the dialog leaves
	/// the grid empty.
	/// </summary>
	private void barButtonItem_Open_ItemClick(object sender, ItemClickEventArgs e)
    {
        string filename = string.Empty;
        settingsList.Clear();
        LoadSlammerEditorView.DataSource = settingsList;
        LoadSlammerEditorView.RefreshDataSource();
        using (var open_log_dialog = new OpenFileDialog())
        {
            open_log_dialog.Filter = "Load Slammer (*.CSVs)|*.csv";
            if (open_log_dialog.ShowDialog() != DialogResult.OK) { return; }
            filename = open_log_dialog.FileName;
        }            

        LoadSettingsFile(filename);
    }

    private void barButtonItem_Save_ItemClick(object sender, ItemClickEventArgs e)
    {
        // An empty grid writes no file and shows no dialog.
        if(gridView1.RowCount == 0) { return; }
        string filename = string.Empty;
        using (var save_dialog = new SaveFileDialog())
        {
            save_dialog.Filter = "Load Slammer (*.CSVs)|*.csv";
            if (save_dialog.ShowDialog() != DialogResult.OK) { return; }
            filename = save_dialog.FileName;
        }

        using CsvWriter writer = new CsvWriter(File.CreateText(filename), CultureInfo.CurrentCulture, false);
        List<string> columns = new List<string>();
        // Every grid column is written, whatever the row's mode. LoadSettingsFile reads back only
        // the fields that the mode needs, and it needs the Name, Device and Mode headers that this
        // writes.
        foreach (GridColumn col in gridView1.Columns) //Write Header
        {
            columns.Add(col.FieldName);
            writer.WriteField(col.FieldName);
        }

        writer.NextRecord();
        for (int record = 0; record < gridView1.RowCount; record++)
        {
            foreach (string column in columns)
            {
                // Cells are read by grid row index in the view's current order.
                writer.WriteField(gridView1.GetRowCellValue(record, column));
            }

            writer.NextRecord();
        }
    }

    /// <summary>
    /// Rebuilds settingsList from the session's tests with every row set to the device chosen in
    /// the combo. It runs at construction and when the combo selection changes, and skips the
    /// rebuild while LoadSettingsFile holds Tag.
    /// </summary>
    private void Toggle_Slammer(object sender, EventArgs e)
    {
        if ((barListItem_Slammer as DevExpress.XtraBars.BarEditItem).Tag != null) { return; }
        LSDeviceType slammerType = (LSDeviceType)Enum.Parse(typeof(LSDeviceType), barListItem_Slammer.EditValue as string);
        settingsList.Clear();
        foreach (SlamTestSession testParameters in MainForm.Current.session.GetTests())
        {
            // Each test's form releases its pages before the test's device controller is fetched
            // or created for the new device.
            testParameters.TestForm?.DisposePages();
            SlamminGUI.GenericTestSettings settings = new SlamminGUI.GenericTestSettings();
            
            // The session ID is what lets btn_AcceptEdits_Click match this row back to its
            // existing test.
            settings.ID = testParameters.GetSessionId();
            settings.Name = testParameters.GetSessionName();
            settings.Mode = testParameters.GetTestMode();
            settings.Device = slammerType;

            // Unlike LoadSettingsFile, the controller comes from the test itself, so its current
            // values seed the row.
            var control = testParameters.GetOrCreateDeviceTest(testParameters.GetTestMode(), slammerType);

            switch (control)
            {
                case SweepController tc:
                    tc.Send(64, slammerType, 1, null);
                    settings.Amplitude = new SweepParameter<UnitsNet.ElectricCurrent>((BoundedValue<UnitsNet.ElectricCurrent>)tc.CurrentSweep(), true);
                    settings.Offset = new BoundedValue<UnitsNet.ElectricCurrent>(tc.CurrentBaseline());
                    settings.OnTime = new BoundedValue<UnitsNet.Duration>(tc.GetDelayTime());
                    settings.OffTime = new BoundedValue<UnitsNet.Duration>(tc.GetHoldTime());
                    settings.EdgeTime = new SweepParameter<UnitsNet.Duration>((BoundedValue<UnitsNet.Duration>)tc.GetPulseDurationSweep(), true);
                    settings.CaptureCount = new BoundedValue<ushort>(tc.GetSampleCount());

                    settings.Settings = new ITypeQuery[]
                    {
                        settings.Offset,
                        settings.Amplitude,
                        settings.OnTime,
                        settings.OffTime,
                        settings.EdgeTime,
                        settings.CaptureCount,
                    };
                    break;

                case SweepSettings2 pc:
                    pc.Send(64, slammerType, 1, null);
                    settings.Amplitude = new SweepParameter<UnitsNet.ElectricCurrent>(pc.GetLowCurrent(), false);
                    settings.Offset = new BoundedValue<UnitsNet.ElectricCurrent>(pc.GetHighCurrent());
                    settings.Frequency = new SweepParameter<UnitsNet.Frequency>((BoundedValue<UnitsNet.Frequency>)pc.GetFrequencySweep(), true);
                    settings.Duty = new SweepParameter<UnitsNet.Ratio>((BoundedValue<UnitsNet.Ratio>)pc.GetRatioSweep(), true);
                    settings.OnTime = new SweepParameter<UnitsNet.Duration>(pc.GetDurationSetting(), true);
                    settings.CaptureCount = new BoundedValue<ushort>(pc.GetSampleCount());

                    settings.Settings = new ITypeQuery[]
                    {
                        settings.Offset,
                        settings.Amplitude,
                        settings.OnTime,
                        settings.Frequency,
                        settings.Duty,
                        settings.CaptureCount,
                    };
                    break;

                case SweepChannel ic:
                    ic.Send(64, slammerType, 1, null);
                    settings.Amplitude = new SweepParameter<UnitsNet.ElectricCurrent>(ic.GetLowCurrent(), false);
                    settings.Offset = new BoundedValue<UnitsNet.ElectricCurrent>(ic.GetHighCurrent());
                    settings.Frequency = new SweepParameter<UnitsNet.Frequency>((BoundedValue<UnitsNet.Frequency>)ic.GetFrequency(), true);

                    settings.Settings = new ITypeQuery[]
                    {
                        settings.Offset,
                        settings.Amplitude,
                        settings.Frequency,
                    };
                    break;

                case SlammerDeviceConfig dc:
                    dc.Send(64, slammerType, 1, null);
                    settings.Amplitude = new SweepParameter<UnitsNet.ElectricCurrent>(dc.GetCurrentParameter(), false);
                    settings.OnTime = new BoundedValue<UnitsNet.Duration>(dc.GetDurationParameter());
					
                    settings.Settings = new ITypeQuery[]
                    {
                        settings.Amplitude,
                        settings.OnTime,
                    };
                    break;

                case DelayTest tdc:
                    tdc.Send(64, slammerType, 1, null);
                    settings.OnTime = new BoundedValue<UnitsNet.Duration>(tdc.GetDelayTime());
                    
                    settings.Settings = new ITypeQuery[]
                    {
                        settings.OnTime,
                    };
                    break;
            }

            settingsList.Add(settings);
        }

        // Rebinding and refreshing make the grid pick up the cleared and refilled list.
        LoadSlammerEditorView.DataSource = settingsList;
        LoadSlammerEditorView.RefreshDataSource();
    }

    /// <summary>
    /// Returns the first edit-form editor that is bound to the given setting, or null if none is.
    /// Every panel control is cast to ISettingsAccessor, which holds while the panel contains only
    /// editors added by gridView1_EditFormShowing.
    /// </summary>
    public ISettingsAccessor? FindEditorFor(ITypeQuery setting)
    {
        ISettingsAccessor? control = null;
        foreach (ISettingsAccessor child in editFormPanel.Controls)
        {
            if (!child.IsBoundTo(setting)) { continue; }
            control = child;
            break;
        }

        return control;
    }

    /// <summary>
    /// The offset is kept at half the amplitude or more, so the current never swings below zero.
    /// SweepChannel.Send gives the offset half the amplitude's range.
    /// </summary>
    private void OnImpedanceSettingChanged()
    {
        // Values are read from the editors, not from the settings, because editor values reach the
        // bindings only when the edit form is hidden. For example, amplitude 4 raises an offset of
        // 1.5 to 2.
        decimal amplitude = FindEditorFor(SelectedSettings.Amplitude).GetPrimaryValue();
        ISettingsAccessor offset = FindEditorFor(SelectedSettings.Offset);
        if (offset.GetPrimaryValue() < amplitude / 2)
        {
            offset.SetPrimaryValue(amplitude / 2);
        }
    }

    /// <summary>
    /// Builds the edit form for the row being opened, with one QuantitySlider per entry in that
    /// row's Settings.
    /// </summary>
    private void gridView1_EditFormShowing(object sender, EditFormShowingEventArgs e)
    {
        // Editors from a previously opened row are dropped first, so FindEditorFor only sees this
        // row's editors.
        editFormPanel.Controls.Clear();
        // The row handle is mapped to its index in the data source, which is the index into
        // settingsList.
        int senderSource = gridView1.GetDataSourceRowIndex(e.RowHandle);
        
        SelectedSettings = settingsList[senderSource];
        if (settingsList != null)
        {
            foreach (ITypeQuery setting in SelectedSettings.Settings)
            {
                var control_type = setting.ResultType();
                // The slider is closed over the setting's result type, for example
                // QuantitySlider<Duration> for an OnTime duration.
                var wrapper_type = typeof(QuantitySlider<>).MakeGenericType(control_type);
                var ctor = wrapper_type.GetConstructors();
                // The first constructor is invoked with no arguments.
                ISettingsAccessor editor = ctor[0].Invoke(null) as ISettingsAccessor;
                Control wrapped_control = editor as Control;

                // The editor gets the setting's query before it is bound to the setting.
                editor.ApplySettings(setting.Query());
                editor.SetBinding(setting);
                if (SelectedSettings.Mode == SlamminGUI.Slamming.TestMode.Impedance)
                {
                    // Only impedance rows keep their offset tied to the amplitude while values
                    // change.
                    editor.AddValueChangedAction(OnImpedanceSettingChanged);
                }

                wrapped_control.Dock = DockStyle.Top;
                editFormPanel.Controls.Add(wrapped_control);
                // With Dock Top, bringing each new editor to the front stacks the editors downward
                // in array order.
                wrapped_control.BringToFront();
                // A query that asks for a refresh gets one after its editor has been set up.
                if (setting.Query().RequiresRefresh())
                {
                    setting.Query().Refresh();
                }
            }
        }
    }

    /// <summary>
    /// Closes without touching the session's tests.
    /// </summary>
    private void btn_CancelEdits_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// Accepts the current rows the same way the OK button does, which also closes the form.
    /// </summary>
    public void ConfirmSettings()
    {
        btn_AcceptEdits_Click(this, EventArgs.Empty);
    }

    /// <summary>
    /// Rebuilds the session's test list from settingsList and then closes the form with
    /// DialogResult.Yes.
    /// </summary>
    private void btn_AcceptEdits_Click(object sender, EventArgs e)
    {
        // The copy is taken before the clear, because existing tests are matched and reused from
        // it.
        List<SlamTestSession> preTests = new List<SlamTestSession>(MainForm.Current.session.GetTests());
        MainForm.Current.session.GetTests().Clear();
        foreach (SlamminGUI.GenericTestSettings test in settingsList)
        {
            // Rows without an ID, such as every row loaded from a file, become new tests.
            if (test.ID == Guid.Empty)
            {
                MainForm.Current.session.AddGenericTest(test);
                continue;
            }

            SlamTestSession master = preTests.Find(session => session.GetSessionId() == test.ID);

            // A row whose ID matches no prior test is dropped.
            if (master == null) { continue; }

            // An existing test takes the row's values and is re-added, which keeps the session's
            // test order the same as the grid's row order.
            master.ApplySettings(test);
            MainForm.Current.session.GetTests().Add(master);
        }

        // Tests left out of the rebuilt list are removed, which closes their windows, once this form
        // has closed: Mono ignores closing them while it is the modal form.
        foreach (SlamTestSession dropped in preTests.Except(MainForm.Current.session.GetTests()))
            MainForm.Current.BeginInvoke(new Action(() => MainForm.Current.session.RemoveTest(dropped)));

        // The menu is rebuilt from the list after it has been rebuilt.
        MainForm.Current.RebuildTestMenu();

        DialogResult = DialogResult.Yes;
        Close();
    }

    /// <summary>
    /// Releases the designer's component container along with the form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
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
        this.components = new System.ComponentModel.Container();
        this.LoadSlammerEditorView = new DevExpress.XtraGrid.GridControl();
        this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
        this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
        this.colDevice = new DevExpress.XtraGrid.Columns.GridColumn();
        this.colMode = new DevExpress.XtraGrid.Columns.GridColumn();
        this.colOffset = new DevExpress.XtraGrid.Columns.GridColumn();
        this.colAmplitude = new DevExpress.XtraGrid.Columns.GridColumn();
        this.colOnTime = new DevExpress.XtraGrid.Columns.GridColumn();
        this.colOffTime = new DevExpress.XtraGrid.Columns.GridColumn();
        this.colEdgeTime = new DevExpress.XtraGrid.Columns.GridColumn();
        this.colFrequency = new DevExpress.XtraGrid.Columns.GridColumn();
        this.colDuty = new DevExpress.XtraGrid.Columns.GridColumn();
        this.colCaptureCount = new DevExpress.XtraGrid.Columns.GridColumn();
        this.barManager = new DevExpress.XtraBars.BarManager(this.components);
        this.FileBar = new DevExpress.XtraBars.Bar();
        this.barSubItem_File = new DevExpress.XtraBars.BarSubItem();
        this.barButtonItem_Open = new DevExpress.XtraBars.BarButtonItem();
        this.barButtonItem_Save = new DevExpress.XtraBars.BarButtonItem();
        this.barListItem_Slammer = new DevExpress.XtraBars.BarEditItem();
        this.BoolRepo_DeviceEdit = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
        this.btn_AcceptEdits = new DevExpress.XtraEditors.SimpleButton();
        this.mainLayoutControl = new DevExpress.XtraLayout.LayoutControl();
        this.LSTestLayoutControl = new DevExpress.XtraEditors.PanelControl();
        this.btn_CancelEdits = new DevExpress.XtraEditors.SimpleButton();
        this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
        this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
        this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
        this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
        this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
        ((System.ComponentModel.ISupportInitialize)(this.LoadSlammerEditorView)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.BoolRepo_DeviceEdit)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.mainLayoutControl)).BeginInit();
        this.mainLayoutControl.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.LSTestLayoutControl)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
        this.SuspendLayout();
        // 
        // LoadSlammerEditorView
        // 
        this.LoadSlammerEditorView.DataSource = typeof(SlamminGUI.GenericTestSettings);
        this.LoadSlammerEditorView.Location = new System.Drawing.Point(12, 12);
        this.LoadSlammerEditorView.MainView = this.gridView1;
        this.LoadSlammerEditorView.Name = "LoadSlammerEditorView";
        this.LoadSlammerEditorView.Size = new System.Drawing.Size(691, 384);
        this.LoadSlammerEditorView.TabIndex = 0;
        this.LoadSlammerEditorView.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
        this.gridView1});
        // 
        // gridView1
        // 
        this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
        this.colName,
        this.colDevice,
        this.colMode,
        this.colOffset,
        this.colAmplitude,
        this.colOnTime,
        this.colOffTime,
        this.colEdgeTime,
        this.colFrequency,
        this.colDuty,
        this.colCaptureCount});
        this.gridView1.GridControl = this.LoadSlammerEditorView;
        this.gridView1.Name = "gridView1";
        this.gridView1.OptionsBehavior.EditingMode = DevExpress.XtraGrid.Views.Grid.GridEditingMode.EditForm;
        this.gridView1.OptionsCustomization.AllowQuickHideColumns = false;
        this.gridView1.OptionsCustomization.AllowSort = false;
        this.gridView1.OptionsNavigation.AutoFocusNewRow = true;
        this.gridView1.OptionsView.ShowGroupPanel = false;
        this.gridView1.EditFormShowing += new DevExpress.XtraGrid.Views.Grid.EditFormShowingEventHandler(this.gridView1_EditFormShowing);

        this.gridView1.EditFormHidden += delegate (object? sender, EditFormHiddenEventArgs e)
        {
            foreach (ISettingsAccessor child in editFormPanel.Controls)
            {
                child.PushToBinding();
            }
        };
        // 
        // colName
        // 
        this.colName.FieldName = "Name";
        this.colName.Name = "colName";
        this.colName.Visible = true;
        this.colName.VisibleIndex = 0;
        // 
        // colDevice
        // 
        this.colDevice.FieldName = "Device";
        this.colDevice.Name = "colDevice";
        this.colDevice.Visible = true;
        this.colDevice.VisibleIndex = 1;
        // 
        // colMode
        // 
        this.colMode.FieldName = "Mode";
        this.colMode.Name = "colMode";
        this.colMode.Visible = true;
        this.colMode.VisibleIndex = 2;
        // 
        // colOffset
        // 
        this.colOffset.FieldName = "Offset";
        this.colOffset.Name = "colOffset";
        this.colOffset.Visible = true;
        this.colOffset.VisibleIndex = 3;
        // 
        // colAmplitude
        // 
        this.colAmplitude.FieldName = "Amplitude";
        this.colAmplitude.Name = "colAmplitude";
        this.colAmplitude.Visible = true;
        this.colAmplitude.VisibleIndex = 4;
        // 
        // colOnTime
        // 
        this.colOnTime.FieldName = "OnTime";
        this.colOnTime.Name = "colOnTime";
        this.colOnTime.Visible = true;
        this.colOnTime.VisibleIndex = 5;
        // 
        // colOffTime
        // 
        this.colOffTime.FieldName = "OffTime";
        this.colOffTime.Name = "colOffTime";
        this.colOffTime.Visible = true;
        this.colOffTime.VisibleIndex = 6;
        // 
        // colEdgeTime
        // 
        this.colEdgeTime.FieldName = "EdgeTime";
        this.colEdgeTime.Name = "colEdgeTime";
        this.colEdgeTime.Visible = true;
        this.colEdgeTime.VisibleIndex = 7;
        // 
        // colFrequency
        // 
        this.colFrequency.FieldName = "Frequency";
        this.colFrequency.Name = "colFrequency";
        this.colFrequency.Visible = true;
        this.colFrequency.VisibleIndex = 8;
        // 
        // colDuty
        // 
        this.colDuty.FieldName = "Duty";
        this.colDuty.Name = "colDuty";
        this.colDuty.Visible = true;
        this.colDuty.VisibleIndex = 9;
        // 
        // colCaptureCount
        // 
        this.colCaptureCount.FieldName = "CaptureCount";
        this.colCaptureCount.Name = "colCaptureCount";
        this.colCaptureCount.Visible = true;
        this.colCaptureCount.VisibleIndex = 10;
        // 
        // barManager
        // 
        this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
        this.FileBar});
        this.barManager.DockControls.Add(this.barDockControlTop);
        this.barManager.DockControls.Add(this.barDockControlBottom);
        this.barManager.DockControls.Add(this.barDockControlLeft);
        this.barManager.DockControls.Add(this.barDockControlRight);
        this.barManager.Form = this;
        this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
        this.barSubItem_File,
        this.barButtonItem_Open,
        this.barButtonItem_Save,
        this.barListItem_Slammer});
        this.barManager.MainMenu = this.FileBar;
        this.barManager.MaxItemId = 4;
        this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
        BoolRepo_DeviceEdit});
        // 
        // FileBar
        // 
        this.FileBar.BarName = "Main menu";
        this.FileBar.DockCol = 0;
        this.FileBar.DockRow = 0;
        this.FileBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
        this.FileBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem_File),
        new DevExpress.XtraBars.LinkPersistInfo(this.barListItem_Slammer)});
        this.FileBar.OptionsBar.MultiLine = true;
        this.FileBar.OptionsBar.UseWholeRow = true;
        this.FileBar.Text = "Main menu";
        // 
        // barSubItem_File
        // 
        this.barSubItem_File.Caption = "File";
        this.barSubItem_File.Id = 0;
        this.barSubItem_File.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Open),
        new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Save)});
        this.barSubItem_File.Name = "barSubItem_File";
        // 
        // barButtonItem_Open
        // 
        this.barButtonItem_Open.Caption = "Open";
        this.barButtonItem_Open.Id = 1;
        this.barButtonItem_Open.Name = "barButtonItem_Open";
        this.barButtonItem_Open.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Open_ItemClick);
        // 
        // barButtonItem_Save
        // 
        this.barButtonItem_Save.Caption = "Save";
        this.barButtonItem_Save.Id = 2;
        this.barButtonItem_Save.Name = "barButtonItem_Save";
        this.barButtonItem_Save.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem_Save_ItemClick);
        // 
        // barListItem_Slammer
        // 
        this.barListItem_Slammer.Caption = "Device Revision";
        this.barListItem_Slammer.Edit = this.BoolRepo_DeviceEdit;
        this.barListItem_Slammer.EditWidth = 100;
        this.barListItem_Slammer.Id = 3;
        this.barListItem_Slammer.Name = "barListItem_Slammer";
        // 
        // BoolRepo_DeviceEdit
        // 
        this.BoolRepo_DeviceEdit.AutoHeight = false;
        this.BoolRepo_DeviceEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.BoolRepo_DeviceEdit.Name = "BoolRepo_Yes_No";
        this.BoolRepo_DeviceEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        this.BoolRepo_DeviceEdit.SelectedIndexChanged += new System.EventHandler(this.Toggle_Slammer);
        // 
        // barDockControlTop
        // 
        this.barDockControlTop.CausesValidation = false;
        this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
        this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
        this.barDockControlTop.Manager = this.barManager;
        this.barDockControlTop.Size = new System.Drawing.Size(715, 23);
        // 
        // barDockControlBottom
        // 
        this.barDockControlBottom.CausesValidation = false;
        this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.barDockControlBottom.Location = new System.Drawing.Point(0, 457);
        this.barDockControlBottom.Manager = this.barManager;
        this.barDockControlBottom.Size = new System.Drawing.Size(715, 0);
        // 
        // barDockControlLeft
        // 
        this.barDockControlLeft.CausesValidation = false;
        this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
        this.barDockControlLeft.Location = new System.Drawing.Point(0, 23);
        this.barDockControlLeft.Manager = this.barManager;
        this.barDockControlLeft.Size = new System.Drawing.Size(0, 434);
        // 
        // barDockControlRight
        // 
        this.barDockControlRight.CausesValidation = false;
        this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
        this.barDockControlRight.Location = new System.Drawing.Point(715, 23);
        this.barDockControlRight.Manager = this.barManager;
        this.barDockControlRight.Size = new System.Drawing.Size(0, 434);
        // 
        // btn_AcceptEdits
        // 
        this.btn_AcceptEdits.Location = new System.Drawing.Point(12, 400);
        this.btn_AcceptEdits.Name = "btn_AcceptEdits";
        this.btn_AcceptEdits.Size = new System.Drawing.Size(95, 22);
        this.btn_AcceptEdits.StyleController = this.mainLayoutControl;
        this.btn_AcceptEdits.TabIndex = 2;
        this.btn_AcceptEdits.Text = "OK";
        this.btn_AcceptEdits.Click += new System.EventHandler(this.btn_AcceptEdits_Click);
        // 
        // mainLayoutControl
        // 
        this.mainLayoutControl.Controls.Add(this.LSTestLayoutControl);
        this.mainLayoutControl.Controls.Add(this.btn_CancelEdits);
        this.mainLayoutControl.Controls.Add(this.btn_AcceptEdits);
        this.mainLayoutControl.Controls.Add(this.LoadSlammerEditorView);
        this.mainLayoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.mainLayoutControl.Location = new System.Drawing.Point(0, 23);
        this.mainLayoutControl.Name = "layoutControl1";
        this.mainLayoutControl.Root = this.Root;
        this.mainLayoutControl.Size = new System.Drawing.Size(715, 434);
        this.mainLayoutControl.TabIndex = 7;
        this.mainLayoutControl.Text = "layoutControl1";
        // 
        // LSTestLayoutControl
        // 
        this.LSTestLayoutControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.LSTestLayoutControl.Location = new System.Drawing.Point(111, 400);
        this.LSTestLayoutControl.Name = "LSTestLayoutControl";
        this.LSTestLayoutControl.Size = new System.Drawing.Size(493, 22);
        this.LSTestLayoutControl.TabIndex = 4;
        // 
        // btn_CancelEdits
        // 
        this.btn_CancelEdits.Location = new System.Drawing.Point(608, 400);
        this.btn_CancelEdits.Name = "btn_CancelEdits";
        this.btn_CancelEdits.Size = new System.Drawing.Size(95, 22);
        this.btn_CancelEdits.StyleController = this.mainLayoutControl;
        this.btn_CancelEdits.TabIndex = 3;
        this.btn_CancelEdits.Text = "Cancel";
        this.btn_CancelEdits.Click += new System.EventHandler(this.btn_CancelEdits_Click);
        // 
        // Root
        // 
        this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
        this.Root.GroupBordersVisible = false;
        this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
        this.layoutControlItem1,
        this.layoutControlItem2,
        this.layoutControlItem3,
        this.layoutControlItem4});
        this.Root.Name = "Root";
        this.Root.Size = new System.Drawing.Size(715, 434);
        this.Root.TextVisible = false;
        // 
        // layoutControlItem1
        // 
        this.layoutControlItem1.Control = this.LoadSlammerEditorView;
        this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
        this.layoutControlItem1.Name = "layoutControlItem1";
        this.layoutControlItem1.Size = new System.Drawing.Size(695, 388);
        this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
        this.layoutControlItem1.TextVisible = false;
        // 
        // layoutControlItem2
        // 
        this.layoutControlItem2.Control = this.btn_AcceptEdits;
        this.layoutControlItem2.Location = new System.Drawing.Point(0, 388);
        this.layoutControlItem2.MaxSize = new System.Drawing.Size(99, 26);
        this.layoutControlItem2.MinSize = new System.Drawing.Size(99, 26);
        this.layoutControlItem2.Name = "layoutControlItem2";
        this.layoutControlItem2.Size = new System.Drawing.Size(99, 26);
        this.layoutControlItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
        this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
        this.layoutControlItem2.TextVisible = false;
        // 
        // layoutControlItem3
        // 
        this.layoutControlItem3.Control = this.btn_CancelEdits;
        this.layoutControlItem3.Location = new System.Drawing.Point(596, 388);
        this.layoutControlItem3.MaxSize = new System.Drawing.Size(99, 26);
        this.layoutControlItem3.MinSize = new System.Drawing.Size(99, 26);
        this.layoutControlItem3.Name = "layoutControlItem3";
        this.layoutControlItem3.Size = new System.Drawing.Size(99, 26);
        this.layoutControlItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
        this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
        this.layoutControlItem3.TextVisible = false;
        // 
        // layoutControlItem4
        // 
        this.layoutControlItem4.Control = this.LSTestLayoutControl;
        this.layoutControlItem4.Location = new System.Drawing.Point(99, 388);
        this.layoutControlItem4.Name = "layoutControlItem4";
        this.layoutControlItem4.Size = new System.Drawing.Size(497, 26);
        this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
        this.layoutControlItem4.TextVisible = false;
        // 
        // TestSettingsForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(715, 457);
        this.Controls.Add(this.mainLayoutControl);
        this.Controls.Add(this.barDockControlLeft);
        this.Controls.Add(this.barDockControlRight);
        this.Controls.Add(this.barDockControlBottom);
        this.Controls.Add(this.barDockControlTop);
        this.Name = "LoadSlammerEditForm";
        this.Text = "Load Slammer Test Configuration";
        ((System.ComponentModel.ISupportInitialize)(this.LoadSlammerEditorView)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.BoolRepo_DeviceEdit)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.mainLayoutControl)).EndInit();
        this.mainLayoutControl.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.LSTestLayoutControl)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Grid control whose main view is gridView1. Its data source is settingsList once
    /// Toggle_Slammer has run.
    /// </summary>
    private DevExpress.XtraGrid.GridControl LoadSlammerEditorView;
    /// <summary>
    /// Uses the custom edit form panel. Its EditFormHidden handler pushes each editor's value into
    /// its bound setting.
    /// </summary>
    private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
    private DevExpress.XtraBars.BarManager barManager;
    private DevExpress.XtraBars.Bar FileBar;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.BarSubItem barSubItem_File;
    private DevExpress.XtraBars.BarButtonItem barButtonItem_Open;
    private DevExpress.XtraBars.BarButtonItem barButtonItem_Save;
    private DevExpress.XtraLayout.LayoutControl mainLayoutControl;
    private DevExpress.XtraEditors.PanelControl LSTestLayoutControl;
    private DevExpress.XtraEditors.SimpleButton btn_CancelEdits;
    private DevExpress.XtraEditors.SimpleButton btn_AcceptEdits;
    private DevExpress.XtraLayout.LayoutControlGroup Root;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
    private DevExpress.XtraGrid.Columns.GridColumn colName;
    private DevExpress.XtraGrid.Columns.GridColumn colMode;
    private DevExpress.XtraGrid.Columns.GridColumn colOffset;
    private DevExpress.XtraGrid.Columns.GridColumn colAmplitude;
    private DevExpress.XtraGrid.Columns.GridColumn colOnTime;
    private DevExpress.XtraGrid.Columns.GridColumn colOffTime;
    private DevExpress.XtraGrid.Columns.GridColumn colEdgeTime;
    private DevExpress.XtraGrid.Columns.GridColumn colFrequency;
    private DevExpress.XtraGrid.Columns.GridColumn colDuty;
    private DevExpress.XtraGrid.Columns.GridColumn colCaptureCount;
    private DevExpress.XtraGrid.Columns.GridColumn colDevice;
    /// <summary>
    /// Its Tag is used as a flag that makes Toggle_Slammer return early, and its EditValue holds
    /// the device name as a string.
    /// </summary>
    private DevExpress.XtraBars.BarEditItem barListItem_Slammer;
    /// <summary>
    /// Device list for the combo. The constructor fills it, and its SelectedIndexChanged event
    /// calls Toggle_Slammer.
    /// </summary>
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox BoolRepo_DeviceEdit;

    #endregion
}
