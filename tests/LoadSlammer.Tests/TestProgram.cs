using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The program as Program.Main starts it, its main window running its message loop on a thread of
/// its own. A test's steps run on that thread, as a user's would; a failure there fails the test.
/// </summary>
internal static class TestProgram
{
	private static readonly Lazy<Control> ui = new Lazy<Control>(Start);

	/// <summary>
	/// The program's data folder (its layout and settings files) is one of this test run's own,
	/// not the user's.
	/// </summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void KeepDataApart()
	{
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "LoadSlammer.Tests." + Guid.NewGuid().ToString("N")));
	}

	private static Control Start()
	{
		Control control = null;
		Thread thread = new Thread(() =>
		{
			// Under Mono, MainForm's InvokeRequired was seen false on other threads too: steps
			// are sent through a control of this thread's own.
			Control own = new Control();
			own.CreateControl();
			MainForm form = new MainForm();
			form.Load += (sender, e) => control = own;
			Application.Run(form);
		}) { IsBackground = true };
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		Until(() => control != null && SequencePanel.Instance != null);
		return control;
	}

	public static void Run(Action steps)
	{
		Exception failure = null;
		ui.Value.Invoke(new Action(() =>
		{
			try
			{
				steps();
			}
			catch (Exception ex)
			{
				failure = ex;
			}
		}));
		if (failure != null)
		{
			ExceptionDispatchInfo.Capture(failure).Throw();
		}
	}

	/// <summary>
	/// Waits until done; on the program's thread, its window messages are handled meanwhile.
	/// </summary>
	public static void Until(Func<bool> done, int seconds = 60)
	{
		for (DateTime end = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(20))
		{
			Assert.True(DateTime.Now < end, "timed out");
			if (ui.IsValueCreated && !ui.Value.InvokeRequired)
			{
				Application.DoEvents();
			}
		}
	}

	/// <summary>
	/// Answers the modal dialogs opened next, in order, once each is open. A message box on the way
	/// (unsaved changes to drop) takes its default button; an answer that fails closes its dialog.
	/// </summary>
	public static void Answer(params Action<Form>[] answers)
	{
		// Mono's file dialogs open on the desktop folder and stop with a message box where it is missing.
		Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
		Queue<Action<Form>> pending = new Queue<Action<Form>>(answers);
		HashSet<Form> answered = new HashSet<Form>();
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
		timer.Tick += (sender, e) =>
		{
			Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
			if (dialog == null || !answered.Add(dialog))
			{
				return;
			}
			if (dialog.GetType().DeclaringType == typeof(MessageBox))
			{
				dialog.AcceptButton.PerformClick();
				return;
			}
			if (pending.Count == 1)
			{
				timer.Dispose();
			}
			try
			{
				pending.Dequeue()(dialog);
			}
			catch
			{
				dialog.Close();
				throw;
			}
		};
		timer.Start();
	}

	/// <summary>
	/// Types the path into the file dialog's name box and presses its Open or Save button.
	/// </summary>
	public static void AnswerFileDialog(Form dialog, string path)
	{
		dialog.Controls.OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
		dialog.AcceptButton.PerformClick();
	}

	/// <summary>
	/// Every control below the parent, each before its own children.
	/// </summary>
	public static IEnumerable<Control> Controls(Control parent)
	{
		return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Controls(child)));
	}

	public static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	public static void Call(object target, string name)
	{
		target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, null });
	}
}

namespace System.Runtime.CompilerServices
{
	/// <summary>
	/// The attribute C# looks for by name; .NET Framework 4.8 has none.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class ModuleInitializerAttribute : Attribute
	{
	}
}
