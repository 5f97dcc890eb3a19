using System.Drawing.Text;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;

namespace FarPoint.Win.Spread
{
}
