/*
 * HandleKey receives KeyEventArgs and returns a boolean result.
 */
using System.Windows.Forms;

internal interface IKeyHandler
{
    bool HandleKey(KeyEventArgs e);
}
