/*
 * Shows the session's tests as rows of a tree and keeps that tree, the main form's test menu and
 * MainForm.Current.session in step. CreateDocked or ShowInPanel builds the panel and stores it in
 * the static Instance, and OnPanelClosed clears it again. Toolbar and context-menu clicks add,
 * clone, rename or delete tests through the session, then relabel or rebuild the rows, whose Tag
 * holds the SlamTestSession. The public Request, Refresh, Reload and SetBusy methods run their
 * work through ControlExtensions.InvokeOnUiThread. SetBusy switches between the editing state and
 * the running state, in which only Play is enabled.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using SlamminGUI.Slamming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

public sealed partial class ScenarioPanel : XtraUserControl, IChartForm
{
    /// <summary>
    /// Each call to CreateDocked or ShowInPanel replaces this, and OnPanelClosed sets it to null,
    /// so code reading it after a close must handle null.
    /// </summary>
    public static ScenarioPanel Instance;
    private DockPanel dockPanel;
    public static Guid PanelId = Guid.Parse("5A9D9D7E-69B6-4A66-AD2F-67651AC7FFB4");

    /// <summary>
    /// Adds a new dock panel on the left of the main form. The close button is hidden, so
    /// ClosedPanel fires only when the panel is closed some other way.
    /// </summary>
    public static ScenarioPanel CreateDocked()
    {
        Instance = new ScenarioPanel();
        Instance.SetDockPanel(MainForm.AddDockedPanel(Instance, DockingStyle.Left, IconResources.gqj()));
        Instance.GetDockPanel().ClosedPanel += OnPanelClosed;
        Instance.GetDockPanel().Options.ShowCloseButton = false;
        return Instance;
    }

    /// <summary>
    /// Unlike CreateDocked, this reuses a dock panel the caller already has and fills it with a new
    /// instance.
    /// </summary>
    public static void ShowInPanel(DockPanel panel)
    {
        Instance = new ScenarioPanel();
        Instance.SetDockPanel(panel);
        Instance.GetDockPanel().ClosedPanel += OnPanelClosed;
        Instance.GetDockPanel().Options.ShowCloseButton = false;
        MainForm.FillDockPanel(panel, Instance, IconResources.gqj());
    }

    /// <summary>
    /// Works on the static Instance, not on sender. It disposes the dock panel and then drops the
    /// reference.
    /// </summary>
    private static void OnPanelClosed(object sender, DockPanelEventArgs e)
    {
        Instance.NotifyClosed();
        Instance.GetDockPanel().Dispose();
        Instance = null;
    }

    public Guid GetPanelId()
    {
        return PanelId;
    }

    public DockPanel GetDockPanel()
    {
        return dockPanel;
    }

    private void SetDockPanel(DockPanel panel)
    {
        dockPanel = panel;
    }

    private void OnAfterFocusNode(object sender, NodeEventArgs e)
    {
        // While IsLocked() is true the selection buttons keep the state SetBusy gave them, and focus
        // changes do not re-enable them.
        if (MainForm.Current.session.IsLocked())
        {
            return;
        }
        // Past the early return the session is unlocked, so this enables the buttons when at least
        // one row is selected.
        SetSelectionButtonsEnabled(testTreeList.Selection.Count > 0 && !MainForm.Current.session.IsLocked());
    }

    /// <summary>
    /// The toolbar buttons and the context-menu items are set together so both stay consistent.
    /// </summary>
    private void SetSelectionButtonsEnabled(bool enabled)
    {
        duplicateTestMenuItem.Enabled = enabled;
        deleteTestMenuItem.Enabled = enabled;
        editNameMenuItem.Enabled = enabled;
        duplicateTestButton.Enabled = enabled;
        deleteTestButton.Enabled = enabled;
        editNameButton.Enabled = enabled;
    }

    private void OnAddTestClick(object sender, ItemClickEventArgs e)
    {
        RequestAdd();
    }

    /// <summary>
    /// Clones each selected test. The state icon index is read before the UI-thread call, so the
    /// copy's row shows the same icon as its source. Rows without a session, and clones that come
    /// back null, are skipped.
    /// </summary>
    private void OnSaveAsClick(object sender, ItemClickEventArgs e)
    {
        foreach (TreeListNode node in testTreeList.Selection)
        {
            SlamTestSession source = node.Tag as SlamTestSession;
            if (source == null)
            {
                continue;
            }
            int imageIndex = node.StateImageIndex;
            ControlExtensions.InvokeOnUiThread(this, (ScenarioPanel panel) =>
            {
                SlamTestSession copy = MainForm.Current.session.CloneTest(source);
                if (copy == null)
                {
                    return;
                }
                testTreeList.AppendNode(new object[] { copy.GetSessionName() }, null, copy).StateImageIndex = imageIndex;
                MainForm.Current.AddTestMenuItem(copy);
            });
        }
    }

    /// <summary>
    /// Acts only on the first selected row and only calls EnsureForm. No row or session entry is
    /// added here.
    /// </summary>
    private void OnDuplicateTestClick(object sender, ItemClickEventArgs e)
    {
        SlamTestSession test = testTreeList.Selection.FirstOrDefault()?.Tag as SlamTestSession;
        if (test == null)
        {
            return;
        }
        test.EnsureForm();
    }

    /// <summary>
    /// Removes the first selected row before relabelling. Rows without a session are renamed by
    /// position, so after deleting the second of three such rows, the old third becomes "Test 2".
    /// </summary>
    private void OnDeleteTestClick(object sender, ItemClickEventArgs e)
    {
        TreeListNode selected = testTreeList.Selection.FirstOrDefault();
        if (selected == null)
        {
            return;
        }
        testTreeList.Nodes.Remove(selected);
        for (int index = 0; index < testTreeList.Nodes.Count; index++)
        {
            if (testTreeList.Nodes[index].Tag is SlamTestSession remaining)
            {
                testTreeList.Nodes[index]["Name"] = remaining.GetSessionName();
                continue;
            }
            testTreeList.Nodes[index]["Name"] = string.Format("Test {0}", index + 1);
        }
        if (!(selected.Tag is SlamTestSession removed))
        {
            return;
        }
        BarItemLink menuLink = null;
        // Finds the menu link whose item Name equals the session id as text. If several match, the
        // last one is removed.
        for (int index = 0; index < MainForm.Current.testMenu.ItemLinks.Count; index++)
        {
            if (MainForm.Current.testMenu.ItemLinks[index].Item.Name == removed.GetSessionId().ToString())
            {
                menuLink = MainForm.Current.testMenu.ItemLinks[index];
            }
        }
        if (menuLink != null)
        {
            MainForm.Current.testMenu.RemoveLink(menuLink);
        }
        MainForm.Current.session.RemoveTest(removed);
        SetSelectionButtonsEnabled(testTreeList.Selection.Count > 0 && !MainForm.Current.session.IsLocked());
    }

    /// <summary>
    /// Toggles editing of the Name column. For the check-style button, Down mirrors the new state.
    /// OnCellValueChanged switches editing off again after a successful rename.
    /// </summary>
    private void OnEditNameClick(object sender, ItemClickEventArgs e)
    {
        TreeListNode selected = testTreeList.Selection.FirstOrDefault();
        if (selected == null || !(selected.Tag is SlamTestSession))
        {
            return;
        }
        testTreeList.Columns["Name"].OptionsColumn.AllowEdit = !testTreeList.Columns["Name"].OptionsColumn.AllowEdit;
        editNameButton.Down = testTreeList.Columns["Name"].OptionsColumn.AllowEdit;
    }

    private void OnPlayTestClick(object sender, ItemClickEventArgs e)
    {
        // Playback is only sent while IsLocked() reports true, the same state in which the selection
        // buttons are disabled.
        if (!MainForm.Current.session.IsLocked())
            return;
        MainForm.Current.session.FinishRun();
    }

    public void RequestAdd()
    {
        ControlExtensions.InvokeOnUiThread(this, (ScenarioPanel panel) =>
        {
            // The name comes from the row count before the add. With rows named "Test 1" and "Test
            // 3" after a deletion, the next name is "Test 3" again.
            string name = string.Format("Test {0}", testTreeList.Nodes.Count + 1);
            SlamTestSession test = MainForm.Current.session.AddTest(name);
            // A null result from AddTest means no row or menu item is created.
            if (test == null)
                return;
            testTreeList.AppendNode(new object[] { name }, null, test).StateImageIndex = 0;
            MainForm.Current.AddTestMenuItem(test);
            SetSelectionButtonsEnabled(testTreeList.Selection.Count > 0 && !MainForm.Current.session.IsLocked());
        });
    }

    public void SetBusy(bool busy)
    {
        ControlExtensions.InvokeOnUiThread(this, (ScenarioPanel panel) =>
        {
            // Play is enabled only while busy, which is the reverse of the other buttons. This
            // matches OnPlayTestClick, which acts only while IsLocked() is true.
            playTestButton.Enabled = busy;
            // While busy, Remote Save and both Add items are disabled. The selection buttons also
            // need at least one selected row.
            remoteSaveButton.Enabled = !busy;
            addTestButton.Enabled = !busy;
            addTestMenuItem.Enabled = !busy;
            SetSelectionButtonsEnabled(testTreeList.Selection.Count > 0 && !busy);
        });
    }

    /// <summary>
    /// Renames the row's session. If SetSessionName throws ArgumentException, the column stays
    /// editable and no refresh runs.
    /// </summary>
    private void OnCellValueChanged(object sender, CellValueChangedEventArgs e)
    {
        SlamTestSession test = e.Node?.Tag as SlamTestSession;
        if (test == null)
        {
            return;
        }
        try
        {
            test.SetSessionName(e.Value as string);
            testTreeList.Columns["Name"].OptionsColumn.AllowEdit = false;
            RefreshNodes();
        }
        catch (ArgumentException)
        {
            return;
        }
    }

    /// <summary>
    /// Updates only the state icons, not the names. The index is the TestMode value cast to int,
    /// pointing into stateImages, which the constructor fills with six images at indices 0 to 5.
    /// </summary>
    public void RequestRefresh()
    {
        ControlExtensions.InvokeOnUiThread(this, (ScenarioPanel panel) =>
        {
            for (int index = 0; index < testTreeList.Nodes.Count; index++)
            {
                TreeListNode node = testTreeList.Nodes[index];
                if (node.Tag is SlamTestSession test)
                {
                    node.StateImageIndex = (int)test.GetTestMode();
                    continue;
                }
                node.StateImageIndex = 0;
            }
        });
    }

    /// <summary>
    /// Updates row names and icons first and then the main form's test menu captions. Rows without
    /// a session keep their icon and get a positional "Test n" name.
    /// </summary>
    public void RefreshNodes()
    {
        ControlExtensions.InvokeOnUiThread(this, (ScenarioPanel panel) =>
        {
            SlamTestSession current = null;
            for (int index = 0; index < testTreeList.Nodes.Count; index++)
            {
                TreeListNode node = testTreeList.Nodes[index];

                if (node.Tag is SlamTestSession test)
                {
                    current = test;
                    node["Name"] = current.GetSessionName();
                    node.StateImageIndex = (int)current.GetTestMode();
                    continue;
                }
                node["Name"] = string.Format("Test {0}", index + 1);
            }

            var links = MainForm.Current.testMenu.ItemLinks;
            if (links == null)
                return;
            for (int index = 0; index < links.Count; index++)
            {
                var link = links[index];
                if (link.Item.Tag is SlamTestSession linkedTest)
                {
                    link.Item.Caption = linkedTest.GetSessionName();
                }
                else
                {
                    // Menu items without a session are captioned by their position in the menu, so
                    // the second link becomes "Lab 2".
                    link.Item.Caption = string.Format("Lab {0}", index + 1);
                }
            }
        });
    }

    /// <summary>
    /// Empties only the tree. The session's tests and the test menu are not touched.
    /// </summary>
    public void RequestClear()
    {
        ControlExtensions.InvokeOnUiThread(this, (ScenarioPanel panel) =>
        {
            testTreeList.Nodes.Clear();
        });
    }

    public void ReloadNodes()
    {
        ControlExtensions.InvokeOnUiThread(this, (ScenarioPanel panel) =>
        {
            // The tree is rebuilt from scratch from the session list. This drops any row that is
            // not in GetTests() and resets the selection.
            testTreeList.Nodes.Clear();
            foreach (SlamTestSession test in MainForm.Current.session.GetTests())
            {
                TreeListNode node = testTreeList.AppendNode(new object[] { test.GetSessionName(), test.GetSessionId().ToString() }, null, test);
                TestMode mode = test == null ? TestMode.None : test.GetTestMode();
                node.StateImageIndex = (int)mode;
            }
            SetSelectionButtonsEnabled(testTreeList.Selection.Count > 0 && !MainForm.Current.session.IsLocked());
        });
    }

    /// <summary>
    /// OnPanelClosed calls this before disposing the dock panel. The body is empty.
    /// </summary>
    public void NotifyClosed() { }
}
