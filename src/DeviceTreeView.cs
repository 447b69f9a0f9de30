/*
 * Shows each device from DeviceRegistry as a row in a tree list, with its raw name, upper-cased
 * model code and a state icon, and reports selection and activation to subscribers. The
 * constructor fills the rows through SubscribeToReload, then subscribes to registry add/remove and
 * connection state events, which OnHandleDestroyed unsubscribes. A row is found again by comparing
 * its "Version" cell with the device's upper-cased model code, and the first match is used.
 * Handlers apply their node changes through ControlExtensions.InvokeOnUiThread. A mouse press
 * selects a row and can arm a drag that the next left-button move starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

public sealed partial class DeviceTreeView : XtraUserControl
{
    /// <summary>
    /// Private events; outside code reaches them only through the Add/Remove handler methods below.
    /// </summary>
    private event EventHandler<DeviceConnection> SelectionChanged;
    private event EventHandler<DeviceConnection> DeviceActivated;
    /// <summary>
    /// Null when no row is selected or the row's Tag is not a DeviceConnection.
    /// </summary>
    public DeviceConnection SelectedDevice;
    /// <summary>
    /// Set by a single non-right-button press on a device whose GetPointerWidth is not 32; cleared
    /// once a drag starts.
    /// </summary>
    private bool _mouseDownFirstClick;

    public DeviceTreeView()
    {
        InitializeComponent();
        SubscribeToReload();

        // Takes the first row's device only if the reload above has already added rows.
        if (treeList.Nodes.Count > 0)
        {
            SelectedDevice = treeList.Nodes[0].Tag as DeviceConnection;
        }

        // These subscriptions are removed again in OnHandleDestroyed.
        DeviceRegistry.AddDeviceAdded(OnDeviceAdded);
        DeviceRegistry.AddDeviceRemoved(OnDeviceRemoved);
        DeviceConnection.AddStateChanged(OnStateChanged);
    }

    public void AddSelectionChangedHandler(EventHandler<DeviceConnection> handler)
    {
        SelectionChanged += handler;
    }

    public void RemoveSelectionChangedHandler(EventHandler<DeviceConnection> handler)
    {
        SelectionChanged -= handler;
    }

    public void AddDeviceActivatedHandler(EventHandler<DeviceConnection> handler)
    {
        DeviceActivated += handler;
    }

    public void RemoveDeviceActivatedHandler(EventHandler<DeviceConnection> handler)
    {
        DeviceActivated -= handler;
    }

    protected override void OnHandleDestroyed(System.EventArgs e)
    {
        DeviceRegistry.RemoveDeviceAdded(OnDeviceAdded);
        DeviceRegistry.RemoveDeviceRemoved(OnDeviceRemoved);
        DeviceConnection.RemoveStateChanged(OnStateChanged);
        base.OnHandleDestroyed(e);
    }

    /// <summary>
    /// Returns an index into statusImageCollection. Busy takes priority over state and gives 2;
    /// Identified or Bootloader give 1, Firmware 3, and Disconnected or any other state 4.
    /// </summary>
    private int DetermineStatusImageIndex(DeviceConnection device)
    {
        if (device == null)
            throw new System.ArgumentNullException(nameof(device));

        if (device.IsBusy())
            return 2;

        switch (device.GetState())
        {
            case ConnectionState.Identified:
            case ConnectionState.Bootloader:
                return 1;

            case ConnectionState.Firmware:
                return 3;

            case ConnectionState.Disconnected:
            default:
                return 4;
        }
    }

    public void SubscribeToReload()
    {
        ControlExtensions.InvokeOnUiThread(this, UpdateTreeListView);
    }

    private void OnStateChanged(object sender, ConnectionState state)
    {
        if (sender is not DeviceConnection Device)
            return;

        // A sender that is not a DeviceConnection is ignored.
        var nodes = treeList.FindNodes(treeNode => treeNode["Version"].Equals(Device.modelCode.ToUpperInvariant()));
        if (!nodes.Any())
            return;

        TreeListNode node = nodes[0];
        // Only the first matching row gets the new icon and name.
        ControlExtensions.InvokeOnUiThread(this, v =>
        {
            node.StateImageIndex = DetermineStatusImageIndex(Device);
            node.SetValue("Identifier", Device.GetRawName());
        });
    }

    internal void SelectFirstNode()
    {
        if (treeList.Nodes.Count == 0)
            return;

        var firstNode = treeList.Nodes[0];
        treeList.SelectNode(firstNode);

        // With no DeviceConnection on the first row, SelectedDevice is cleared and
        // SelectionChanged is not raised.
        if (firstNode.Tag is not DeviceConnection device)
        {
            SelectedDevice = null;
            return;
        }

        SelectedDevice = device;
        SelectionChanged?.Invoke(this, device);
    }

    public void OnDeviceAdded(object sender, DeviceConnection Device)
    {
        var matchingNodes = treeList.FindNodes(node => node["Version"].Equals(Device.modelCode.ToUpperInvariant()));
        ControlExtensions.InvokeOnUiThread(this, ApplyAddDevice);
        return;

        // A new row's values fill Identifier (raw name, empty if null) and Version (upper-cased
        // model code), and its Tag is the device.
        void ApplyAddDevice(DeviceTreeView s)
        {
            if (matchingNodes.Length == 0)
            {
                treeList.AppendNode(new object[] {Device.GetRawName() ?? string.Empty, Device.modelCode.ToUpperInvariant()}, null, Device).StateImageIndex = DetermineStatusImageIndex(Device);
                // When the new row is the only row, it becomes the selection and SelectionChanged
                // fires.
                if (treeList.Nodes.Count == 1)
                {
                    SelectedDevice = Device;
                    SelectionChanged?.Invoke(this, Device);
                }
            }
            else
            {
                // An existing row only gets its icon updated; its name is left as it was.
                matchingNodes[0].StateImageIndex = DetermineStatusImageIndex(Device);
            }
        }
    }

    public void OnDeviceRemoved(object sender, DeviceConnection Device)
    {
        var matchingNodes = treeList.FindNodes(node => node["Version"].Equals(Device.modelCode.ToUpperInvariant()));
        if (matchingNodes.Length > 0)
        {
            ControlExtensions.InvokeOnUiThread(this, v =>
            {
                TreeListNode currentNode = matchingNodes[0];
                // Selection moves to the next sibling, or the previous one if the removed row was
                // last; with neither, SelectedDevice becomes null and SelectionChanged fires with
                // null.
                var nextNode = currentNode.NextNode ?? currentNode.PrevNode;
                treeList.SelectNode(nextNode);
                SelectedDevice = nextNode?.Tag as DeviceConnection;
                SelectionChanged?.Invoke(this, nextNode?.Tag as DeviceConnection);
                treeList.Nodes.Remove(currentNode);
            });
        }

        // The Copy menu is attached only while rows exist.
        treeList.ContextMenuStrip = treeList.Nodes.Count > 0 ? nodeContextMenuStrip : null;
    }

    private void treeList_MouseDown(object sender, MouseEventArgs e)
    {
        TreeListNode selectedNode = treeList.GetNodeAt(e.Location);
        // A press on empty space passes null to SelectNode and leaves SelectedDevice unchanged.
        treeList.SelectNode(selectedNode);

        if (selectedNode == null)
            return;

        if (selectedNode.Tag is not DeviceConnection device)
        {
            SelectedDevice = null;
            return;
        }

        SelectedDevice = device;
        SelectionChanged?.Invoke(this, device);

        // For example, a left single click on a device whose GetPointerWidth returns 64 arms the
        // drag; a right click, a double click or a width of 32 does not.
        if (e.Button != MouseButtons.Right && e.Clicks == 1 && device.GetPointerWidth() != 32)
        {
            _mouseDownFirstClick = true;
        }
    }

    private void treeList_MouseMove(object sender, MouseEventArgs e)
    {
        // Only a left-button move after an armed press starts a drag.
        if (e.Button != MouseButtons.Left || !_mouseDownFirstClick)
            return;

        TreeListNode node = treeList.Selection.FirstOrDefault();
        if (node == null)
            return;
        // The drag data is the selected TreeListNode itself; resetting the flag afterwards means
        // one press starts at most one drag.
        DoDragDrop(node, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);

        _mouseDownFirstClick = false;
    }

    private void OnDeviceDoubleClick(object sender, MouseEventArgs e)
    {
        // Double-clicks are ignored while the main form is disposing.
        if (MainForm.Current.Disposing)
            return;

        var clickedOnDevice = treeList.GetNodeAt(e.Location);

        if (clickedOnDevice == null)
            return;

        if (clickedOnDevice.Tag is not DeviceConnection selectedDevice)
            return;

        // Raised only for a double-click on a row whose Tag is a DeviceConnection.
        DeviceActivated?.Invoke(this, selectedDevice);
    }

    private void OnCopyItemClicked(object sender, System.EventArgs e)
    {
        TreeListNode node = treeList.Selection.FirstOrDefault();
        if (node == null)
            return;

        var device = node.Tag as DeviceConnection;
        if (device == null)
            return;

        // Copies the model code as stored, not the upper-cased form shown in the Version column.
        Clipboard.SetText(device.modelCode);
    }

    /// <summary>
    /// Rebuilds one row per registry device in enumeration order.
    /// </summary>
    private void UpdateTreeListView(DeviceTreeView view)
    {
        treeList.Nodes.Clear();
        foreach (DeviceConnection device in DeviceRegistry.GetDevices().Values)
        {
            treeList.AppendNode(new object[] {device.GetRawName() ?? string.Empty, device.modelCode.ToUpperInvariant()}, null, device).StateImageIndex = DetermineStatusImageIndex(device);
        }

        // An existing SelectedDevice is kept; the first row is selected only when none is set.
        if (SelectedDevice == null)
        {
            SelectFirstNode();
        }
    }
}
