namespace AccountManager.My
{
    using Microsoft.VisualBasic.ApplicationServices;

    /// <summary>
    /// My.Application: the program's assembly information (name, product name, version, copyright).
    /// </summary>
    internal sealed class MyApplication
    {
        private AssemblyInfo m_Info;

        internal AssemblyInfo Info
        {
            get
            {
                if (m_Info == null)
                {
                    m_Info = new AssemblyInfo(typeof(MyApplication).Assembly);
                }
                return m_Info;
            }
        }
    }
}
