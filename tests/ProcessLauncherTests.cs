/*
 * Registers a recording IMessageDialog with ServiceLocator, then checks ProcessLauncher. A started
 * process comes back to the caller, and a failed start or page open sends its text to the dialog.
 */
using System.Windows.Forms;
using App.Core;
using Xunit;

public class ProcessLauncherTests
{
	private class RecordingDialog : IMessageDialog
	{
		public string Text;

		public DialogResult ShowMessage(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			this.Text = text;
			return DialogResult.OK;
		}
	}

	[Fact]
	public void StartsAProgramOrShowsTheError()
	{
		RecordingDialog dialog = new RecordingDialog();
		// Register replaces any earlier IMessageDialog for all later code in the process, since
		// ServiceLocator is static.
		ServiceLocator.Register<IMessageDialog>(dialog);

		// The shell exits with code 3. No message may be shown, so Text stays null.
		var process = ProcessLauncher.StartProcessOrShowError("/bin/sh", "-c \"exit 3\"", "failed");
		process.WaitForExit();
		Assert.Equal(3, process.ExitCode);
		Assert.Null(dialog.Text);

		// A missing program returns null and shows the caller's text unchanged.
		Assert.Null(ProcessLauncher.StartProcess("/no/such/program", "failed"));
		Assert.Equal("failed", dialog.Text);

		ProcessLauncher.OpenPage("/no/such/page.html");
		Assert.Equal(string.Format(ErrorMessages.UnableToOpenPage, "/no/such/page.html"), dialog.Text);
	}
}
