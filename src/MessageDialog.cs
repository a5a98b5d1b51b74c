using System.Windows.Forms;

namespace App.Core
{
	/// <summary>
	/// Shows messages with MessageBox. Register it with ServiceLocator at start-up.
	/// </summary>
	public sealed class MessageDialog : IMessageDialog
	{
		public DialogResult ShowMessage(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}
	}
}
