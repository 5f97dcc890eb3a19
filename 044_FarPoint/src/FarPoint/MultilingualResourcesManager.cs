/*
 * A ComponentResourceManager whose string lookup falls back to the requested key, so a form built
 * with it shows the key text wherever no resource entry exists.
 */
using System.ComponentModel;
using System.Resources;

namespace FarPoint
{
    /// <summary>MultilingualResourcesManager class</summary>
    /// <remarks>
    /// 以下是处理以非英语语言编写的窗体/控件的字符串资源的ComponentResourceManager子类的示例。
    /// 它覆盖GetString，并使用字符串表（=没有相关资源的字符串/）中的资源返回文本。
    ///  </remarks> 
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MultilingualResourcesManager : ComponentResourceManager
    {
        //初始化
        public MultilingualResourcesManager(System.Type t)
            : base(t)
        {
        }

        //获得资源
        public override string GetString(string name)
        {
            string str = base.GetString(name);

            // 找不到资源时返回字符串不需要更改
            if (str == null)
            {
                // Example: GetString("txtOK") with no entry returns "txtOK" instead of null.
                return name;
            }
            else //返回获取的资源
            {
                return str;
            }
        }
    }
}
