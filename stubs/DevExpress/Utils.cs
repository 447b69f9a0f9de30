// Stand-in for DevExpress WinForms (DevExpress.Utils), which no registry serves here:
// only the members the program uses, on System.Windows.Forms.
namespace DevExpress.Utils
{
	public enum DefaultBoolean
	{
		True,
		False,
		Default
	}
}
