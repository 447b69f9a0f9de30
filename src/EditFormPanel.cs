/// <summary>
/// The grid's edit form in TestSettingsForm: the form fills it with one QuantitySlider per setting
/// each time a row is opened.
/// </summary>
public sealed class EditFormPanel : DevExpress.XtraGrid.Views.Grid.EditFormUserControl
{
}
