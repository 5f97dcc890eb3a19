// Stand-in for AjaxControlToolkit.ServicePathConverter: the type converter of a web service path setting (plain text).
using System.ComponentModel;

namespace AjaxControlToolkit
{
    public class ServicePathConverter : StringConverter
    {
    }
}
