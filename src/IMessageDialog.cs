/*
 * Puts message boxes behind an interface, so a test can register its own implementation with
 * ServiceLocator and capture the text.
 */
using System.Windows.Forms;

namespace App.Core
{
	public interface IMessageDialog
	{
		DialogResult ShowMessage(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
	}
}
